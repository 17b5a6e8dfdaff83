namespace GSM4Lib.Parser.ViewModel
{
    /// <summary>
    /// Состояние загрузчика модуля NB-IoT (цифра 3 расширенного состояния MODULE_STATUS);
    /// числа - как у строк Lang_State_Loader_0..3.
    /// </summary>
    public enum NbLoader
    {
        /// <summary>
        /// На запуск модуля
        /// </summary>
        Off = 0,
        /// <summary>
        /// Загрузка выполнена
        /// </summary>
        On = 1,
        /// <summary>
        /// Выполняется блокировка
        /// </summary>
        Download = 2,
        /// <summary>
        /// Ошибка
        /// </summary>
        Apply = 3
    }
}
