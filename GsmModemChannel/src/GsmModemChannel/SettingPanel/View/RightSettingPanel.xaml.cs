using System.Windows.Controls;

namespace GsmModemChannel.SettingPanel.View
{
    /// <summary>
    /// Ожидание ответного SMS и список номеров; данные и команды - в RightPanelViewModel.
    /// </summary>
    public partial class RightSettingPanel : UserControl
    {
        public RightSettingPanel()
        {
            InitializeComponent();
        }
    }
}
