/*
 * Opens the debug window without blocking, bound to a caller-supplied data context, and keeps the
 * latest instance in a static field for the static Close and Activate calls.
 */
using System;
using System.Windows;
using MahApps.Metro.Controls;

namespace JaltaRen.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для DebugWindow.xaml
    /// </summary>
    public partial class DebugWindow : MetroWindow
    {
        public DebugWindow()
        {
            InitializeComponent();
        }

        public static DebugWindow cMessageBox;

        public static void Show(object DataContext)
        {
            cMessageBox = new DebugWindow();
            cMessageBox.DataContext = DataContext;
            // Show is non-modal, so it returns at once; the Closed handler clears cMessageBox
            // whichever way the window is shut.
            cMessageBox.Show();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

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
    }
}
