namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Возможные рабочие диапозоны сети 
    /// </summary>
    public enum CurrentFrequerency
    {
        /// <summary>
        /// Zero means the band is not determined; it is also default(CurrentFrequerency).
        /// </summary>
        NotDetermine = 0,
        /// <summary>
        /// Диапазон 850
        /// </summary>
        MHz850 = 1,
        /// <summary>
        /// Диапазон 900
        /// </summary>
        MHz900 = 2,
        /// <summary>
        /// Диапазон 1800
        /// </summary>
        MHz1800 = 3,
        /// <summary>
        /// Диапазон 1900
        /// </summary>
        MHz1900 = 4,
        /// <summary>
        /// Диапазоны LTE / NB-IoT (числа выбраны по порядку после MHz1900: разборщики сравнивают их в
        /// одном switch с MHz900 и MHz1800)
        /// </summary>
        B1 = 5,
        B3 = 6,
        B5 = 7,
        B7 = 8,
        B8 = 9,
        B20 = 10
    }
}
