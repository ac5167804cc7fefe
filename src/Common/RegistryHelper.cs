using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace VisualImageFinder.Common
{
    /// <summary>
    /// Reads and writes the program's values under HKEY_CURRENT_USER\Software\PictureEcho and reads Adobe Bridge's keys.
    /// </summary>
    public static class RegistryHelper
    {
        private const string AppKey = @"Software\PictureEcho";
        private const string BridgeKey = @"Software\Adobe\Bridge";

        /// <summary>
        /// The value of that name under the program's key, null when it is absent.
        /// </summary>
        public static object GetRegistryKeyValue(string name)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AppKey))
                {
                    return key == null ? null : key.GetValue(name);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void SetRegistryKeyValue(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppKey))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// The Adobe Bridge versions (sub key names such as "CC 2019") under HKCU and HKLM
        /// Software\Adobe\Bridge, or under the given sub key of it; empty when Bridge is not there.
        /// </summary>
        public static IList GetBridgeInstallPath(string subKey)
        {
            List<string> versions = new List<string>();
            string path = string.IsNullOrEmpty(subKey) ? BridgeKey : BridgeKey + "\\" + subKey;
            foreach (RegistryKey hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                foreach (string version in GetSubKeyNames(hive, path))
                {
                    if (!versions.Contains(version))
                    {
                        versions.Add(version);
                    }
                }
            }
            return versions;
        }

        /// <summary>
        /// The values of Bridge's key of that name (for instance "Favorites"), found directly under
        /// HKCU Software\Adobe\Bridge or under one of its version keys; empty when there is none.
        /// </summary>
        public static IList GetBridgeFavKey(string name)
        {
            List<string> values = new List<string>();
            List<string> keys = new List<string> { BridgeKey + "\\" + name };
            foreach (string version in GetSubKeyNames(Registry.CurrentUser, BridgeKey))
            {
                keys.Add(BridgeKey + "\\" + version + "\\" + name);
            }
            foreach (string path in keys)
            {
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                    {
                        if (key == null)
                        {
                            continue;
                        }
                        foreach (string valueName in key.GetValueNames())
                        {
                            string value = Convert.ToString(key.GetValue(valueName));
                            if (!string.IsNullOrEmpty(value) && !values.Contains(value))
                            {
                                values.Add(value);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return values;
        }

        private static string[] GetSubKeyNames(RegistryKey hive, string path)
        {
            try
            {
                using (RegistryKey key = hive.OpenSubKey(path))
                {
                    return key == null ? new string[0] : key.GetSubKeyNames();
                }
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }
}
