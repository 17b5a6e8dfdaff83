/*
 * Keeps one shared, observable list of debug log strings.
 */
using Sms_Library;
using System.Collections.ObjectModel;


namespace Sms_Library
{
    public class DebugLog
    {
        /// <summary>
        /// Static, so all code shares one list; CollectionChanged subscribers see each change.
        /// </summary>
        public static ObservableCollection<string> LogDebugTest = new ObservableCollection<string>();
    }
}
