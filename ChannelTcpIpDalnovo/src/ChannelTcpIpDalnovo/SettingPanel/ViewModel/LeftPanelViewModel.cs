/*
 * Gives the left settings panel one command, which opens the settings of the DalnovoMessaging
 * instance passed in.
 */
using MVVMSupport;

namespace ChannelTcpIpDalnovo.SettingPanel.ViewModel
{
    public class LeftPanelViewModel : ViewModelBase
    {
        private DalnovoMessaging MainClass;
        public LeftPanelViewModel(DalnovoMessaging dalnovo)
        {
            MainClass = dalnovo;
        }
        private RelayCommand _ShowDalnovoCommand;
        /// <summary>
        /// Built on first read and cached in the backing field, so every binding shares one command
        /// instance.
        /// </summary>
        public RelayCommand ShowDalnovoCommand => _ShowDalnovoCommand ?? (_ShowDalnovoCommand = new RelayCommand(obj =>
                                                  {
                                                      MainClass.ShowSettings();
                                                  }, null));
    }
}
