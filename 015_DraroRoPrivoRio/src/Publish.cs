using System;
using System.Diagnostics;
using DraroRo.NetComponents;




namespace DraroRo.PrivoRio
{
	/// <summary>
	/// Static wrappers that write application messages and exceptions to the event log named
	/// DraroRo.
	/// </summary>
	public class Publish 
	{
		

        public Publish()
		{

		}

		

        /// <summary>
        /// Publishes a message to the event log under the given event source.
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="TheEventType"></param>
        /// <param name="Location"></param>
        public static void PublishMessage(string Message, string TheEventType, string Location)

        {                        
            // Publish the message according to the event type. Messages that do NOT 
            // have a corresponding event will be published as an ERR event
            SendEventLog.WriteString(Location, "DraroRo",
                                       Message,                                        
                                        GetEventType(TheEventType));
		}


        /// <summary>
        /// Default publish message
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="TheEventType"></param>
        public static void PublishMessage(string Message, string TheEventType)
        {
            // Publish the message according to the event type. Messages that do NOT 
            // have a corresponding event will be published as an ERR event
            SendEventLog.WriteString("PLUS_DeployWizard", "DraroRo",
                Message,
                GetEventType(TheEventType));
        }
    

        /// <summary>
        /// Publish based on a publish flag
        /// </summary>
        /// <param name="iPublishFlag"></param>
        /// <param name="Message"></param>
        /// <param name="TheEventType"></param>
        public static void PublishMessage(short iPublishFlag, string Message, string TheEventType)
        {
            switch (iPublishFlag)
            {
                case 0: //Only a flag of 0 writes the message to the log

                    PublishMessage(Message, TheEventType);                  
                    
                    break;

                default: //Any other flag value is not published
                    return;
            }
        }

        /// <summary>
        /// Publish a .NET exception to the DraroRo event log...
        /// </summary>
        /// <param name="e">The Exception to Publish</param>
        public static void PublishException(Exception e)
        {
            SendEventLog.WriteString("PLUS_DeployWizard", "DraroRo",
                                           e.Message.ToString(),
                                            GetEventType("ERR"));
        }

        /// <summary>
        /// Publish a .NET exception to the DraroRo event log...
        /// </summary>
        /// <param name="e">The Exception to Publish</param>
        public static void PublishException(Exception e, string Location)
        {
            SendEventLog.WriteString(Location, "DraroRo",
                                           e.Message.ToString(),
                                            GetEventType("ERR"));
        }

        /// <summary>
        /// Determines the type of event message
        /// </summary>
        /// <param name="TheEventType"></param>
        /// <returns>EventLogEntryType object</returns>
        private static EventLogEntryType GetEventType(string TheEventType)
		{

			EventLogEntryType TheType;

			switch(TheEventType.ToUpper())
			{
				case "INFO":
					TheType = EventLogEntryType.Information;
					break;

				case "WARN":
					TheType = EventLogEntryType.Warning;
					break;

                // FAIL and PASS map to the audit entry types, not to Error or Information.
                case "FAIL":
                    TheType = EventLogEntryType.FailureAudit;
                    break;

                case "PASS":
                    TheType = EventLogEntryType.SuccessAudit;
                    break;

                case "ERR":
					TheType = EventLogEntryType.Error;
					break;

				default:
					TheType = EventLogEntryType.Error;
					break;

			}

			
			return TheType;
		}
    }
}
