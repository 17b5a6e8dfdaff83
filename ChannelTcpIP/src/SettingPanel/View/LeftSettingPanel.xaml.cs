/*
 * Code-behind for the left settings panel; the constructor only builds the XAML layout, and
 * TcpMessaging assigns its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace ChannelTcpIP.SettingPanel.View
{
    /// <summary>
    /// Interaction logic for LeftSettingPanel.xaml
    /// </summary>
    public partial class LeftSettingPanel : UserControl
    {
        public LeftSettingPanel()
        {
            InitializeComponent();
        }
    }
}
