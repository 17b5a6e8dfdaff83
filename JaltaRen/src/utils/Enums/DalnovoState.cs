namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Состояние регистрации в 2G/3G/4G
    /// </summary>
    public enum DalnovoState
    {
        /// <summary>
        /// Не подключено к сторожевой сети
        /// </summary>
        NoConnect = 0,
        /// <summary>
        /// Идёт поиск сети
        /// </summary>
        SendRequest = 1,
        /// <summary>
        /// Зарегистрировано в сторожевой сети GSM
        /// </summary>
        GainAns = 2,
        /// <summary>
        /// Нет регистрации в сторожевой сети GSM
        /// </summary>
        NoReg = 3,
        /// <summary>
        /// Чудеса!!!
        /// </summary>
        Err = 4
    }
}
