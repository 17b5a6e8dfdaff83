namespace GsmModemChannel
{
    /// <summary>
    /// How long Send waits for each reply: Infinite until a reply or a stop, Seconds for
    /// WaiteResponse seconds (the right panel's time limit check box).
    /// </summary>
    public enum WaitIntervalType
    {
        Infinite,
        Seconds
    }

    /// <summary>
    /// Sim is 0 and Modem is 1: the storage combo index and the byte storage arguments are cast
    /// to it.
    /// </summary>
    public enum SmsStorageType
    {
        Sim,
        Modem
    }
}
