using System.Windows.Media;

namespace GSM4Lib.Parser.ViewModel
{
    /// <summary>
    /// Parsed state of one GSM IV module: the GSM II container (GSM2Lib) with the two values the
    /// GSM IV status view also shows, the colour of the module type (red for a module of another
    /// platform) and the signal level icon.
    /// </summary>
    public class StatusDiscConteiner : GSM2Lib.Parser.ViewModel.StatusDiscConteiner
    {
        private Brush _ModuleTypeColor;
        private ImageSource _NetSignalImage;

        public Brush ModuleTypeColor { get { return _ModuleTypeColor; } set { _ModuleTypeColor = value; OnPropertyChanged("ModuleTypeColor"); } }

        public ImageSource NetSignalImage { get { return _NetSignalImage; } set { _NetSignalImage = value; OnPropertyChanged("NetSignalImage"); } }

        /// <summary>
        /// Resets the parsed fields, these two included, before the replies are parsed again.
        /// </summary>
        public new void ReturnToDefaultAllField()
        {
            base.ReturnToDefaultAllField();
            ModuleTypeColor = null;
            NetSignalImage = null;
        }
    }
}
