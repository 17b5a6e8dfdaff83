/*
 * Exposes the cultures that WPFLocalizeExtension's LocalizeDictionary singleton lists as
 * available.
 */
using WPFLocalizeExtension.Engine;
using System.Collections.ObjectModel;
using System.Globalization;

namespace ResourcesLib
{
    public class ResClass
    {
        public static ObservableCollection<CultureInfo> GetLangCollection()
        {
            // Hands back the library's own observable collection instead of building a list.
            return LocalizeDictionary.Instance.MergedAvailableCultures;
        }
    }

}
