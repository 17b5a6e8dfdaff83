using System.Windows.Controls;

namespace GSM4Lib.View.MainView
{
    /// <summary>
    /// Screen of the GSM IV module (GSM4.GetUserControl); its DataContext is the module's
    /// MainViewModel.
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
