namespace JaltaRen.utils.Enums
{
    /// <summary>
    /// Состояние регистрации модуля в сети связи
    /// </summary>
    public enum NetRegistrationStatus
    {
        /// <summary>
        /// Не зарегистрирован в сети
        /// </summary>
        NotRegistered = 0,
        /// <summary>
        /// Есть регистрация в сети
        /// </summary>
        Registered = 1,
        /// <summary>
        /// Идёт поиск сети
        /// </summary>
        NetSearch = 2,
        /// <summary>
        /// Регистрация отклонена
        /// </summary>
        RegistrationRefused = 3,
        /// <summary>
        /// Непонятная ошибка
        /// </summary>
        UnknownErr = 4,
        /// <summary>
        /// Регистрация в роуминге
        /// </summary>
        ReistrationRouming = 5,
        /// <summary>
        /// NB-IoT: код 3 (Lang_State_NetRegr_3)
        /// </summary>
        GainIp = 3,
        /// <summary>
        /// NB-IoT: код 9 (Lang_State_NetRegr_9)
        /// </summary>
        RegistredNidd = 9,
        /// <summary>
        /// NB-IoT: код F (Lang_State_NetRegr_F), как SimNotFoundOrPin
        /// </summary>
        SimNotFound = 15,
        /// <summary>
        /// Values jump from 5 to 15; a raw status of 6 to 14 casts to an unnamed value.
        /// </summary>
        SimNotFoundOrPin = 15
    }
}
