/*
 * Keeps a single send-string window in a static field: Open creates and shows it with the caller's
 * DataContext, DoActive brings it to the front, and Close(bool) closes it and clears the field.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace JaltaRen.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для SendString.xaml
    /// </summary>
    public partial class SendString : MetroWindow
    {
        public static SendString sendString;
        public SendString()
        {
            InitializeComponent();
           
        }

        public static void Open(object DataContext)
        {
            sendString = new SendString();
            sendString.DataContext = DataContext;
            sendString.Show();
        }

        public static void DoActive()
        {
            sendString.Activate();
        }

        public static void Close(bool some)
        {
            sendString.Close();
            sendString = null;
        }

        private void MetroWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the field when the user closes the window lets the next Open create a fresh
            // one.
            sendString = null;
        }
    }
}
