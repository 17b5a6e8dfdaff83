using System.Windows.Controls;

namespace NB01Lib.View.MainView
{
    /// <summary>
    /// Screen of the NB-IoT module (NB01.GetUserControl); its DataContext is the module's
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
