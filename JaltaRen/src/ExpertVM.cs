/*
 * Loads module descriptions from JSON files in the configuration directory and registers each one
 * in the shared model under its file name. A static scan fills a name-to-path map, which the
 * reading constructor needs before it can look up a module. Failures are logged rather than
 * thrown.
 */
using ChannelBase;
using ModulLib;
using MyLogger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using MVVMSupport;
using WPFLocalizeExtension.Engine;
using System.Net.Http;
using ChannelSupport;
using JaltaRen.utils.SmsSupporter;
using ModulLibSupport;
using NSwag;
using NSwag.Collections;
using System.Diagnostics;
using System.Windows.Controls;

namespace JaltaRen
{
  public class ExpertVM : ViewModelBase, IDisposable
  {
    static private Modul modul;
    static private string jsonDirectoryPath = ModelInitializator.ConfigFilesDirectory;
    static private string currentRegionName = string.Empty;
    public string RequestStatusSmsText;
    private string _selectedJson;

    /// <summary>
    /// Maps a file name without its extension to the file's full path. It is static, so every
    /// instance sees the entries added by the scan.
    /// </summary>
    public static Dictionary<string, string> NamesAndPathJson = new Dictionary<string, string>();
    static private List<string> JsonsName = new List<string>();

    public bool AllValid { get; set; } = true;
    private bool disposedValue;

    List<byte> paramsHeaderToCollapse = new List<byte>();

    /// <summary>
    /// Throws KeyNotFoundException, which is caught and logged, if the config files have not been
    /// scanned first, because the path comes from NamesAndPathJson.
    /// </summary>
    public ExpertVM(string selectedModuleType)
    {
      try
      {
        SelectedJson = selectedModuleType;
        currentRegionName = CultureInfo.CurrentCulture.Name;
        // TypeNameHandling.Auto lets type names embedded in the JSON pick derived types for
        // polymorphic members of Modul.
        Modul modulNewModel = JsonConvert.DeserializeObject<Modul>(File.ReadAllText(NamesAndPathJson[selectedModuleType]), new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.Auto});

        ModelInitializator.Model.AddOrUpdateModulClass(selectedModuleType, modulNewModel);
      }
      catch (Exception ex)
      {
        Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.FullLog, LogsLevel.Error);
      }
    }

    /// <summary>
    /// Reads no file and relies on the model already holding this module.
    /// </summary>
    public ExpertVM(string selectedModuleType, bool notReadFiles)
    {
      try
      {
        SelectedJson = selectedModuleType;
        currentRegionName = CultureInfo.CurrentCulture.Name;
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(ex.Message + "\n" + ex.Message + "\n" + ex.StackTrace);
        Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.FullLog, LogsLevel.Error);
      }
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task. Any exception stops the remaining
    /// files from loading.
    /// </summary>
    static public Task ParseAllConfigFilesToModel()
    {
      try
      {
        File.WriteAllText("JsonPath.txt", jsonDirectoryPath);
        currentRegionName = CultureInfo.CurrentCulture.Name;
        GainConfigFiles();

        // Each entry replaces or adds the module stored under its name.
        foreach (var nameAndPath in NamesAndPathJson)
        {
          Modul modulNewModel = JsonConvert.DeserializeObject<Modul>(File.ReadAllText(nameAndPath.Value), new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.Auto});

          ModelInitializator.Model.AddOrUpdateModulClass(nameAndPath.Key, modulNewModel);
        }
      }
      catch (Exception ex)
      {
        Logger.WriteLog(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace, LogType.FullLog, LogsLevel.Error);
      }

      return Task.CompletedTask;
    }

    public string SelectedJson
    {
      get => _selectedJson;
      set
      {
        // Raises the change notification only when the value actually changes.
        if (value != _selectedJson)
        {
          _selectedJson = value;
          OnPropertyChanged(nameof(SelectedJson));
        }
      }
    }

    private string _password = "12345678";
    private SmsCreator SmsCreator = new SmsCreator();

    public string Password
    {
      get => _password;
      set
      {
        _password = value;
        OnPropertyChanged(nameof(Password));
      }
    }

    /// <summary>
    /// Calling this a second time makes Dictionary.Add throw on a name that is already present.
    /// </summary>
    private static void GainConfigFiles()
    {
      if (!Directory.Exists(jsonDirectoryPath))
        Directory.CreateDirectory(jsonDirectoryPath);

      string[] fileList = Directory.GetFiles(jsonDirectoryPath);

      for (int i = 0; i < fileList.Length; i++)
      {
        int lastSlashIndex = fileList[i].LastIndexOf(Path.DirectorySeparatorChar);
        string jsonName = fileList[i].Substring(lastSlashIndex + 1);
        // Drops the last five characters, so "cfg/Relay.json" becomes "Relay". A file name shorter
        // than five characters makes Remove throw.
        jsonName = jsonName.Remove(jsonName.Length - 5); // удаление ".json" из конца
        JsonsName.Add(jsonName);
        NamesAndPathJson.Add(jsonName, fileList[i]);
      }
    }

    /// <summary>
    /// Only marks the object as disposed, because it releases no resources.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        disposedValue = true;
      }
    }

    public void Dispose()
    {
      // Не изменяйте этот код. Разместите код очистки в методе "Dispose(bool disposing)".
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
    }
  }
}
