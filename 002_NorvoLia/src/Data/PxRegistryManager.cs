/*
 * Reads and writes an application's install folder in the current user's registry, stored as a
 * value named after the application inside an InstallPath subkey of a per-application key.
 */
using System;
using Microsoft.Win32;

namespace NorvoLia.Data
{
    public class PxRegistryManager
    {
        /// <summary>
        /// Attempts to read the velrazo install path.
        /// </summary>
        /// <returns>Install path of the application if exists, empty string otherwise.</returns>
        public static string ReadInstallKey(string appName)
        {
            // Find Version string
            RegistryKey Key = Registry.CurrentUser.OpenSubKey(@"Software\Velrazo\" + appName);
            if (Key == null)
            {
                // HKCU does not exist.
                return "";
            }
            // The application key is opened only to check that it exists, and is closed before the
            // InstallPath subkey is opened.
            Key.Close();
            Key = Registry.CurrentUser.OpenSubKey(@"Software\Velrazo\" + appName + @"\InstallPath");
            if (Key == null)
            {
                // Key does not exist! So that means Velrazo not installed.
                return "";
            }
            string installDir = "";
            // A missing value yields an empty string; any other value type is turned into text
            // with ToString.
            object dir = Key.GetValue(appName);
            if (dir != null)
                installDir = dir.ToString();
            Key.Close();
            return installDir;
        }

        /// <summary>
        /// Opens the keys for writing and creates each missing one; returns false if a key cannot
        /// be created or any registry call throws, and true once the value is written.
        /// </summary>
        public static bool WriteInstallKey(string appName, string folderName)
        {
            string strKey = @"Software\Velrazo\" + appName;
            bool ok = true;
            try
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(strKey, true);
                if (regKey == null)
                {
                    regKey = Registry.CurrentUser.CreateSubKey(strKey);
                    if (regKey == null)
                        return false;
                }

                RegistryKey pathKey = regKey.OpenSubKey(@"InstallPath", true);
                if (pathKey == null)
                {
                    pathKey = regKey.CreateSubKey(@"InstallPath");
                    if (pathKey == null)
                    {
                        regKey.Close();
                        return false;
                    }
                }
                pathKey.SetValue(appName, folderName);
                pathKey.Close();

                regKey.Close();
            }
            catch (Exception ex)
            {
                ok = false;
            }
            return ok;
        }
    }
}
