/*
 * Tests the tray icon of the context that TestMachine.Start builds: the menu's items and what its
 * clicks open, and that a right click rereads the firmware file before the icon is chosen. Each
 * test runs on its own TestMachine, whose disposal exits the context and deletes its folder.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace IRSTConfig.Tests
{
    public class TrayTests
    {
        [Fact]
        public void TrayMenuOpensSettingsAndTheReusedAboutBox()
        {
            using (TestMachine machine = new TestMachine("3 30"))
            {
                NotificationApplicationContext context = machine.Start();
                ContextMenuStrip menu = context._notifyIcon.ContextMenuStrip;
                menu.Show();
                menu.Close();
                Assert.Equal(new[] { "Settings", "About", "", "Exit" }, menu.Items.Cast<ToolStripItem>().Select(item => item.Text));

                menu.Items[0].PerformClick();
                Assert.True(machine.SettingsWindow.Visible);

                menu.Items[1].PerformClick();
                AboutBox about = Application.OpenForms.OfType<AboutBox>().Single();
                about.Close();
                // Clicking About again must show this same closed instance, since the test keeps
                // only this reference.
                Assert.False(about.Visible);
                menu.Items[1].PerformClick();
                Assert.True(about.Visible);
            }
        }

        [Fact]
        public void RightClickRereadsTheFirmwareForTheIcon()
        {
            using (TestMachine machine = new TestMachine("3 30"))
            {
                NotificationApplicationContext context = machine.Start();
                // The firmware text changes after start, so only a reread can switch the icon to
                // the disabled one.
                machine.FirmwareText = "0 30";

                // The click handler is reached by invoking the non-public OnMouseClick through
                // reflection with a right-button event.
                typeof(NotifyIcon).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(context._notifyIcon, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0) });

                // WaitFor pumps messages for up to ten seconds; icons are compared by color
                // through the settings window tests' helper.
                Assert.True(TestMachine.WaitFor(() => SettingsWindowTests.IconColor(context._notifyIcon.Icon) == SettingsWindowTests.IconColor(Properties.Resources.IRSTIconDisable)));
            }
        }
    }
}
