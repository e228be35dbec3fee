// Stand-in for the background service at the other end of IRSTConfig's named pipe, which this
// machine lacks. It serves the pipe to one client at a time, and again after the client leaves.
// Each message the app sends is printed with the settings the app saved in the registry; each line
// typed on standard input sends the connected app a runtime-change message.
using System;
using System.IO;
using System.IO.Pipes;
using Microsoft.Win32;

namespace IRSTService
{
    internal static class Program
    {
        private const string PipeName = "IRSTConfigServicePipe";
        private const string RuntimeChangeMessage = "RuntimeChange";
        private const string RegKeyPath = @"Software\Intel\irstrt\Parameters";

        private static readonly object _lock = new object();
        private static StreamWriter _client;

        private static void Main()
        {
            new System.Threading.Thread(SendRuntimeChanges) { IsBackground = true }.Start();
            while (true)
            {
                using (NamedPipeServerStream pipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut, 1))
                {
                    Console.WriteLine("Waiting for IRSTConfig on pipe {0}", PipeName);
                    pipe.WaitForConnection();
                    Console.WriteLine("IRSTConfig connected");
                    lock (_lock)
                    {
                        _client = new StreamWriter(pipe) { AutoFlush = true };
                    }

                    StreamReader reader = new StreamReader(pipe);
                    string message;
                    while ((message = reader.ReadLine()) != null)
                    {
                        Console.WriteLine("{0}: {1}", message, SavedSettings());
                    }

                    lock (_lock)
                    {
                        _client = null;
                    }
                    Console.WriteLine("IRSTConfig left");
                }
            }
        }

        private static string SavedSettings()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyPath))
            {
                if (key == null)
                {
                    return "no settings saved";
                }
                return string.Format("TimerEnabled={0} CriticalBatteryEnabled={1} TimerValue={2}",
                    key.GetValue("TimerEnabled"), key.GetValue("CriticalBatteryEnabled"), key.GetValue("TimerValue"));
            }
        }

        private static void SendRuntimeChanges()
        {
            while (Console.ReadLine() != null)
            {
                lock (_lock)
                {
                    if (_client == null)
                    {
                        Console.WriteLine("No IRSTConfig connected");
                        continue;
                    }
                    try
                    {
                        _client.WriteLine(RuntimeChangeMessage);
                        Console.WriteLine("Runtime change sent");
                    }
                    catch (IOException e)
                    {
                        Console.WriteLine("Unable to send: {0}", e.Message);
                    }
                }
            }
        }
    }
}
