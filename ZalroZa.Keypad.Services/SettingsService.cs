using Newtonsoft.Json;
using System;
using System.IO;
using ZalroZa.Keypad.Models;

namespace ZalroZa.Keypad.Services
{
    /// <summary>
    /// Keeps the settings as JSON in the per-user application data folder.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private static string SettingsFilePath { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ZalroZa\xKeyPad\settings.json"); } }

        /// <summary>
        /// Reads the file on every call, so each caller gets its own instance; with no file the
        /// defaults are returned.
        /// </summary>
        public KeypadSettings GetSettings()
        {
            if (!File.Exists(SettingsFilePath))
            {
                return new KeypadSettings();
            }

            return JsonConvert.DeserializeObject<KeypadSettings>(File.ReadAllText(SettingsFilePath));
        }

        public void SaveSettings(KeypadSettings settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFilePath));
            File.WriteAllText(SettingsFilePath, JsonConvert.SerializeObject(settings, Formatting.Indented));
        }
    }
}
