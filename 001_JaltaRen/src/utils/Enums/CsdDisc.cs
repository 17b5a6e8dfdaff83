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
        On = 1
    }
}
