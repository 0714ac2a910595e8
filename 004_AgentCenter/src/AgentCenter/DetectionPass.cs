namespace AgentCenter
{
    /// <summary>
    /// The DetectionPass call as VersionInfo advertises it.
    /// </summary>
    public class DetectionPass
    {
        public static int MaxVersion
        {
            get { return 1; }
        }
    }
}
