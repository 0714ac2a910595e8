using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using DraroRo.Toolkit;

namespace AgentCenter
{
	///----------------------------------------------------------------
	/// <summary>
	///	</summary>
	///----------------------------------------------------------------
	public class Devices : ItemStats
	{
		// This is meant to be used by external programs like AIScriptTest.
		// It's mainly for debugging and software development. Regular
		// agent requests and commits should have it at false.
		private bool TestMode;
		private XmlNode node;
	    private int spversion = 0;
        private int IITypeId = 0;
        private string device; // This can be either "device" or "caption" and is determined by the spversion

	    private string AgentID;

		private string Device;
		private string DeviceType;

		///------------------------------------------------------------
		/// <summary>
		///	Constructor</summary>
		///------------------------------------------------------------
		public Devices(
			XmlNode devices, string AgentId, int SpVersion, int IITypeID, bool testmode) : base("devices")
		{
			node = devices;

			this.AgentID = AgentId;
			this.spversion = SpVersion;
		    this.IITypeId = IITypeID;

            // Element name depends on spversion: 1 or lower expects "caption" children, 2 and up
            // expects "device" children.
            this.device = ( spversion > 1 ? "device" : "caption" );

			this.TestMode = testmode;
		}

		///------------------------------------------------------------
		/// <summary>
		/// Execute</summary>
		///------------------------------------------------------------
		public bool Execute(SqlConnection conn)
		{
			// A child with the wrong element name stops the loop and returns false. Rows inserted
			// for earlier children are not removed.
			try
			{
				// stored procedure to use
				SqlCommand command = 
					new SqlCommand("spAgentCenterAddDevice", conn);
				command.CommandType = CommandType.StoredProcedure;

				// stored procedure parameters
				SqlParameter spAgent =	command.Parameters.Add("@AgentID", SqlDbType.NVarChar);
			    SqlParameter spDevice = command.Parameters.Add("@Device", SqlDbType.NVarChar);
			    SqlParameter spType =   command.Parameters.Add("@svcName", SqlDbType.NVarChar);
                SqlParameter spInventoryType = command.Parameters.Add("@InventoryTypeId", SqlDbType.NVarChar);


			    // set the values
				spAgent.Value = AgentID;
				// The same parameter objects are reused for every child. Only @Device and @svcName
				// change per row.
				spInventoryType.Value = IITypeId;

				// An empty devices node inserts nothing and returns true.
				foreach (XmlNode n in node.ChildNodes)
				{
					if (n.Name != device)
					{
						Global.LogError("SystemProfile.Devices Error: Expected XML node name of '" + device +                  "', not '" + n.Name + "'");
						error = true;
						return false;
					}
					// total counts every correctly named child, while count only grows for
					// children that loaded. A child missing "class" is skipped, but the loop goes
					// on.
					++total;
					if (Load(n))
					{
						spDevice.Value = Device;
				        spType.Value = DeviceType;
						// In TestMode the insert is skipped but count still grows, so the stats
						// match a live run.
						if (!TestMode) command.ExecuteNonQuery();
						++count;
					}
					else
						error = true;
				}
			}
			catch (Exception e)
			{
				// Any exception, including one from the stored procedure, marks the set as failed
				// and returns false.
				Global.LogError("AgentInfo.Services Error: " + e.ToString());
				error = true;
				return false;
			}
			return true;
		}

		///------------------------------------------------------------
		/// <summary>
		///	Load</summary>
		///------------------------------------------------------------
		private bool Load(XmlNode n)
		{
			bool result = true;

			// parse the attributes - we should have a 'class'
			XmlAttributeCollection attribs = n.Attributes;
            
            // A missing "class" leaves DeviceType as "" and Device still gets read, but the result
            // makes Execute skip the row.
            if (!GetAttribute(attribs, "class", out DeviceType))
            {
                result = false;
            }

			// parse the inner node text for the device name
			Device = n.InnerText;

			return result;
		}

