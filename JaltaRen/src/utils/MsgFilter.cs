using JaltaRen.View.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace JaltaRen.utils
{
    /// <summary>
    /// Фильтр сообщений формы Windows Forms, в которой открыто главное окно (режим AdminTools): цикл
    /// сообщений формы передаёт клавиатурные сообщения окну WPF, пока оно открыто, как это сделал бы
    /// цикл сообщений WPF.
    /// </summary>
    public class MsgFilter : IMessageFilter
    {
        private const int WM_KEYFIRST = 0x0100;
        private const int WM_KEYLAST = 0x0109;

        public bool PreFilterMessage(ref Message m)
        {
            if (!MainWindow.IsOpen || m.Msg < WM_KEYFIRST || m.Msg > WM_KEYLAST)
            {
                return false;
            }
            MSG msg = new MSG { hwnd = m.HWnd, message = m.Msg, wParam = m.WParam, lParam = m.LParam };
            return ComponentDispatcher.RaiseThreadMessage(ref msg);
        }
    }
}
