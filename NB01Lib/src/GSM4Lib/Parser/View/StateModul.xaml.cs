using System.Windows.Controls;

namespace GSM4Lib.Parser.View
{
    /// <summary>
    /// Status tab of the NB-IoT module; its DataContext is the module's ParseStatusResponce.
    /// </summary>
    public partial class StateModul : UserControl
    {
        public StateModul()
        {
            InitializeComponent();
        }
    }
}
