// Замена библиотеки GSM-модема ModemComm: строка журнала обмена с модемом
// (GsmCommMain.LoglineAdded, её пересылает GsmMessaging.LoglineAdded).
using System;

namespace ModemComm
{
    public delegate void LoglineAddedEventHandler(object sender, LoglineAddedEventArgs e);

    public class LoglineAddedEventArgs : EventArgs
    {
        public LoglineAddedEventArgs(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Отправленная команда ("&gt; ...") или принятый ответ ("&lt; ...").
        /// </summary>
        public string Text { get; }
    }
}
