namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Возможные рабочие диапозоны сети раширенных модулей
    /// </summary>
    public enum CurrentFrequerencyGSM4
    {
        /// <summary>
        /// The numbering differs from CurrentFrequerency (here MHz900 is 1, there 2), so a raw band
        /// number must be read with the enum matching the module.
        /// </summary>
        NotDetermine = 0,
        /// <summary>
        /// Диапазон 900
        /// </summary>
        MHz900 = 1,
        /// <summary>
        /// Диапазон 1800
        /// </summary>
        MHz1800 = 2,
        /// <summary>
        /// Диапазон 2100
        /// </summary>
        Band1 = 3,
        /// <summary>
        /// Диапазон 1800
        /// </summary>
        Band3 = 4,
        /// <summary>
        /// Диапазон 850
        /// </summary>
        Band5 = 5,
        /// <summary>
        /// Диапазон 2600
        /// </summary>
        Band7 = 6,
        /// <summary>
        /// Диапазон 900
        /// </summary>
        Band8 = 7,
        /// <summary>
        /// Диапазон 800
        /// </summary>
        Band20 = 8
    }
}
