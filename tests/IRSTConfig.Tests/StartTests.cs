/*
 * Checks what starting the program does to the firmware text, the stored settings and snapshot,
 * and the logon task file. It covers a first run, stored settings, a firmware change, the critical
 * battery control switch and an absent firmware. It ends with uninstall. IsContextInitialized
 * tells whether the started context finished setting up.
 */
using System.IO;
using Xunit;

namespace IRSTConfig.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRunTakesTheFirmwareValuesAsSettingsAndSnapshot()
        {
            using (TestMachine machine = new TestMachine("2 45"))
            {
                // Nothing is stored yet, so firmware "2 45" is copied as "0 1 45" into both the
                // settings and the snapshot, and the firmware stays as it was.
                Assert.True(machine.Start(invisible: true).IsContextInitialized);

                Assert.Equal("0 1 45", machine.StoredSettings);
                Assert.Equal("0 1 45", machine.StoredSnapshot);
                Assert.Equal("2 45", machine.FirmwareText);
            }
        }

        [Fact]
        public void StoredSettingsGoToTheFirmware()
        {
            using (TestMachine machine = new TestMachine("3 30"))
            {
                // Stored timer on at 90 with critical battery off overrides firmware "3 30", which
                // becomes "1 90"; no tray icon is created in invisible mode.
                machine.StoreSettings(true, false, 90, "1 1 30");

                NotificationApplicationContext context = machine.Start(invisible: true);

                Assert.Equal("1 90", machine.FirmwareText);
                Assert.Null(context._notifyIcon);
            }
        }

        [Fact]
        public void FirmwareUpdateSeenAtStartWins()
        {
            using (TestMachine machine = new TestMachine("1 60"))
            {
                // The firmware "1 60" differs from the snapshot "1 1 30", so the firmware wins.
                // The stored "0 1 20" is not applied, and the settings and snapshot both become "1
                // 0 60".
                machine.StoreSettings(false, true, 20, "1 1 30");

                machine.Start(invisible: true);

                Assert.Equal("1 60", machine.FirmwareText);
                Assert.Equal("1 0 60", machine.StoredSettings);
                Assert.Equal("1 0 60", machine.StoredSnapshot);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DisableCriticalBatteryWakeControlTurnsItOffAtStart(bool storedBefore)
        {
            using (TestMachine machine = new TestMachine("3 30"))
            {
                if (storedBefore)
                {
                    // Either way, critical battery ends off, both in the stored settings and in
                    // the firmware.
                    machine.StoreSettings(true, true, 30, "1 1 30");
                }
                RegistryManager.PersistRegKey(RegistryManager.REG_DISABLE_CRITICAL_BATTERY_WAKE_CONTROL, 1);

                machine.Start(invisible: true);

                Assert.Equal("1 30", machine.FirmwareText);
                Assert.Equal("1 0 30", machine.StoredSettings);
            }
        }

        [Fact]
        public void WithoutTheDriverTheContextIsNotInitialized()
        {
            using (TestMachine machine = new TestMachine(firmware: null))
            {
                RegistryManager.PersistRegKey(RegistryManager.REG_HIDE_MESSAGE_PROMPTS, 1);

                // With no firmware, Start gives an uninitialized context and StoredSettings reads
                // "invalid".
                Assert.False(machine.Start(invisible: true).IsContextInitialized);
                Assert.Equal("invalid", machine.StoredSettings);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LogonTaskIsRegisteredOnceAndRemovedByUninstallAlone(bool withGroupPrincipal)
        {
            using (TestMachine machine = new TestMachine("3 30"))
            {
                machine.Start(invisible: true);
                // A second Start must not add a second task file.
                machine.Start(invisible: true);
                string[] tasks = Directory.GetFiles(machine.Tasks);
                Assert.Single(tasks);
                // The task carries the group id S-1-5-32-544. The false case removes that element,
                // so uninstall is also tested on a task without a group principal.
                Assert.Contains("<GroupId>S-1-5-32-544</GroupId>", File.ReadAllText(tasks[0]));
                if (!withGroupPrincipal)
                {
                    File.WriteAllText(tasks[0], File.ReadAllText(tasks[0]).Replace("<GroupId>S-1-5-32-544</GroupId>", ""));
                }

                machine.FirmwareText = "0 5";
                // Uninstall removes the task file and does not initialize the context. It leaves
                // firmware "0 5" and stored "1 1 30" untouched.
                Assert.False(machine.Start(uninstall: true).IsContextInitialized);

                Assert.Empty(Directory.GetFiles(machine.Tasks));
                Assert.Equal("0 5", machine.FirmwareText);
                Assert.Equal("1 1 30", machine.StoredSettings);
            }
        }
    }
}
