using System.Diagnostics;

namespace DraroRo.NetComponents
{
    /// <summary>
    /// Writes entries to the Windows event log.
    /// </summary>
    public class SendEventLog
    {
        public SendEventLog()
        {
        }

        /// <summary>
        /// Creating a missing source requires admin privileges. Without them the first write for
        /// that source throws, and the caller's catch block does not handle it.
        /// </summary>
        public static void WriteString(string EventSource, string LogName, string Message, EventLogEntryType EventType)
        {
            //Must have admin privileges to create the event source
            if (!EventLog.SourceExists(EventSource)) 
                EventLog.CreateEventSource(EventSource, LogName);

            EventLog myLog = new EventLog(LogName);

            // The lock is taken on an EventLog created inside this call, so it never excludes
            // other threads.
            lock (myLog)
            {
                myLog.Source = EventSource;
                myLog.WriteEntry(Message, EventType);
            } //end Lock
        }
	}
}
