using System.Collections.Generic;
using System.Windows.Controls;
using ChannelBase;

namespace ModulLib
{
    public delegate void OnSelectedChannelChange(SendingChannel channel);

    public delegate void ExchangeBegin();

    public delegate void ExchangeEnd(string message, bool isError);

    public delegate void ProgressChange(int total, int current);

    /// <summary>
    /// Заголовок и кнопки идут байтами CMessageTitle / CMessageButton, ответ - байт DialogResultModul.
    /// </summary>
    public delegate byte ShowError(string message, byte title, byte okButton, byte noButton);

    public delegate void ChangeModul(string modulType, WhatDoWhenModuleChange whatDo, List<string> answer, string phone, object sendObject, object callbackObject);

    public delegate string GetModuleName(int platform);

    /// <summary>
    /// Заголовок окна сообщения программы (те же члены в том же порядке, что CMessageBox.CMessageTitle).
    /// </summary>
    public enum CMessageTitle
    {
        Error,
        Info,
        Warning,
        Confirm
    }

    /// <summary>
    /// Кнопка окна сообщения программы (как CMessageBox.CMessageButton).
    /// </summary>
    public enum CMessageButton
    {
        Ok,
        Yes,
        No,
        Cancel,
        Confirm
    }

    /// <summary>
    /// Ответ окна сообщения: те же числа, что System.Windows.Forms.DialogResult, которым отвечает CMessageBox.Show.
    /// </summary>
    public enum DialogResultModul
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }

    /// <summary>
    /// Что программе сделать по просьбе модуля: модули просят ReadSetting, программа разбирает
    /// ChangeModuleSetting - это одна и та же просьба.
    /// </summary>
    public enum WhatDoWhenModuleChange
    {
        ChangeModuleSetting,
        ReadSetting = ChangeModuleSetting
    }

    /// <summary>
    /// Модуль связи (плагин из папки Moduls): его описание, выбранный канал, окно и обмен.
    /// </summary>
    public interface IModul
    {
        Modul modul { get; set; }

        string AccessPassword { get; set; }

        SendingChannel SelectedChannel { get; set; }

        List<IChannel> Channels { get; set; }

        string ModulName { get; }

        List<SendingChannel> ModulAvaibleChannel { get; set; }

        void SetChannels(List<IChannel> channels);

        void SetModel(Modul modul, string configPath);

        IModul GetInstanse();

        Control GetUserControl();

        Modul GetModulClass();

        Scsd GetScsd();

        void ReadSetting(bool fromSim);

        bool CanAddErrorHandler();

        bool CanAddChangeModulHandler();

        void UnloadEvents();

        void RefreshViewWhenLangChange();

        void SetNewModel(Modul modul);

        void ParseAnswer(List<string> answer, string phoneNumb);

        void SendSetting(SendCommandObject obj);

        void SaveSetting();

        event OnSelectedChannelChange OnSelectedChannelChange;

        event ExchangeBegin OnExchangeBegin;

        event ExchangeEnd OnExchangeEnd;

        event ShowError OnShowError;

        event ProgressChange OnProgressChange;

        event ChangeModul OnChangeModul;

        event GetModuleName OnModuleName;
    }
}
