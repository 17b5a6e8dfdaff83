using System.Windows.Controls;

namespace NB01Lib.View.Editors
{
    /// <summary>
    /// Expert-mode editor of the NB-IoT mode byte; its DataContext is an NB01ModeWorkVM.
    /// </summary>
    public partial class NB01ModeWork : UserControl
    {
        public NB01ModeWork()
        {
            InitializeComponent();
        }
    }
}
