/*
 * Hosts the main application window, which restores user state when it opens and saves it when it
 * closes, and can be embedded in a Windows Forms tool. The constructor loads the saved culture
 * from a JSON file, creates the shared model, builds the XAML, restores position and size from
 * settings, and sets a MainViewModel as DataContext. When the window closes, it shuts the
 * auxiliary windows, writes the culture back, saves channel, module and window settings, and, when
 * a form hosts it, hooks that form so the WPF application shuts down with the form. The static
 * fields carry the hosting form, the message filter and the open flag between these paths.
 */
using JaltaRen.utils;
using JaltaRen.View.Windows;
using JaltaRen.ViewModel.WindowVM;
using ChannelBase;
using ChannelSupport;
using MahApps.Metro.Controls;
using ModulLib;
using MyLogger;
using Newtonsoft.Json;
using System;
using System.CodeDom;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPFLocalizeExtension.Engine;

namespace JaltaRen.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        private MainViewModel viewModel;
        /// <summary>
        /// Folder under local application data where SavedLang.json is read in the constructor and
        /// written back in MainWin_Closed.
        /// </summary>
        private string PathToSaveStateOnClose;
        /// <summary>
        /// Dispatcher of the thread that built the window, used later to marshal Shutdown back onto
        /// that thread.
        /// </summary>
        private System.Windows.Threading.Dispatcher _AppDispatcher;
        public static MainWindow ForAdminTools;
        /// <summary>
        /// Set true by the constructor and by GetMainWindow and false in MainWin_Closed;
        /// AdminTools_Activated reads it to tell whether the window has closed.
        /// </summary>
        public static bool IsOpen;
        public static System.Globalization.CultureInfo CultureFromAdminTools=null;
        public static MsgFilter Msgfilter = null;
        /// <summary>
        /// Hosting form set by GetMainWindow; when it is non-null, explicit shutdown mode and the
        /// form event hooks in MainWin_Closed come into play.
        /// </summary>
        public static System.Windows.Forms.Form AdminTools = null;
        public static Func<int> CallWhenAdminToolsDown = null;
        public static System.Windows.Threading.Dispatcher FormDispatcher;
        public MainWindow()
        {
            IsOpen = true;
            PathToSaveStateOnClose = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\EvviNor";
          
            try
            {
                // Any failure here, such as a missing file or unreadable JSON, lands in the catch,
                // which logs it and falls back to the current culture.
                var savedLang = JsonConvert.DeserializeObject<System.Globalization.CultureInfo>(File.ReadAllText(PathToSaveStateOnClose + "\\SavedLang.json"), new JsonSerializerSettings
                { TypeNameHandling = TypeNameHandling.Auto });

                LocalizeDictionary.Instance.Culture = savedLang;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source, LogType.ERROR, LogsLevel.MAXIMUM);
                LocalizeDictionary.Instance.Culture = System.Globalization.CultureInfo.CurrentCulture;
            }

            try
            {
                
                // A failure to create the model is only logged, and construction carries on.
                ModelInitializator.Create();
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message + "\n" + ex.Source, LogType.ERROR, LogsLevel.MAXIMUM);
            }



            _AppDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            
            InitializeComponent();


            //Установка размера главного окна
            
            if (Properties.Settings.Default.Maximized)
                this.WindowState = WindowState.Maximized;
            else
            {
                // Each stored bound is applied only when it is not infinite; an infinite value
                // leaves that position or size at what the XAML gave it.
                if (Properties.Settings.Default.Top != double.PositiveInfinity && Properties.Settings.Default.Top != double.NegativeInfinity)

                    this.Top = Properties.Settings.Default.Top;
                if (Properties.Settings.Default.Left != double.PositiveInfinity && Properties.Settings.Default.Left != double.NegativeInfinity)
                    this.Left = Properties.Settings.Default.Left;
                if (Properties.Settings.Default.Height != double.PositiveInfinity && Properties.Settings.Default.Height != double.NegativeInfinity)
                    this.Height = Properties.Settings.Default.Height;
                if (Properties.Settings.Default.Width != double.PositiveInfinity && Properties.Settings.Default.Width != double.NegativeInfinity)
                    this.Width = Properties.Settings.Default.Width;
            }
            
            viewModel = new MainViewModel();

            this.DataContext = viewModel;
            // Key presses in the window go to the view model's OpenDebugLog handler.
            KeyDown += viewModel.OpenDebugLog;
        }

        public static void ShowUtil(nint wnd,System.Windows.Forms.Form form)
        {
            ForAdminTools = new MainWindow();
            ForAdminTools.ShowDialog();
        }

        /// <summary>
        /// Entry point for a Windows Forms host: OnExplicitShutdown keeps the WPF application
        /// running after this window closes, so it ends only through AdminTools_FormClosing. The
        /// window is also kept out of the taskbar.
        /// </summary>
        public static MainWindow GetMainWindow(System.Windows.Forms.Form form)
        {
            ForAdminTools = new MainWindow();
            AdminTools = form;
            System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            IsOpen = true;
            ForAdminTools.ShowInTaskbar = false;
            return ForAdminTools;
        }

        private void MainWin_Closed(object sender, EventArgs e)
        {

            // Auxiliary windows are closed through their static instances first, so that none
            // outlives the main window.
            if (LogWindow.cMessageBox != null)
            {
                LogWindow.Close(true);
            }
            if (SendString.sendString != null)
            {
                SendString.Close(true);
            }

            if (DebugWindow.cMessageBox != null)
            {
                DebugWindow.Close(true);
            }
            

            //сохранение настроек языка
            var json = JsonConvert.SerializeObject(LocalizeDictionary.Instance.Culture, Formatting.Indented,
                        new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
            File.WriteAllText(PathToSaveStateOnClose + "\\SavedLang.json", json);


            IsOpen = false;
            //снимаем хук мыши
            try
            {
                // Errors from stopping the mouse hook are ignored, so the remaining save steps
                // still run.
                MouseHook.stop();
            }
            catch (Exception){}
            //Сохраняем значения каналов
            foreach (var el in ModelInitializator.Model.Channels.Values) 
                el.SaveSetting();
            //сохраняем значения модулей
            foreach (var el in ModelInitializator.Model.Moduls.Values)
                el.SaveSetting();
            //сохраняем размеры окна
            if (WindowState == WindowState.Maximized)
            {
                // When the window is maximized, RestoreBounds holds its normal-state rectangle, so
                // that rectangle is stored together with the Maximized flag; the next start then
                // maximizes the window, and the restored size comes from those bounds.
                Properties.Settings.Default.Top = RestoreBounds.Top;
                Properties.Settings.Default.Left = RestoreBounds.Left;
                Properties.Settings.Default.Height = RestoreBounds.Height;
                Properties.Settings.Default.Width = RestoreBounds.Width;
                Properties.Settings.Default.Maximized = true;
            }
            else
            {
                Properties.Settings.Default.Top = this.Top;
                Properties.Settings.Default.Left = this.Left;
                Properties.Settings.Default.Height = this.Height;
                Properties.Settings.Default.Width = this.Width;
                Properties.Settings.Default.Maximized = false;
            }

            Properties.Settings.Default.Save();
            try
            {
                // If the channels have no CommUSB entry, FirstOrDefault yields a pair whose Value
                // is null, and the exception that follows is caught here.
                ModelInitializator.Model.Channels.FirstOrDefault((x) => x.Key == SendingChannel.CommUSB).Value.Close();
            }
            catch(Exception){}
            GC.Collect();
            // The handlers are attached only once this window has closed: the form's next
            // activation removes the message filter, and closing the form shuts down the WPF
            // application.
            if (AdminTools != null)
            {
                AdminTools.Activated += AdminTools_Activated;
                AdminTools.FormClosing += AdminTools_FormClosing;
            }
        }

        private void AdminTools_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (_AppDispatcher != null)
            {
                // Shutdown is queued on the dispatcher captured in the constructor, because the
                // Application must be shut down from its own thread.
                _AppDispatcher.BeginInvoke(new Action(delegate
                {
                    System.Windows.Application.Current.Shutdown();
                }));
            }
        }

        private void AdminTools_Activated(object sender, EventArgs e)
        {
            try
            {
                if (!MainWindow.IsOpen)
                {
                    // Runs only after the window has closed; the handler then unsubscribes itself,
                    // so the filter is removed once.
                    MainWindow.RemoveToFormMessageFilter();
                    MainWindow.AdminTools.Activated-= AdminTools_Activated;
                }               
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stores the form's dispatcher and registers the filter with the Windows Forms message
        /// loop; the same Msgfilter reference is what RemoveToFormMessageFilter unregisters.
        /// </summary>
        public static void AddToFormMessageFilter(System.Windows.Threading.Dispatcher formDisp, System.Windows.Forms.IMessageFilter fltr)
        {
            FormDispatcher=formDisp;
            Msgfilter = fltr as MsgFilter;
            System.Windows.Forms.Application.AddMessageFilter(Msgfilter);
        }

        public static void RemoveToFormMessageFilter()
        {
            System.Windows.Forms.Application.RemoveMessageFilter(Msgfilter);
        }

        private void Event(object sender, EventArgs e)
        {
            Console.WriteLine("Left mouse click!");
        }

        private void MainWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-applies explicit shutdown mode on load when a form hosts the window, as
            // GetMainWindow does.
            if (AdminTools != null)
            {
                System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }
        }

        /// <summary>
        /// One send-string window with this window's view model: opened once, then brought to the
        /// front.
        /// </summary>
        private void OpenSendString(object sender, RoutedEventArgs e)
        {
            if (SendString.sendString == null)
                SendString.Open(DataContext);
            else
                SendString.DoActive();
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
