using ChannelSupport;
using MahApps.Metro.Controls;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace JaltaRen.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для LogWindow.xaml
    /// </summary>
    public partial class LogWindow : MetroWindow
    {
        public LogWindow()
        {
            InitializeComponent();
        }

        public static LogWindow cMessageBox;
        /// <summary>
        /// Per-user folder under LocalApplicationData, resolved once when the class is first used.
        /// </summary>
        private static string PathToSaveStateOnClose = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor\\logs";

        /// <summary>
        /// Non-modal: returns at once. Each call replaces the static reference, so Close and
        /// Activate reach only the latest window.
        /// </summary>
        public static void Show(object DataContext)
        {
            cMessageBox = new LogWindow();
            cMessageBox.DataContext = DataContext;
            cMessageBox.Show();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Creates the folder first if it is missing, so there is always something to open.
        /// Process.Start with a folder path, through the shell, opens it in the Windows file browser.
        /// </summary>
        private void OpenPlaceLog(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(PathToSaveStateOnClose))
            {
                Process.Start(new ProcessStartInfo(PathToSaveStateOnClose) { UseShellExecute = true });
            }
            else
            {
                Directory.CreateDirectory(PathToSaveStateOnClose);
                Process.Start(new ProcessStartInfo(PathToSaveStateOnClose) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Needs an open window from Show, because cMessageBox is null after any close.
        /// </summary>
        public static void Close(bool some)
        {
            cMessageBox.Close();
            cMessageBox = null;
        }

        public static void Activate(bool some)
        {
            cMessageBox.Activate();
        }

        private void MetroWindow_Closed(object sender, EventArgs e)
        {
            cMessageBox = null;
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
