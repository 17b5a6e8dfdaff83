namespace ChannelBase
{
    /// <summary>
    /// Канал отправки. Программа (001) называет те же каналы своими именами: Serial - SMS-модем,
    /// Ethernet - прямой канал, Wolverine и USB - два канала TCP/IP; CommUSB не регистрируется.
    /// </summary>
    public enum SendingChannel
    {
        SmsModem = 0,
        DirectChannel,
        TcpIp,
        TcpIpDalnovo,
        MasterSim,
        OnlyText,
        CommUSB,
        Serial = SmsModem,
        Ethernet = DirectChannel,
        Wolverine = TcpIp,
        USB = TcpIpDalnovo,
    }

    /// <summary>
    /// Итог обмена; модули называют успех OK.
    /// </summary>
    public enum Results
    {
        Success,
        Error,
        Falture,
        UserStop,
        WrongModule,
        TimeOutWaiteSms,
        ThisIsNotEnd,
        NoFoundError,
        ChangingParametersError,
        OK = Success,
    }

    /// <summary>
    /// Итог чтения из последовательного порта.
    /// </summary>
    public enum RESIVE_RESULTS
    {
        OK,
        WAITE,
        TIME_OUT,
        ERROR,
        NAK,
        INVALID_BCC,
        INVALID_PASSWORD,
        ERR_RECOVER,
        METER_ERROR,
        STOP,
        METER_WITHOUT_GSM,
        METER_WITHOUT_DIRECT_MODE,
    }
}
