using System.Diagnostics;

namespace ManagementLib
{
    /// <summary>
    /// Writes entries to the Windows event log, in the Application log under the given source.
    /// </summary>
    public static class Logger
    {
        public const string defaultSource = "DatabaseManager";

        // Event IDs
        public const int DBManager = 1000;

        // Categories
        public const short Processing = 1;

        public static void EventViewLog(string source, string message, EventLogEntryType type, int eventID, short category)
        {
            if (!EventLog.SourceExists(source))
                EventLog.CreateEventSource(source, "Application");

            EventLog.WriteEntry(source, message, type, eventID, category);
        }
    }
}
