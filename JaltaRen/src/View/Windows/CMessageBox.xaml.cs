/*
 * Builds a localized modal message box from a message, a title kind and two button kinds, and
 * returns which button closed it. Show creates a fresh window, fills its labels, title and icon
 * through GetButtonText and GetTitle, then blocks in ShowDialog while the click handlers write the
 * shared static result before closing. Closing is intercepted to play a 300 ms horizontal shrink,
 * and the window really closes only once that animation ends, mirroring the grow animation played
 * on load.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MahApps.Metro.Controls;
using ResourcesLib.Properties;

namespace JaltaRen.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для CMessageBox.xaml
    /// </summary>
    public partial class CMessageBox : MetroWindow
    {
        public CMessageBox()
        {
            InitializeComponent();
        }

        public CMessageTitle messageTitle { get; set; }

        /// <summary>
        /// The title kind chooses the caption text and the icon and its colour, and for Info and
        /// Warning it also hides the Cancel button.
        /// </summary>
        public enum CMessageTitle
        {
            Error,
            Info,
            Warning,
            Confirm
        }

        /// <summary>
        /// Maps a title kind to its localized caption; a value outside the enum falls through to
        /// Enum.GetName, which returns null for an undefined number.
        /// </summary>
        public string GetTitle(CMessageTitle value)
        {
            switch (value)
            {
                case CMessageTitle.Error:
                    return ResourcesLib.Properties.Resources.Lang_MesBoxError;

                case CMessageTitle.Info:
                    return ResourcesLib.Properties.Resources.Lang_MessBoxInfo;

                case CMessageTitle.Warning:
                    return ResourcesLib.Properties.Resources.Lang_MesBoxWarning;

                case CMessageTitle.Confirm:
                    return ResourcesLib.Properties.Resources.Lang_MesBoxConfirm;

                default: return Enum.GetName(typeof(CMessageTitle), value);
            }
        }

        public enum CMessageButton
        {
            Ok,
            Yes,
            No,
            Cancel,
            Confirm
        }

        /// <summary>
        /// Maps a button kind to its localized label, with the same Enum.GetName fallback as
        /// GetTitle for any other value.
        /// </summary>
        public string GetButtonText(CMessageButton value)
        {
            switch (value)
            {
                case CMessageButton.Ok:
                    return ResourcesLib.Properties.Resources.Lang_MesBoxButton_Ok;

                case CMessageButton.Yes:
                    return ResourcesLib.Properties.Resources.Lang_MesBoxButton_Yes;

                case CMessageButton.No:
                    return ResourcesLib.Properties.Resources.Lang_MesBoxButton_No;

                case CMessageButton.Cancel:
                    return ResourcesLib.Properties.Resources.Lang_MesBoxButton_Cancel;

                case CMessageButton.Confirm:
                    return ResourcesLib.Properties.Resources.Lang_MesBoxButton_Confirm;

                default:
                    return Enum.GetName(typeof(CMessageButton), value);
            }
        }

        private static CMessageBox cMessageBox;
        private static DialogResult result = System.Windows.Forms.DialogResult.No;

        public static DialogResult Show(string message, CMessageTitle title, CMessageButton okButton, CMessageButton noButton)
        {
            // Reset on every call so an answer left from a previous box cannot leak; closing by
            // any route other than the Ok button leaves No.
            result = System.Windows.Forms.DialogResult.No;
            cMessageBox = new CMessageBox();

            cMessageBox.btnOk.Content = cMessageBox.GetButtonText(okButton);
            cMessageBox.btnCancel.Content = cMessageBox.GetButtonText(noButton);

            cMessageBox.txtMessage.Text = message;
            cMessageBox.Title = cMessageBox.GetTitle(title);

            switch (title)
            {
                case CMessageTitle.Error:
                    cMessageBox.msgLogo.Kind = MaterialDesignThemes.Wpf.PackIconKind.CloseCircle;
                    cMessageBox.msgLogo.Foreground = Brushes.DarkRed;
                    break;

                case CMessageTitle.Info:
                    cMessageBox.msgLogo.Kind = MaterialDesignThemes.Wpf.PackIconKind.Information;
                    cMessageBox.msgLogo.Foreground = Brushes.Blue;
                    // With Cancel collapsed, Ok is widened to span two grid columns.
                    cMessageBox.btnCancel.Visibility = Visibility.Collapsed;
                    cMessageBox.btnOk.SetValue(Grid.ColumnSpanProperty, 2);
                    break;

                case CMessageTitle.Warning:
                    cMessageBox.msgLogo.Kind = MaterialDesignThemes.Wpf.PackIconKind.Warning;
                    cMessageBox.msgLogo.Foreground = Brushes.Yellow;
                    cMessageBox.btnCancel.Visibility = Visibility.Collapsed;
                    cMessageBox.btnOk.SetValue(Grid.ColumnSpanProperty, 2);
                    break;

                case CMessageTitle.Confirm:
                    cMessageBox.msgLogo.Kind = MaterialDesignThemes.Wpf.PackIconKind.QuestionMark;
                    cMessageBox.msgLogo.Foreground = Brushes.Gray;
                    break;
            }

            // Blocks until the window has closed, by which time a click handler has set result if
            // the user pressed a button.
            cMessageBox.ShowDialog();

            return result;
        }

        private void BntOk_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so that Show sees Yes once ShowDialog returns.
            result = System.Windows.Forms.DialogResult.Yes;
            new Border();
            cMessageBox.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            result = System.Windows.Forms.DialogResult.No;
            cMessageBox.Close();
        }

        /// <summary>
        /// Grows the window from zero width to full width in 300 ms; the origin of 0.5,0.5 makes
        /// the scale run out from the horizontal centre.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var LocalAnimation = new Storyboard();
            var Scale = new ScaleTransform(1, 1);
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = Scale;
            var sa = new DoubleAnimation();
            sa.Duration = TimeSpan.FromMilliseconds(300);
            sa.From = 0;
            sa.To = 1;

            LocalAnimation.Children.Add(sa);
            // The path resolves against the ScaleTransform just assigned to RenderTransform, so
            // only ScaleX animates and the height stays as it is.
            Storyboard.SetTargetProperty(sa, new PropertyPath("RenderTransform.ScaleX"));
            Storyboard.SetTarget(sa, this);
            LocalAnimation.Begin();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The first close request is cancelled so the shrink can play; removing this handler
            // first lets the later Close in GrowAnimation_Completed go through instead of being
            // cancelled again.
            Closing -= Window_Closing;
            e.Cancel = true;

            var LocalAnimation = new Storyboard();
            var Scale = new ScaleTransform(1, 1);
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = Scale;
            var sa = new DoubleAnimation();
            sa.Duration = TimeSpan.FromMilliseconds(300);
            sa.From = 1;
            sa.To = 0;

            LocalAnimation.Children.Add(sa);
            Storyboard.SetTargetProperty(sa, new PropertyPath("RenderTransform.ScaleX"));
            Storyboard.SetTarget(sa, this);
            // Completed fires after the 300 ms shrink from ScaleX 1 to 0, and only then is the
            // window really closed.
            sa.Completed += GrowAnimation_Completed;
            LocalAnimation.Begin();
        }

        private void GrowAnimation_Completed(object sender, EventArgs e)
        {
            Close();
        }
    }
}
