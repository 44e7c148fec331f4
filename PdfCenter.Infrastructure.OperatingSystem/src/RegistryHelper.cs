/*
 * Reads, probes and writes Windows registry values addressed by full key paths such as
 * HKEY_CURRENT_USER\Printers\Defaults, logging failures and reporting them as null or false
 * instead of throwing. WriteRegistryValue reads the value first only to warn when it is missing,
 * then writes it; Registry.SetValue creates the key when it is absent.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using Common.Logging;

namespace PdfCenter.Infrastructure.OperatingSystem
{
    public static class RegistryHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Returns null when the value is missing or reading throws; a null registry result stays
        /// null rather than becoming an empty string.
        /// </summary>
        public static string ReadRegistryValue(string registryKeyName, string registryValueName) {
            string result = null;

            try
            {
                // Registry.GetValue gives null for a missing key and the passed default, here
                // null, for a missing value name, so both cases end as null; other values are
                // turned into text by ToString.
                result = Registry.GetValue(registryKeyName, registryValueName, null)?.ToString();
            }
            catch (Exception ex)
            {
                // Any exception, such as a key path whose root is not a known hive, is logged with
                // its full text and leaves result null.
                Logger.Error(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Only LocalMachine and CurrentUser are recognised as roots; for any other hive checkKey
        /// stays null and false is returned. A null registryKeyName makes OpenSubKey throw
        /// ArgumentNullException, which also ends in false.
        /// </summary>
        public static bool RegistryKeyExists(RegistryKey regKey, string registryKeyName) {
            try {
                RegistryKey checkKey = null;

                if (regKey.Equals(Registry.LocalMachine))
                    checkKey = Registry.LocalMachine.OpenSubKey(registryKeyName);
                else if (regKey.Equals(Registry.CurrentUser))
                    checkKey = Registry.CurrentUser.OpenSubKey(registryKeyName);

                // The opened subkey is only checked, then disposed.
                if (checkKey == null)
                    return false;

                checkKey.Dispose();
                return true;
            }
            catch (ArgumentNullException e)
            {
                Logger.Error("ArgumentNullException in RegistryKeyExists" + e.Message);
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("ObjectDisposedException in RegistryKeyExists" + e.Message);
            }
            catch (System.Security.SecurityException e)
            {
                Logger.Error("SecurityException in RegistryKeyExists" + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when SetValue completes without throwing; any exception is logged with
        /// message and stack trace and yields false. The preceding read never stops a write to a
        /// missing entry.
        /// </summary>
        public static bool WriteRegistryValue(string registryKeyName, string registryValueName, string registryValue, RegistryValueKind regValueKind) {
            var regWriteSuccessfully = false;

            try {
                if (ReadRegistryValue(registryKeyName, registryValueName) == null)
                    Logger.Warn($"Registry-Entry {registryKeyName}\\{registryValueName} not found. Try to create...");

                Registry.SetValue(registryKeyName, registryValueName, registryValue, regValueKind);
                regWriteSuccessfully = true;

                Logger.Info($"Registry-Entry {registryKeyName}\\{registryValueName} updated with {registryValue}");
            }
            catch (Exception e)
            {
                Logger.Error($"{e.Message}{Environment.NewLine}{e.StackTrace}");
            }

            return regWriteSuccessfully;
        }
    }
}
