namespace ResourcesLib.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Этот класс был автоматически создан с помощью StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ResourcesLib.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message from {0} ({1}):&#xD;&#xA;{2}
        ///
        ///Received at:  {3}
        ///Sent at: {4}.
        /// </summary>
        public static string aknsfoafouaboibsfoiabofsa {
            get {
                return ResourceManager.GetString("aknsfoafouaboibsfoiabofsa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JaltaRen.
        /// </summary>
        public static string MainTitle {
            get {
                return ResourceManager.GetString("MainTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List is empty.
        /// </summary>
        public static string EmptySmsList {
            get {
                return ResourceManager.GetString("EmptySmsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 00 - Прямой контроль окончен.
        /// </summary>
        public static string ERR_01 {
            get {
                return ResourceManager.GetString("ERR_01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 01 - Произошёл таймаут при ожидании данных от счётчика.
        /// </summary>
        public static string ERR_02 {
            get {
                return ResourceManager.GetString("ERR_02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 10 - Метод доен.
        /// </summary>
        public static string ERR_03 {
            get {
                return ResourceManager.GetString("ERR_03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 11 - От счётчика получен NAK.
        /// </summary>
        public static string ERR_04 {
            get {
                return ResourceManager.GetString("ERR_04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 20 - Неверный пароль.
        /// </summary>
        public static string ERR_05 {
            get {
                return ResourceManager.GetString("ERR_05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 30 - Неверный ответ.
        /// </summary>
        public static string ERR_06 {
            get {
                return ResourceManager.GetString("ERR_06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 60 - Не выделена очередь.
        /// </summary>
        public static string ERR_EMPTY_RECIEVE {
            get {
                return ResourceManager.GetString("ERR_EMPTY_RECIEVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 70 - Идёт процесс восстановления стека.
        /// </summary>
        public static string ERR_RECOVER {
            get {
                return ResourceManager.GetString("ERR_RECOVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 80 - Неизвестный код.
        /// </summary>
        public static string ERR_XX {
            get {
                return ResourceManager.GetString("ERR_XX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка. У модема не задан СОМ порт.
        /// </summary>
        public static string Error_Modem_EmptyComPort {
            get {
                return ResourceManager.GetString("Error_Modem_EmptyComPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка. Не удалось инициализировать работу модема.
        /// </summary>
        public static string Error_Modem_FailWork {
            get {
                return ResourceManager.GetString("Error_Modem_FailWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Что-то пошло не так при сохранении сообщения.&#xA; Подробности: {0}.
        /// </summary>
        public static string ErrorMessageSave {
            get {
                return ResourceManager.GetString("ErrorMessageSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка выбора хранилища.
        /// </summary>
        public static string ErrorStorageSelection {
            get {
                return ResourceManager.GetString("ErrorStorageSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка.
        /// </summary>
        public static string ErrorStorageSelectionCaption {
            get {
                return ResourceManager.GetString("ErrorStorageSelectionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Everything.
        /// </summary>
        public static string Everything {
            get {
                return ResourceManager.GetString("Everything", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-01:00.
        /// </summary>
        public static string GMT_Minus_1 {
            get {
                return ResourceManager.GetString("GMT_Minus_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-10:00.
        /// </summary>
        public static string GMT_Minus_10 {
            get {
                return ResourceManager.GetString("GMT_Minus_10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-11:00.
        /// </summary>
        public static string GMT_Minus_11 {
            get {
                return ResourceManager.GetString("GMT_Minus_11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-02:00.
        /// </summary>
        public static string GMT_Minus_2 {
            get {
                return ResourceManager.GetString("GMT_Minus_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-03:00.
        /// </summary>
        public static string GMT_Minus_3 {
            get {
                return ResourceManager.GetString("GMT_Minus_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-04:00.
        /// </summary>
        public static string GMT_Minus_4 {
            get {
                return ResourceManager.GetString("GMT_Minus_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-05:00.
        /// </summary>
        public static string GMT_Minus_5 {
            get {
                return ResourceManager.GetString("GMT_Minus_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-06:00.
        /// </summary>
        public static string GMT_Minus_6 {
            get {
                return ResourceManager.GetString("GMT_Minus_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-07:00.
        /// </summary>
        public static string GMT_Minus_7 {
            get {
                return ResourceManager.GetString("GMT_Minus_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-08:00.
        /// </summary>
        public static string GMT_Minus_8 {
            get {
                return ResourceManager.GetString("GMT_Minus_8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT-09:00.
        /// </summary>
        public static string GMT_Minus_9 {
            get {
                return ResourceManager.GetString("GMT_Minus_9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+00:00.
        /// </summary>
        public static string GMT_Plus_0 {
            get {
                return ResourceManager.GetString("GMT_Plus_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+01:00.
        /// </summary>
        public static string GMT_Plus_1 {
            get {
                return ResourceManager.GetString("GMT_Plus_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+10:00.
        /// </summary>
        public static string GMT_Plus_10 {
            get {
                return ResourceManager.GetString("GMT_Plus_10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+11:00.
        /// </summary>
        public static string GMT_Plus_11 {
            get {
                return ResourceManager.GetString("GMT_Plus_11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+12:00.
        /// </summary>
        public static string GMT_Plus_12 {
            get {
                return ResourceManager.GetString("GMT_Plus_12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+02:00.
        /// </summary>
        public static string GMT_Plus_2 {
            get {
                return ResourceManager.GetString("GMT_Plus_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+03:00.
        /// </summary>
        public static string GMT_Plus_3 {
            get {
                return ResourceManager.GetString("GMT_Plus_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+04:00.
        /// </summary>
        public static string GMT_Plus_4 {
            get {
                return ResourceManager.GetString("GMT_Plus_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+05:00.
        /// </summary>
        public static string GMT_Plus_5 {
            get {
                return ResourceManager.GetString("GMT_Plus_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+06:00.
        /// </summary>
        public static string GMT_Plus_6 {
            get {
                return ResourceManager.GetString("GMT_Plus_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+07:00.
        /// </summary>
        public static string GMT_Plus_7 {
            get {
                return ResourceManager.GetString("GMT_Plus_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+08:00.
        /// </summary>
        public static string GMT_Plus_8 {
            get {
                return ResourceManager.GetString("GMT_Plus_8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GMT+09:00.
        /// </summary>
        public static string GMT_Plus_9 {
            get {
                return ResourceManager.GetString("GMT_Plus_9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to *INVALID_ANSWER*.
        /// </summary>
        public static string INVALID_ANSWER {
            get {
                return ResourceManager.GetString("INVALID_ANSWER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to INVALID_BCC.
        /// </summary>
        public static string INVALID_BCC {
            get {
                return ResourceManager.GetString("INVALID_BCC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to INVALID_PASSWORD.
        /// </summary>
        public static string INVALID_PASSWORD {
            get {
                return ResourceManager.GetString("INVALID_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка. Не верная скорость обмена COM - порта.
        /// </summary>
        public static string InvalidComPortBaudRate {
            get {
                return ResourceManager.GetString("InvalidComPortBaudRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка. Неверный COM - порт.
        /// </summary>
        public static string InvalidComPortName {
            get {
                return ResourceManager.GetString("InvalidComPortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный пароль.
        /// </summary>
        public static string InvalidPassword {
            get {
                return ResourceManager.GetString("InvalidPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный номер телефона.
        /// </summary>
        public static string InvalidPhoneNumber {
            get {
                return ResourceManager.GetString("InvalidPhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверное значение тайм - аут!&#xA; Реальное значение тайм - аута: {0}.
        /// </summary>
        public static string InvalidTimeOut {
            get {
                return ResourceManager.GetString("InvalidTimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тайм-аут не может быть меньше 5000!.
        /// </summary>
        public static string InvalidTimeOut5000ms {
            get {
                return ResourceManager.GetString("InvalidTimeOut5000ms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск Сети.
        /// </summary>
        public static string Lang_AbonNumber {
            get {
                return ResourceManager.GetString("Lang_AbonNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to О программе.
        /// </summary>
        public static string Lang_About {
            get {
                return ResourceManager.GetString("Lang_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the program's feedback and technical support contacts.
        /// </summary>
        public static string Lang_AboutContact {
            get {
                return ResourceManager.GetString("Lang_AboutContact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Программа предназначена в подготовке SIM карт и IoT модулей для использования в счетчиках.
        ///
        ///Программа позволяет настроить различные параметры, необходимые для корректной работы модулей в составе приборов учёта электроэнергии.
        ///
        ///Возможные решаемые задачи: 
        ///
        ///Проверка состояния модуля
        ///Потеря уровня приема
        ///Потеря IP адреса
        ///Ошибки регистрации в сети
        ///Изменение состояния модуля
        ///
        ///Многие позиции программы содержат подсказки при наведении курсора.
        ///
        ///
        ///Лицензионные условия.
        /// </summary>
        public static string Lang_AboutDescription {
            get {
                return ResourceManager.GetString("Lang_AboutDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Техническая информация.
        /// </summary>
        public static string Lang_AboutInfomation {
            get {
                return ResourceManager.GetString("Lang_AboutInfomation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Neoway M590/M660 Diagnostics and Configuration.
        /// </summary>
        public static string Lang_AboutProgramm {
            get {
                return ResourceManager.GetString("Lang_AboutProgramm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the company web site.
        /// </summary>
        public static string Lang_AboutSite {
            get {
                return ResourceManager.GetString("Lang_AboutSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Версия программы.
        /// </summary>
        public static string Lang_AboutVersion {
            get {
                return ResourceManager.GetString("Lang_AboutVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск Сети.
        /// </summary>
        public static string Lang_AllNet {
            get {
                return ResourceManager.GetString("Lang_AllNet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Точка входа APN.
        /// </summary>
        public static string Lang_Apn {
            get {
                return ResourceManager.GetString("Lang_Apn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AuthType.
        /// </summary>
        public static string Lang_AuthType {
            get {
                return ResourceManager.GetString("Lang_AuthType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CHAP.
        /// </summary>
        public static string Lang_AuthType_CHAP {
            get {
                return ResourceManager.GetString("Lang_AuthType_CHAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string Lang_AuthType_None {
            get {
                return ResourceManager.GetString("Lang_AuthType_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PAP.
        /// </summary>
        public static string Lang_AuthType_PAP {
            get {
                return ResourceManager.GetString("Lang_AuthType_PAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Проверка Баланса.
        /// </summary>
        public static string Lang_BalanceCheck {
            get {
                return ResourceManager.GetString("Lang_BalanceCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка шаблона. Заполните все поищии.
        /// </summary>
        public static string Lang_BalanceTamplateError {
            get {
                return ResourceManager.GetString("Lang_BalanceTamplateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка шаблона. Регулярное выражения должно включать скобки для поиска частей числа.
        /// </summary>
        public static string Lang_BalanceTamplateError_Regex {
            get {
                return ResourceManager.GetString("Lang_BalanceTamplateError_Regex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAT-M1.
        /// </summary>
        public static string Lang_CatM1 {
            get {
                return ResourceManager.GetString("Lang_CatM1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим работы.
        /// </summary>
        public static string Lang_CellularMode {
            get {
                return ResourceManager.GetString("Lang_CellularMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DALNOVO сервер/клиент.
        /// </summary>
        public static string Lang_DalnovoClientOrServer {
            get {
                return ResourceManager.GetString("Lang_DalnovoClientOrServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Обмен для типа&quot;DALNOVO&quot;:.
        /// </summary>
        public static string Lang_DalnovoExhange {
            get {
                return ResourceManager.GetString("Lang_DalnovoExhange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dalnovo ошибка хз.
        /// </summary>
        public static string Lang_DalnovoStateErr {
            get {
                return ResourceManager.GetString("Lang_DalnovoStateErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Получили ответ.
        /// </summary>
        public static string Lang_DalnovoStateGainAns {
            get {
                return ResourceManager.GetString("Lang_DalnovoStateGainAns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Наименование состонияя.
        /// </summary>
        public static string Lang_DalnovoStateName {
            get {
                return ResourceManager.GetString("Lang_DalnovoStateName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Устанавливается соединение.
        /// </summary>
        public static string Lang_DalnovoStateNoConnect {
            get {
                return ResourceManager.GetString("Lang_DalnovoStateNoConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправка на регистрацию.
        /// </summary>
        public static string Lang_DalnovoStateNoReg {
            get {
                return ResourceManager.GetString("Lang_DalnovoStateNoReg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ожидание регистрации и соединения.
        /// </summary>
        public static string Lang_DalnovoStateWait {
            get {
                return ResourceManager.GetString("Lang_DalnovoStateWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ИЗМЕНИТЬ.
        /// </summary>
        public static string Lang_Change {
            get {
                return ResourceManager.GetString("Lang_Change", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Внутрення ошибка конфигурации. Ошибка в работе со списком.
        /// </summary>
        public static string Lang_ChangeConfigErr {
            get {
                return ResourceManager.GetString("Lang_ChangeConfigErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка канала.
        /// </summary>
        public static string Lang_ChannelError {
            get {
                return ResourceManager.GetString("Lang_ChannelError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбор сети.
        /// </summary>
        public static string Lang_ChoiceNet {
            get {
                return ResourceManager.GetString("Lang_ChoiceNet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очистить текущее хранилище.
        /// </summary>
        public static string Lang_ClearCurrentStorage {
            get {
                return ResourceManager.GetString("Lang_ClearCurrentStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cброса.
        /// </summary>
        public static string Lang_ClearState {
            get {
                return ResourceManager.GetString("Lang_ClearState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент для обмена с ЦЭНЦ.
        /// </summary>
        public static string Lang_ClientDalnovo {
            get {
                return ResourceManager.GetString("Lang_ClientDalnovo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузчик FOTA (HTTP).
        /// </summary>
        public static string Lang_ClientHttpUpdateVpo {
            get {
                return ResourceManager.GetString("Lang_ClientHttpUpdateVpo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включить обновление встроенного ПО через HTTP.
        /// </summary>
        public static string Lang_ClientHttpUpdateVpo_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ClientHttpUpdateVpo_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузчил MQTT.
        /// </summary>
        public static string Lang_ClientMqtt {
            get {
                return ResourceManager.GetString("Lang_ClientMqtt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to статуса.
        /// </summary>
        public static string Lang_ClientMqtt_State {
            get {
                return ResourceManager.GetString("Lang_ClientMqtt_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Собственный загрузчик IoT (Протокол MQTT).
        /// </summary>
        public static string Lang_ClientMqtt_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ClientMqtt_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент для обмена с АСКУЭ.
        /// </summary>
        public static string Lang_ClientNoDalnovo {
            get {
                return ResourceManager.GetString("Lang_ClientNoDalnovo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузчик ПО для приборов.
        /// </summary>
        public static string Lang_ClientUpdateVpo {
            get {
                return ResourceManager.GetString("Lang_ClientUpdateVpo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включить загрузку встроенного ПО в приборы учета.
        /// </summary>
        public static string Lang_ClientUpdateVpo_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ClientUpdateVpo_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Код.
        /// </summary>
        public static string Lang_Command {
            get {
                return ResourceManager.GetString("Lang_Command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP или DNS для типа&quot;DALNOVO&quot;.
        /// </summary>
        public static string Lang_CommServIPorDNS {
            get {
                return ResourceManager.GetString("Lang_CommServIPorDNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметры доступа.
        /// </summary>
        public static string Lang_CommServParam {
            get {
                return ResourceManager.GetString("Lang_CommServParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не найден файл конфигураций, используется конфигурация по умолчанию.
        /// </summary>
        public static string Lang_ConfigurationFileError {
            get {
                return ResourceManager.GetString("Lang_ConfigurationFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вы задади пустой пароль, вы уверенны, что хотите установить пустой пароль?.
        /// </summary>
        public static string Lang_ConfirmChangePassword {
            get {
                return ResourceManager.GetString("Lang_ConfirmChangePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение с динамическим IP.
        /// </summary>
        public static string Lang_ConnChanellDynIP {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом в режиме NB 1.
        /// </summary>
        public static string Lang_ConnChanellDynIP_NB1_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIP_NB1_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом.
        /// </summary>
        public static string Lang_ConnChanellDynIP_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIP_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом (Обмен с ЦЭНЦ).
        /// </summary>
        public static string Lang_ConnChanellDynIPCENC {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIPCENC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом (Обмен с ЦЭНЦ) в режиме NB 1.
        /// </summary>
        public static string Lang_ConnChanellDynIPCENC_NB1_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIPCENC_NB1_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом (Обмен с ЦЭНЦ).
        /// </summary>
        public static string Lang_ConnChanellDynIPCENC_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIPCENC_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом(Обмен с ЦЭНЦ) с SMS-резервом.
        /// </summary>
        public static string Lang_ConnChanellDynIPCENCWithCSD {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIPCENCWithCSD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом (Обмен с ЦЭНЦ) с SMS-резервом.
        /// </summary>
        public static string Lang_ConnChanellDynIPCENCWithCSD_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIPCENCWithCSD_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом с SMS-резервом.
        /// </summary>
        public static string Lang_ConnChanellDynIPWithCSD {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIPWithCSD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с динамическим IP - адресом с SMS - резервом.
        /// </summary>
        public static string Lang_ConnChanellDynIPWithCSD_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChanellDynIPWithCSD_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбор канала связи.
        /// </summary>
        public static string Lang_ConnChannel {
            get {
                return ResourceManager.GetString("Lang_ConnChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь при помощи SMS - сообщений.
        /// </summary>
        public static string Lang_ConnChannelOnlyCSD {
            get {
                return ResourceManager.GetString("Lang_ConnChannelOnlyCSD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь при помощи SMS-сообщений.
        /// </summary>
        public static string Lang_ConnChannelOnlyCSD_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChannelOnlyCSD_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Каналы связи.
        /// </summary>
        public static string Lang_ConnChannels {
            get {
                return ResourceManager.GetString("Lang_ConnChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь при помощи SMS - сообщений.
        /// </summary>
        public static string Lang_ConnChannelSMS {
            get {
                return ResourceManager.GetString("Lang_ConnChannelSMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь при помощи SMS-сообщений.
        /// </summary>
        public static string Lang_ConnChannelSMS_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChannelSMS_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь со статическим IP - адресом.
        /// </summary>
        public static string Lang_ConnChannelStatIP {
            get {
                return ResourceManager.GetString("Lang_ConnChannelStatIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь со статическим IP - адресом в режиме NB 1.
        /// </summary>
        public static string Lang_ConnChannelStatIP_NB1_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChannelStatIP_NB1_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь со статическим IP - адресом.
        /// </summary>
        public static string Lang_ConnChannelStatIP_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChannelStatIP_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь со статическим IP - адресом с SMS-резервом.
        /// </summary>
        public static string Lang_ConnChannelStatIPWithCSD {
            get {
                return ResourceManager.GetString("Lang_ConnChannelStatIPWithCSD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь со статическим IP - адресом с SMS-резервом.
        /// </summary>
        public static string Lang_ConnChannelStatIPWithCSD_ToolTip {
            get {
                return ResourceManager.GetString("Lang_ConnChannelStatIPWithCSD_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка соединения.
        /// </summary>
        public static string Lang_ConnectionSetting {
            get {
                return ResourceManager.GetString("Lang_ConnectionSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Добавлять префикс и postfix перед и после фразы "ATM" для того чобы детектировать "ATM COM портов" как "Modem COM порт" на каждом прибор (снижение во время проверки).
        /// </summary>
        public static string Lang_ConnectionSettingPortModulInMeter {
            get {
                return ResourceManager.GetString("Lang_ConnectionSettingPortModulInMeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скорость:.
        /// </summary>
        public static string Lang_ConnectionSettingSpeed {
            get {
                return ResourceManager.GetString("Lang_ConnectionSettingSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тайм-аут(мсек):.
        /// </summary>
        public static string Lang_ConnectionSettingTimeOut {
            get {
                return ResourceManager.GetString("Lang_ConnectionSettingTimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка подключения.
        /// </summary>
        public static string Lang_ConnectSetting {
            get {
                return ResourceManager.GetString("Lang_ConnectSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to КОПИРОВАТЬ.
        /// </summary>
        public static string Lang_Copy {
            get {
                return ResourceManager.GetString("Lang_Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to СОЗДАТЬ.
        /// </summary>
        public static string Lang_Create {
            get {
                return ResourceManager.GetString("Lang_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CSD режим.
        /// </summary>
        public static string Lang_CSDMode {
            get {
                return ResourceManager.GetString("Lang_CSDMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выбранный модуль не поддерживает данный функционал.
        /// </summary>
        public static string Lang_CurrentModulNotSupport {
            get {
                return ResourceManager.GetString("Lang_CurrentModulNotSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Текущее состояние.
        /// </summary>
        public static string Lang_CurrentState {
            get {
                return ResourceManager.GetString("Lang_CurrentState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние модема.
        /// </summary>
        public static string Lang_CurrentStateToolsTip {
            get {
                return ResourceManager.GetString("Lang_CurrentStateToolsTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Определять тип модуля.
        /// </summary>
        public static string Lang_DetectModuleType {
            get {
                return ResourceManager.GetString("Lang_DetectModuleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Определение модема.
        /// </summary>
        public static string Lang_DetermineateModem {
            get {
                return ResourceManager.GetString("Lang_DetermineateModem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to APN.
        /// </summary>
        public static string Lang_DirectName {
            get {
                return ResourceManager.GetString("Lang_DirectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выключен.
        /// </summary>
        public static string Lang_Disable {
            get {
                return ResourceManager.GetString("Lang_Disable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включен.
        /// </summary>
        public static string Lang_Enable {
            get {
                return ResourceManager.GetString("Lang_Enable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка #1: молемы не доступны.
        /// </summary>
        public static string Lang_ERR01 {
            get {
                return ResourceManager.GetString("Lang_ERR01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка #2: Неверный ответ от модуля. Возможно некорректный пароль.
        /// </summary>
        public static string Lang_ERR02 {
            get {
                return ResourceManager.GetString("Lang_ERR02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка #3: Модем не отвечает на команды.
        /// </summary>
        public static string Lang_ERR03 {
            get {
                return ResourceManager.GetString("Lang_ERR03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка #4: Запрашиваемый параметр в данной версии модуля не поддерживается.
        /// </summary>
        public static string Lang_ERR04 {
            get {
                return ResourceManager.GetString("Lang_ERR04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка #5: Неверный ответ командного режима.
        /// </summary>
        public static string Lang_ERR05 {
            get {
                return ResourceManager.GetString("Lang_ERR05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка #6: Модем недоступен.
        /// </summary>
        public static string Lang_ERR06 {
            get {
                return ResourceManager.GetString("Lang_ERR06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка:.
        /// </summary>
        public static string Lang_Err17_desc {
            get {
                return ResourceManager.GetString("Lang_Err17_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка.
        /// </summary>
        public static string Lang_Error {
            get {
                return ResourceManager.GetString("Lang_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправка пустой строки невозможна..
        /// </summary>
        public static string Lang_Error_EmptySend {
            get {
                return ResourceManager.GetString("Lang_Error_EmptySend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS - сообщение имееет неправильную структуру.
        /// </summary>
        public static string Lang_Error_SmsStruct {
            get {
                return ResourceManager.GetString("Lang_Error_SmsStruct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка формата ответа от модуля.
        /// </summary>
        public static string Lang_ErrorAnswerFormat {
            get {
                return ResourceManager.GetString("Lang_ErrorAnswerFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет ответа от модуля.
        /// </summary>
        public static string Lang_ErrorAnswerFormat1 {
            get {
                return ResourceManager.GetString("Lang_ErrorAnswerFormat1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неизвестная ошибка!!!.
        /// </summary>
        public static string Lang_ERRXX {
            get {
                return ResourceManager.GetString("Lang_ERRXX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Установить все.
        /// </summary>
        public static string Lang_Exp_SetAll {
            get {
                return ResourceManager.GetString("Lang_Exp_SetAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сбросить все.
        /// </summary>
        public static string Lang_Exp_UnsetAll {
            get {
                return ResourceManager.GetString("Lang_Exp_UnsetAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to На данной вкладке определяются неизвестные телефонные номера SIM-карт из предыдущей сессии.
        ///
        ///Эта информация может потребоваться для удобства использования нескольких SIM-карт.
        ///
        ///На вкладке Экспертные параметры можно  посмотреть информацию о текущей передачи и отката данных. 
        ///
        ///Также отображаются CSQ текущей связи, IP адреса и коды ошибок.
        ///
        ///Данная информация может быть полезна пользователям для определения возникновения проблем на этапе функционирования модуля без обработки ПК.
        /// </summary>
        public static string Lang_ExpertMode {
            get {
                return ResourceManager.GetString("Lang_ExpertMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Экспертные Настройки.
        /// </summary>
        public static string Lang_ExpertSetting {
            get {
                return ResourceManager.GetString("Lang_ExpertSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ФАЙЛ.
        /// </summary>
        public static string Lang_File {
            get {
                return ResourceManager.GetString("Lang_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B1.
        /// </summary>
        public static string Lang_FrequBand1 {
            get {
                return ResourceManager.GetString("Lang_FrequBand1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B20.
        /// </summary>
        public static string Lang_FrequBand20 {
            get {
                return ResourceManager.GetString("Lang_FrequBand20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B3.
        /// </summary>
        public static string Lang_FrequBand3 {
            get {
                return ResourceManager.GetString("Lang_FrequBand3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B5.
        /// </summary>
        public static string Lang_FrequBand5 {
            get {
                return ResourceManager.GetString("Lang_FrequBand5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B7.
        /// </summary>
        public static string Lang_FrequBand7 {
            get {
                return ResourceManager.GetString("Lang_FrequBand7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B8.
        /// </summary>
        public static string Lang_FrequBand8 {
            get {
                return ResourceManager.GetString("Lang_FrequBand8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0. Идет поиск сигнала.
        /// </summary>
        public static string Lang_FrequState0 {
            get {
                return ResourceManager.GetString("Lang_FrequState0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1. C PSM.
        /// </summary>
        public static string Lang_FrequState1 {
            get {
                return ResourceManager.GetString("Lang_FrequState1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2. C DRX.
        /// </summary>
        public static string Lang_FrequState2 {
            get {
                return ResourceManager.GetString("Lang_FrequState2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3. C PSM и DRX.
        /// </summary>
        public static string Lang_FrequState3 {
            get {
                return ResourceManager.GetString("Lang_FrequState3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 4. Настройка модуля.
        /// </summary>
        public static string Lang_FrequState4 {
            get {
                return ResourceManager.GetString("Lang_FrequState4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Получить информацию об IP адресе и другие..
        /// </summary>
        public static string Lang_GainIpNbIoT {
            get {
                return ResourceManager.GetString("Lang_GainIpNbIoT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Источник SMS: .
        /// </summary>
        public static string Lang_GainSmsFromSource {
            get {
                return ResourceManager.GetString("Lang_GainSmsFromSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Основные настройки.
        /// </summary>
        public static string Lang_GeneralSetting {
            get {
                return ResourceManager.GetString("Lang_GeneralSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние подключения TCP.
        /// </summary>
        public static string Lang_GetTCPConnect {
            get {
                return ResourceManager.GetString("Lang_GetTCPConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GPRS.
        /// </summary>
        public static string Lang_GPRS {
            get {
                return ResourceManager.GetString("Lang_GPRS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Регистрация в сети DALNOVO.
        /// </summary>
        public static string Lang_GprsStateDalnovoReg {
            get {
                return ResourceManager.GetString("Lang_GprsStateDalnovoReg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение с динамическим IP-адресом.
        /// </summary>
        public static string Lang_GprsStateDynamicIP {
            get {
                return ResourceManager.GetString("Lang_GprsStateDynamicIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет параметров состояния соединения.
        /// </summary>
        public static string Lang_GprsStateMiss {
            get {
                return ResourceManager.GetString("Lang_GprsStateMiss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Конфигурация канала передачи данных.
        /// </summary>
        public static string Lang_GprsStateNiddConfig {
            get {
                return ResourceManager.GetString("Lang_GprsStateNiddConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ожидание создания канала передачи данных.
        /// </summary>
        public static string Lang_GprsStateNiddWork {
            get {
                return ResourceManager.GetString("Lang_GprsStateNiddWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение со статическим IP-адресом.
        /// </summary>
        public static string Lang_GprsStateStaticIp {
            get {
                return ResourceManager.GetString("Lang_GprsStateStaticIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Созданно соединение TCP (сервер).
        /// </summary>
        public static string Lang_GprsStateTcpClient {
            get {
                return ResourceManager.GetString("Lang_GprsStateTcpClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение TCP со статическим IP.
        /// </summary>
        public static string Lang_GprsStateTcpStatic {
            get {
                return ResourceManager.GetString("Lang_GprsStateTcpStatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение с TCP-сервером со статическим IP-адресом выполнено.
        /// </summary>
        public static string Lang_GprsStateTcpStaticConnect {
            get {
                return ResourceManager.GetString("Lang_GprsStateTcpStaticConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GSM.
        /// </summary>
        public static string Lang_Gsm {
            get {
                return ResourceManager.GetString("Lang_Gsm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Задать доступ к серверу и APN.
        /// </summary>
        public static string Lang_Gsm4GainIpOrServerOn {
            get {
                return ResourceManager.GetString("Lang_Gsm4GainIpOrServerOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип доступа.
        /// </summary>
        public static string Lang_Gsm4InternetMode {
            get {
                return ResourceManager.GetString("Lang_Gsm4InternetMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTTP(S).
        /// </summary>
        public static string Lang_HttpLoader {
            get {
                return ResourceManager.GetString("Lang_HttpLoader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка SIM-карты..
        /// </summary>
        public static string Lang_IccidErr {
            get {
                return ResourceManager.GetString("Lang_IccidErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Произошла какая-то ошибка.
        /// </summary>
        public static string Lang_Int_Err {
            get {
                return ResourceManager.GetString("Lang_Int_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вид IP-адреса.
        /// </summary>
        public static string Lang_IpVers {
            get {
                return ResourceManager.GetString("Lang_IpVers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время жизни канала передачи данных.
        /// </summary>
        public static string Lang_KeepAlivePdp {
            get {
                return ResourceManager.GetString("Lang_KeepAlivePdp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время жизни TCP-соединения.
        /// </summary>
        public static string Lang_KeepAliveTcp {
            get {
                return ResourceManager.GetString("Lang_KeepAliveTcp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тайм-аут на запросы к модулю.
        /// </summary>
        public static string Lang_LimitTimeOut {
            get {
                return ResourceManager.GetString("Lang_LimitTimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время ожидания.
        /// </summary>
        public static string Lang_LimitTimeOutTextBox {
            get {
                return ResourceManager.GetString("Lang_LimitTimeOutTextBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ЗАГРУЗИТЬ.
        /// </summary>
        public static string Lang_Load {
            get {
                return ResourceManager.GetString("Lang_Load", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка файла конфигурации.
        /// </summary>
        public static string Lang_LoadButtonToolTip {
            get {
                return ResourceManager.GetString("Lang_LoadButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузить файл конфигурации.
        /// </summary>
        public static string Lang_LoadConfigFile {
            get {
                return ResourceManager.GetString("Lang_LoadConfigFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка параметров из SIM..
        /// </summary>
        public static string Lang_LoadFromSim {
            get {
                return ResourceManager.GetString("Lang_LoadFromSim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть папку.
        /// </summary>
        public static string Lang_Log_LogFileDirectoryOpen {
            get {
                return ResourceManager.GetString("Lang_Log_LogFileDirectoryOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Лог.
        /// </summary>
        public static string Lang_LogTitle {
            get {
                return ResourceManager.GetString("Lang_LogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Текущие параметры.
        /// </summary>
        public static string Lang_MainReadState {
            get {
                return ResourceManager.GetString("Lang_MainReadState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметры отправки.
        /// </summary>
        public static string Lang_MainSendSetting {
            get {
                return ResourceManager.GetString("Lang_MainSendSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отменить.
        /// </summary>
        public static string Lang_MesBoxButton_Cancel {
            get {
                return ResourceManager.GetString("Lang_MesBoxButton_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принять.
        /// </summary>
        public static string Lang_MesBoxButton_Confirm {
            get {
                return ResourceManager.GetString("Lang_MesBoxButton_Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет.
        /// </summary>
        public static string Lang_MesBoxButton_No {
            get {
                return ResourceManager.GetString("Lang_MesBoxButton_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ок.
        /// </summary>
        public static string Lang_MesBoxButton_Ok {
            get {
                return ResourceManager.GetString("Lang_MesBoxButton_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Да.
        /// </summary>
        public static string Lang_MesBoxButton_Yes {
            get {
                return ResourceManager.GetString("Lang_MesBoxButton_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подтверждение.
        /// </summary>
        public static string Lang_MesBoxConfirm {
            get {
                return ResourceManager.GetString("Lang_MesBoxConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка.
        /// </summary>
        public static string Lang_MesBoxError {
            get {
                return ResourceManager.GetString("Lang_MesBoxError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Предупреждение.
        /// </summary>
        public static string Lang_MesBoxWarning {
            get {
                return ResourceManager.GetString("Lang_MesBoxWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Значение &quot;{0}&quot; некорректное. Диапазон {1} - {2}.
        /// </summary>
        public static string Lang_MessageAboutWrongData {
            get {
                return ResourceManager.GetString("Lang_MessageAboutWrongData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сообщение.
        /// </summary>
        public static string Lang_MessBoxInfo {
            get {
                return ResourceManager.GetString("Lang_MessBoxInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не найден в списке.
        /// </summary>
        public static string Lang_MeterStateInStat0 {
            get {
                return ResourceManager.GetString("Lang_MeterStateInStat0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Найден в списке.
        /// </summary>
        public static string Lang_MeterStateInStat1 {
            get {
                return ResourceManager.GetString("Lang_MeterStateInStat1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ок.
        /// </summary>
        public static string Lang_MeterStateOk {
            get {
                return ResourceManager.GetString("Lang_MeterStateOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время и дата были установлены.
        /// </summary>
        public static string Lang_MeterStateReadDateTime1 {
            get {
                return ResourceManager.GetString("Lang_MeterStateReadDateTime1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Модем имеет неверную временную реализацию.
        /// </summary>
        public static string Lang_MeterStateReadDateTime2 {
            get {
                return ResourceManager.GetString("Lang_MeterStateReadDateTime2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный формат времени.
        /// </summary>
        public static string Lang_MeterStateReadDateTime3 {
            get {
                return ResourceManager.GetString("Lang_MeterStateReadDateTime3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не определен или в состояние ошибки.
        /// </summary>
        public static string Lang_MeterStateUnknownOrFail {
            get {
                return ResourceManager.GetString("Lang_MeterStateUnknownOrFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Модем.
        /// </summary>
        public static string Lang_Modem {
            get {
                return ResourceManager.GetString("Lang_Modem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка модуля.
        /// </summary>
        public static string Lang_ModuleError {
            get {
                return ResourceManager.GetString("Lang_ModuleError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Текущий модуль не поддерживает данный функционал.
        /// </summary>
        public static string Lang_ModulNotSupport {
            get {
                return ResourceManager.GetString("Lang_ModulNotSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MQTT.
        /// </summary>
        public static string Lang_MqttLoader {
            get {
                return ResourceManager.GetString("Lang_MqttLoader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка протокола MQTT (канал IoT).
        /// </summary>
        public static string Lang_MqttSetting {
            get {
                return ResourceManager.GetString("Lang_MqttSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Народный мониторинг.
        /// </summary>
        public static string Lang_NarodMon {
            get {
                return ResourceManager.GetString("Lang_NarodMon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим работы.
        /// </summary>
        public static string Lang_Nb_Stat_ModeWork {
            get {
                return ResourceManager.GetString("Lang_Nb_Stat_ModeWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Версия обмена NB 01 .
        /// </summary>
        public static string Lang_Nb01CommandVers {
            get {
                return ResourceManager.GetString("Lang_Nb01CommandVers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Версия обмена NB 01 (Формат Ipv6).
        /// </summary>
        public static string Lang_Nb01CommandVers_Ipv6 {
            get {
                return ResourceManager.GetString("Lang_Nb01CommandVers_Ipv6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Версия обмена NB 02 .
        /// </summary>
        public static string Lang_Nb02CommandVers {
            get {
                return ResourceManager.GetString("Lang_Nb02CommandVers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NB-IoT.
        /// </summary>
        public static string Lang_NbIoT {
            get {
                return ResourceManager.GetString("Lang_NbIoT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Идет регистрация в сети.
        /// </summary>
        public static string Lang_NbIoTStateNoReg {
            get {
                return ResourceManager.GetString("Lang_NbIoTStateNoReg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Регистрации в сети NB-IoT выполнена.
        /// </summary>
        public static string Lang_NbIoTStateRegOk {
            get {
                return ResourceManager.GetString("Lang_NbIoTStateRegOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Процедура регистрации в сети DALNOVO.
        /// </summary>
        public static string Lang_NetPriority {
            get {
                return ResourceManager.GetString("Lang_NetPriority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1. Поиск сети.
        /// </summary>
        public static string Lang_NetPriority1 {
            get {
                return ResourceManager.GetString("Lang_NetPriority1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2. Регистрация в сети DALNOVO.
        /// </summary>
        public static string Lang_NetPriority2 {
            get {
                return ResourceManager.GetString("Lang_NetPriority2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3. Подключение к серверу DALNOVO.
        /// </summary>
        public static string Lang_NetPriority3 {
            get {
                return ResourceManager.GetString("Lang_NetPriority3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 4. Ожидание ответа сервера DALNOVO.
        /// </summary>
        public static string Lang_NetPriority4 {
            get {
                return ResourceManager.GetString("Lang_NetPriority4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 5. Ошибка обмена IP.
        /// </summary>
        public static string Lang_NetPriority5 {
            get {
                return ResourceManager.GetString("Lang_NetPriority5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 6. Неизвестная ошибка.
        /// </summary>
        public static string Lang_NetPriority6 {
            get {
                return ResourceManager.GetString("Lang_NetPriority6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет СИМ-карты.
        /// </summary>
        public static string Lang_NetRegStateNoSim {
            get {
                return ResourceManager.GetString("Lang_NetRegStateNoSim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не зарегистрировано.
        /// </summary>
        public static string Lang_NetRegStateNotReg {
            get {
                return ResourceManager.GetString("Lang_NetRegStateNotReg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Регистрация отклонена.
        /// </summary>
        public static string Lang_NetRegStateRefused {
            get {
                return ResourceManager.GetString("Lang_NetRegStateRefused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зарегистрировано.
        /// </summary>
        public static string Lang_NetRegStateReg {
            get {
                return ResourceManager.GetString("Lang_NetRegStateReg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зарегистрировано в роуминге.
        /// </summary>
        public static string Lang_NetRegStateRouming {
            get {
                return ResourceManager.GetString("Lang_NetRegStateRouming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поиск сети.
        /// </summary>
        public static string Lang_NetRegStateSearchNet {
            get {
                return ResourceManager.GetString("Lang_NetRegStateSearchNet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неопознанная ошибка.
        /// </summary>
        public static string Lang_NetRegStateUnknownErr {
            get {
                return ResourceManager.GetString("Lang_NetRegStateUnknownErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние сети.
        /// </summary>
        public static string Lang_NetWork {
            get {
                return ResourceManager.GetString("Lang_NetWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Новый.
        /// </summary>
        public static string Lang_NewPass {
            get {
                return ResourceManager.GetString("Lang_NewPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NIDD режим.
        /// </summary>
        public static string Lang_NiddMode {
            get {
                return ResourceManager.GetString("Lang_NiddMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NIDD режим работы для обмена данными в каналах, но без использования IP стека.
        ///Реализация NIDD функции доступна на определенных сетях.
        ///При снятии флага NIDD будет задействован IP стек.
        ///В данном случае могут использоваться точка входа и полное имя “devtype7.iot”, а также указанная в полном имени цифра кода приложения.
        ///Следует отметить, что данное имя зарезервировано только для данного приложения, в других телеметрических приложениях не используется.
        ///Смена кода приложения начальным значением (7) является недопустимым, так как это тестовое окружение приращения базы абонентов для тестирования нововведений.
        ///Рекомендации для настройки NIDD режима:
        ///1. Выбрать APN: iot.
        ///2. Включить NIDD-режим.
        ///3. Не задавать параметры в поле параметров GPRS и не очищать их..
        /// </summary>
        public static string Lang_NiddMode_ToolTip {
            get {
                return ResourceManager.GetString("Lang_NiddMode_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет.
        /// </summary>
        public static string Lang_No {
            get {
                return ResourceManager.GetString("Lang_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при приеме данных.
        /// </summary>
        public static string Lang_NoBreakExchenge {
            get {
                return ResourceManager.GetString("Lang_NoBreakExchenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отсутствует COM-Порт со включенным модемом.
        /// </summary>
        public static string Lang_NoBreakExchengeFirst {
            get {
                return ResourceManager.GetString("Lang_NoBreakExchengeFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет данных.
        /// </summary>
        public static string Lang_NoData {
            get {
                return ResourceManager.GetString("Lang_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Данные по текущей конфигурации не определены, возможно SIM-карта не подключена либо на ней нет необходимого количества телефонных номеров.
        /// </summary>
        public static string Lang_NoFoundModul {
            get {
                return ResourceManager.GetString("Lang_NoFoundModul", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пропущенно, добавили нового на последнюю позицию.
        /// </summary>
        public static string Lang_NoResponce {
            get {
                return ResourceManager.GetString("Lang_NoResponce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Модуль не отвечает.
        /// </summary>
        public static string Lang_NothingRecive {
            get {
                return ResourceManager.GetString("Lang_NothingRecive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не выполнено.
        /// </summary>
        public static string Lang_NotRealized {
            get {
                return ResourceManager.GetString("Lang_NotRealized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Функционал не доступен для команд, использующих данный канал связи.
        /// </summary>
        public static string Lang_NotSupportInChannel {
            get {
                return ResourceManager.GetString("Lang_NotSupportInChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NTP-сервер.
        /// </summary>
        public static string Lang_NtpAddress {
            get {
                return ResourceManager.GetString("Lang_NtpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Синхронизация времени.
        /// </summary>
        public static string Lang_NtpEnable {
            get {
                return ResourceManager.GetString("Lang_NtpEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть папку логов.
        /// </summary>
        public static string Lang_OpenLogButton {
            get {
                return ResourceManager.GetString("Lang_OpenLogButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Рабочие частоты.
        /// </summary>
        public static string Lang_OperatingFreq {
            get {
                return ResourceManager.GetString("Lang_OperatingFreq", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Доп. информация.
        /// </summary>
        public static string Lang_OtherInfo {
            get {
                return ResourceManager.GetString("Lang_OtherInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметр.
        /// </summary>
        public static string Lang_Param {
            get {
                return ResourceManager.GetString("Lang_Param", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDP контекст.
        /// </summary>
        public static string Lang_PdpContext {
            get {
                return ResourceManager.GetString("Lang_PdpContext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Данный номер уже существует.
        /// </summary>
        public static string Lang_PhoneErrAlreadyAdd {
            get {
                return ResourceManager.GetString("Lang_PhoneErrAlreadyAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер телефона не может быть пустым.
        /// </summary>
        public static string Lang_PhoneErrNotEmpty {
            get {
                return ResourceManager.GetString("Lang_PhoneErrNotEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер телефона некорректен.
        /// </summary>
        public static string Lang_PhoneErrNotValid {
            get {
                return ResourceManager.GetString("Lang_PhoneErrNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер телефона СИМ-карты: .
        /// </summary>
        public static string Lang_PhoneNumb {
            get {
                return ResourceManager.GetString("Lang_PhoneNumb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер телефона работы модуля: .
        /// </summary>
        public static string Lang_PhoneNumbWork {
            get {
                return ResourceManager.GetString("Lang_PhoneNumbWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Приоритетное присоединение.
        /// </summary>
        public static string Lang_PriorityName {
            get {
                return ResourceManager.GetString("Lang_PriorityName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Протокол.
        /// </summary>
        public static string Lang_Protocol {
            get {
                return ResourceManager.GetString("Lang_Protocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP.
        /// </summary>
        public static string Lang_RequesrIP {
            get {
                return ResourceManager.GetString("Lang_RequesrIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to часть широковещательного соединения GPRS.
        /// </summary>
        public static string Lang_RequesrIPToolTip {
            get {
                return ResourceManager.GetString("Lang_RequesrIPToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Полный.
        /// </summary>
        public static string Lang_RequestAll {
            get {
                return ResourceManager.GetString("Lang_RequestAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Полный отчет о состоянии модуля.
        /// </summary>
        public static string Lang_RequestAll_ToolTip {
            get {
                return ResourceManager.GetString("Lang_RequestAll_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Идентификатор SIM-карты.
        /// </summary>
        public static string Lang_RequestIccid {
            get {
                return ResourceManager.GetString("Lang_RequestIccid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Международный идентификатор мобильного оборудования (Модема).
        /// </summary>
        public static string Lang_RequestIMEI {
            get {
                return ResourceManager.GetString("Lang_RequestIMEI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Международный идентификатор мобильного оборудования.
        /// </summary>
        public static string Lang_RequestImeiToolTip {
            get {
                return ResourceManager.GetString("Lang_RequestImeiToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IPV6 адрес.
        /// </summary>
        public static string Lang_RequestIpv6 {
            get {
                return ResourceManager.GetString("Lang_RequestIpv6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запросить состояние модуля.
        /// </summary>
        public static string Lang_RequestState {
            get {
                return ResourceManager.GetString("Lang_RequestState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Полное состояние.
        /// </summary>
        public static string Lang_RequestStateEx {
            get {
                return ResourceManager.GetString("Lang_RequestStateEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запросить состояние модуля (уровень сигнала и состояние сети..
        /// </summary>
        public static string Lang_RequestStateToolTip {
            get {
                return ResourceManager.GetString("Lang_RequestStateToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to СОХРАНИТЬ.
        /// </summary>
        public static string Lang_Save {
            get {
                return ResourceManager.GetString("Lang_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранение файла конфигурации.
        /// </summary>
        public static string Lang_SaveButtonToolTip {
            get {
                return ResourceManager.GetString("Lang_SaveButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранить файл конфигурации.
        /// </summary>
        public static string Lang_SaveConfigFile {
            get {
                return ResourceManager.GetString("Lang_SaveConfigFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранять на SIM-карту.
        /// </summary>
        public static string Lang_SaveOnSim {
            get {
                return ResourceManager.GetString("Lang_SaveOnSim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ОТПРАВИТЬ.
        /// </summary>
        public static string Lang_Send {
            get {
                return ResourceManager.GetString("Lang_Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметры отправки.
        /// </summary>
        public static string Lang_SendParam {
            get {
                return ResourceManager.GetString("Lang_SendParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметр отправки.
        /// </summary>
        public static string Lang_SendParameters {
            get {
                return ResourceManager.GetString("Lang_SendParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметры отправки.
        /// </summary>
        public static string Lang_SendSetting {
            get {
                return ResourceManager.GetString("Lang_SendSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сетевой пароль.
        /// </summary>
        public static string Lang_SendSettingDirectMekPassword {
            get {
                return ResourceManager.GetString("Lang_SendSettingDirectMekPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Метод отправки.
        /// </summary>
        public static string Lang_SendType {
            get {
                return ResourceManager.GetString("Lang_SendType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Congestion отправка.
        /// </summary>
        public static string Lang_SendTypeDirect {
            get {
                return ResourceManager.GetString("Lang_SendTypeDirect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Мастер-SIM режим.
        /// </summary>
        public static string Lang_SendTypeMasterSim {
            get {
                return ResourceManager.GetString("Lang_SendTypeMasterSim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим модулей.
        /// </summary>
        public static string Lang_SendTypeModem {
            get {
                return ResourceManager.GetString("Lang_SendTypeModem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS-сообщения.
        /// </summary>
        public static string Lang_SendTypeSms {
            get {
                return ResourceManager.GetString("Lang_SendTypeSms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сетевой режим.
        /// </summary>
        public static string Lang_SendTypeTcpIp {
            get {
                return ResourceManager.GetString("Lang_SendTypeTcpIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Обмен с ЦЭНЦ.
        /// </summary>
        public static string Lang_SendTypeTcpIp_DALNOVO {
            get {
                return ResourceManager.GetString("Lang_SendTypeTcpIp_DALNOVO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправлять с двоеточием.
        /// </summary>
        public static string Lang_SendWithDoublePoint {
            get {
                return ResourceManager.GetString("Lang_SendWithDoublePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0. Отсутствует сигнал.
        /// </summary>
        public static string Lang_SignalLevel0 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1. Низкий сигнал.
        /// </summary>
        public static string Lang_SignalLevel1 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2. Низкий сигнал.
        /// </summary>
        public static string Lang_SignalLevel2 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3. Нормальный сигнал.
        /// </summary>
        public static string Lang_SignalLevel3 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 4. Нормальный сигнал.
        /// </summary>
        public static string Lang_SignalLevel4 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 5. Нормальный сигнал.
        /// </summary>
        public static string Lang_SignalLevel5 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 6. Нормальный сигнал.
        /// </summary>
        public static string Lang_SignalLevel6 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 7. Нормальный сигнал.
        /// </summary>
        public static string Lang_SignalLevel7 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 8. Хороший сигнал.
        /// </summary>
        public static string Lang_SignalLevel8 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 9. Отл. Сигнал.
        /// </summary>
        public static string Lang_SignalLevel9 {
            get {
                return ResourceManager.GetString("Lang_SignalLevel9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка экстраполяции.
        /// </summary>
        public static string Lang_SimBalanceEmpty {
            get {
                return ResourceManager.GetString("Lang_SimBalanceEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отл. Сигнал.
        /// </summary>
        public static string Lang_SimBalanceFail {
            get {
                return ResourceManager.GetString("Lang_SimBalanceFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выключена.
        /// </summary>
        public static string Lang_SimBalanceOff {
            get {
                return ResourceManager.GetString("Lang_SimBalanceOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Разрешена и Ок.
        /// </summary>
        public static string Lang_SimBalanceOnAndOk {
            get {
                return ResourceManager.GetString("Lang_SimBalanceOnAndOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SIM определена.
        /// </summary>
        public static string Lang_SimDiscover {
            get {
                return ResourceManager.GetString("Lang_SimDiscover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет СИМ-карты в слоте.
        /// </summary>
        public static string Lang_SimEmpty {
            get {
                return ResourceManager.GetString("Lang_SimEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to СИМ-карта найдена.
        /// </summary>
        public static string Lang_SimUndiscover {
            get {
                return ResourceManager.GetString("Lang_SimUndiscover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер для SMS-резерва.
        /// </summary>
        public static string Lang_SmsNumber {
            get {
                return ResourceManager.GetString("Lang_SmsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Источник SMS : .
        /// </summary>
        public static string Lang_SmsSource {
            get {
                return ResourceManager.GetString("Lang_SmsSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Хранение по умолчанию.
        /// </summary>
        public static string Lang_SmsSrorageDefault {
            get {
                return ResourceManager.GetString("Lang_SmsSrorageDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS-хранилище.
        /// </summary>
        public static string Lang_SmsStorage {
            get {
                return ResourceManager.GetString("Lang_SmsStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS-хранилище.
        /// </summary>
        public static string Lang_SmsStorageErr {
            get {
                return ResourceManager.GetString("Lang_SmsStorageErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние.
        /// </summary>
        public static string Lang_State {
            get {
                return ResourceManager.GetString("Lang_State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Активный.
        /// </summary>
        public static string Lang_State_Active {
            get {
                return ResourceManager.GetString("Lang_State_Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Уровень сигнала СИМ карты.
        /// </summary>
        public static string Lang_State_CsdActive {
            get {
                return ResourceManager.GetString("Lang_State_CsdActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неопределенное состояние загрузки.
        /// </summary>
        public static string Lang_State_Loader {
            get {
                return ResourceManager.GetString("Lang_State_Loader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to На запуск модуля.
        /// </summary>
        public static string Lang_State_Loader_0 {
            get {
                return ResourceManager.GetString("Lang_State_Loader_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка выполненна.
        /// </summary>
        public static string Lang_State_Loader_1 {
            get {
                return ResourceManager.GetString("Lang_State_Loader_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выполняется блокировка.
        /// </summary>
        public static string Lang_State_Loader_2 {
            get {
                return ResourceManager.GetString("Lang_State_Loader_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка.
        /// </summary>
        public static string Lang_State_Loader_3 {
            get {
                return ResourceManager.GetString("Lang_State_Loader_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зарегистрировано в сети.
        /// </summary>
        public static string Lang_State_NetRegr_1 {
            get {
                return ResourceManager.GetString("Lang_State_NetRegr_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Регистрация отклонена.
        /// </summary>
        public static string Lang_State_NetRegr_3 {
            get {
                return ResourceManager.GetString("Lang_State_NetRegr_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неизвестный код.
        /// </summary>
        public static string Lang_State_NetRegr_4 {
            get {
                return ResourceManager.GetString("Lang_State_NetRegr_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Регистрация в режиме роуминга.
        /// </summary>
        public static string Lang_State_NetRegr_5 {
            get {
                return ResourceManager.GetString("Lang_State_NetRegr_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Зарегистрировано в SMS - only.
        /// </summary>
        public static string Lang_State_NetRegr_6 {
            get {
                return ResourceManager.GetString("Lang_State_NetRegr_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сетевой поиск.
        /// </summary>
        public static string Lang_State_NetRegr_7 {
            get {
                return ResourceManager.GetString("Lang_State_NetRegr_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Регистрация отклонена.
        /// </summary>
        public static string Lang_State_NetRegr_9 {
            get {
                return ResourceManager.GetString("Lang_State_NetRegr_9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неопознанная ошибка.
        /// </summary>
        public static string Lang_State_NetRegr_F {
            get {
                return ResourceManager.GetString("Lang_State_NetRegr_F", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Установленное соединение.
        /// </summary>
        public static string Lang_State_TcpConnect {
            get {
                return ResourceManager.GetString("Lang_State_TcpConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние.
        /// </summary>
        public static string Lang_State_UnActive {
            get {
                return ResourceManager.GetString("Lang_State_UnActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Версия прошивки.
        /// </summary>
        public static string Lang_State_VersTransiver {
            get {
                return ResourceManager.GetString("Lang_State_VersTransiver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Прочее.
        /// </summary>
        public static string Lang_StateAnother {
            get {
                return ResourceManager.GetString("Lang_StateAnother", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Соединение GPRS.
        /// </summary>
        public static string Lang_StateConnect {
            get {
                return ResourceManager.GetString("Lang_StateConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка присоединения.
        /// </summary>
        public static string Lang_StateConnectionError {
            get {
                return ResourceManager.GetString("Lang_StateConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Рабочие частоты.
        /// </summary>
        public static string Lang_StateFrequRate {
            get {
                return ResourceManager.GetString("Lang_StateFrequRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние сети.
        /// </summary>
        public static string Lang_StateNetReg {
            get {
                return ResourceManager.GetString("Lang_StateNetReg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Уровень сигнала сети.
        /// </summary>
        public static string Lang_StateSignalLevel {
            get {
                return ResourceManager.GetString("Lang_StateSignalLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Остаток на счете.
        /// </summary>
        public static string Lang_StateSimBalance {
            get {
                return ResourceManager.GetString("Lang_StateSimBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Версия прошивки.
        /// </summary>
        public static string Lang_StateVersion {
            get {
                return ResourceManager.GetString("Lang_StateVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подключение со статическим IP-адресом.
        /// </summary>
        public static string Lang_StaticIP {
            get {
                return ResourceManager.GetString("Lang_StaticIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип модуля.
        /// </summary>
        public static string Lang_Sw_Module {
            get {
                return ResourceManager.GetString("Lang_Sw_Module", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Переставить модуль в AUTO.
        /// </summary>
        public static string Lang_SwtchModule {
            get {
                return ResourceManager.GetString("Lang_SwtchModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Адресная система.
        /// </summary>
        public static string Lang_SysAddr {
            get {
                return ResourceManager.GetString("Lang_SysAddr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TCP.
        /// </summary>
        public static string Lang_TcpConnStateInStat0 {
            get {
                return ResourceManager.GetString("Lang_TcpConnStateInStat0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UDP.
        /// </summary>
        public static string Lang_TcpConnStateInStat1 {
            get {
                return ResourceManager.GetString("Lang_TcpConnStateInStat1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь осуществляется по протоколам TCP либо UDP.
        ///
        ///При включении UDP происходит аварийный выход из режима коммерческой тарификации.
        ///Включать только после необходимости..
        /// </summary>
        public static string Lang_TcpUdp_Tooltip {
            get {
                return ResourceManager.GetString("Lang_TcpUdp_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Протокол. TCP включает обратную связь от сервера.
        /// </summary>
        public static string Lang_TcpWork {
            get {
                return ResourceManager.GetString("Lang_TcpWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время обнаружения временной потери связи.
        ///Устанавливается время, через которое модуль будет считать, что канал связи потерян. Максимальное значение 2 минуты.
        ///Если параметр равен 0, то временная потеря соединения не под контролем.
        ///Начало отсчёта - момент обмена сетевыми данными по каналу «МЭК 19434» с удаленным сервером. .
        /// </summary>
        public static string Lang_TimeRecc {
            get {
                return ResourceManager.GetString("Lang_TimeRecc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время автоматического восстановления PDP контекста.
        ///Если время 0 , то PDP контекст не контролируется. Необходимо устанавливать в критических ситуациях.
        ///Если восстановление PDP контекста не имеет успеха в течении 4 cуток модуль понижает режим до GPRS.
        ///Если восстановление PDP контекста не было в течении 5 суток, то в системе диспетчеризации (в далее ЦСП) будет зафиксирована вторая ошибка. .
        /// </summary>
        public static string Lang_TimeReconnection {
            get {
                return ResourceManager.GetString("Lang_TimeReconnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время переинициализации связи (проверка уровня сигнала, регистрация в сети и IP-адреса).
        ///При стандартных проблемах переинициализация связи проводится через 15 м.
        ///Если переинициализация не помогает пode,at через значительное время модуль выходит на связь и всё заново.
        ///ВНИМАНИЕ! если в течении 5 суток переинициализация не выполняется , то в ЦСП фиксируется ошибка.
        ///Если время 0, то переинициализация не контролируется. Время не нужно устанавливать короче 3 м. .
        /// </summary>
        public static string Lang_TimeReinit {
            get {
                return ResourceManager.GetString("Lang_TimeReinit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выберите COM порт, к которому подключен счётчик электроэнергии..
        /// </summary>
        public static string Lang_ToolTip_ComPort {
            get {
                return ResourceManager.GetString("Lang_ToolTip_ComPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Позиции COM порта для соединения с измерительным модулем..
        /// </summary>
        public static string Lang_ToolTip_MeterPort {
            get {
                return ResourceManager.GetString("Lang_ToolTip_MeterPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сформировать SMS..
        /// </summary>
        public static string Lang_ToolTipGenerateSms {
            get {
                return ResourceManager.GetString("Lang_ToolTipGenerateSms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Учетная запись.
        /// </summary>
        public static string Lang_User {
            get {
                return ResourceManager.GetString("Lang_User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер учетной записи.
        /// </summary>
        public static string Lang_UserNumb {
            get {
                return ResourceManager.GetString("Lang_UserNumb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пароль учетной записи.
        /// </summary>
        public static string Lang_UserPass {
            get {
                return ResourceManager.GetString("Lang_UserPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Адрес должен содержать по нескольку символов до и после &quot;.&quot;.
        /// </summary>
        public static string Lang_ValidateAddressRightSymbol {
            get {
                return ResourceManager.GetString("Lang_ValidateAddressRightSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не верный APN.
        /// </summary>
        public static string Lang_ValidateApn {
            get {
                return ResourceManager.GetString("Lang_ValidateApn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Введенные данные содержат ошибку.
        /// </summary>
        public static string Lang_ValidateContainError {
            get {
                return ResourceManager.GetString("Lang_ValidateContainError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Один из рабочих диапазонов должен присутствовать обязательно.
        /// </summary>
        public static string Lang_ValidateGSM4FrequensyBand {
            get {
                return ResourceManager.GetString("Lang_ValidateGSM4FrequensyBand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Значение &quot;{0}&quot; превышает допустимое по модулю максимальное значение &quot;{1}&quot;.
        /// </summary>
        public static string Lang_ValidateMaximum {
            get {
                return ResourceManager.GetString("Lang_ValidateMaximum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Значение &quot;{0}&quot; превышает допустимое по модулю минимальное значение &quot;{1}&quot;.
        /// </summary>
        public static string Lang_ValidateMinimum {
            get {
                return ResourceManager.GetString("Lang_ValidateMinimum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;{0}&quot; обязательное поле для заполнения!.
        /// </summary>
        public static string Lang_ValidateNotEmpty {
            get {
                return ResourceManager.GetString("Lang_ValidateNotEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поле &quot;{0}&quot; может содержать только текст.
        /// </summary>
        public static string Lang_ValidateNumbers {
            get {
                return ResourceManager.GetString("Lang_ValidateNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный пароль!
        ///Пароль может содержать только цифры и буквы. Максимальное количество символов: {0}.
        /// </summary>
        public static string Lang_ValidatePass {
            get {
                return ResourceManager.GetString("Lang_ValidatePass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный пароль!
        ///Длинна пароля не может быть больше 8 символов.
        /// </summary>
        public static string Lang_ValidatePasswordCount {
            get {
                return ResourceManager.GetString("Lang_ValidatePasswordCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный пароль!
        ///Пароль может содержать только цифры и буквы.
        /// </summary>
        public static string Lang_ValidatePasswordNumbers {
            get {
                return ResourceManager.GetString("Lang_ValidatePasswordNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный номер телефона!
        ///Номер телефона может содержать только цыфры и &quot;+&quot;. Максимальное количество символов: {0}.
        /// </summary>
        public static string Lang_ValidatePhoneNumber {
            get {
                return ResourceManager.GetString("Lang_ValidatePhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер телефона уже есть в списке.
        /// </summary>
        public static string Lang_ValidatePhoneNumber_Duplicate {
            get {
                return ResourceManager.GetString("Lang_ValidatePhoneNumber_Duplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не корректно задано время на переподключение.
        /// </summary>
        public static string Lang_ValidateReconnectionTime {
            get {
                return ResourceManager.GetString("Lang_ValidateReconnectionTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Введен неправильный параметр: &quot;{0}&quot;.
        /// </summary>
        public static string Lang_ValidateWrongParam {
            get {
                return ResourceManager.GetString("Lang_ValidateWrongParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Недопускаемый символ {0} в поле &quot;{1}&quot;.
        ///Регулярное выражение следующее: &quot;{2}&quot;.
        /// </summary>
        public static string Lang_ValidateWrongSymbol {
            get {
                return ResourceManager.GetString("Lang_ValidateWrongSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поле может содержать от 1 до 128 znaków.
        ///
        ///Может содержать только цифры и буквы по английски без спец символов.
        /// </summary>
        public static string Lang_ValidateWrongSymbolApnUserPass {
            get {
                return ResourceManager.GetString("Lang_ValidateWrongSymbolApnUserPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Только цифры.
        /// </summary>
        public static string Lang_ValidationOnlyNum {
            get {
                return ResourceManager.GetString("Lang_ValidationOnlyNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный IP или DNS.
        /// </summary>
        public static string Lang_ValideteIpOrDnsPoint {
            get {
                return ResourceManager.GetString("Lang_ValideteIpOrDnsPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Неверный IP адрес.
        /// </summary>
        public static string Lang_ValideteWrongIp {
            get {
                return ResourceManager.GetString("Lang_ValideteWrongIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Значение.
        /// </summary>
        public static string Lang_Value {
            get {
                return ResourceManager.GetString("Lang_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Значение приёма SMS сообщений слишком велико.
        /// </summary>
        public static string Lang_WaitSmsTimeErr {
            get {
                return ResourceManager.GetString("Lang_WaitSmsTimeErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время ожидания SMS.
        /// </summary>
        public static string Lang_WaitTime {
            get {
                return ResourceManager.GetString("Lang_WaitTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NIDD режим и TCP.
        ///Работа NIDD без IP стека по протоколу TCP с включенным режимом NIDD, в данном случае для обеспечения подключения задаётся «статический» IP-адрес. Данная функция доступна на операторах, где поддерживается NIDD без IP стека..
        /// </summary>
        public static string Lang_WorkOnUdp {
            get {
                return ResourceManager.GetString("Lang_WorkOnUdp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Да.
        /// </summary>
        public static string Lang_Yes {
            get {
                return ResourceManager.GetString("Lang_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Принять.
        /// </summary>
        public static string LangAccept {
            get {
                return ResourceManager.GetString("LangAccept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Доступ.
        /// </summary>
        public static string LangAccess {
            get {
                return ResourceManager.GetString("LangAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Добавить телефон.
        /// </summary>
        public static string LangAddPhone {
            get {
                return ResourceManager.GetString("LangAddPhone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP или DNS.
        /// </summary>
        public static string LangAdress {
            get {
                return ResourceManager.GetString("LangAdress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP или DNS сервера.
        /// </summary>
        public static string LangAdressServer {
            get {
                return ResourceManager.GetString("LangAdressServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Адрес.
        /// </summary>
        public static string LangAdressSettings {
            get {
                return ResourceManager.GetString("LangAdressSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Адрес сервера.
        /// </summary>
        public static string LangAdressSettingsServer {
            get {
                return ResourceManager.GetString("LangAdressSettingsServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Автоматическая отправка информации.
        /// </summary>
        public static string LangAutoInfo {
            get {
                return ResourceManager.GetString("LangAutoInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Среднесуточная энергия на интервале 1.
        /// </summary>
        public static string LangAutoInfo_ET1 {
            get {
                return ResourceManager.GetString("LangAutoInfo_ET1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Среднесуточная энергия на интервале 2.
        /// </summary>
        public static string LangAutoInfo_ET2 {
            get {
                return ResourceManager.GetString("LangAutoInfo_ET2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Среднесуточная энергия на интервале 3.
        /// </summary>
        public static string LangAutoInfo_ET3 {
            get {
                return ResourceManager.GetString("LangAutoInfo_ET3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Среднесуточная энергия на интервале 4.
        /// </summary>
        public static string LangAutoInfo_ET4 {
            get {
                return ResourceManager.GetString("LangAutoInfo_ET4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма 4-х тарифов.
        /// </summary>
        public static string LangAutoInfo_ETotal {
            get {
                return ResourceManager.GetString("LangAutoInfo_ETotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сумма 3-х тарифов.
        /// </summary>
        public static string LangAutoInfo_ETotal1 {
            get {
                return ResourceManager.GetString("LangAutoInfo_ETotal1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включен.
        /// </summary>
        public static string LangAutoInfoEnable {
            get {
                return ResourceManager.GetString("LangAutoInfoEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние баланса.
        /// </summary>
        public static string LangBalance {
            get {
                return ResourceManager.GetString("LangBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Контроль Баланса.
        /// </summary>
        public static string LangBalanceCtrl {
            get {
                return ResourceManager.GetString("LangBalanceCtrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Баланс.
        /// </summary>
        public static string LangBalanceEnable {
            get {
                return ResourceManager.GetString("LangBalanceEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Узнать баланс.
        /// </summary>
        public static string LangBalansMask {
            get {
                return ResourceManager.GetString("LangBalansMask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Скорость обмена.
        /// </summary>
        public static string LangBaudRate {
            get {
                return ResourceManager.GetString("LangBaudRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bluetooth.
        /// </summary>
        public static string LangBluetooth {
            get {
                return ResourceManager.GetString("LangBluetooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выключен.
        /// </summary>
        public static string LangBoolDisabled {
            get {
                return ResourceManager.GetString("LangBoolDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включен.
        /// </summary>
        public static string LangBoolEnabled {
            get {
                return ResourceManager.GetString("LangBoolEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отмена.
        /// </summary>
        public static string LangCancel {
            get {
                return ResourceManager.GetString("LangCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отмена.
        /// </summary>
        public static string LangCancelMini {
            get {
                return ResourceManager.GetString("LangCancelMini", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Клиент.
        /// </summary>
        public static string LangDalnoVoClient {
            get {
                return ResourceManager.GetString("LangDalnoVoClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включить режим &quot;клиент&quot;.
        /// </summary>
        public static string LangDalnoVoClientMode {
            get {
                return ResourceManager.GetString("LangDalnoVoClientMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим &quot;клиент&quot; для сети "Умный счетчик".
        /// </summary>
        public static string LangDalnoVoIoTMode {
            get {
                return ResourceManager.GetString("LangDalnoVoIoTMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сервер.
        /// </summary>
        public static string LangDalnoVoServer {
            get {
                return ResourceManager.GetString("LangDalnoVoServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройки центра энергонезависимой критической информации.
        /// </summary>
        public static string LangDalnoVoSettings {
            get {
                return ResourceManager.GetString("LangDalnoVoSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим работы.
        /// </summary>
        public static string LangChanelMode {
            get {
                return ResourceManager.GetString("LangChanelMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Изменить.
        /// </summary>
        public static string LangChange {
            get {
                return ResourceManager.GetString("LangChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Проверить на код сети.
        /// </summary>
        public static string LangCheckUserPass {
            get {
                return ResourceManager.GetString("LangCheckUserPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Проверка USSD-кода.
        /// </summary>
        public static string LangCheckUssd {
            get {
                return ResourceManager.GetString("LangCheckUssd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Код.
        /// </summary>
        public static string LangCmds {
            get {
                return ResourceManager.GetString("LangCmds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Конфигурация 3G/4G.
        /// </summary>
        public static string LangCnf3g {
            get {
                return ResourceManager.GetString("LangCnf3g", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Конфигурация IoT.
        /// </summary>
        public static string LangCnfIoT {
            get {
                return ResourceManager.GetString("LangCnfIoT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выберите канал связи.
        /// </summary>
        public static string LangCommunicationChanels {
            get {
                return ResourceManager.GetString("LangCommunicationChanels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to COM-порт.
        /// </summary>
        public static string LangComPort {
            get {
                return ResourceManager.GetString("LangComPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка СОМ-порта.
        /// </summary>
        public static string LangComPortSett {
            get {
                return ResourceManager.GetString("LangComPortSett", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип соединения.
        /// </summary>
        public static string LangConnectionType {
            get {
                return ResourceManager.GetString("LangConnectionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CSD.
        /// </summary>
        public static string LangCSD {
            get {
                return ResourceManager.GetString("LangCSD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CSD канал.
        /// </summary>
        public static string LangCSDChanel {
            get {
                return ResourceManager.GetString("LangCSDChanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Удалить все.
        /// </summary>
        public static string LangDeleteAll {
            get {
                return ResourceManager.GetString("LangDeleteAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Динамический IP.
        /// </summary>
        public static string LangDinamicIp {
            get {
                return ResourceManager.GetString("LangDinamicIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Динамический IP (NCC).
        /// </summary>
        public static string LangDinamicIpDALNOVO {
            get {
                return ResourceManager.GetString("LangDinamicIpDALNOVO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Конгестионный режим.
        /// </summary>
        public static string LangDirect {
            get {
                return ResourceManager.GetString("LangDirect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to APN.
        /// </summary>
        public static string LangDirect1 {
            get {
                return ResourceManager.GetString("LangDirect1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Конгестионная отправка.
        /// </summary>
        public static string LangDirectSettings {
            get {
                return ResourceManager.GetString("LangDirectSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не отправлять.
        /// </summary>
        public static string LangDoNotSend {
            get {
                return ResourceManager.GetString("LangDoNotSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправить.
        /// </summary>
        public static string LangDoSend {
            get {
                return ResourceManager.GetString("LangDoSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задано.
        /// </summary>
        public static string LangEmpty {
            get {
                return ResourceManager.GetString("LangEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включен.
        /// </summary>
        public static string LangEnable {
            get {
                return ResourceManager.GetString("LangEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the company name.
        /// </summary>
        public static string LangOblatia {
            get {
                return ResourceManager.GetString("LangOblatia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Энергия.
        /// </summary>
        public static string LangEnergy {
            get {
                return ResourceManager.GetString("LangEnergy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Обновление фирмы.
        /// </summary>
        public static string LangFirmwareUpdate {
            get {
                return ResourceManager.GetString("LangFirmwareUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Каналы работы.
        /// </summary>
        public static string LangFrequChanel {
            get {
                return ResourceManager.GetString("LangFrequChanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1800 Mhz.
        /// </summary>
        public static string LangFrequChanel_1800 {
            get {
                return ResourceManager.GetString("LangFrequChanel_1800", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 900 Mhz.
        /// </summary>
        public static string LangFrequChanel_900 {
            get {
                return ResourceManager.GetString("LangFrequChanel_900", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto.
        /// </summary>
        public static string LangFrequChanel_Auto {
            get {
                return ResourceManager.GetString("LangFrequChanel_Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Основное.
        /// </summary>
        public static string LangGeneral {
            get {
                return ResourceManager.GetString("LangGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GPRS.
        /// </summary>
        public static string LangGPRS {
            get {
                return ResourceManager.GetString("LangGPRS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выключен.
        /// </summary>
        public static string LangGprsModeCsdOff {
            get {
                return ResourceManager.GetString("LangGprsModeCsdOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включён.
        /// </summary>
        public static string LangGprsModeCsdOn {
            get {
                return ResourceManager.GetString("LangGprsModeCsdOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Динамический IP.
        /// </summary>
        public static string LangGprsModeGprsModeDynamicIp {
            get {
                return ResourceManager.GetString("LangGprsModeGprsModeDynamicIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Динамический IP DALNOVO.
        /// </summary>
        public static string LangGprsModeGprsModeDynamicIpDALNOVO {
            get {
                return ResourceManager.GetString("LangGprsModeGprsModeDynamicIpDALNOVO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Выключен.
        /// </summary>
        public static string LangGprsModeGprsModeOff {
            get {
                return ResourceManager.GetString("LangGprsModeGprsModeOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включён.
        /// </summary>
        public static string LangGprsModeGprsModeOn {
            get {
                return ResourceManager.GetString("LangGprsModeGprsModeOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Статический IP.
        /// </summary>
        public static string LangGprsModeGprsModeStaticIp {
            get {
                return ResourceManager.GetString("LangGprsModeGprsModeStaticIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Статический IP DALNOVO.
        /// </summary>
        public static string LangGprsModeGprsModeStaticIpDALNOVO {
            get {
                return ResourceManager.GetString("LangGprsModeGprsModeStaticIpDALNOVO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Прочее.
        /// </summary>
        public static string LangGprsOther {
            get {
                return ResourceManager.GetString("LangGprsOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка GPRS.
        /// </summary>
        public static string LangGprsSettings {
            get {
                return ResourceManager.GetString("LangGprsSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Информация.
        /// </summary>
        public static string LangInfo {
            get {
                return ResourceManager.GetString("LangInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Использовать сервер обновления.
        /// </summary>
        public static string LangIoTFirmwareUpdateClient {
            get {
                return ResourceManager.GetString("LangIoTFirmwareUpdateClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Топик обмена MQTT.
        /// </summary>
        public static string LangIoTTopic {
            get {
                return ResourceManager.GetString("LangIoTTopic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP.
        /// </summary>
        public static string LangIp {
            get {
                return ResourceManager.GetString("LangIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Последнее поражение соединения.
        /// </summary>
        public static string LangLast {
            get {
                return ResourceManager.GetString("LangLast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ограничить сумму.
        /// </summary>
        public static string LangLimitMoney {
            get {
                return ResourceManager.GetString("LangLimitMoney", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузить.
        /// </summary>
        public static string LangLoadPhones {
            get {
                return ResourceManager.GetString("LangLoadPhones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт счётчика.
        /// </summary>
        public static string LangMeterPort {
            get {
                return ResourceManager.GetString("LangMeterPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер COM-порта должен быть от 1 до 12.
        /// </summary>
        public static string LangMeterPort_1 {
            get {
                return ResourceManager.GetString("LangMeterPort_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Восстановление COM-порта по умолчанию.
        /// </summary>
        public static string LangMeterPort_2 {
            get {
                return ResourceManager.GetString("LangMeterPort_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт счётчика недоступен.
        /// </summary>
        public static string LangMeterPort_3 {
            get {
                return ResourceManager.GetString("LangMeterPort_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Авто.
        /// </summary>
        public static string LangMeterPort_Auto {
            get {
                return ResourceManager.GetString("LangMeterPort_Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим.
        /// </summary>
        public static string LangMode {
            get {
                return ResourceManager.GetString("LangMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Модем.
        /// </summary>
        public static string LangModem {
            get {
                return ResourceManager.GetString("LangModem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка модуля.
        /// </summary>
        public static string LangModuleSettings {
            get {
                return ResourceManager.GetString("LangModuleSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип модуля.
        /// </summary>
        public static string LangModuleType {
            get {
                return ResourceManager.GetString("LangModuleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3G модуль.
        /// </summary>
        public static string LangModuleType_3g {
            get {
                return ResourceManager.GetString("LangModuleType_3g", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Старый GSM модуль.
        /// </summary>
        public static string LangModuleType_Gsm1 {
            get {
                return ResourceManager.GetString("LangModuleType_Gsm1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Новый GSM модуль.
        /// </summary>
        public static string LangModuleType_Gsm2 {
            get {
                return ResourceManager.GetString("LangModuleType_Gsm2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GSM 4 модуль.
        /// </summary>
        public static string LangModuleType_Gsm3 {
            get {
                return ResourceManager.GetString("LangModuleType_Gsm3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MIot модуль.
        /// </summary>
        public static string LangModuleType_Iot {
            get {
                return ResourceManager.GetString("LangModuleType_Iot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Протокол MQTT.
        /// </summary>
        public static string LangMqttIoT {
            get {
                return ResourceManager.GetString("LangMqttIoT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Каналы частот.
        /// </summary>
        public static string LangNB_IoT_FrequencyRate {
            get {
                return ResourceManager.GetString("LangNB_IoT_FrequencyRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Работа в сети.
        /// </summary>
        public static string LangNB_IoT_WorkNet {
            get {
                return ResourceManager.GetString("LangNB_IoT_WorkNet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Новый.
        /// </summary>
        public static string LangNew {
            get {
                return ResourceManager.GetString("LangNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Создать новый файл конфигурации.
        ///Все значения установятся в необходимое начальное положение.
        /// </summary>
        public static string LangNewHint {
            get {
                return ResourceManager.GetString("LangNewHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Далее.
        /// </summary>
        public static string LangNext {
            get {
                return ResourceManager.GetString("LangNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NTP.
        /// </summary>
        public static string LangNtp {
            get {
                return ResourceManager.GetString("LangNtp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Синхронизация времени.
        /// </summary>
        public static string LangNTPSync {
            get {
                return ResourceManager.GetString("LangNTPSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Список телефонных номеров.
        /// </summary>
        public static string LangNumberPhones {
            get {
                return ResourceManager.GetString("LangNumberPhones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть.
        /// </summary>
        public static string LangOpen {
            get {
                return ResourceManager.GetString("LangOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть файл конфигурации.
        ///По умолчанию папка определяется папкой по новому файлу, можно изменить в настройках.
        /// </summary>
        public static string LangOpenHint {
            get {
                return ResourceManager.GetString("LangOpenHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Прочее.
        /// </summary>
        public static string LangOther {
            get {
                return ResourceManager.GetString("LangOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пароль.
        /// </summary>
        public static string LangPassword {
            get {
                return ResourceManager.GetString("LangPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Текущий пароль.
        /// </summary>
        public static string LangPasswordCurrent {
            get {
                return ResourceManager.GetString("LangPasswordCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Обязательное поле.
        /// </summary>
        public static string LangPasswordNeedNew {
            get {
                return ResourceManager.GetString("LangPasswordNeedNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Новый пароль.
        /// </summary>
        public static string LangPasswordNew {
            get {
                return ResourceManager.GetString("LangPasswordNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер телефона.
        /// </summary>
        public static string LangPhoneNumber {
            get {
                return ResourceManager.GetString("LangPhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PIN code.
        /// </summary>
        public static string LangPinCode {
            get {
                return ResourceManager.GetString("LangPinCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Точка.
        /// </summary>
        public static string LangPoint {
            get {
                return ResourceManager.GetString("LangPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Порт.
        /// </summary>
        public static string LangPort {
            get {
                return ResourceManager.GetString("LangPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пароль.
        /// </summary>
        public static string LangPsw {
            get {
                return ResourceManager.GetString("LangPsw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Читать.
        /// </summary>
        public static string LangRead {
            get {
                return ResourceManager.GetString("LangRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Чтение параметров настройки из модема.
        /// </summary>
        public static string LangReadSettings {
            get {
                return ResourceManager.GetString("LangReadSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранить.
        /// </summary>
        public static string LangSave {
            get {
                return ResourceManager.GetString("LangSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранить файл конфигурации.
        ///ВНИМАНИЕ! По умолчанию название файла - config.json и включен режим сохранения на SIM-карту !.
        /// </summary>
        public static string LangSaveHint {
            get {
                return ResourceManager.GetString("LangSaveHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранить телефоны.
        /// </summary>
        public static string LangSavePhones {
            get {
                return ResourceManager.GetString("LangSavePhones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправить.
        /// </summary>
        public static string LangSend {
            get {
                return ResourceManager.GetString("LangSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправить настройки конфигурации в модем.
        /// </summary>
        public static string LangSendHint {
            get {
                return ResourceManager.GetString("LangSendHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправить конфигурацию с помощью SMS.
        /// </summary>
        public static string LangSendOptionSms {
            get {
                return ResourceManager.GetString("LangSendOptionSms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим сервера.
        /// </summary>
        public static string LangServerMode {
            get {
                return ResourceManager.GetString("LangServerMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Применить.
        /// </summary>
        public static string LangSetConfig {
            get {
                return ResourceManager.GetString("LangSetConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка соединения.
        /// </summary>
        public static string LangSettingsConnection {
            get {
                return ResourceManager.GetString("LangSettingsConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отменить.
        /// </summary>
        public static string LangSkip {
            get {
                return ResourceManager.GetString("LangSkip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим SMS.
        /// </summary>
        public static string LangSmsModem {
            get {
                return ResourceManager.GetString("LangSmsModem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS-режим.
        /// </summary>
        public static string LangSmsSim {
            get {
                return ResourceManager.GetString("LangSmsSim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таймер запуска.
        /// </summary>
        public static string LangStartTimer {
            get {
                return ResourceManager.GetString("LangStartTimer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Статический IP.
        /// </summary>
        public static string LangStaticIp {
            get {
                return ResourceManager.GetString("LangStaticIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Стоп.
        /// </summary>
        public static string LangStopStep {
            get {
                return ResourceManager.GetString("LangStopStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Включен.
        /// </summary>
        public static string LangSwitchOn {
            get {
                return ResourceManager.GetString("LangSwitchOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не синхронизировать время.
        /// </summary>
        public static string LangSyncDisable {
            get {
                return ResourceManager.GetString("LangSyncDisable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Синхронизировать время.
        /// </summary>
        public static string LangSyncEnabled {
            get {
                return ResourceManager.GetString("LangSyncEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Задайте свой пошаблон.
        /// </summary>
        public static string LangTemplate {
            get {
                return ResourceManager.GetString("LangTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим контроля.
        /// </summary>
        public static string LangTimeCtrlMode {
            get {
                return ResourceManager.GetString("LangTimeCtrlMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время + сервер.
        /// </summary>
        public static string LangTimeCtrlModeServ {
            get {
                return ResourceManager.GetString("LangTimeCtrlModeServ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Период.
        /// </summary>
        public static string LangTimeInterval {
            get {
                return ResourceManager.GetString("LangTimeInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Каждый день.
        /// </summary>
        public static string LangTimeInterval_EveryDay {
            get {
                return ResourceManager.GetString("LangTimeInterval_EveryDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Каждый месяц.
        /// </summary>
        public static string LangTimeInterval_EveryMonth {
            get {
                return ResourceManager.GetString("LangTimeInterval_EveryMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Счёт дней.
        /// </summary>
        public static string LangTimeInterval_NumberDay {
            get {
                return ResourceManager.GetString("LangTimeInterval_NumberDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сеть.
        /// </summary>
        public static string LangTimeNetSet {
            get {
                return ResourceManager.GetString("LangTimeNetSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дата и время прибора.
        /// </summary>
        public static string LangTimeNetSetCtrl {
            get {
                return ResourceManager.GetString("LangTimeNetSetCtrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дата и время сети.
        /// </summary>
        public static string LangTimeNetSetCtrl1 {
            get {
                return ResourceManager.GetString("LangTimeNetSetCtrl1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тайм - аут.
        /// </summary>
        public static string LangTimeOut {
            get {
                return ResourceManager.GetString("LangTimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Переинициализация связи.
        /// </summary>
        public static string LangTimeReInit {
            get {
                return ResourceManager.GetString("LangTimeReInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время и дата измерения.
        /// </summary>
        public static string LangTimeUpdate {
            get {
                return ResourceManager.GetString("LangTimeUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тайм - аут ожидание ответа.
        /// </summary>
        public static string LangTimeWateAnswer {
            get {
                return ResourceManager.GetString("LangTimeWateAnswer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Часовой пояс.
        /// </summary>
        public static string LangTimeZone {
            get {
                return ResourceManager.GetString("LangTimeZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Заголовок.
        /// </summary>
        public static string LangTitle {
            get {
                return ResourceManager.GetString("LangTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Язык.
        /// </summary>
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время обновления IP адреса.
        ///Используется значение - время обновления DNS. Обычные значения составляют от 10 до 600 секунд.
        ///Если параметр равен 0, то обновление IP адреса проводится так же как и после потери соединения.
        ///Аналогичный параметр для серверов, клиенты должны обновлять свои данные самостоятельно..
        /// </summary>
        public static string LangUpdateTime {
            get {
                return ResourceManager.GetString("LangUpdateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пользователь.
        /// </summary>
        public static string LangUser {
            get {
                return ResourceManager.GetString("LangUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройка доступа.
        /// </summary>
        public static string LangUserSettings {
            get {
                return ResourceManager.GetString("LangUserSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Без аутентификации.
        /// </summary>
        public static string LangUserWihoutPsw {
            get {
                return ResourceManager.GetString("LangUserWihoutPsw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим работы в сети.
        /// </summary>
        public static string LangWorkInNet {
            get {
                return ResourceManager.GetString("LangWorkInNet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2G.
        /// </summary>
        public static string LangWorkInNet_2G {
            get {
                return ResourceManager.GetString("LangWorkInNet_2G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3G.
        /// </summary>
        public static string LangWorkInNet_3G {
            get {
                return ResourceManager.GetString("LangWorkInNet_3G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Авто.
        /// </summary>
        public static string LangWorkInNet_Auto {
            get {
                return ResourceManager.GetString("LangWorkInNet_Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Путь должен начинаться с C:\.
        /// </summary>
        public static string Lng_DalnovoPathError {
            get {
                return ResourceManager.GetString("Lng_DalnovoPathError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Дата отправки.
        /// </summary>
        public static string Lng_DepartureDate {
            get {
                return ResourceManager.GetString("Lng_DepartureDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Входящее.
        /// </summary>
        public static string Lng_Incoming {
            get {
                return ResourceManager.GetString("Lng_Incoming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Índice: {0}.
        /// </summary>
        public static string Lng_IndexFormat {
            get {
                return ResourceManager.GetString("Lng_IndexFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка. Неверный порт.
        /// </summary>
        public static string Lng_InvalidComPortName {
            get {
                return ResourceManager.GetString("Lng_InvalidComPortName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Referencia: .
        /// </summary>
        public static string Lng_MessageRef {
            get {
                return ResourceManager.GetString("Lng_MessageRef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Estado: {0}.
        /// </summary>
        public static string Lng_MessageStatusFormat {
            get {
                return ResourceManager.GetString("Lng_MessageStatusFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Текст сообщения.
        /// </summary>
        public static string Lng_MessageText {
            get {
                return ResourceManager.GetString("Lng_MessageText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Исходящие.
        /// </summary>
        public static string Lng_OutgoingMessage {
            get {
                return ResourceManager.GetString("Lng_OutgoingMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Éste.
        /// </summary>
        public static string Lng_ParamInThis {
            get {
                return ResourceManager.GetString("Lng_ParamInThis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Получатель.
        /// </summary>
        public static string Lng_Recipient {
            get {
                return ResourceManager.GetString("Lng_Recipient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сохранено в формате: {0}.
        /// </summary>
        public static string Lng_SavedInFormat {
            get {
                return ResourceManager.GetString("Lng_SavedInFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправитель.
        /// </summary>
        public static string Lng_Sender {
            get {
                return ResourceManager.GetString("Lng_Sender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string Lng_Status {
            get {
                return ResourceManager.GetString("Lng_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Модем.
        /// </summary>
        public static string Lng_StatusMain {
            get {
                return ResourceManager.GetString("Lng_StatusMain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очищение текущего хранилища.
        /// </summary>
        public static string Lng_StorageCleaning {
            get {
                return ResourceManager.GetString("Lng_StorageCleaning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Очищен.
        /// </summary>
        public static string Lng_StorageClear {
            get {
                return ResourceManager.GetString("Lng_StorageClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тест.
        /// </summary>
        public static string Lng_Test {
            get {
                return ResourceManager.GetString("Lng_Test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fecha: {0}.
        /// </summary>
        public static string Lng_Timestamp {
            get {
                return ResourceManager.GetString("Lng_Timestamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No se pudo determinar el estado.
        /// </summary>
        public static string Lng_UnableToDetermineStatus {
            get {
                return ResourceManager.GetString("Lng_UnableToDetermineStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tipo de mensaje desconocido: {0}.
        /// </summary>
        public static string Lng_UnknownMessageType {
            get {
                return ResourceManager.GetString("Lng_UnknownMessageType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to СФОРМИРОВАТЬ SMS.
        /// </summary>
        public static string LngCreateSMS {
            get {
                return ResourceManager.GetString("LngCreateSMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Количество сообщений.
        /// </summary>
        public static string LngMessageCount {
            get {
                return ResourceManager.GetString("LngMessageCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Показать текст.
        /// </summary>
        public static string LngShowText {
            get {
                return ResourceManager.GetString("LngShowText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка счётчика.
        /// </summary>
        public static string METER_ERROR {
            get {
                return ResourceManager.GetString("METER_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В счётчике выключен конгестионный режим.
        /// </summary>
        public static string METER_WITHOUT_DIRECT_MODE {
            get {
                return ResourceManager.GetString("METER_WITHOUT_DIRECT_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Модем не подключён к порту.
        /// </summary>
        public static string ModemIsNotConnectedToPort {
            get {
                return ResourceManager.GetString("ModemIsNotConnectedToPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка проверки контр. суммы переданного/принятого блока данных.
        /// </summary>
        public static string NAK {
            get {
                return ResourceManager.GetString("NAK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет ответа от модуля.
        /// </summary>
        public static string NOT_ANSWER_FROM_MODULE {
            get {
                return ResourceManager.GetString("NOT_ANSWER_FROM_MODULE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Файл не отправлен.
        /// </summary>
        public static string NotSent {
            get {
                return ResourceManager.GetString("NotSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Минимальное время обновления NTP 60 минут.
        /// </summary>
        public static string NtpRefresTimeMin {
            get {
                return ResourceManager.GetString("NtpRefresTimeMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to APN.
        /// </summary>
        public static string Param_Apn {
            get {
                return ResourceManager.GetString("Param_Apn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Автоинформация.
        /// </summary>
        public static string Param_AvtoInfo {
            get {
                return ResourceManager.GetString("Param_AvtoInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Проверка баланса.
        /// </summary>
        public static string Param_BalanceCheck {
            get {
                return ResourceManager.GetString("Param_BalanceCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Расширеное состояние.
        /// </summary>
        public static string Param_ExtendedStatusRequest {
            get {
                return ResourceManager.GetString("Param_ExtendedStatusRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Географические данные.
        /// </summary>
        public static string Param_Geo {
            get {
                return ResourceManager.GetString("Param_Geo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пароль.
        /// </summary>
        public static string Param_GprsPassword {
            get {
                return ResourceManager.GetString("Param_GprsPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пользователь.
        /// </summary>
        public static string Param_GprsUser {
            get {
                return ResourceManager.GetString("Param_GprsUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Тип аутентификации.
        /// </summary>
        public static string Param_GsmAuthType {
            get {
                return ResourceManager.GetString("Param_GsmAuthType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим работы.
        /// </summary>
        public static string Param_GsmCellularMode {
            get {
                return ResourceManager.GetString("Param_GsmCellularMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Диапазоны работы.
        /// </summary>
        public static string Param_GsmFrequencyBands {
            get {
                return ResourceManager.GetString("Param_GsmFrequencyBands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Работа модема.
        /// </summary>
        public static string Param_GsmModuleWork {
            get {
                return ResourceManager.GetString("Param_GsmModuleWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTTP(S).
        /// </summary>
        public static string Param_HttpLoader {
            get {
                return ResourceManager.GetString("Param_HttpLoader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Идентификатор СИМ-карты.
        /// </summary>
        public static string Param_IccidRequest {
            get {
                return ResourceManager.GetString("Param_IccidRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Международный идентификатор мобильного оборудования.
        /// </summary>
        public static string Param_ImeiRequest {
            get {
                return ResourceManager.GetString("Param_ImeiRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Адрес сервера обмена.
        /// </summary>
        public static string Param_IpOrDnsCommServ {
            get {
                return ResourceManager.GetString("Param_IpOrDnsCommServ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP.
        /// </summary>
        public static string Param_IpRequest {
            get {
                return ResourceManager.GetString("Param_IpRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ipv6 адрес.
        /// </summary>
        public static string Param_Ipv6Request {
            get {
                return ResourceManager.GetString("Param_Ipv6Request", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Мониторинг IoT.
        /// </summary>
        public static string Param_Monitoring {
            get {
                return ResourceManager.GetString("Param_Monitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Настройки MQTT клиента.
        /// </summary>
        public static string Param_MqttClientSetting {
            get {
                return ResourceManager.GetString("Param_MqttClientSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Загрузка по MQTT.
        /// </summary>
        public static string Param_MqttLoader {
            get {
                return ResourceManager.GetString("Param_MqttLoader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Режим работы.
        /// </summary>
        public static string Param_NbIotModuleModeWork {
            get {
                return ResourceManager.GetString("Param_NbIotModuleModeWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Работа в сети.
        /// </summary>
        public static string Param_NbIotNetType {
            get {
                return ResourceManager.GetString("Param_NbIotNetType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пароль.
        /// </summary>
        public static string Param_NewPass {
            get {
                return ResourceManager.GetString("Param_NewPass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NTP.
        /// </summary>
        public static string Param_Ntp {
            get {
                return ResourceManager.GetString("Param_Ntp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDP контекст.
        /// </summary>
        public static string Param_PdpContext {
            get {
                return ResourceManager.GetString("Param_PdpContext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Запросить состояние модуля.
        /// </summary>
        public static string Param_StatusRequest {
            get {
                return ResourceManager.GetString("Param_StatusRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TCP сервера.
        /// </summary>
        public static string Param_TcpPortCommServ {
            get {
                return ResourceManager.GetString("Param_TcpPortCommServ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время автоматического переподключения к серверу.
        /// </summary>
        public static string Param_TimeReconnectToServ {
            get {
                return ResourceManager.GetString("Param_TimeReconnectToServ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время переинициализации связи.
        /// </summary>
        public static string Param_TimeReinitialize {
            get {
                return ResourceManager.GetString("Param_TimeReinitialize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пароль.
        /// </summary>
        public static string Param_UserPassword {
            get {
                return ResourceManager.GetString("Param_UserPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Номер телефона для работы модуля в сетях СTM2000T.
        /// </summary>
        public static string Param_UserPhoneNumber {
            get {
                return ResourceManager.GetString("Param_UserPhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Считать.
        /// </summary>
        public static string Read {
            get {
                return ResourceManager.GetString("Read", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отправленный.
        /// </summary>
        public static string SentBy {
            get {
                return ResourceManager.GetString("SentBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setings равен нулю.
        /// </summary>
        public static string SettingsNull {
            get {
                return ResourceManager.GetString("SettingsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Соединение установленно в {0}.
        /// </summary>
        public static string StatusConnectionOK {
            get {
                return ResourceManager.GetString("StatusConnectionOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Последнее успешное соединение было в {0}.
        /// </summary>
        public static string StatusLastConnectionOK {
            get {
                return ResourceManager.GetString("StatusLastConnectionOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Последней ошибке связи соединение {0}.
        /// </summary>
        public static string StatusLastNoConnection {
            get {
                return ResourceManager.GetString("StatusLastNoConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Соединения нет {0}.
        /// </summary>
        public static string StatusNoConnection {
            get {
                return ResourceManager.GetString("StatusNoConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Контроль окончен по причине ошибки. Отправил признак конца сеанса.
        /// </summary>
        public static string STOP {
            get {
                return ResourceManager.GetString("STOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таймаут.
        /// </summary>
        public static string TIME_OUT {
            get {
                return ResourceManager.GetString("TIME_OUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таймаут. Модем не ответил.
        /// </summary>
        public static string TIME_OUT_MODEM {
            get {
                return ResourceManager.GetString("TIME_OUT_MODEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Таймаут. Модуль не ответил.
        /// </summary>
        public static string TIME_OUT_MODULE {
            get {
                return ResourceManager.GetString("TIME_OUT_MODULE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет подключенного оборудования.
        /// </summary>
        public static string Undefined {
            get {
                return ResourceManager.GetString("Undefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Непрочитанный.
        /// </summary>
        public static string Unread {
            get {
                return ResourceManager.GetString("Unread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ожидание.
        /// </summary>
        public static string WAITE {
            get {
                return ResourceManager.GetString("WAITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время ожидания истекло {0} параметров!.
        /// </summary>
        public static string WAITE_TIME_ELAPSED {
            get {
                return ResourceManager.GetString("WAITE_TIME_ELAPSED", resourceCulture);
            }
        }
    }
}
