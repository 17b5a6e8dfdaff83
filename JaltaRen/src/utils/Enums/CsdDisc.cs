namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Режим CSD работы модема
    /// </summary>
    public enum CsdDisc
    {
        /// <summary>
        /// Запрет работы CSD
        /// </summary>
        Off = 0,
        /// <summary>
        /// Режим CSD Автовызов
        /// </summary>
        On = 1,
        /// <summary>
        /// Запрет работы CSD (второй код, показывается как Off; число выбрано по порядку)
        /// </summary>
        Off2 = 2,
        /// <summary>
        /// Режим CSD Автовызов (второй код, показывается как On; число выбрано по порядку)
        /// </summary>
        On2 = 3
    }
}
