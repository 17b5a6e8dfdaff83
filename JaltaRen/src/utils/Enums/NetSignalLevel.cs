namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Уровень сигнала в сети
    /// </summary>
    public enum NetSignalLevel
    {
        /// <summary>
        /// Оценка = -113 dBm или меньше
        /// </summary>
        dBm113 = 0,
        /// <summary>
        /// Оценка = -111 dBm
        /// </summary>
        dBm109 = 1,
        /// <summary>
        /// Оценка = -103 .. -107 dBm
        /// </summary>
        dBm103 = 2,
        /// <summary>
        /// Оценка = -99 .. -101 dBm
        /// </summary>
        dBm97 = 3,
        /// <summary>
        /// Оценка = -93 .. -97 dBm
        /// </summary>
        dBm91 = 4,
        /// <summary>
        /// Оценка = -89 .. -91 dBm
        /// </summary>
        dBm85 = 5,
        /// <summary>
        /// Оценка = -85 dBm
        /// </summary>
        dBm79 = 6,
        /// <summary>
        /// Оценка = -83 dBm
        /// </summary>
        dBm73 = 7,
        /// <summary>
        /// Оценка = -75 .. -81 dBm
        /// </summary>
        dBm67 = 8,
        /// <summary>
        /// Оценка = -69 .. -73 dBm
        /// </summary>
        dBm61 = 9
    }
}