		///------------------------------------------------------------
		/// <summary>
		///	GetAttribute</summary>
		///------------------------------------------------------------
		private bool GetAttribute(XmlAttributeCollection attribs,
			string attrname, out string val)
		{
			// Lookup is by exact attribute name. An absent attribute gives null rather than
			// throwing.
			XmlAttribute a = attribs[attrname];
			if (a == null)
			{
				Global.LogError("Service.Load Error: Expected XML attribute " +
					"of '" + attrname + "' in service element not found"); 

				// The out value must be assigned on every path, so failure yields "".
				val = "";
				error = true;
				return false;
			}
			val = a.Value;
			return true;
		}

	} 



	///----------------------------------------------------------------
	/// <summary>
	///	</summary>
	///----------------------------------------------------------------
	public class Software : ItemStats
	{
		// This is meant to be used by external programs like AIScriptTest.
		// It's mainly for debugging and software development. Regular
		// agent requests and commits should have it at false.
		private bool TestMode;

		private XmlNode node;

		private int IITypeId;
	    
		private string AgentID;

		///------------------------------------------------------------
		/// <summary>
		///	Constructor</summary>
		///------------------------------------------------------------
		public Software(XmlNode software, string AgentId, int IITypeID, bool testmode) : base("software")
		{
			node = software;
			
			this.AgentID = AgentId;

		    this.IITypeId = IITypeID;
			this.TestMode = testmode;
		}

		///------------------------------------------------------------
		/// <summary>
		/// Execute</summary>
		///------------------------------------------------------------
		public bool Execute(SqlConnection conn)
		{
			try
			{
				// stored procedure to use
				SqlCommand command = 
					new SqlCommand("spAgentCenterAddSoftware", conn);
				command.CommandType = CommandType.StoredProcedure;

				// stored procedure parameters
				SqlParameter spAgent =	command.Parameters.Add("@AgentID", SqlDbType.NVarChar);
				SqlParameter spSoftware = command.Parameters.Add("@Software", SqlDbType.NVarChar);
				SqlParameter spInventoryType = command.Parameters.Add("@InventoryTypeId", SqlDbType.NVarChar);

				// set the values
				spAgent.Value = AgentID;
				spInventoryType.Value = IITypeId;

				// loop through the child nodes - only nodes of type
				// "package" are children of the software node. The
				// node contains the name of software package.
				foreach (XmlNode n in node.ChildNodes)
				{
					// Only "package" children are accepted. An empty software node inserts nothing
					// and returns true.
					if (n.Name != "package")
					{
						Global.LogError("SystemProfile.Software Error: Expected XML node name of 'package', not '" + n.Name + "'");
						error = true;
						return false;
					}
					++total;
					// InnerText joins the text of all descendants, not just the direct text node.
					spSoftware.Value = n.InnerText;
					// TestMode skips the insert but still counts the package.
					if (!TestMode) command.ExecuteNonQuery();
					++count;
				}
			}
			catch (Exception e)
			{
				Global.LogError("AgentInfo.Services Error: " + e.ToString());
				error = true;
				return false;
			}
			return true;
		}



	} // class Software : ItemStats

    /// <summary>
    ///  This class is used to create a wrapper around the sql call to get hardware
    /// and software ids. These values are used in the fingerprinting
    /// algorithm. By creating the ids here and passing them in as parameters
    /// we eliminate costly sub queries. I know this is a bit of a hack, but
    /// having the relationship with inventory types be fixed helps make this
    /// work.
    /// </summary>
    public class InventoryTypes
    {
        private const string Operating_SystemName = "Operating System";
        private const string SoftwareName = "Software";
        private const string HardwareName = "Hardware";
        private const string ServiceName = "Service";


        private bool valid = false;

        private int Operating_SystemId = 0;
        private int SoftwareId = 0;
        private int HardwareId = 0;
        private int ServiceId = 0;


