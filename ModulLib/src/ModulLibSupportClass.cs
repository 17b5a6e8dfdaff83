using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ModulLib;
using MyLogger;

namespace ModulLibSupport
{
    /// <summary>
    /// Находит модули (IModul) в библиотеках папки Moduls текущего каталога, как ChannelSupport - каналы.
    /// </summary>
    public static class ModulLibSupportClass
    {
        public static List<IModul> Moduls = new List<IModul>();

        public static void LoadAssemblyModuls()
        {
            // Scans every subfolder of the current working directory, not the executable's folder.
            // Any dll with a Moduls folder in its path is kept, including folders nested below it.
            var files = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.dll", SearchOption.AllDirectories)
                .Where(x => x.Contains(Path.DirectorySeparatorChar + "Moduls" + Path.DirectorySeparatorChar));
            foreach (var file in files)
            {
                try
                {
                    foreach (var type in Assembly.LoadFrom(file).GetTypes())
                    {
                        // Only concrete classes are created. A type already in Moduls is skipped,
                        // so calling this again adds nothing twice. Activator.CreateInstance needs
                        // a public parameterless constructor.
                        if (type.IsClass && !type.IsAbstract && typeof(IModul).IsAssignableFrom(type)
                            && !Moduls.Any(x => x.GetType() == type))
                        {
                            Moduls.Add((IModul)Activator.CreateInstance(type));
                        }
                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // When GetTypes fails, no type from that file is added and only the loader
                    // messages are logged. Other exceptions are not caught here and end the scan.
                    foreach (var loaderException in ex.LoaderExceptions)
                    {
                        Logger.WriteLog(loaderException.Message, LogType.ConfiguratorLog, LogsLevel.Error);
                    }
                }
            }
        }
    }
}
