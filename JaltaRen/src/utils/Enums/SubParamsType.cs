namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Тип входных параметров
    /// </summary>
    public enum SubParamsType
    {
        /// <summary>
        /// Строка символов
        /// </summary>
        String,
        /// <summary>
        /// Целочисленное значение
        /// </summary>
        Int
    }
}
