using System.Configuration;

namespace JaltaRen.Properties
{
    /// <summary>
    /// Пользовательские настройки программы (user.config): пароль доступа, выбранный тип модуля,
    /// язык, время открытия прямого канала и положение главного окна.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a wrapper whose property access takes a lock, so every caller
        /// shares one locked instance.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Each value is stored per user. Until Save has written one, the DefaultSettingValue text
        /// is converted to the property type.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("12345678")]
        public string Password
        {
            get { return (string)this[nameof(Password)]; }
            set { this[nameof(Password)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("GSM II")]
        public string SelectedModulType
        {
            get { return (string)this[nameof(SelectedModulType)]; }
            set { this[nameof(SelectedModulType)] = value; }
        }

        /// <summary>
        /// The language command writes here the index of the culture it just applied, so 0 means
        /// the first culture in its rotation.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SaveCurrentCulture
        {
            get { return (int)this[nameof(SaveCurrentCulture)]; }
            set { this[nameof(SaveCurrentCulture)] = value; }
        }

        /// <summary>
        /// This is stored as text rather than int. MainViewModel parses it and uses 5 when parsing
        /// fails or gives 0.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public string DirectTimeOpen
        {
            get { return (string)this[nameof(DirectTimeOpen)]; }
            set { this[nameof(DirectTimeOpen)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Maximized
        {
            get { return (bool)this[nameof(Maximized)]; }
            set { this[nameof(Maximized)] = value; }
        }

        /// <summary>
        /// MainWindow applies Top, Left, Height and Width only when Maximized is false. A new user
        /// gets 100, 100, 720 and 1100.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public double Top
        {
            get { return (double)this[nameof(Top)]; }
            set { this[nameof(Top)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public double Left
        {
            get { return (double)this[nameof(Left)]; }
            set { this[nameof(Left)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("720")]
        public double Height
        {
            get { return (double)this[nameof(Height)]; }
            set { this[nameof(Height)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1100")]
        public double Width
        {
            get { return (double)this[nameof(Width)]; }
            set { this[nameof(Width)] = value; }
        }
    }
}
