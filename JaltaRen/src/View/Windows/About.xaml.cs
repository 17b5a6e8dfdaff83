/*
 * Shows the program's About window as a modal dialog with a caller-supplied data context, and
 * keeps the open instance in a static field so the static Close and Activate calls can reach it.
 * That field is cleared by those calls, by the Ok button and by the window's Closed event. The
 * assembly version is read once into a static string for the window to use.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using MahApps.Metro.Controls;

namespace JaltaRen.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для About.xaml
    /// </summary>
    public partial class About : MetroWindow
    {
        public About()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
        }

        public static About cMessageBox;

        /// <summary>
        /// Версия программы (её сборки), которую показывает заголовок окна "О программе".
        /// </summary>
        public static string versionCS = typeof(About).Assembly.GetName().Version.ToString();

        public static void Show(object DataContext)
        {
            cMessageBox = new About();
            cMessageBox.DataContext = DataContext;
            // ShowDialog is modal, so Show does not return until the window has closed.
            cMessageBox.ShowDialog();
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

        private void btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            cMessageBox.Close();
            cMessageBox = null;
        }
    }
}
