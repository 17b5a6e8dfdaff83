/*
 * Finds channel types in DLLs under a "Channels" path below the working directory, then creates
 * one instance per found type plus the built-in text-only channel, and answers lookups by channel
 * type. LoadAssembly fills the private type list first and the public Channels list from it. Until
 * LoadAssembly has run, GetChannel returns null for every type. Load failures of the two caught
 * kinds are printed to the console and that DLL is skipped.
 */
using ChannelBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ChannelSupport
{
    public static class ChannelSupportMain
    {
        /// <summary>
        /// Kept across calls: LoadAssembly appends to it and then instantiates every entry, so each
        /// call adds new instances of earlier types to Channels.
        /// </summary>
        private static List<Type> ChannelTypes = new List<Type>();
        public static List<IChannel> Channels = new List<IChannel>();
        public static IChannel GetChannel(SendingChannel channelType)
        {
            // The first match wins when several channels report the same type; the result is null
            // when none does.
            var res = Channels.FirstOrDefault(x => x.ChannelType == channelType);
            if (res != null)
            {
                return res;
            }
            return null;
        }
        public static void LoadAssembly()
        {
            // Any path segment starting with "Channels" matches, e.g. bin/Channels/Sms/Sms.dll.
            // The query is lazy, so each foreach below lists the directory again.
            var files = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.dll", SearchOption.AllDirectories)
                .Where(x => x.Contains(Path.DirectorySeparatorChar + "Channels"));
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Directory.GetCurrentDirectory());
            foreach (var file in files)
            {
                sb.AppendLine(file);
            }
            // The name is relative, so the file lands in the current directory, with that
            // directory first and then one DLL path per line.
            File.WriteAllText("ChannelLocate.txt", sb.ToString());

            var dlls = new List<string>();

            foreach (var file in files)
            {
                if (file.EndsWith(".dll"))
                {
                    dlls.Add(file);
                }
            }

            foreach (var item in dlls)
            {
                // Only the two exception types below are caught; any other load error leaves the
                // method before any channel is created.
                try
                {
                    var assemblytype = Assembly.LoadFrom(item).GetTypes();
                    foreach (var type in assemblytype)
                    {
                        //인터페이스 타입 확인
                        if (type.GetInterface(nameof(IChannel)) != null)
                        {
                            ChannelTypes.Add(type);
                            // Only the first matching type of each assembly is taken.
                            break;
                        }
                    }
                }
                catch (ReflectionTypeLoadException ex)
                {
                    StringBuilder sb2 = new StringBuilder();
                    foreach (Exception exSub in ex.LoaderExceptions)
                    {
                        sb2.AppendLine(exSub.Message);
                        FileNotFoundException exFileNotFound = exSub as
                        FileNotFoundException;
                        if (exFileNotFound != null)
                        {
                            if (!string.IsNullOrEmpty(exFileNotFound.FusionLog))
                            {
                                sb2.AppendLine("Fusion Log:");
                                sb2.AppendLine(exFileNotFound.FusionLog);
                            }
                        }
                        sb2.AppendLine();
                    }
                    string errorMessage = sb2.ToString();
                    Console.WriteLine(errorMessage);
                }
                catch (BadImageFormatException ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            // The text-only channel is no DLL of Channels: it comes after their channels, once.
            if (!ChannelTypes.Contains(typeof(OnlyTextChannel)))
            {
                ChannelTypes.Add(typeof(OnlyTextChannel));
            }
            foreach (var type in ChannelTypes)
            {
                // Each type needs a parameterless constructor; otherwise Activator throws, and the
                // instances created before it stay in Channels.
                Channels.Add(Activator.CreateInstance(type) as IChannel);
            }
        }
    }
}
