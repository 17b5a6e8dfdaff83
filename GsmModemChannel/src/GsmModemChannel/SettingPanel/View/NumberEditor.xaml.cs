using System.Windows.Controls;

namespace GsmModemChannel.SettingPanel.View
{
    /// <summary>
    /// Диалог правки одного номера; данные и команды - в NumberClass.
    /// </summary>
    public partial class NumberEditor : UserControl
    {
        public NumberEditor()
        {
            InitializeComponent();
        }
    }
}
