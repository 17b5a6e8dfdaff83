// Замена библиотеки WPFLocalizeExtension (пакет не отдаётся NuGet'ом здесь): только члены,
// которые вызывает программа, - текущая культура, список культур, для которых есть ресурсы,
// и чтение локализованного значения по ключу "Сборка:Словарь:Ключ".
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary
    {
        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        /// <summary>
        /// Культура интерфейса: её берут ресурсы (ResourceManager без своей культуры) и поток UI.
        /// </summary>
        public CultureInfo Culture
        {
            get { return CultureInfo.CurrentUICulture; }
            set
            {
                CultureInfo.DefaultThreadCurrentUICulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }

        /// <summary>
        /// Нейтральная культура и все, для которых рядом с программой лежат спутниковые сборки ресурсов
        /// загруженных сборок, локализуемых через эту библиотеку (ссылающихся на неё).
        /// </summary>
        public ObservableCollection<CultureInfo> MergedAvailableCultures
        {
            get
            {
                var cultures = new ObservableCollection<CultureInfo> { CultureInfo.InvariantCulture };
                var satellites = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == "WPFLocalizeExtension"))
                    .Select(a => a.GetName().Name + ".resources.dll").ToList();
                foreach (var dir in Directory.GetDirectories(AppContext.BaseDirectory))
                {
                    if (!satellites.Any(s => File.Exists(Path.Combine(dir, s))))
                    {
                        continue;
                    }
                    try
                    {
                        cultures.Add(CultureInfo.GetCultureInfo(Path.GetFileName(dir)));
                    }
                    catch (CultureNotFoundException)
                    {
                    }
                }
                return cultures;
            }
        }
    }
}

namespace WPFLocalizeExtension.Extensions
{
    public class LocExtension
    {
        /// <summary>
        /// key - "Сборка:Словарь:Ключ"; словарь ищется в загруженной сборке как Сборка.Properties.Словарь
        /// или Сборка.Словарь. Без значения - default(T).
        /// </summary>
        public static T GetLocalizedValue<T>(string key, CultureInfo targetCulture, System.Windows.DependencyObject target)
        {
            var parts = key.Split(':');
            if (parts.Length != 3)
            {
                return default(T);
            }
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == parts[0]);
            if (assembly == null)
            {
                return default(T);
            }
            var names = assembly.GetManifestResourceNames();
            foreach (var baseName in new[] { $"{parts[0]}.Properties.{parts[1]}", $"{parts[0]}.{parts[1]}" })
            {
                if (names.Contains(baseName + ".resources"))
                {
                    var value = new ResourceManager(baseName, assembly).GetObject(parts[2], targetCulture ?? CultureInfo.CurrentUICulture);
                    return value is T typed ? typed : default(T);
                }
            }
            return default(T);
        }
    }
}
