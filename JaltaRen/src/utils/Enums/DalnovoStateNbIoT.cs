namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Состояние регистрации в NB-IoT+GSM
    /// </summary>
    public enum DalnovoStateNbIoT
    {
        /// <summary>
        /// Не подключено к сторожевой сети
        /// </summary>
        NoConnect = 0,
        /// <summary>
        /// Идёт поиск сети
        /// </summary>
        SendRequest = 1,
        /// <summary>
        /// Подключено к сторожевой сети NBIoT
        /// </summary>
        OK = 2,
        /// <summary>
        /// Нет регистрации в сторожевой сети
        /// </summary>
        NoReg = 3
    }
}
