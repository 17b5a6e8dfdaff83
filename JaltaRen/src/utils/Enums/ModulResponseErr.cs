namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Numbering starts at 1, so default(ModulResponseErr), which is 0, names no error.
    /// </summary>
    public enum ModulResponseErr
    {
        /// <summary>
        /// Ошибка формата SMS
        /// </summary>
        SmsFormatFail = 1,
        /// <summary>
        /// Неверный пароль 
        /// </summary>
        WrongPassword = 2,
        /// <summary>
        /// Неизвестный заголовок команды
        /// </summary>
        UnknownCommandHeader = 3,
        /// <summary>
        /// Неверное количество байт в параметрах
        /// </summary>
        WrongByteCount = 4,
        /// <summary>
        /// Неверное значение параметра или их сочетания
        /// </summary>
        WrongParamValue = 5,
        /// <summary>
        /// Неверная команда
        /// </summary>
        WrongCommand = 6
    }
}
