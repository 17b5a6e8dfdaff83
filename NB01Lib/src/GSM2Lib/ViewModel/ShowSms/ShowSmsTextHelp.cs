namespace GSM2Lib.ViewModel.ShowSms
{
    /// <summary>
    /// Одна строка окна показа SMS: подпись, текст и число его символов.
    /// </summary>
    public class ShowSmsTextHelp
    {
        public string SmsText { get; set; }

        public string SmsIndex { get; set; }

        public string CountSymbol { get; set; }
    }
}
