using System.Collections.ObjectModel;
using ChannelBase;
using ModulLib;
using Newtonsoft.Json;

namespace GSM2Lib.Model
{
    /// <summary>
    /// Пользовательская модель модуля: параметры модуля (их наполняет экспертный режим из modul)
    /// и то, что хранится в файле настроек GSM2Setting.json: выбранный канал, экспертный режим и
    /// флаги отправки групп пользовательского режима.
    /// </summary>
    public class ModelGSM2
    {
        /// <summary>
        /// Параметры модуля (те же объекты, что в modul); в файл настроек не пишутся.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<Parametr> Parameters { get; set; } = new ObservableCollection<Parametr>();

        public SendingChannel SelectedChannel { get; set; }

        public bool ExpertModeEnable { get; set; }

        public bool ChannelSettingSend { get; set; }

        public bool ApnSettingSend { get; set; }

        public bool NtpSettingSend { get; set; }

        public bool NewPasswordSend { get; set; }

        public void AddParameters(Parametr parametr)
        {
            Parameters.Add(parametr);
        }
    }
}
