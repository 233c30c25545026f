// Stand-in for the Xam.Plugins.Settings package (not served here): the app's settings, kept in a
// file in the app's own folder so that they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Stores every value as text in one JSON dictionary that each call reads whole from disk and
    /// each write saves whole, with bools kept as "True" or "False".
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Settings.json"); }
        }

        Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// fileName is ignored here, so every value goes to one file; on Android the package uses
        /// fileName as the name of the preferences store.
        /// </summary>
        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            lock (this)
            {
                return Load().TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
        {
            return bool.Parse(GetValueOrDefault(key, defaultValue.ToString(), fileName));
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            lock (this)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
                return true;
            }
        }

        public bool AddOrUpdateValue(string key, bool value, string fileName = null)
        {
            return AddOrUpdateValue(key, value.ToString(), fileName);
        }
    }
}
