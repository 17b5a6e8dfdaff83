/*
 * Code-behind for the settings panel that GetLeftSettingControl builds; the constructor only loads
 * the XAML-defined layout.
 */
using System.Windows.Controls;

namespace ChannelTcpIpDalnovo.SettingPanel.View
{
    /// <summary>
    /// Логика взаимодействия для LeftSettingPanel.xaml
    /// </summary>
    public partial class LeftSettingPanel : UserControl
    {
        public LeftSettingPanel()
        {
            InitializeComponent();
        }
    }
}
