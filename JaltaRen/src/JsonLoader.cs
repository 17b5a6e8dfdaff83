/*
 * Loads every file in the configuration directory as a Modul and registers it for the rest of the
 * app. The constructor first calls GainConfigFiles to map a key for each file to its path, then
 * deserializes each file in turn. Each module's display name goes into ModuleNames, and new
 * entries go into the shared FileNameAndShowName map and into
 * ModelInitializator.Model.ModulClasses. One exception ends the loop, and only the files handled
 * before it stay registered.
 */
using ModulLib;
using MyLogger;
using NSwag.Collections;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace JaltaRen
{
    public class JsonLoader
    {
        /// <summary>
        /// Set when the object is created, so it takes whatever ConfigFilesDirectory holds at that
        /// moment.
        /// </summary>
        private string jsonDirectoryPath = ModelInitializator.ConfigFilesDirectory;
        public List<string> JsonsName = new List<string>();
        public List<string> ModuleNames = new List<string>();
        public Dictionary<string, string> NamesAndPathJson = new Dictionary<string, string>();
        /// <summary>
        /// Static, so it is shared by every JsonLoader; it maps a display name to (file key,
        /// ModulName).
        /// </summary>
        public static ObservableDictionary<string,(string NameFile,string NameModul)> FileNameAndShowName=new ObservableDictionary<string,(string NameFile,string NameModul)>();
        public JsonLoader()
        {
            try
            {
                GainConfigFiles();
                foreach (KeyValuePair<string, string> names in NamesAndPathJson)
                {
                    // TypeNameHandling.Auto lets type names stored in the JSON pick derived types
                    // when deserializing.
                    Modul JModul = JsonConvert.DeserializeObject<Modul>(File.ReadAllText(names.Value), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                    ModuleNames.Add(JModul.ModulNameShow);
                    // The first file with a given display name wins, but later duplicates are
                    // still added to ModuleNames.
                    if (!FileNameAndShowName.ContainsKey(JModul.ModulNameShow))
                    {
                        FileNameAndShowName.Add(JModul.ModulNameShow, (names.Key, JModul.ModulName));
                    }
                    // A key already in the model is kept, so reloading never replaces an existing
                    // module object.
                    if (ModelInitializator.Model.ModulClasses.ContainsKey(names.Key))
                    {
                        continue;
                    }
                    else
                    {
                        ModelInitializator.Model.ModulClasses.Add(names.Key, JModul);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog($"{ex.Message}\n{ex.Source}", LogType.dbg, LogsLevel.ExceptionHand);
            }
        }
        private void GainConfigFiles()
        {
            string applicationPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            applicationPath = applicationPath.Remove(applicationPath.LastIndexOf(Path.DirectorySeparatorChar));
            var jfiles = Directory.GetFiles(jsonDirectoryPath);
            for (int i = 0; i < jfiles.Length; i++)
            {
                int lio = jfiles[i].LastIndexOf(Path.DirectorySeparatorChar);
                string fileName = jfiles[i].Substring(lio + 1);
                // Drops the last five characters, for example "Pump.json" becomes "Pump".
                fileName = fileName.Remove(fileName.Length - 5);
                JsonsName.Add(fileName);
                NamesAndPathJson.Add(fileName, jfiles[i]);
            }
        }
    }
}
