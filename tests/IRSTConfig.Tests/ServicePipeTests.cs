/*
 * Tests both directions of the named pipe, with the test as the server. A line sent by the server
 * must make the running program reread the firmware into the registry and the open window. A save
 * in the window must send the update message back. StartWithService creates the server before the
 * program starts, so the program's connecting loop finds it.
 */
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace IRSTConfig.Tests
{
    /// <summary>
    /// The test serves the pipe in the background service's place.
    /// </summary>
    public class ServicePipeTests
    {
        [Fact]
        public void RuntimeChangeFromTheServiceUpdatesRegistryAndOpenWindow()
        {
            using (TestMachine machine = new TestMachine("3 30"))
            using (NamedPipeServerStream service = StartWithService(machine))
            {

                machine.FirmwareText = "2 45";
                // The text of the line is never compared: SvcPipe runs the runtime-change update
                // for every line ReadLine returns.
                new StreamWriter(service) { AutoFlush = true }.WriteLine("RuntimeChange");

                // The update runs on SvcPipe's background reading thread, so these results are
                // polled with WaitFor rather than asserted at once.
                Assert.True(TestMachine.WaitFor(() => machine.StoredSettings == "0 1 45"));
                Assert.True(TestMachine.WaitFor(() => machine.SettingsWindow.trackBarTimer.Value == 45));
                Assert.False(machine.Control<CheckBox>("checkBoxTimer").Checked);
                Assert.False(machine.Control<Button>("buttonSave").Enabled);
            }
        }

        [Fact]
        public void SaveTellsTheService()
        {
            using (TestMachine machine = new TestMachine("3 30"))
            using (NamedPipeServerStream service = StartWithService(machine))
            {

                machine.Control<CheckBox>("checkBoxMaster").Checked = false;
                machine.Control<Button>("buttonSave").PerformClick();

                // The read starts only after the click, so it picks up the line Save wrote through
                // the writer that the reading thread stored on connecting.
                Task<string> message = new StreamReader(service).ReadLineAsync();
                Assert.True(message.Wait(10000));
                Assert.Equal(SvcPipe.UIUpdateMessage, message.Result);
            }
        }

        /// <summary>
        /// Serves the pipe, starts with the settings window open, and waits for the connection.
        /// </summary>
        private static NamedPipeServerStream StartWithService(TestMachine machine)
        {
            // A single-instance server, created before machine.Start so the program's zero-timeout
            // Connect can succeed at once, or on a later one-second retry.
            NamedPipeServerStream service = new NamedPipeServerStream(SvcPipe.PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            Task connected = service.WaitForConnectionAsync();
            machine.Start(showSettingsForm: true);
            // Ten seconds bounds the wait for the program's reading thread to connect.
            Assert.True(connected.Wait(10000));
            return service;
        }
    }
}
