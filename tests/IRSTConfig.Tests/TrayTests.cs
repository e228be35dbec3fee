using System.Linq;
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
                Assert.False(about.Visible);
                menu.Items[1].PerformClick();
                Assert.True(about.Visible);
            }
        }
    }
}
