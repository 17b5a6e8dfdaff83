using MyLogger;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace JaltaRen
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            var curAssemblyDir = Directory.GetCurrentDirectory();
            foreach (var dllAssm in Directory.GetFiles(curAssemblyDir, "*.dll", SearchOption.AllDirectories))
                try
                {
                    Assembly.LoadFrom(dllAssm);
                }
                catch (Exception)
                {
                }

            base.OnStartup(e);
            SetupExceptionHandling();
        }

        #region ExceptionHandling
        private void SetupExceptionHandling()
        {
            AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;

            DispatcherUnhandledException += AppDomain_DispatcherUnhandledException;

            TaskScheduler.UnobservedTaskException += AppDomain_UnobservedTaskException;
        }
        private void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogUnhandledException((Exception)e.ExceptionObject, "AppDomain.UnhandledException");
            MessageBox.Show(((Exception)e.ExceptionObject).Message + "      \n\r" + ((Exception)e.ExceptionObject).StackTrace,
                        "AppDomain.UnhandledException");
        }
        private void AppDomain_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogUnhandledException(e.Exception, "Application.Current.DispatcherUnhandledException");
            MessageBox.Show(e.Exception.Message + "      \n\r" + e.Exception.StackTrace,
                       "Application.Current.DispatcherUnhandledException");
            e.Handled = true;
        }
        private void AppDomain_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            LogUnhandledException(e.Exception, "TaskScheduler.UnobservedTaskException");
            MessageBox.Show(e.Exception.Message,
                      "TaskScheduler.UnobservedTaskException");
        }
        private void LogUnhandledException(Exception exception, string source)
        {
            string message = $"Unhandled exception ({source})";
            try
            {
                AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
                message = string.Format("Unhandled exception in {0} v{1}", assemblyName.Name, assemblyName.Version);
            }
            catch (Exception ex)
            {
                Logger.WriteLog($"{ex.Message}\n{ex.Source}\n{ex.StackTrace}", LogType.dbg, LogsLevel.ExceptionHand);
            }
            finally
            {
                Logger.WriteLog($"{exception.Message}\n{exception.Source}\n{exception.StackTrace}", LogType.dbg, LogsLevel.ExceptionHand);
            }
        }
        #endregion
        [STAThread]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            SplashScreen SplashScreen = new SplashScreen("resources/logosplash.bmp");
            SplashScreen.Show(true);
            App app=new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
