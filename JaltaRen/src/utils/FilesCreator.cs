using Microsoft.Win32;
using ModulLib;
using Newtonsoft.Json;
using System.IO;

namespace JaltaRen.utils
{
    /// <summary>
    /// Сохраняет настройки текущего модуля в выбранный пользователем файл и открывает их из файла:
    /// JSON с TypeNameHandling.Auto, как файлы папки "Configuration files".
    /// </summary>
    public class FilesCreator
    {
        private const string FILTER = "JSON (*.json)|*.json";

        public void CreateConfigFile(Modul modul)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = FILTER, FileName = modul.ModulName };
            if (dialog.ShowDialog() == true)
            {
                File.WriteAllText(dialog.FileName, JsonConvert.SerializeObject(modul, Formatting.Indented,
                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
            }
        }

        /// <summary>
        /// null, если пользователь закрыл окно выбора файла.
        /// </summary>
        public Modul LoadConfigFile()
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = FILTER };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<Modul>(File.ReadAllText(dialog.FileName),
                new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        }
    }
}
