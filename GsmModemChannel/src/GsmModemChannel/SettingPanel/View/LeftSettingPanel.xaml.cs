using System;
using System.Windows.Controls;
using GsmModemChannel.SettingPanel.ViewModel;

namespace GsmModemChannel.SettingPanel.View
{
    /// <summary>
    /// Модем, COM-порт, скорость, хранилище SMS и тайм-аут; данные - в LeftPanelViewModel.
    /// </summary>
    public partial class LeftSettingPanel : UserControl
    {
        public LeftSettingPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Список COM-портов перечитывается при каждом раскрытии.
        /// </summary>
        private void ComPort_DropDownOpened(object sender, EventArgs e)
        {
            (DataContext as LeftPanelViewModel)?.UpdateComboBoxList(sender, e);
        }
    }
}
