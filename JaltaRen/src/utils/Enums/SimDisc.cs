namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Сим карта идентифицируется модемом 
    /// </summary>
    public enum SimDisc
    {
        /// <summary>
        /// Нет информации о сим карте
        /// </summary>
        Undiscover = 0,
        /// <summary>
        /// NB-IoT (цифра MQTT расширенного состояния): выключено
        /// </summary>
        Off = 0,
        /// <summary>
        /// Сим карта определена
        /// </summary>
        Discover = 1
    }
}
