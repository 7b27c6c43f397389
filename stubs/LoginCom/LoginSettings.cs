// Stand-in for the settings the login COM server reads from the account server: here a config file
// beside this assembly (Interop.U8Login.dll.config) names the database server and the row permissions.
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace U8Login
{
    internal static class LoginSettings
    {
        private static KeyValueConfigurationCollection settings;

        internal static string Get(string key)
        {
            if (settings == null)
            {
                string path = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                settings = ConfigurationManager.OpenExeConfiguration(path).AppSettings.Settings;
            }
            KeyValueConfigurationElement item = settings[key];
            return item == null ? null : item.Value;
        }
    }
}
