using System.Windows.Media;

namespace GSM4Lib.Parser.ViewModel
{
    /// <summary>
    /// Состояние модуля NB-IoT, отвечающего с одного номера (или по прямому каналу), как его
    /// заполняет ParseStatusResponce; показывается на вкладке состояния. Это состояние модуля GSM II
    /// (GSM2Lib) и то, что NB-IoT сообщает сверх него: цвет типа модуля (красный у модуля другой
    /// платформы), картинка уровня сигнала, получение IP, IPv6, MQTT, загрузчик, версия приёмопередатчика.
    /// </summary>
    public class StatusDiscConteiner : GSM2Lib.Parser.ViewModel.StatusDiscConteiner
    {
        private Brush _ModuleTypeColor;
        public Brush ModuleTypeColor { get => _ModuleTypeColor; set { _ModuleTypeColor = value; OnPropertyChanged(); } }

        private ImageSource _NetSignalImage;
        public ImageSource NetSignalImage { get => _NetSignalImage; set { _NetSignalImage = value; OnPropertyChanged(); } }

        private string _GainIp;
        public string GainIp { get => _GainIp; set { _GainIp = value; OnPropertyChanged(); } }

        private string _Ipv6;
        public string Ipv6 { get => _Ipv6; set { _Ipv6 = value; OnPropertyChanged(); } }

        private string _MQTTState;
        public string MQTTState { get => _MQTTState; set { _MQTTState = value; OnPropertyChanged(); } }

        private string _LoaderState;
        public string LoaderState { get => _LoaderState; set { _LoaderState = value; OnPropertyChanged(); } }

        private string _TransiverVers;
        public string TransiverVers { get => _TransiverVers; set { _TransiverVers = value; OnPropertyChanged(); } }

        /// <summary>
        /// Сбрасывает разобранные поля, эти тоже, перед тем как Refresh заново разберёт сохранённые ответы.
        /// </summary>
        public new void ReturnToDefaultAllField()
        {
            base.ReturnToDefaultAllField();
            ModuleTypeColor = null;
            NetSignalImage = null;
            GainIp = Ipv6 = MQTTState = LoaderState = TransiverVers = null;
        }
    }
}
