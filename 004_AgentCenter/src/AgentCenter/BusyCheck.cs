namespace AgentCenter
{
    /// <summary>
    /// The BusyCheck call as VersionInfo advertises it.
    /// </summary>
    public class BusyCheck
    {
        public static int MaxVersion
        {
            get { return 1; }
        }
    }
}
