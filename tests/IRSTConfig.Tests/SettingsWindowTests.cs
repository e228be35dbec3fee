/*
 * Drives the settings window on a TestMachine whose firmware text starts as "3 30". Checks what
 * saving, cancelling and exiting leave in the firmware text, the stored registry settings and the
 * tray icon. Each test builds its own machine in a using block and sets any registry switches
 * before Start. It then works the window's controls by name.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace IRSTConfig.Tests
{
    public class SettingsWindowTests
    {
        [Fact]
        public void SaveWritesFirmwareRegistryAndIcon()
        {
            using (TestMachine machine = new TestMachine("3 30"))
            {
                NotificationApplicationContext context = machine.Start(showSettingsForm: true);
                Assert.True(machine.SettingsWindow.Visible);
                Assert.False(machine.Control<Button>("buttonSave").Enabled);

                machine.Control<CheckBox>("checkBoxCriticalBattery").Checked = false;
                machine.SettingsWindow.trackBarTimer.Value = 75;
                // Critical battery off and the timer moved from 30 to 75 give firmware "1 75" and
                // stored "1 0 75", with the timer still on.
                machine.Control<Button>("buttonSave").PerformClick();

                Assert.False(machine.SettingsWindow.Visible);
                Assert.Equal("1 75", machine.FirmwareText);
                Assert.Equal("1 0 75", machine.StoredSettings);

                // Reopens the window by calling the tray menu handler directly, with null sender
                // and arguments.
                context.configSettings_Click(null, null);
                machine.Control<CheckBox>("checkBoxMaster").Checked = false;
                machine.Control<Button>("buttonSave").PerformClick();

                // The master switch off gives firmware "0 75", keeping the timer value, and the
                // tray icon turns to the disabled one.
                Assert.Equal("0 75", machine.FirmwareText);
                Assert.Equal(IconColor(Properties.Resources.IRSTIconDisable), IconColor(context._notifyIcon.Icon));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CancelAndTheCloseBoxDiscardTheEdits(bool closeBox)
        {
            using (TestMachine machine = new TestMachine("3 30"))
            {
                machine.Start(showSettingsForm: true);
                // Unchecking the master switch is an edit that must reach neither the firmware nor
                // the registry.
                machine.Control<CheckBox>("checkBoxMaster").Checked = false;

                if (closeBox)
                {
                    // Closing the form here plays the part of the title-bar close box.
                    machine.SettingsWindow.Close();
                }
                else
                {
                    machine.Control<Button>("buttonCancel").PerformClick();
                }

                // Both paths keep firmware "3 30" and stored "1 1 30", the values from before the
                // edit.
                Assert.False(machine.SettingsWindow.Visible);
                Assert.Equal("3 30", machine.FirmwareText);
                Assert.Equal("1 1 30", machine.StoredSettings);
            }
        }

        [Fact]
        public void DisabledCriticalBatteryWakeStaysOffThroughTheMasterSwitch()
        {
            using (TestMachine machine = new TestMachine("3 30"))
            {
                // Set before Start, so the critical battery box starts disabled; turning the
                // master switch off and on must not recheck it.
                RegistryManager.PersistRegKey(RegistryManager.REG_DISABLE_CRITICAL_BATTERY_WAKE_CONTROL, 1);
                machine.Start(showSettingsForm: true);
                CheckBox criticalBattery = machine.Control<CheckBox>("checkBoxCriticalBattery");
                Assert.False(criticalBattery.Enabled);

                machine.Control<CheckBox>("checkBoxMaster").Checked = false;
                machine.Control<CheckBox>("checkBoxMaster").Checked = true;
                machine.SettingsWindow.trackBarTimer.Value = 50;
                machine.Control<Button>("buttonSave").PerformClick();

                Assert.False(criticalBattery.Checked);
                // The timer is on at 50 while critical battery wake stays off: "1 50" in firmware,
                // "1 0 50" stored.
                Assert.Equal("1 50", machine.FirmwareText);
                Assert.Equal("1 0 50", machine.StoredSettings);
            }
        }

        [Fact]
        public void TimerOutsideItsRangeIsShownAtTheNearestEnd()
        {
            // The firmware timer of 5000 lies beyond the slider's top, so it shows as 1440;
            // REG_MIN_TIMER 10 sets the slider's minimum.
            using (TestMachine machine = new TestMachine("1 5000"))
            {
                RegistryManager.PersistRegKey(RegistryManager.REG_MIN_TIMER, 10);
                machine.Start(showSettingsForm: true);

                Assert.Equal(10, machine.SettingsWindow.trackBarTimer.Minimum);
                Assert.Equal(1440, machine.SettingsWindow.trackBarTimer.Value);
            }
        }

        [Theory]
        [InlineData(0, "3 30")]
        [InlineData(1, "1 30")]
        public void ExitRestoresTheFirmwareSnapshotUnlessSkipped(int skipRestore, string firmwareAfterExit)
        {
            // Start applies the stored settings, giving firmware "1 30". With skipRestore 0,
            // restoreBiosBootupSetting writes back "3 30", which matches the "1 1 30" passed last
            // to StoreSettings. With 1 the firmware keeps "1 30".
            using (TestMachine machine = new TestMachine("3 30"))
            {
                machine.StoreSettings(true, false, 30, "1 1 30");
                RegistryManager.PersistRegKey(RegistryManager.REG_SKIP_RESTORE_ON_EXIT, skipRestore);
                NotificationApplicationContext context = machine.Start(invisible: true);
                Assert.Equal("1 30", machine.FirmwareText);

                context.restoreBiosBootupSetting();

                Assert.Equal(firmwareAfterExit, machine.FirmwareText);
            }
        }

        /// <summary>
        /// Icons have no value equality, so they are compared by the centre pixel of a 16 by 16
        /// rendering.
        /// </summary>
        internal static Color IconColor(Icon icon)
        {
            using (Bitmap bitmap = new Icon(icon, 16, 16).ToBitmap())
            {
                return bitmap.GetPixel(8, 8);
            }
        }
    }
}
