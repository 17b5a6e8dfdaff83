using System.Reflection;
using WPFLocalizeExtension.Extensions;

namespace JaltaRen.utils.Localizaton
{
    /// <summary>
    /// Class responsible for providing access to the localized resource using the specified parameters.
    /// </summary>
    public static class LocalizationProvider
    {


        /// <summary>
        /// Gets the localized value for the specified resource key and resource file using the calling assembly name.
        /// </summary>
        /// <typeparam name="T">Represents the expected type of the localized resource.</typeparam>
        /// <param name="key">Represents the value for the accessor key.</param>
        /// <returns>The localized resource of the provided key.</returns>
        public static T GetLocalizedValue<T>(string key)
        {
            // Resolves the key in the Resources of the assembly that called this method, using the
            // format "Assembly:Resources:key".
            string assembly = Assembly.GetCallingAssembly().GetName().Name;
            return LocExtension.GetLocalizedValue<T>($"{assembly}:Resources:{key}", null, null);
        }
    }
}
