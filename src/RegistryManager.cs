/*
 * Reads and writes the program's configuration as values under one fixed key in
 * HKEY_LOCAL_MACHINE, converting between IRSTConfig fields and registry values. A user set and a
 * BIOS set sit side by side in the same key under different value names. The user set only counts
 * once an IsUpdated flag of 1 has been written with it. Each method opens and disposes the key
 * itself and logs rather than throws on failure, so callers get an invalid IRSTConfig or a null
 * instead of an exception. Writers use CreateSubKey, which makes the key if it is absent, and
 * readers use a read-only OpenSubKey.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;


namespace IRSTConfig
{
    /// <summary>
    /// Stateless static helper: nothing is cached between calls, so every call reopens the key and
    /// sees the current registry contents.
    /// </summary>
    class RegistryManager
    {
        #region Constants

        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE in every method, so writes need rights to that hive;
        /// without them CreateSubKey throws and the catch blocks only log.
        /// </summary>
        public const string REG_KEY_PATH                        = @"Software\Intel\irstrt\Parameters";
        public const string REG_TIMER_ENABLED                   = "TimerEnabled";
        public const string REG_CRITICAL_BATTERY_ENABLED        = "CriticalBatteryEnabled";
        public const string REG_TIMER_VALUE                     = "TimerValue";
        public const string REG_BIOS_TIMER_ENABLED              = "BIOSTimerEnabled";
        public const string REG_BIOS_CRITICAL_BATTERY_ENABLED   = "BIOSCriticalBatteryEnabled";
        public const string REG_BIOS_TIMER_VALUE                = "BIOSTimerValue";
        /// <summary>
        /// Written as 1 only by PersistConfigurationRegKeys; RetrieveConfigurationFromRegKeys
        /// ignores the user values unless this reads as nonzero.
        /// </summary>
        public const string REG_IS_UPDATED                      = "IsUpdated";
        public const string REG_INVISIBLE_MODE                  = "InvisibleMode";
        public const string REG_HIDE_MESSAGE_PROMPTS            = "HideMessagePrompts";
        /// <summary>
        /// No method here reads MinTimer, MaxTimer, InvisibleMode or HideMessagePrompts by name;
        /// callers pass such names to PersistRegKey or RetrieveRegistryKey.
        /// </summary>
        public const string REG_MIN_TIMER                       = "MinTimer";
        public const string REG_MAX_TIMER                       = "MaxTimer";
        public const string REG_DISABLE_CRITICAL_BATTERY_WAKE_CONTROL = "DisableCriticalBatteryWakeControl";
        /// <summary>
        /// Stored with the opposite sense of IRSTConfig.RestoreSettingOnExit, so the readers invert
        /// it.
        /// </summary>
        public const string REG_SKIP_RESTORE_ON_EXIT            = "SkipRestoreSettingOnExit";
        #endregion

        #region Registry Methods
        /// <summary>
        /// Does nothing for a config with isValid false, so an invalid config read back from the
        /// registry cannot overwrite stored values.
        /// </summary>
        public static void PersistConfigurationRegKeys(IRSTConfig irstConfig)
        {
            if (irstConfig.isValid == false)
                return;
            try
            {
                using (RegistryKey oRegKey = Registry.LocalMachine.CreateSubKey(REG_KEY_PATH, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {

                    if (oRegKey != null)
                    {
                        // Booleans are stored as 0 or 1, for example true becomes 1, which the
                        // readers turn back into booleans with Convert.ToBoolean.
                        oRegKey.SetValue(REG_TIMER_ENABLED, Convert.ToInt32(irstConfig.entryOnRtcWakeEnable));
                        oRegKey.SetValue(REG_CRITICAL_BATTERY_ENABLED, Convert.ToInt32(irstConfig.entryOnCritBattWakeEnable));
                        oRegKey.SetValue(REG_TIMER_VALUE, irstConfig.timerValue);
                        // Set after the three values, so if one of those writes throws, this call
                        // does not mark the set as stored.
                        oRegKey.SetValue(REG_IS_UPDATED, 1);
                    }
                    else
                    {
                        LoggingManager.Logger.LogError("PersistConfigurationRegKeys:: Registry.LocalMachine.CreateSubKey() result is null!!");
                    }
                }
            }
            catch
            {
                // Every exception, including access denied, ends here, and the caller is not told
                // the save failed.
                LoggingManager.Logger.LogError("PersistConfigurationRegKeys::Unable to save Intel Rapid Start Technology Parameters registry keys");

            }

        }

        /// <summary>
        /// Null values are skipped. SetValue picks the registry kind from the object's type: an int
        /// 1 is stored as a DWORD, while the string "1" is stored as a string, which
        /// Convert.ToBoolean in the readers would reject.
        /// </summary>
        public static void PersistRegKey(string regKey, object regKeyValue)
        {
            if (regKeyValue == null)
                return;
            try
            {
                using (RegistryKey oRegKey = Registry.LocalMachine.CreateSubKey(REG_KEY_PATH, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {

                    if (oRegKey != null)
                    {
                        oRegKey.SetValue(regKey, regKeyValue);
                    }
                    else
                    {
                        LoggingManager.Logger.LogError("PersistRegKey:: Registry.LocalMachine.CreateSubKey() result is null!!");
                    }
                }
            }
            catch
            {
                LoggingManager.Logger.LogError(
                                               String.Format("Unable to save Intel Rapid Start Technology Parameters registry key {0}", regKey));
            }
        }

        /// <summary>
        /// Returns null if the key is missing, the value is missing or any error occurs, so callers
        /// must handle null.
        /// </summary>
        public static Object RetrieveRegistryKey(string regKey)
        {
            Object regValue = null;

            try
            {
                using (RegistryKey oRegKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PATH))
                {
                    if (oRegKey != null)
                    {
                        regValue = oRegKey.GetValue(regKey);
                    }
                    else
                    {
                        LoggingManager.Logger.LogError("RetrieveRegistryKey:Registry.LocalMachine.OpenSubKey() result is null!!!");
                        // Caught by this method's own catch, so a missing key is logged twice,
                        // first as an error and then as information, and null is returned.
                        throw new Exception("Issue while getting registry key");
                    }
                }
            }
            catch
            {
                LoggingManager.Logger.LogError(string.Format("Unable to find {0} key in registry", regKey), EventLogEntryType.Information);

            }
            return regValue;
        }

        /// <summary>
        /// The result starts with isValid false. It becomes valid only when the key opens and
        /// IsUpdated is nonzero, so callers must check isValid before using the fields.
        /// </summary>
        public static IRSTConfig RetrieveConfigurationFromRegKeys()
        {
            IRSTConfig irstConfig = new IRSTConfig();
            irstConfig.isValid = false;
            try
            {
                using (RegistryKey oRegKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PATH))
                {

                    if (oRegKey != null)
                    {
                        // A missing value gives null, and Convert.ToBoolean(null) is false. A
                        // value stored as the string "1" makes Convert.ToBoolean throw, which
                        // leaves the config invalid.
                        bool regIsUpdated = Convert.ToBoolean(oRegKey.GetValue(RegistryManager.REG_IS_UPDATED));

                        if (regIsUpdated)
                        {
                            irstConfig.entryOnRtcWakeEnable = Convert.ToBoolean(oRegKey.GetValue(RegistryManager.REG_TIMER_ENABLED));
                            irstConfig.entryOnCritBattWakeEnable = Convert.ToBoolean(oRegKey.GetValue(RegistryManager.REG_CRITICAL_BATTERY_ENABLED));
                            // A missing TimerValue becomes 0 because Convert.ToInt32(null) returns
                            // 0.
                            irstConfig.timerValue = Convert.ToInt32(oRegKey.GetValue(RegistryManager.REG_TIMER_VALUE));
                            // A stored SkipRestoreSettingOnExit of 1 gives RestoreSettingOnExit
                            // false, and an absent value gives true.
                            irstConfig.isValid = true;
                            //by default skip restore on exit is false
                            irstConfig.RestoreSettingOnExit = !Convert.ToBoolean(oRegKey.GetValue(REG_SKIP_RESTORE_ON_EXIT, 0));
                        }

                    }
                    else
                    {
                        LoggingManager.Logger.LogError("RetrieveConfigurationFromRegKeys:: Registry.LocalMachine.OpenSubKey() result is null!!");
                    }
                }
            }
            catch
            {
                LoggingManager.Logger.LogError("Unable to retrieve Intel Rapid Start Technology Parameters registry keys");

            }
            return irstConfig;
        }

        /// <summary>
        /// Unlike the user set, this is not gated by IsUpdated: it is valid whenever the key opens,
        /// and missing BIOS values read as false or 0.
        /// </summary>
        public static IRSTConfig RetrieveBIOSConfigurationFromRegKeys()
        {
            IRSTConfig irstConfig = new IRSTConfig();
            irstConfig.isValid = false;
            try
            {
                using (RegistryKey oRegKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PATH))
                {

                    if (oRegKey != null)
                    {
                        irstConfig.entryOnRtcWakeEnable = Convert.ToBoolean(oRegKey.GetValue(RegistryManager.REG_BIOS_TIMER_ENABLED));
                        irstConfig.entryOnCritBattWakeEnable = Convert.ToBoolean(oRegKey.GetValue(RegistryManager.REG_BIOS_CRITICAL_BATTERY_ENABLED));
                        irstConfig.timerValue = Convert.ToInt32(oRegKey.GetValue(RegistryManager.REG_BIOS_TIMER_VALUE));
                        irstConfig.isValid = true;
                        //by default skip restore on exit is false
                        irstConfig.RestoreSettingOnExit = !Convert.ToBoolean(oRegKey.GetValue(REG_SKIP_RESTORE_ON_EXIT, 0));

                    }
                    else
                    {
                        LoggingManager.Logger.LogError("RetrieveBIOSConfigurationFromRegKeys:: Registry.LocalMachine.OpenSubKey() result is null!!");
                    }
                }
            }
            catch
            {
                LoggingManager.Logger.LogError("Unable to retrieve Intel Rapid Start Technology BIOS Parameters registry keys");

            }
            return irstConfig;
        }

        /// <summary>
        /// Writes only the BIOS value names and leaves IsUpdated alone, so it does not change
        /// whether the user set is treated as stored.
        /// </summary>
        public static void PersistBIOSConfigurationRegKeys(IRSTConfig irstConfig)
        {
            if (irstConfig.isValid == false)
                return;

            try
            {
                using (RegistryKey oRegKey = Registry.LocalMachine.CreateSubKey(REG_KEY_PATH, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {

                    if (oRegKey != null)
                    {
                        oRegKey.SetValue(RegistryManager.REG_BIOS_TIMER_ENABLED, Convert.ToInt32(irstConfig.entryOnRtcWakeEnable));
                        oRegKey.SetValue(RegistryManager.REG_BIOS_CRITICAL_BATTERY_ENABLED, Convert.ToInt32(irstConfig.entryOnCritBattWakeEnable));
                        oRegKey.SetValue(RegistryManager.REG_BIOS_TIMER_VALUE, irstConfig.timerValue);
                    }
                    else
                    {
                        LoggingManager.Logger.LogError("PersistBIOSConfigurationRegKeys:: Registry.LocalMachine.CreateSubKey() result is null!!");
                    }
                }
            }
            catch
            {
                // As in the other writers, the failure is only logged and the method returns
                // normally.
                LoggingManager.Logger.LogError("Unable to save Intel Rapid Start Technology BIOS Parameters registry keys");
            }
        }

        #endregion
    }
}
