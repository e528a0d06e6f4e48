/*
 * Loads per-user settings of type T from a file in the user settings folder when constructed,
 * creating the folder and a default file on first run. Settings go through BcSerializer both when
 * loaded and when saved, and failures are rethrown as a plain Exception carrying only the original
 * message.
 */
using System;
using ElbeRix.Framework.Json.BackwordCompatibility;
using System.IO;

namespace ElbeRix.Framework.DotNet.UserSettings
{
    public class UserSettings<T> : IUserSettings<T> where T:ZalsaZoSerializable,new()
    {
        public UserSettings()
        {
            Init();
        }

        public T Settings { get; private set; }

        public void Save()
        {
            try
            {
                string serializedSettings = BcSerializer.Serialize(Settings);
                // StreamWriter with a path overwrites any existing file, and WriteLine appends a
                // trailing newline after the serialized text.
                using (StreamWriter writer = new StreamWriter(FilePath))
                {
                    writer.WriteLine(serializedSettings);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to save application settings file. Exception: " + ex.Message);
            }
        }

        private void Init()
        {
            try
            {
                if (!Directory.Exists(ApplicationCurrent.UserSettingsPath))
                {
                    Directory.CreateDirectory(ApplicationCurrent.UserSettingsPath);
                }
                // When the file is missing a new T is saved at once, so the next construction
                // reads it back; a save failure here is wrapped twice, giving a message that
                // starts with "Unable to load" and then contains "Unable to save".
                if (File.Exists(FilePath))
                {
                    Settings = BcSerializer.Deserialize<T>(ReadSettingsFileData());
                }
                else
                {
                    Settings = new T();
                    Save();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to load application settings file. Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Resolves AppSettings on every access and yields UserSettingsPath combined with
        /// ApplicationKey plus ".settings".
        /// </summary>
        private static string FilePath
        {
            get
            {
                return Path.Combine(ApplicationCurrent.UserSettingsPath, ApplicationCurrent.AppSettings.ApplicationKey + ".settings");
            }
        }

        private static string ReadSettingsFileData()
        {
            using (var reader = new StreamReader(FilePath))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
