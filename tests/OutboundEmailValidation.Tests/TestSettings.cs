using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OutboundEmailValidation.Tests
{
    /// <summary>Changes the test assembly's appSettings for one test, and a scratch folder per test.</summary>
    public static class TestSettings
    {
        /// <summary>
        /// Writes to the config file on disk, so the change outlives the test unless the caller
        /// restores it. null leaves the key removed.
        /// </summary>
        public static void Set(string key, string value)
        {
            var map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            var config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            // Adding to an existing key appends to its value, so the key is removed first.
            config.AppSettings.Settings.Remove(key);
            if (value != null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            config.Save(ConfigurationSaveMode.Modified);
            // Mono's RefreshSection does nothing: drop the cached configuration so that the file is read again.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // If either private field is not found, GetField returns null and this line throws.
            system.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(system, null);
        }

        public static string NewFolder()
        {
            // A unique folder under the temp path each time; nothing here deletes it.
            string folder = Path.Combine(Path.GetTempPath(), "evt-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
