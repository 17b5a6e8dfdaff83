namespace GSM4Lib.ViewModel.Channel
{
    /// <summary>
    /// The GSM II channel list (radio entries, setting panels of the selected channel) serves
    /// GSM IV unchanged, since GSM4 is a GSM2.
    /// </summary>
    public class MainChannelVM : GSM2Lib.ViewModel.Channel.MainChannelVM
    {
        public MainChannelVM(GSM4 obj) : base(obj)
        {
        }
    }
}
