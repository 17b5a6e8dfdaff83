using System;
using System.Windows.Controls;
using DirectChannel.SettingPanel.ViewModel;

namespace DirectChannel.SettingPanel.View
{
    /// <summary>
    /// Панель настроек прямого канала; данные и видимость полей - в DirectSettingPanelVM.
    /// </summary>
    public partial class DirectSettingPanel : UserControl
    {
        public DirectSettingPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Список COM-портов перечитывается при каждом раскрытии.
        /// </summary>
        private void ComPort_DropDownOpened(object sender, EventArgs e)
        {
            (DataContext as DirectSettingPanelVM)?.UpdateComboBoxList(sender, e);
        }
    }
}