        #region Constructor
        /// <summary>
        /// Reads id/name rows and keeps the four ids whose names match exactly, case-sensitively.
        /// Other names are ignored, and a repeated name keeps the last id read.
        /// </summary>
        public InventoryTypes(SqlConnection conn)
        {
            SqlDataReader reader = null;

            try
            {
                SqlCommand command = new SqlCommand("spAgentCenterInventoryTypes", conn);
                command.CommandType = CommandType.StoredProcedure;

                // execute
                reader = command.ExecuteReader();

                // With no rows all ids stay 0, which makes the object invalid.
                if (reader.HasRows)
                {
                    int posId = reader.GetOrdinal( "id" );
                    int posName = reader.GetOrdinal( "name" );
                    while( reader.Read() )
                    {
                        int id = reader.GetInt32( posId );
                        string name = reader.GetString( posName );
                        switch( name )
                        {
                            case Operating_SystemName:
                                Operating_SystemId = id;
                                break;
                            case SoftwareName:
                                SoftwareId = id;
                                break;
                            case HardwareName:
                                HardwareId = id;
                                break;
                            case ServiceName:
                                ServiceId = id;
                                break;
                        }
                    }
                }
          }
          catch( System.Exception e )
          {
              // log it and set invalid
              Global.LogError( "InventoryTypes Error: " + e.ToString() );
              valid = false;
          }
          finally
          {
              // Closed in finally so a failed read does not leave the reader open on the shared
              // connection.
              if( reader != null && !reader.IsClosed )
              {
                  reader.Close();
              }
          }

          // Computed after the try, so it alone decides validity. An id of 0 counts as missing,
          // and all four names must be found.
          valid = (this.Operating_SystemId != 0 && this.SoftwareId != 0 && this.HardwareId != 0 && this.ServiceId != 0);
        }
        #endregion Constructor

        public bool Valid
        {
            get { return this.valid; }
        }

        public int Operating_SystemID
        {
            get { return this.Operating_SystemId; }
        }

        public int SoftwareID
        {
            get { return this.SoftwareId; }
        }

        public int HardwareID
        {
            get { return this.HardwareId; }
        }

        public int ServiceID
        {
            get { return this.ServiceId; }
        }
    }

    public class UniqueCheck
    {
        DraroRo.Toolkit.SqlConn conn_;    // The database connection.
        bool testmode_;                     // If true stored procedures will not be executed.
        uint instance_;                     // The instance id of the system. From the DB.
        uint transaction_;                  // The transaction id of the instance id. From the DB.

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="conn">DraroRo.Toolkit.SqlConn The database connection.</param>
        /// <param name="testmode">bool If true stored procedures will not be executed.</param>
        public UniqueCheck(DraroRo.Toolkit.SqlConn conn, bool testmode)
        {
            conn_ = conn;
            testmode_ = testmode;
            instance_ = 0;
            transaction_ = 0;
        }

        /// <summary>
        /// The execute method.
        /// </summary>
        /// <param name="validate">System.Xml.XmlNode The document node.</param>
        /// <returns>System.Xml.XmlNode  The constructed return document or null.</returns>
        public System.Xml.XmlNode Execute(System.Xml.XmlNode validate)
        {
            // The cast needs an XmlElement. Any other node type throws here, outside
            // ParseRequest's catch.
            System.Xml.XmlNode ret = ParseRequest((System.Xml.XmlElement)validate);
            if( ret == null )
            {
                return Reply();
            }
            return ret;
        }

