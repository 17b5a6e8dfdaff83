namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Режимы GPRS работы модема
    /// </summary>
    public enum GprsDisc
    {
        /// <summary>
        /// Работа GPRS отключена
        /// </summary>
        Off = 0,
        /// <summary>
        /// Обмен данными с СПО Форварт №2 (по протоколу UDP IPv4, используется)
        /// </summary>
        DynamicIp = 1,
        /// <summary>
        /// Обмен данными с СПО Форварт №1 (по протоколу TCP IPv4, не используется)
        /// </summary>
        TcpClientDynIp = 2,
        /// <summary>
        /// Обмен данными с СПО ЦЕН
        /// </summary>
        RegDalnovo = 3,
        /// <summary>
        /// Обмен данными с СПО Форварт №3 (сторонний сервер по протоколу UDP IPv4)
        /// </summary>
        StaticIp = 10,
        /// <summary>
        /// Обмен данными с СПО Форварт №4(сторонний сервер по протоколу TCP IPv4)
        /// </summary>
        TcpStaticIp = 11,
        /// <summary>
        /// NB-IoT: соединение TCP со статическим IP (порт открыт), как TcpStaticIp
        /// </summary>
        TcpStaticIpOpenPort = 11,
        /// <summary>
        /// NB-IoT: подключение с TCP-сервером со статическим IP-адресом выполнено
        /// </summary>
        TcpStaticIpClientConnect = 12,
        /// <summary>
        /// NB-IoT: конфигурация канала передачи данных NIDD
        /// </summary>
        NiidConfig = 13,
        /// <summary>
        /// NB-IoT: ожидание создания канала передачи данных NIDD
        /// </summary>
        NiddWork = 14,
        /// <summary>
        /// Обмен данными с ГЕО сервером
        /// </summary>
        GprsMiss = 15
    }
}
