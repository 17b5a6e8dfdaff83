namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Статус опроса счётчика
    /// </summary>
    public enum MeterStatus
    {
        /// <summary>
        /// Нормальный информационный обмен
        /// </summary>
        Ok = 0,
        /// <summary>
        /// Неизвестный тип счётчика/Все ошибки чтения
        /// </summary>
        UnknownMeterOrFail = 10,
        /// <summary>
        /// Чтение времени в счётчике, первый раз
        /// </summary>
        ReadDateTime1 = 11,
        /// <summary>
        /// Чтение времени в счётчике, второй раз
        /// </summary>
        ReadDateTime2 = 12,
        /// <summary>
        /// Чтение времени в счётчике, третий раз
        /// </summary>
        ReadDateTime3 = 13
    }
}
