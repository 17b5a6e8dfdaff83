/*
 * Holds app-wide static state and builds the model. Create does its work only while
 * ConfigFilesDirectory is empty, so later calls do nothing. It creates MainModel, loads channel
 * assemblies and fills channels, then loads module assemblies and parses the config files.
 */
using JaltaRen.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Threading;
using System.Linq.Expressions;
using ModulLibSupport;
using ChannelBase;
using ModulLib;
using Newtonsoft.Json;
using MyLogger;

namespace JaltaRen
{
    public class ModelInitializator
    {
        public static MainModel Model;
        public static string AppDirectory = Directory.GetCurrentDirectory();
        public static Dispatcher AppDispatcher;
        public static string ConfigFilesDirectory;

        public static Type GeneralModulClass;
        private static List<Type> ModulTypes=new List<Type>();
        public static void Create()
        {
            if (string.IsNullOrEmpty(ConfigFilesDirectory))
            {
                // First throws if no .json file lies in a "Configuration files" folder.
                var configFileDirectory = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.json", SearchOption.AllDirectories).Where(x => x.Contains(Path.DirectorySeparatorChar + "Configuration files")).First();
                // Keeps the folder, for example ".../Configuration files/a.json" becomes
                // ".../Configuration files".
                ConfigFilesDirectory = configFileDirectory.Remove(configFileDirectory.LastIndexOf(Path.DirectorySeparatorChar));
                Model = new MainModel();
                ChannelSupport.ChannelSupportMain.LoadAssembly();
                Model.FillChannels();
                ModulLibSupport.ModulLibSupportClass.LoadAssemblyModuls();
                ExpertVM.ParseAllConfigFilesToModel();
            }
        }
    }
}
