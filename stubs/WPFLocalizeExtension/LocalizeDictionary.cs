// Замена библиотеки WPFLocalizeExtension (пакет не отдаётся NuGet'ом здесь): только члены,
// которые вызывают программа и XAML её частей, - текущая культура (как у библиотеки, потоку ставятся и
// CurrentUICulture, и CurrentCulture), список культур, для которых есть ресурсы, чтение
// локализованного значения по ключу "Сборка:Словарь:Ключ" и расширение разметки
// {lex:Loc Сборка:Словарь:Ключ} под XAML-пространством библиотеки, значение которого
// перечитывается при смене культуры.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Data;
using System.Windows.Markup;
using WPFLocalizeExtension.Engine;

[assembly: XmlnsDefinition("https://github.com/XAMLMarkupExtensions/WPFLocalizeExtension", "WPFLocalizeExtension.Extensions")]

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary : INotifyPropertyChanged
    {
        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Культура интерфейса: её берут ресурсы (ResourceManager без своей культуры), поток UI и новые потоки.
        /// Она же CurrentCulture: по её имени модули берут тексты из своих файлов описания. Смену слышат
        /// привязки {lex:Loc}.
        /// </summary>
        public CultureInfo Culture
        {
            get { return CultureInfo.CurrentUICulture; }
            set
            {
                CultureInfo.DefaultThreadCurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                Thread.CurrentThread.CurrentCulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Culture)));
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
    /// <summary>
    /// {lex:Loc Сборка:Словарь:Ключ}: привязка OneWay к LocalizeDictionary.Instance.Culture, которая при каждой
    /// смене культуры читает значение по ключу заново. Что отдать цели, решает Binding.ProvideValue: свойству
    /// зависимости - выражение привязки, Setter.Value - саму привязку (её ставит стиль).
    /// </summary>
    public class LocExtension : MarkupExtension, IValueConverter
    {
        private readonly string key;

        public LocExtension(string key)
        {
            this.key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding(nameof(LocalizeDictionary.Culture)) { Source = LocalizeDictionary.Instance, Mode = BindingMode.OneWay, Converter = this };
            return binding.ProvideValue(serviceProvider);
        }

        // Convert и ConvertBack открытые, а не явные: явная реализация интерфейса WPF попала бы в фасад тестов
        // (tests/WpfFacade.cs) с параметрами object, и другие конвертеры сборок перестали бы там загружаться.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetLocalizedValue<object>(key, value as CultureInfo, null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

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
