using System.Windows.Controls;

namespace CommunicationModule.View.ExpertMode
{
    /// <summary>
    /// Экспертный режим модуля и DialogHost "ExpertFrame" (DataContext - MainViewModel модуля).
    /// </summary>
    public partial class ExpertFrame : UserControl
    {
        public ExpertFrame()
        {
            InitializeComponent();
        }
    }
}
