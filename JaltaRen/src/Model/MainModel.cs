using ChannelBase;
using ChannelSupport;
using ModulLib;
using ModulLibSupport;
using MyLogger;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JaltaRen.Model
{
    /// <summary>
    /// Модель программы: каналы (по типу канала), описания модулей из файлов конфигурации и модули,
    /// которые их показывают (оба словаря - по имени файла конфигурации без ".json").
    /// </summary>
    public class MainModel
    {
        public Dictionary<SendingChannel, IChannel> Channels = new Dictionary<SendingChannel, IChannel>();

        public Dictionary<string, IModul> Moduls = new Dictionary<string, IModul>();

        public Dictionary<string, Modul> ModulClasses = new Dictionary<string, Modul>();

        /// <summary>
        /// Каналы ChannelSupport (из папки Channels и «только текст»); первый канал каждого типа.
        /// </summary>
        public void FillChannels()
        {
            foreach (IChannel channel in ChannelSupportMain.Channels)
            {
                if (!Channels.ContainsKey(channel.ChannelType))
                {
                    Channels.Add(channel.ChannelType, channel);
                }
            }
        }

        /// <summary>
        /// Запоминает описание модуля из файла fileKey и отдаёт его модулю того же ModulName (новый
        /// экземпляр найденного ModulLibSupport класса) вместе с путём файла и каналами, которые модуль
        /// умеет; модуль этого файла, уже созданный раньше, получает новое описание.
        /// </summary>
        public void AddOrUpdateModulClass(string fileKey, Modul modul)
        {
            ModulClasses[fileKey] = modul;
            string configPath = Path.Combine(ModelInitializator.ConfigFilesDirectory, fileKey + ".json");
            if (!Moduls.TryGetValue(fileKey, out IModul instance))
            {
                IModul modulClass = ModulLibSupportClass.Moduls.FirstOrDefault(x => x.ModulName == modul.ModulName);
                if (modulClass == null)
                {
                    Logger.WriteLog($"No module class for {fileKey} ({modul.ModulName})", LogType.ConfiguratorLog, LogsLevel.Error);
                    return;
                }
                instance = modulClass.GetInstanse();
                Moduls.Add(fileKey, instance);
            }
            instance.SetModel(modul, configPath);
            instance.SetChannels(Channels.Values.Where(x => instance.ModulAvaibleChannel.Contains(x.ChannelType)).ToList());
        }
    }
}
