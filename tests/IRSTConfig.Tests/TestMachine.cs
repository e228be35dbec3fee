using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IRSTConfig.Tests
{
    /// <summary>
    /// A machine of the test's own: a firmware file for libwinapi's driver, a task folder, and the
    /// program's registry key, emptied. Mono's registry lives in one folder for the whole run.
    /// </summary>
    internal sealed class TestMachine : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "irstconfig-tests", Guid.NewGuid().ToString("N"));

        static TestMachine()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "irstconfig-tests", "registry-" + Guid.NewGuid().ToString("N")));
        }

        internal TestMachine(string firmware = "3 30")
        {
            Firmware = Path.Combine(_folder, "firmware");
            Tasks = Path.Combine(_folder, "tasks");
            Directory.CreateDirectory(_folder);
            if (firmware != null)
            {
                File.WriteAllText(Firmware, firmware + "\n");
            }
            Environment.SetEnvironmentVariable("IRST_FIRMWARE", Firmware);
            Environment.SetEnvironmentVariable("IRST_TASKS", Tasks);
            Registry.LocalMachine.DeleteSubKeyTree(RegistryManager.REG_KEY_PATH, false);
        }

        internal string Firmware { get; private set; }
        internal string Tasks { get; private set; }
        internal NotificationApplicationContext Context { get; private set; }

        internal string FirmwareText
        {
            get { return File.ReadAllText(Firmware).Trim(); }
            set { File.WriteAllText(Firmware, value + "\n"); }
        }

        /// <summary>
        /// The user settings and the firmware snapshot as stored: "timer critical minutes".
        /// </summary>
        internal string StoredSettings
        {
            get { return Stored(RegistryManager.RetrieveConfigurationFromRegKeys()); }
        }

        internal string StoredSnapshot
        {
            get { return Stored(RegistryManager.RetrieveBIOSConfigurationFromRegKeys()); }
        }

        /// <summary>
        /// Stores settings as an earlier run would have left them: user values and snapshot.
        /// </summary>
        internal void StoreSettings(bool timer, bool critical, int minutes, string snapshot)
        {
            RegistryManager.PersistConfigurationRegKeys(new IRSTConfig { entryOnRtcWakeEnable = timer, entryOnCritBattWakeEnable = critical, timerValue = minutes, isValid = true });
            string[] parts = snapshot.Split(' ');
            RegistryManager.PersistBIOSConfigurationRegKeys(new IRSTConfig { entryOnRtcWakeEnable = parts[0] == "1", entryOnCritBattWakeEnable = parts[1] == "1", timerValue = int.Parse(parts[2]), isValid = true });
        }

        /// <summary>
        /// Builds the context as Program.Main does for the given switches.
        /// </summary>
        internal NotificationApplicationContext Start(bool showSettingsForm = false, bool invisible = false, bool uninstall = false)
        {
            Exit();
            Context = new NotificationApplicationContext(showSettingsForm, invisible, uninstall);
            return Context;
        }

        internal RSTConfigForm SettingsWindow
        {
            get { return Application.OpenForms.OfType<RSTConfigForm>().Single(); }
        }

        internal T Control<T>(string name) where T : Control
        {
            return (T)SettingsWindow.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Pumps the window messages, as the program's message loop would, until the condition holds.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        public void Dispose()
        {
            Exit();
            Directory.Delete(_folder, true);
        }

        private void Exit()
        {
            if (Context != null)
            {
                Context.ExitThread();
                Context.Dispose();
                Context = null;
            }
        }

        private static string Stored(IRSTConfig config)
        {
            return config.isValid
                ? string.Format("{0} {1} {2}", config.entryOnRtcWakeEnable ? 1 : 0, config.entryOnCritBattWakeEnable ? 1 : 0, config.timerValue)
                : "invalid";
        }
    }
}
