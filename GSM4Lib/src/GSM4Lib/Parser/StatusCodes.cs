namespace GSM4Lib.Parser
{
    // Codes of the GSM IV replies whose members differ from the program's enums of the same names
    // (JaltaRen.utils.Enums, built into ModulLib): declared in the parser's own namespace, they are
    // the ones ParseStatusResponce sees. Its other codes (DalnovoState, GprsDisc, MeterStatus,
    // NetRegistrationStatus, NetSignalLevel, SimBalance) are the program's.

    /// <summary>
    /// Digit 0 of MODULE_STATUS: whether a SIM card is in the module.
    /// </summary>
    public enum SimDisc
    {
        Noneness = 0
    }

    /// <summary>
    /// CSD state codes; two codes each for off and on.
    /// </summary>
    public enum CsdDisc
    {
        Off = 0,
        On = 1,
        Off2 = 2,
        On2 = 3
    }

    /// <summary>
    /// Digit 5 of MODULE_STATUS: the band the GSM IV module works in (GSM 900 / 1800 or LTE band).
    /// </summary>
    public enum CurrentFrequerency
    {
        NotDetermine = 0,
        MHz900 = 1,
        MHz1800 = 2,
        B1 = 3,
        B3 = 4,
        B5 = 5,
        B7 = 6,
        B8 = 7,
        B20 = 8
    }

    /// <summary>
    /// Code of an ERR_NN reply; with 5 the module names the parameter it lacks (ERR_05_HH).
    /// </summary>
    public enum ModulResponseErr
    {
        SmsFormatFail = 1,
        WrongPassword = 2,
        UnknownCommandHeader = 3,
        WrongByteCount = 4,
        ParamIsNotPresent = 5,
        WrongCommand = 6
    }
}
