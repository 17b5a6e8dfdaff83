namespace GSM4Lib.Util
{
    /// <summary>
    /// MarkForUserMode значения в параметрах APN, пользователя и пароля GPRS, типа авторизации и
    /// режима работы NB-IoT (у каждого одно значение).
    /// </summary>
    public enum UdpSettingMark
    {
        gprsApn = 0
    }

    /// <summary>
    /// MarkForUserMode значения в параметрах адреса и порта сервера и периода переподключения.
    /// </summary>
    public enum ServerSettingMark
    {
        address = 0
    }

    /// <summary>
    /// MarkForUserMode значения в параметре нового пароля модуля.
    /// </summary>
    public enum UserPasswordValue
    {
        password = 0
    }

    /// <summary>
    /// Байт флага синхронизации в параметре NTP: 1 - включена, 255 (FF) - выключена.
    /// </summary>
    public enum EnableNtpMark
    {
        enable = 1,
        disable = 255
    }
}
