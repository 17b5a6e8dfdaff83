/*
 * Code-behind for a WPF page that only loads its XAML-defined content.
 */
namespace JaltaRen.View.Frames
{
    using System.Windows.Controls;

    public partial class NbIoT01Frame : Page
    {
        public NbIoT01Frame()
        {
            InitializeComponent();
        }
    }
}
