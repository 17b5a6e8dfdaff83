using System.Windows.Controls;

namespace CommunicationModule.View.Editors
{
    /// <summary>
    /// Кнопки диалога редактора (DataContext - BaseEditorViewModel).
    /// </summary>
    public partial class BaseEditor : UserControl
    {
        public BaseEditor()
        {
            InitializeComponent();
        }
    }
}
