using System.Windows.Controls;

namespace JaltaRen.View.UserControls.NewDisign
{
    /// <summary>
    /// Строка состояния главного окна: ход обмена, счётчик SMS, сообщение об ошибке.
    /// </summary>
    public partial class StatusPanel : UserControl
    {
        public StatusPanel()
        {
            InitializeComponent();
        }
    }
}
