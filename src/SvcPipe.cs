using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace IRSTConfig
{
    /// <summary>
    /// The named pipe to the background service. Each message is one line of text: the service
    /// sends one for every runtime change, and this program sends one after each save.
    /// </summary>
    internal static class SvcPipe
    {
        internal const string PipeName = "IRSTConfigServicePipe";
        internal const string UIUpdateMessage = "UIUpdate";

        private static readonly object _lock = new object();
        private static NamedPipeClientStream _pipe;
        private static StreamWriter _writer;
        private static ManualResetEvent _closed;

        /// <summary>
        /// Connects and reads on a background thread, waiting for the service as long as it is
        /// absent, and again after it leaves.
        /// </summary>
        internal static void AsyncCheckServiceNotfication()
        {
            ManualResetEvent closed = new ManualResetEvent(false);
            _closed = closed;
            Thread thread = new Thread(() => ReadServiceNotifications(closed));
            thread.IsBackground = true;
            thread.Start();
        }

        private static void ReadServiceNotifications(ManualResetEvent closed)
        {
            while (!closed.WaitOne(0))
            {
                NamedPipeClientStream pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                try
                {
                    try
                    {
                        pipe.Connect(0);
                    }
                    catch (TimeoutException)
                    {
                        // No service yet: try again in a second, unless the pipe is closed meanwhile.
                        closed.WaitOne(1000);
                        continue;
                    }

                    lock (_lock)
                    {
                        if (closed.WaitOne(0))
                        {
                            return;
                        }
                        _pipe = pipe;
                        _writer = new StreamWriter(pipe) { AutoFlush = true };
                    }

                    StreamReader reader = new StreamReader(pipe);
                    while (reader.ReadLine() != null)
                    {
                        NotificationApplicationContext.Instance.UpdateKnobsForRuntimeChange();
                    }
                    LoggingManager.Logger.LogError("SvcPipe::The service closed the pipe", System.Diagnostics.EventLogEntryType.Information);
                }
                catch (Exception e)
                {
                    if (!closed.WaitOne(0))
                    {
                        LoggingManager.Logger.LogError("SvcPipe::Pipe to the service failed: " + e.Message);
                        closed.WaitOne(1000);
                    }
                }
                finally
                {
                    lock (_lock)
                    {
                        if (_pipe == pipe)
                        {
                            _pipe = null;
                            _writer = null;
                        }
                    }
                    pipe.Dispose();
                }
            }
        }

        /// <summary>
        /// Tells the service that the settings were changed.
        /// </summary>
        internal static void SendUIUpdateToService()
        {
            lock (_lock)
            {
                if (_writer == null)
                {
                    LoggingManager.Logger.LogError("SvcPipe::No service connected to tell of the change", System.Diagnostics.EventLogEntryType.Warning);
                    return;
                }
                try
                {
                    _writer.WriteLine(UIUpdateMessage);
                }
                catch (IOException)
                {
                    LoggingManager.Logger.LogError("SvcPipe::Unable to tell the service of the change");
                }
            }
        }

        /// <summary>
        /// Closes the pipe and ends the reading thread.
        /// </summary>
        internal static void SvcPipeClose()
        {
            lock (_lock)
            {
                if (_closed != null)
                {
                    _closed.Set();
                }
                if (_pipe != null)
                {
                    _pipe.Dispose();
                    _pipe = null;
                    _writer = null;
                }
            }
        }
    }
}
