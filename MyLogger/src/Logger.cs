using System;
using System.Collections.ObjectModel;
using System.IO;

namespace MyLogger
{
    /// <summary>
    /// Куда пишется строка журнала.
    /// </summary>
    public enum LogType { ConfiguratorLog, ExchangeLog, dbg, FullLog, ERROR, ProgramLog, File }

    /// <summary>
    /// Уровень строки журнала.
    /// </summary>
    public enum LogsLevel { Error, Debug, Info, ExceptionHand, MAXIMUM, Normal, Exception }

    /// <summary>
    /// Журнал программы: каждая строка со временем пишется в файл папки, которую открывает окно
    /// журнала (LocalApplicationData\EvviNor\logs); строки обмена ещё и попадают в ExchangeLogTemp.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Строки пишутся под этой блокировкой из потоков обмена; под ней же окно журнала читает и
        /// очищает ExchangeLogTemp.
        /// </summary>
        public static readonly object Locker = new object();

        public static string LogDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EvviNor", "logs");

        public static ObservableCollection<string> ExchangeLogTemp { get; set; } = new ObservableCollection<string>();

        public static void WriteLog(string text, LogType type, LogsLevel level)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {text}";
            lock (Locker)
            {
                if (type == LogType.ExchangeLog)
                {
                    ExchangeLogTemp?.Add(line + Environment.NewLine);
                }
                try
                {
                    Directory.CreateDirectory(LogDirectory);
                    File.AppendAllText(Path.Combine(LogDirectory, $"{type}_{DateTime.Now:yyyy-MM-dd}.log"), line + Environment.NewLine);
                }
                catch (Exception)
                {
                    // журнал не должен ронять обмен
                }
            }
        }
    }
}