        /// <summary>
        /// ParseRequest
        /// </summary>
        /// <param name="validate">System.Xml.XmlElement validate.</param>
        /// <returns>System.Xml.XmlNode The constructed return document or null.</returns>
        private System.Xml.XmlNode ParseRequest(System.Xml.XmlElement validate)
        {
            // <validate version="1" agentid="{c8b8dbe2-5bc8-4fac-b165-f946bd200a77}" instanceid="0" transactionid="0">
            if( validate.Name != "validate" )
            {
                // Returns a failure document; a null from ParseRequest is what signals success.
                return Log("UniqueCheck.ParseRequest Error: Expected XML node name of 'validate', not '" + validate.Name + "'");
            }

            // Parse the Node
            try
            {
                string version = validate.GetAttribute("version");
                string agentid = validate.GetAttribute("agentid");
                // Numbers are parsed before the version and agentid checks, so a bad number is
                // reported first. A missing attribute comes back as "", which fails to parse.
                uint instanceid = ToUint(validate.GetAttribute("instanceid"));
                uint transactionid = ToUint(validate.GetAttribute("transactionid"));

                // Validate
                if( version != "1" )
                {
                    return Log("UniqueCheck: The version is an unknown value of '" + version + "'");
                }
                // Length must be exactly 36, the size of a hyphenated GUID without braces.
                if( agentid.Length != 36 )
                {
                    return Log("UniqueCheck: The agentid is not 36 characters: '" + agentid + "'");
                }

                // Call the insert
                Validate(agentid, instanceid, transactionid);
            }
            catch( System.Exception ex )
            {
                // The exception text becomes the error attribute of the failure reply.
                return Log(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Validates the system and stores the returned instance and transaction ids.
        /// </summary>
        /// <param name="agentid">string The AgentID.</param>
        /// <param name="instanceid">uint The instance ID passed in.</param>
        /// <param name="transactionid">uint The transaction ID passed in.</param>
        private void Validate(string agentid, uint instanceid, uint transactionid)
        {
            try
            {
                // open database
                this.conn_.Open();

                // stored procedure to use
                SqlCommand command =
                    new SqlCommand("spAgentCenterValidate", conn_.Connection);
                command.CommandType = CommandType.StoredProcedure;

                // stored procedure parameters
                SqlParameter spAgent = command.Parameters.Add("@AgentID", SqlDbType.NVarChar, 36);
                SqlParameter spInstance = command.Parameters.Add("@InstanceID", SqlDbType.Int);
                SqlParameter spTransaction = command.Parameters.Add("@TransactionID", SqlDbType.Int);

                // set the values
                spAgent.Value = agentid;
                spInstance.Direction = ParameterDirection.InputOutput;
                // uint to int is an unchecked cast, so values above 2147483647 go negative, for
                // example 4294967295 becomes -1. The reverse cast restores them.
                spInstance.Value = (int)instanceid;
                spTransaction.Direction = ParameterDirection.InputOutput;
                spTransaction.Value = (int)transactionid;

                // call the proc
                if (!testmode_) command.ExecuteNonQuery();

                // The output must come back as a boxed int. A DBNull or other type throws and is
                // wrapped below.
                instance_ = (uint)(int)spInstance.Value;
                transaction_ = (uint)(int)spTransaction.Value;
            }
            catch (Exception e)
            {
                // The wrapped exception is caught in ParseRequest and turned into a failure reply.
                throw new System.ApplicationException("UniqueCheck.Validate error executing spAgentCenterValidate: " + e.ToString());
            }
        }

        /// <summary>
        /// Returns the reply XML document for Validate.
        /// </summary>
        /// <returns>System.Xml.XmlNode The constructed return document.</returns>
        private System.Xml.XmlNode Reply()
        {
            // construct the return string
            // <validation instanceid="" transactionid="" error=""/>
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

            // Only unsigned numbers are inserted, so no escaping is needed here.
            string xml = "<validation instanceid=\"" + instance_.ToString() +
                                                     "\" transactionid=\"" + transaction_.ToString() +
                                                     "\" error=\"\"/>";
            doc.LoadXml(xml);

            // Get document root node, this will be validation.
            XmlElement root = doc.DocumentElement;

            // Insert the new xml declaration node before the root node
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            // The declaration has to sit before the root element, so it is inserted rather than
            // appended.
            doc.InsertBefore(xmldecl, root);

            return doc;
        }

        /// <summary>
        /// The construct the "Failed" xml return document.
        /// </summary>
        /// <param name="errormessage">string An error message.</param>
        public static System.Xml.XmlNode FailedDocument(string errormessage)
        {
            // construct the return string
            // <validation instanceid="0" transactionid="0" error="message"/>
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

            // Escape converts &, <, >, " and ' so that any message stays inside the attribute
            // value.
            string xml = "<validation instanceid=\"0\" transactionid=\"0\" error=\"" + System.Security.SecurityElement.Escape(errormessage) + "\"/>";
            doc.LoadXml(xml);

            // Get document root node, this will be validation.
            XmlElement root = doc.DocumentElement;

            // Insert the new xml declaration node before the root node
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            doc.InsertBefore(xmldecl, root);

            return doc;
        }

        /// <summary>
        /// A convert string to unsigned int method that throws ApplicationException, and is
        /// in the AgentCenter namespace.
        /// </summary>
        /// <param name="s">Input The input string.</param>
        /// <returns>uint The converted integer.</returns>
        public static uint ToUint(string s)
        {
            uint i = 0;
            try
            {
                // A null string converts to 0. Negative or non-digit text is a FormatException,
                // and values above 4294967295 are an OverflowException.
                i = Convert.ToUInt32(s);
            }
            catch (System.FormatException)
            {
                throw new System.ApplicationException("String to int conversion error: String not numeric: '" + s + "'." );
            }
            catch (System.OverflowException)
            {
                throw new System.ApplicationException("String to int conversion error: String value is out of range: '" + s + "'.");
            }
            return i;
        }





        /// <summary>
        /// Log
        /// </summary>
        /// <param name="message">String The message</param>
        /// <returns>Returns the failed document</returns>
        private System.Xml.XmlNode Log(string message)
        {
            Global.LogError(message);
            return FailedDocument(message);
        }
    }































    public class UniqueCommit
    {
        DraroRo.Toolkit.SqlConn conn_;    // The database connection.
        bool testmode_;                     // If true stored procedures will not be executed.
        uint instance_;                     // The instance id of the system. From the DB.

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="conn">DraroRo.Toolkit.SqlConn The database connection.</param>
        /// <param name="testmode">bool If true stored procedures will not be executed.</param>
        public UniqueCommit(DraroRo.Toolkit.SqlConn conn, bool testmode)
        {
            conn_ = conn;
            testmode_ = testmode;
            instance_ = 0;
        }

        /// <summary>
        /// The execute method.
        /// </summary>
        /// <param name="commit">System.Xml.XmlNode The document node.</param>
        /// <returns>System.Xml.XmlNode  The constructed return document or null.</returns>
        public System.Xml.XmlNode Execute(System.Xml.XmlNode commit)
        {
            // The cast needs an XmlElement. Any other node type throws outside ParseRequest's
            // catch.
            System.Xml.XmlNode ret = ParseRequest((System.Xml.XmlElement)commit);
            if( ret == null )
            {
                return Reply();
            }
            return ret;
        }

        /// <summary>
        /// ParseRequest
        /// </summary>
        /// <param name="commit">System.Xml.XmlElement commit.</param>
        /// <returns>System.Xml.XmlNode The constructed return document or null.</returns>
        private System.Xml.XmlNode ParseRequest(System.Xml.XmlElement commit)
        {
            // <commit version="1" agentid="{c8b8dbe2-5bc8-4fac-b165-f946bd200a77}" instanceid="0" transactionid="0">
            if( commit.Name != "commit" )
            {
                return Log("UniqueCommit.ParseRequest Error: Expected XML node name of 'commit', not '" + commit.Name + "'");
            }

            // Parse the Node
            try
            {
                string version = commit.GetAttribute("version");
                string agentid = commit.GetAttribute("agentid");
                // Both numbers must parse before the version and agentid checks run.
                uint instanceid = ToUint(commit.GetAttribute("instanceid"));
                uint transactionid = ToUint(commit.GetAttribute("transactionid"));

                // Validate
                if( version != "1" )
                {
                    return Log("UniqueCheck: The version is an unknown value of '" + version + "'");
                }
                if( agentid.Length != 36 )
                {
                    return Log("UniqueCheck: The agentid is not 36 characters: '" + agentid + "'");
                }
                // Holds the request's instance id until Commit replaces it with the value returned
                // by the database.
                instance_ = instanceid;

                // Call the insert
                Commit(agentid, instanceid, transactionid);
            }
            catch( System.Exception ex )
            {
                return Log(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Commits the SystemValidation request.
        /// </summary>
        /// <param name="agentid">string The AgentID.</param>
        /// <param name="instanceid">uint The instance ID passed in.</param>
        private void Commit(string agentid, uint instanceid, uint transactionid)
        {
            try
            {
                // open database
                this.conn_.Open();

                // stored procedure to use
                SqlCommand command =
                    new SqlCommand("spAgentCenterCommit", conn_.Connection);
                command.CommandType = CommandType.StoredProcedure;

                // stored procedure parameters
                SqlParameter spAgent = command.Parameters.Add("@AgentID", SqlDbType.NVarChar, 36);
                SqlParameter spInstance = command.Parameters.Add("@InstanceID", SqlDbType.Int);
                SqlParameter spTransaction = command.Parameters.Add("@TransactionID", SqlDbType.Int);

                // set the values
                spAgent.Value = agentid;
                spInstance.Direction = ParameterDirection.InputOutput;
                // Same unchecked uint to int wrap as in UniqueCheck.Validate.
                spInstance.Value = (int)instanceid;
                // The transaction id is input only. Only the instance id is read back.
                spTransaction.Value = (int)transactionid;

                // call the proc
                if (!testmode_) command.ExecuteNonQuery();

                // The output must be a boxed int, otherwise the error is wrapped and sent back as
                // a failure reply.
                instance_ = (uint)(int)spInstance.Value;
            }
            catch( System.Exception e )
            {
                // Caught in ParseRequest and returned as a committed failure document.
                throw new System.ApplicationException("UniqueCommit.Commit error executing spAgentCenterCommit: " + e.ToString());
            }
        }

        /// <summary>
        /// Returns the reply XML document for Commit.
        /// </summary>
        /// <returns>System.Xml.XmlNode The constructed return document.</returns>
        private System.Xml.XmlNode Reply()
        {
            // construct the return string
            // <committed instanceid="12" error=""/>
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

            string xml = "<committed instanceid=\"" + instance_.ToString() + "\" error=\"\"/>";
            doc.LoadXml(xml);

            // Get document root node, this will be committed.
            XmlElement root = doc.DocumentElement;

            // Insert the new xml declaration node before the root node
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            doc.InsertBefore(xmldecl, root);

            return doc;
        }

        /// <summary>
        /// The construct the "Failed" xml return document.
        /// </summary>
        /// <param name="errormessage">string An error message.</param>
        public static System.Xml.XmlNode FailedDocument(string errormessage)
        {
            // construct the return string
            // <committed instanceid="0" error="message"/>
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

            // Escaping keeps quotes and angle brackets in the message from breaking the attribute.
            string xml = "<committed instanceid=\"0\" error=\"" + System.Security.SecurityElement.Escape(errormessage) + "\"/>";
            doc.LoadXml(xml);

            // Get document root node, this will be committed.
            XmlElement root = doc.DocumentElement;

            // Insert the new xml declaration node before the root node
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            doc.InsertBefore(xmldecl, root);

            return doc;
        }

        /// <summary>
        /// A convert string to unsigned int method that throws ApplicationException, and is
        /// in the AgentCenter namespace.
        /// </summary>
        /// <param name="s">Input The input string.</param>
        /// <returns>uint The converted integer.</returns>
        public static uint ToUint(string s)
        {
            uint i = 0;
            try
            {
                // null gives 0. Negative, non-numeric or over-range text becomes an
                // ApplicationException.
                i = Convert.ToUInt32(s);
            }
            catch (System.FormatException)
            {
                throw new System.ApplicationException("String to int conversion error: String not numeric: '" + s + "." );
            }
            catch (System.OverflowException)
            {
                throw new System.ApplicationException("String to int conversion error: String value is out of range: '" + s + ".");
            }
            return i;
        }





        /// <summary>
        /// Log
        /// </summary>
        /// <param name="message">String The message</param>
        /// <returns>Returns the failed document</returns>
        private System.Xml.XmlNode Log(string message)
        {
            Global.LogError(message);
            return FailedDocument(message);
        }
    }

    public class VersionInfo : MethodBase
    {
        /// <summary>
        /// AGENTCENTER_VERSION.
        /// </summary>
        // Whenever the AGENTCENTER_VERSION gets changed this must also get changed.
        // if any of the methods versions gets changed this method will get an update
        private const int AgentCenterVersion = 1;

        private DraroRo.Toolkit.SqlConn conn;

        public VersionInfo(DraroRo.Toolkit.SqlConn conn_, int version_, bool testmode_)
            : base(version_, testmode_)
        {
            this.conn = conn_;
        }

        public static string NodeName
        {
            get
            {
                return "versioninfo";
            }
        }

        public static int MaxVersion
        {
            get
            {
                return AgentCenterVersion;
            }
        }

        public static XmlNode Failed
        {
            get
            {
                return MethodBase.Failure(NodeName);
            }
        }

        public override string GetNodeName()
        {
            return NodeName;
        }

        public override int GetMaxVersion()
        {
            return MaxVersion;
        }

        public XmlNode GetVersionInfo()
        {
            // Create the return document.
            NewDocument();

            // NewDocument must run first so that Doc and its root exist.
            XmlNode root = Doc.DocumentElement;
            AddAgentCenter(root);
            AddPlusVersion(root);

            //create a methods node
            XmlElement methods = Doc.CreateElement("methods");
            root.AppendChild(methods);

            // Each method reports its own MaxVersion, so bumping one of these also calls for
            // bumping AgentCenterVersion above.
            AddVersion(methods, "BusyCheck", BusyCheck.MaxVersion);
            AddVersion(methods, "SystemProfile", SystemProfile.MaxVersion);
            AddVersion(methods, "DetectionPass", DetectionPass.MaxVersion);

            return root;
        }

        private void AddAgentCenter(XmlNode node)
        {
            // <AgentCenterVersion version="1"/>
            XmlElement elem = Doc.CreateElement("AgentCenterVersion");
            elem.SetAttribute("version", AgentCenterVersion.ToString());
            node.AppendChild(elem);
        }

        private void AddVersion(XmlNode node, string name, int version)
        {
            // <method name="DetectionPass" version="1"/>
            XmlElement elem = Doc.CreateElement("method");
            elem.SetAttribute("name", name);
            elem.SetAttribute("version", version.ToString());
            node.AppendChild(elem);
        }

        private void AddPlusVersion(XmlNode node)
        {
            // <PlusVersion version="6.2.0.35"/>
            XmlElement elem = Doc.CreateElement("PlusVersion");

            // look in the database to know the plus version
            string ver = GetPlusVersion();
            elem.SetAttribute("version", ver);
            // "valid" is false exactly when the lookup gave an empty string: no row, an error, or
            // an empty stored value.
            elem.SetAttribute("valid", (ver.Length > 0) ? "true" : "false");
            node.AppendChild(elem);
        }

        /// <summary>
        /// GetPlusVersion
        /// </summary>
        /// <returns>string The version</returns>
        private string GetPlusVersion()
        {
            SqlDataReader reader = null;
            string val = "";
            try
            {
                // stored procedure to use
                SqlCommand command =
                    new SqlCommand("sp_SystemConfig_GetConfigItem", conn.Connection);
                // The reader is not closed on every path until finally, so the connection stays
                // busy until then.
                command.CommandType = CommandType.StoredProcedure;

                // stored procedure parameters
                SqlParameter name = command.Parameters.Add("@configName", SqlDbType.NVarChar, 100);

                // set the values
                name.Value = "PLUS_Version";

                // execute
                reader = command.ExecuteReader();

                // extract
                if (reader.Read())
                {
                    // A NULL Value makes GetString throw. That is caught below and the version is
                    // reported as "".
                    val = reader.GetString(reader.GetOrdinal("Value"));
                }
                else
                {
                    Global.LogError("GetPlusVersion Error: Version not returned from database.");
                }
            }
            catch (System.Exception e)
            {
               // Errors are only logged, so callers always get a string, possibly empty.
               Global.LogError("GetPlusVersion Error: " + e.ToString());
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
            }
            return val;
        }
    }
}
