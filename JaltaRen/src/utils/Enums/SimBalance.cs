namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Statu проверки баланса
    /// </summary>
    public enum SimBalance
    {
        /// <summary>
        /// Контроль баланса отключен
        /// </summary>
        Disable = 0,
        /// <summary>
        /// Контроль баланса включен или баланс в порядке
        /// </summary>
        EnableOrOk = 1,
        /// <summary>
        /// Ошибка обмена с GSM-модулем
        /// </summary>
        Fail = 15,
        /// <summary>
        /// Баланс отрицательный
        /// </summary>
        Empty = 14
    }
}
