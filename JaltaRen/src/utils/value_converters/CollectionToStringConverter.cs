/*
 * A multi-binding converter that joins the first bound ObservableCollection<string> into one
 * string with no separator. If the first value is not such a collection, the result is an empty
 * string. A failed join is logged to file and clears the collection. Converting back is not
 * supported.
 */
using MyLogger;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace JaltaRen.utils.value_converters
{
    public class CollectionToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var collection = values[0] as ObservableCollection<string>;
            // The logger adds lines from the exchange's threads under Logger.Locker, so they are
            // read under it as well.
            lock (Logger.Locker)
            {
                // Past 300 lines the bound collection itself, not a copy, is emptied, so the
                // displayed text restarts from nothing.
                if (collection != null && collection.Count > 300)
                    collection.Clear();
                try
                {
                    if (collection != null && collection.Count > 0)
                    {
                        return string.Join("", collection);
                    }

                    return string.Empty;

                }
                catch (Exception ex)
                {
                    Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace,
                        LogType.File,
                        LogsLevel.Exception);
                    collection.Clear();
                    return string.Empty;
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
