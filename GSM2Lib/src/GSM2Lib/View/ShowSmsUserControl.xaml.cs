using System.Windows.Controls;

namespace GSM2Lib.View
{
    /// <summary>
    /// Показ текстов SMS в DialogHost "ExpertFrame" (DataContext - ShowSmsTextVM).
    /// </summary>
    public partial class ShowSmsUserControl : UserControl
    {
        public ShowSmsUserControl()
        {
            InitializeComponent();
        }
    }
}
