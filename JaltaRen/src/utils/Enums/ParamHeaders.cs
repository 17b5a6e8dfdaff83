namespace ModulLib
{
    /// <summary>
    /// Заголовок в теле сообщения
    /// (посылается в виде числа)
    /// </summary>
    public enum ParamHeaders
    {
        /// <summary>
        /// Новый пароль для доступа к устроству "Пароль управления МПУ" - ASCII 8 bytes DEC = 42
        /// </summary>
        NewPassword = 42,
        /// <summary>
        /// Точка доступа оператора связи — ASCII до 25 bytes DEC = 35
        /// </summary>
        Apn = 35,
        /// <summary>
        /// Пользователь подключения — ASCII до 25 bytes DEC = 36
        /// </summary>
        GprsUser = 36,
        /// <summary>
        /// Пароль подключения — ASCII до 25 bytes DEC = 37
        /// </summary>
        GprsPassword = 37,
        /// <summary>
        /// Адрес сервера — до 25
        /// </summary>
        IpOrDnsCommServ = 38,
        /// <summary>
        /// Порт, по которому работает ПО Форвард
        /// </summary>
        TcpPortCommServ = 39,
        /// <summary>
        /// Время переподключения к серверу (TIME_reinitialize(40),) — 2 Bytes - DEC = 40
        /// </summary>
        TimeReconnectToServ = 40,
        /// <summary>
        /// Время переинициализации GSM-модуля — 3 Bytes - DEC = 46
        /// </summary>
        TimeReinitialize = 46,
        /// <summary>
        /// Режим работы
        /// </summary>
        GsmModuleModeWork = 34,
        /// <summary>
        /// Адрес NTP-сервера для синхронизации времени - 16 Bytes - DEC = 43
        /// </summary>
        Ntp = 43,
        /// <summary>
        /// GEO-config
        /// </summary>
        Geo = 44,
        /// <summary>
        /// Monitoring_LVO
        /// </summary>
        Monitoring = 45,
        /// <summary>
        /// Пароль пользователя — 4 Bytes - DEC = 58
        /// </summary>
        UserPassword = 58,
        /// <summary>
        /// Телефон пользователя панели мониторинга — ASCII 11 Bytes - DEC = 59
        /// </summary>
        UserPhoneNumber = 59,
        /// <summary>
        /// Контроль баланса — ASCII 30 Bytes - DEC = 60
        /// </summary>
        BalanceCheck = 60,
        /// <summary>
        /// Аплоадинг данных с УСПД по телефонному звонку от админа — ASCII 10 Bytes - DEC = 61
        /// </summary>
        AvtoInfo = 61,
        /// <summary>
        /// Тип NB-IoT модуля                                             
        /// </summary>
        NbIotNetType = 69,
        /// <summary>
        /// Передача данных по MqttLoader — ASCII 10 Bytes - DEC = 66 
        /// </summary>
        MqttLoader = 66,
        /// <summary>
        /// Начиная с УСПД 4.10 Передача данных по HttpLoader — ASCII 10 Bytes - DEC = 70
        /// </summary>
        HttpLoader = 70,
        /// <summary>
        /// Менеджер Центра Приема ОДУ
        /// Настройки MQTT клиента  
        /// </summary>
        MqttClientSetting = 82,
        /// <summary>
        /// Режим работы NB-IoT модуля        
        /// </summary>
        NbIotModuleModeWork = 68,
        /// <summary>
        /// Тип авторизации для GSM модулей
        /// </summary>
        GsmAuthType = 64,
        /// <summary>
        /// Режим
        /// </summary>
        GsmCellularMode = 80,
        /// <summary>
        /// Частотный план
        /// </summary>
        GsmFrequencyBands = 81,
        /// <summary>
        /// Pdp Context
        /// </summary>
        PdpContext = 96,
        /// <summary>
        /// Запросы (команда 2F), а не заголовки параметров: значения вне диапазона заголовков
        /// </summary>
        StatusRequest = 1001,
        ExtendedStatusRequest = 1002,
        ImeiRequest = 1003,
        IpRequest = 1004,
        IccidRequest = 1005,
        Ipv6Request = 1006,
        Ipv4Request = 1007
    }
}
