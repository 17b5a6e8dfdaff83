namespace GSM2Lib
{
    /// <summary>
    /// Заголовки параметров модуля по имени события (GSM2.Tick).
    /// </summary>
    public enum ModulParametrEnum
    {
        MainModulSettingEvent_0x002A = 0x2A
    }
}
