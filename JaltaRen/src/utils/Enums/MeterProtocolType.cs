namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Тип используемого протокола связи со счётчиком
    /// </summary>
    public enum MeterProtocolType
    {
        /// <summary>
        /// МЭК ГОСТ 31519
        /// </summary>
        IEC,
        /// <summary>
        /// Протокол обмена счётчика
        /// </summary>
        SMP,
        /// <summary>
        /// ElectronHEX
        /// </summary>
        SPDS
    }
}
