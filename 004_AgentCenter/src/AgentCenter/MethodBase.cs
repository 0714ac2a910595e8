using System;
using System.Xml;

namespace AgentCenter
{
    /// <summary>
    /// Base class for agent method calls that answer with an xml document.
    /// </summary>
    public abstract class MethodBase
    {
        public const string ok = "ok";
        public const string failed = "failed";
        public const string done = "done";
        public const string reregister = "reregister";

        private bool testmode;
        private int version;
        private XmlDocument doc;

        /// <summary>
        /// Returns the name used for the xml node of the call.
        /// </summary>
        public abstract string GetNodeName();

        /// <summary>
        /// Returns the maximum version supported for the call.
        /// </summary>
        public abstract int GetMaxVersion();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="version_"></param> The version of the call being used
        /// <param name="testmode_"></param> Indicates whether to use test mode or not
        protected MethodBase(int version_, bool testmode_)
        {
            // GetMaxVersion is a virtual call made from the base constructor, so overrides must
            // not rely on fields of the derived class.
            version = VetVersion(version_, GetMaxVersion());
            testmode = testmode_;
        }

        /// <summary>
        /// Keeps the requested version between 1 and the maximum version.
        /// </summary>
        public static int VetVersion(int version_, int maxversion)
        {
            // Example: with a maximum of 1, a request for 3 becomes 1, and 0 or -5 also becomes 1.
            if (version_ > maxversion)
                return maxversion;
            if (version_ <= 0)
                return 1;
            return version_;
        }

        protected XmlNode FailedNode()
        {
            // Unlike Failure, this keeps the vetted version of the call.
            return BlankDocument(GetNodeName(), Version, failed).DocumentElement;
        }

        protected void NewDocument()
        {
            doc = BlankDocument(GetNodeName(), version, ok);
        }

        protected void NewDocument(string status)
        {
            doc = BlankDocument(GetNodeName(), version, status);
        }

        protected static XmlNode Failure(string name)
        {
            // Used where no instance exists, so the version is fixed at 1.
            return BlankDocument(name, 1, failed).DocumentElement;
        }

        /// <summary>
        /// Creates a document holding only the root node with its version and status.
        /// </summary>
        public static XmlDocument BlankDocument(string name, int version_, string status)
        {
            XmlDocument document = new XmlDocument();
            // The name and status are inserted without escaping, so they must be valid XML names
            // and attribute text or LoadXml throws.
            string xml = string.Format("<{0} version=\"{1}\" status=\"{2}\">\r\n</{0}>\r\n", name, version_, status);
            document.LoadXml(xml);
            return document;
        }

        public int Version
        {
            get { return version; }
        }

        public bool TestMode
        {
            get { return testmode; }
        }

        public XmlDocument Doc
        {
            get { return doc; }
        }
    }
}
