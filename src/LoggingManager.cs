using System;
using System.Diagnostics;

namespace IRSTConfig
{
    /// <summary>
    /// Singleton that writes the program's log to the Application event log.
    /// </summary>
    internal sealed class LoggingManager
    {
        private const string EventSource = "IRSTConfig";

        private static readonly LoggingManager _loggingManager = new LoggingManager();

        private LoggingManager()
        {
        }

        internal static LoggingManager Logger
        {
            get { return _loggingManager; }
        }

        internal void LogError(string message)
        {
            LogError(message, EventLogEntryType.Error);
        }

        internal void LogError(string message, EventLogEntryType entryType)
        {
            try
            {
                EventLog.WriteEntry(EventSource, message, entryType);
            }
            catch
            {
                // Callers log from inside their own catch blocks, so a failed write is dropped.
            }
        }
    }
}
