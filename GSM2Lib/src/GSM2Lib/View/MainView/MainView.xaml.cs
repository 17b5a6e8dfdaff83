using System.Windows.Controls;

namespace GSM2Lib.View.MainView
{
    /// <summary>
    /// Окно модуля GSM II, которое показывает программа (GSM2.GetUserControl; DataContext - MainViewModel).
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
