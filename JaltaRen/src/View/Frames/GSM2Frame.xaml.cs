/*
 * Code-behind for a WPF page that only loads its XAML-defined content.
 */
namespace JaltaRen.View.Frames
{
    using System.Windows.Controls;

    public partial class GSM2Frame : Page
    {
        public GSM2Frame()
        {
           InitializeComponent();
        }
    }
}
