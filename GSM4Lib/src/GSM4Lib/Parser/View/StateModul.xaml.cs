using System.Windows;
using System.Windows.Controls;

namespace GSM4Lib.Parser.View
{
    /// <summary>
    /// Логика взаимодействия для StateModul.xaml
    /// </summary>
	public partial class StateModul : UserControl
    {
        /// <summary>
        /// Loads StateModul.xaml: one block of status fields per StatusDiscConteiner of its
        /// ParseStatusResponce.
        /// </summary>
        public StateModul()
        {
            InitializeComponent();
        }
    }
}
