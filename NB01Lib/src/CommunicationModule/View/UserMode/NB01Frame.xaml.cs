using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunicationModule.ViewModel.UserMode;

namespace CommunicationModule.View.UserMode
{
    /// <summary>
    /// User-mode settings of the NB-IoT module; the group switches go to the Click* handlers of
    /// its NB01FrameVM.
    /// </summary>
    public partial class NB01Frame : UserControl
    {
        public NB01Frame()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is read on every click. Until DataContext holds an NB01FrameVM it is null, and the
        /// handlers do nothing.
        /// </summary>
        private NB01FrameVM Frame => DataContext as NB01FrameVM;

        private void ConnectionChannelCheckBox_Click(object sender, RoutedEventArgs e) => Frame?.ClickCheckBoxConnectionSettingIgnore(sender, e);

        private void ConnectionChannelTitle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => Frame?.ClickConnectionChannelSettingSend(sender, e);

        /// <summary>
        /// For GPRS, NTP and the new password, the check box click and the title click call two
        /// handlers that both toggle the same Send flag.
        /// </summary>
        private void GprsCheckBox_Click(object sender, RoutedEventArgs e) => Frame?.ClickGprsIgnore(sender, e);

        private void GprsTitle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => Frame?.ClickGprsSend(sender, e);

        private void NtpCheckBox_Click(object sender, RoutedEventArgs e) => Frame?.ClickNtpIgnore(sender, e);

        private void NtpTitle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => Frame?.ClickNtpSend(sender, e);

        private void NewPasswordCheckBox_Click(object sender, RoutedEventArgs e) => Frame?.ClickNewPasswordIgnore(sender, e);

        private void NewPasswordTitle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => Frame?.ClickNewPasswordSend(sender, e);
    }
}
