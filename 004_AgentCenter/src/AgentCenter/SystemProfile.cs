/*
 * Validates an XML systemprofile element and stores its contents through stored procedures,
 * reporting statistics for each section. SystemProfile first checks the inventory types and the
 * root element, which also fixes the profile version. It then builds AgentInfo from the computer
 * child and runs it, and only if that succeeds are the services, devices and software children
 * processed with the resulting agent id. Each section class derives from ItemStats, which counts
 * entries seen and stored and flags errors; the result document gathers these counts under stats
 * beside the agent id. Failures are logged rather than thrown.
 */
using System.Xml;
using System.Data.SqlClient;
using System;
using DraroRo.Toolkit;

namespace AgentCenter
{
    /// <summary>
    /// GetSystemProfile fills the section fields and CreateResult reads them. A section field stays
    /// null when its node is missing, and its stat is then left out of the result.
    /// </summary>
    public class SystemProfile : MethodBase
    {
        private SqlConn conn;
        private AgentInfo ai;
        private Services services;
        private Devices devices;
        private Software software;
        private InventoryTypes InvTypes;

        /// <summary>
        /// Set by SniffNode from the version attribute (1 or 2) and passed to AgentInfo and
        /// Services, so SniffNode must run before either of them.
        /// </summary>
        private int spversion = 0;

        public SystemProfile(
            SqlConn Conn,
            int version_,
            bool testmode_
            ): base(version_,testmode_)
        {
            conn = Conn;
            // Inventory type ids are loaded once per instance; GetSystemProfile returns the
            // failure node at once if they are not Valid.
            InvTypes = new InventoryTypes(conn.Connection);
            
        }

        public static string NodeName
        {
            get { return "systemprofileresults"; }
        }
        public static int MaxVersion
        {
            get { return 1; }
        }
        public static XmlNode Failed
        {
            get { return MethodBase.Failure(SystemProfile.NodeName); }
        }

        public override string GetNodeName()
        {
            return SystemProfile.NodeName;
        }

        public override int GetMaxVersion()
        {
            return SystemProfile.MaxVersion;
        }

        /// <summary>
        /// Order matters: the root is checked before AgentInfo reads spversion, and the sections
        /// need the agent id from AgentInfo. Section problems are only logged and the result is
        /// still built. Only invalid types, a rejected root or a failed agent info step return the
        /// failure node.
        /// </summary>
        public XmlNode GetSystemProfile(string ipadr, XmlNode xmlSystemProfile)
        {
            if (!InvTypes.Valid)
                return this.FailedNode();

            if (!SniffNode(xmlSystemProfile))
                return this.FailedNode();

            ai = new AgentInfo(xmlSystemProfile, ipadr, InvTypes.Operating_SystemID, spversion, TestMode);

            if (!ai.Valid || !ai.Execute(conn.Connection))
                return FailedNode();

            DoServices(ai.AgentId, xmlSystemProfile);
            DoDevices(ai.AgentId, xmlSystemProfile);
            DoSoftware(ai.AgentId, xmlSystemProfile);

            return CreateResult();
        }

        private XmlNode CreateResult()
        {
            
            // A new document is created for each result, and its DocumentElement becomes the
            // returned node.
            NewDocument();

            XmlNode systemprofileresults = Doc.DocumentElement;
            XmlElement AgentId = Doc.CreateElement("AgentId");
            // In test mode a fixed id string is reported instead of the agent's own id.
            string agentid = (TestMode) ? "2D496A3D-8D50-424E-B2B4-8C3A2F15702C" : ai.AgentId;
            AgentId.InnerText = agentid;
            systemprofileresults.AppendChild(AgentId);

            XmlElement stats = Doc.CreateElement("stats");

            // The computer stat is always added; each section stat is added only when that section
            // object was created.
            stats.AppendChild(ai.GetStat(Doc));
            if (services != null)
                stats.AppendChild(services.GetStat(Doc));
            if (devices != null)
                stats.AppendChild(devices.GetStat(Doc));
            if (software != null)
                stats.AppendChild(software.GetStat(Doc));

            systemprofileresults.AppendChild(stats);
            return systemprofileresults;
        }
        /// <summary>
        /// Returns true only for an element named systemprofile with version 1 or 2 and a status
        /// equal to ok, and logs each rejection. A non-numeric version makes Convert.ToInt32 throw,
        /// which is caught here and yields false.
        /// </summary>
        private bool SniffNode(XmlNode n)
        {
            
            try
            {
                if (n.Name != "systemprofile")
                {
                    Global.LogError("SystemProfile Error: Expected XML node name of 'systemprofile', not '"
                        + n.Name + "'");
                    return false;
                }

                XmlAttributeCollection attribs = n.Attributes;
                XmlAttribute version = attribs["version"];
                if (version == null)
                {
                    Global.LogError("SystemProfile Error: Expected XML attribute of 'version' in systemprofile element not found");
                    return false;
                }

                spversion = System.Convert.ToInt32(version.Value);
                if (spversion != 1 && spversion != 2)
                {
                    Global.LogError("SystemProfile Error: Expected systemprofile version of 1 or 2, not "
                    + spversion);
                    return false;
                }

                XmlAttribute status = attribs["status"];
                if (status == null)
                {
                    Global.LogError("SystemProfile Error: Expected status attribute in systemprofile not found");
                    return false;
                }

                string s = status.Value;
                if (s != ok)
                {
                    Global.LogError("SystemProfile Error: Expected systemprofile status of 'ok', not '" + s + "'");
                    return false;
                }
                   
                return true;
            }
            catch (Exception e)
            {
                    Global.LogError("SystemProfile.SniffNode Error: " + e.ToString());
            }
            return false;
        }

        private void DoServices(string AgentId, XmlNode top)
        {
            try
            {
                // A missing services node is logged and the section is skipped. Execute's return
                // value is not checked, so the outcome shows only in the section's stat.
                XmlNode nServices = top.SelectSingleNode("services");
                if (nServices == null)
                {
                    Global.LogError("SystemProfile.DoServices Error: The 'services' node was not found.");
                    return;
                }
                services = new Services(nServices, AgentId, spversion, InvTypes.ServiceID, TestMode);
                services.Execute(conn.Connection);
                return;
            }
            catch(Exception e)
            {
                Global.LogError("SystemProfile.DoServices Error: " + e.ToString());
            }

            return;
        }

        private void DoDevices(string AgentId, XmlNode top)
        {
            try
            {
                XmlNode nDevices = top.SelectSingleNode("devices");
                if (nDevices == null)
                {
                    Global.LogError("SystemProfile.DoDevices Error: The 'devices' node was not found.");
                    return;
                }
                devices = new Devices(nDevices, AgentId, spversion, InvTypes.HardwareID, TestMode);
                devices.Execute(conn.Connection);

                return;
            }
            catch(Exception e)
            {
                Global.LogError("SystemProfile.DoDevices Error: " + e.ToString());
            }

            return;
        }

        private void DoSoftware(string AgentId, XmlNode top)
        {
            try
            {
                XmlNode nSoftware = top.SelectSingleNode("software");
                if (nSoftware == null)
                {
                    Global.LogError("SystemProfile.DoSoftware Error: The 'software' node was not found.");
                    return;
                }
                // Unlike services and devices, the software section receives no profile version.
                software = new Software(nSoftware, AgentId, InvTypes.SoftwareID, TestMode);
                software.Execute(conn.Connection);

                return;
            }
            catch(Exception e)
            {
                Global.LogError("SystemProfile.DoSoftware Error: " + e.ToString());
            }

            return;
        }
    }

    /// <summary>
    /// total counts entries seen, count counts those handled successfully, and error marks any
    /// problem; the subclasses update all three.
    /// </summary>
    public abstract class ItemStats
    {
        private string statname;
        protected bool error;
        protected int total;
        protected int count;

        public ItemStats(string StatName)
        {
            statname = StatName;
            error = false;
            total = 0;
            count = 0;
        }
        public ItemStats(string StatName, int total_)
        {
            statname = StatName;
            error = false;
            total = total_;
            count = 0;
        }

        /*
         *    <stat name="computer" count="1" total="1" error="no" />
         *
         */
        public XmlElement GetStat(XmlDocument doc)
        {
            XmlElement se = doc.CreateElement("stat");
            se.SetAttribute("name", statname);
            se.SetAttribute("count", count.ToString());
            se.SetAttribute("total", total.ToString());
            se.SetAttribute("error", error ? "yes" : "no");
            return se;
        }
    }

    public class AgentInfo : ItemStats
    {
        private bool TestMode;
        private bool valid;
        private string agentId;
        private string SecondaryAgentId;
        private string OS;
        private string Version;
        private string SP;
        private string Build;
        private string ComputerName;
        private string IpAdr;
        private string DaVersion;
        private int Operating_SystemID;
        private int spversion;

        /// <summary>
        /// Every child of computer adds one to both total and count. A known name continues to the
        /// next child, while an unknown one falls out of the switch, takes back its count and sets
        /// error. Nine children with one unknown name give count 8, total 9 and error yes, yet
        /// valid stays true. valid is false only when computer is missing or reading throws.
        /// </summary>
        public AgentInfo(XmlNode top, string ipadr, int IIOSID, int SpVersion, bool testmode)
            : base("computer")
        {
            valid = false;

            agentId = "";
            SecondaryAgentId = "";
            OS = "";
            Version = "";
            SP = "";
            Build = "";
            ComputerName = "";
            DaVersion = "";

            IpAdr = ipadr;
            Operating_SystemID = IIOSID;
            spversion = SpVersion;
            TestMode = testmode;
            try
            {
                XmlNode n = top.SelectSingleNode("computer");
                if (n == null)
                {
                    Global.LogError("AgentInfo Error: The 'computer' node was not found.");
                    error = true;
                    return;
                }

                foreach (XmlNode c in n.ChildNodes)
                {
                    ++total;
                    ++count;

                    {
                        string s = c.Name;
                        switch(s)
                        {
                            case "AgentId":
                                agentId = c.InnerText;
                                continue;
                            case "DaAgentId":
                                SecondaryAgentId = c.InnerText;
                                continue;
                            // Version 1 profiles carry the OS name in Caption and later versions
                            // in OS; the other element is still accepted but ignored.
                            case "Caption":
                                if (spversion == 1)
                                    OS = c.InnerText;
                                continue;
                            case "OS":
                                if (spversion != 1)
                                    OS = c.InnerText;
                                continue;
                            case "Version":
                                Version = c.InnerText;
                                continue;
                            case "CsdVersion":
                                SP = c.InnerText;
                                continue;
                            case "BuildNumber":
                                Build = c.InnerText;
                                continue;
                            case "ComputerName":
                                ComputerName = c.InnerText;
                                continue;
                            case "DaVersion":
                                DaVersion = c.InnerText;
                                continue;
                            default:
                                break;
                        }
                    }
                   
                    --count;
                    error = true;
                }
            }
            catch (Exception e)
            {
                Global.LogError("AgentInfo Error: " + e.ToString());
                error = true;
                return;
            }

            valid = true;
        }

        /// <summary>
        /// Sends all fields, including the inventory type id, to a single procedure call. In test
        /// mode the command is built but not run, and true is returned. On an exception the stat's
        /// count drops to 0.
        /// </summary>
        public bool Execute(SqlConnection conn)
        {
            try
            {
                SqlCommand cmd = new SqlCommand("spAgentCenterUpdateAgentInfo", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                SqlParameter AgentID = cmd.Parameters.Add("@AgentID", System.Data.SqlDbType.NVarChar);
                SqlParameter SecondaryAgentId = cmd.Parameters.Add("@SecondaryAgentId", System.Data.SqlDbType.NVarChar);
                SqlParameter OS = cmd.Parameters.Add("@OS", System.Data.SqlDbType.NVarChar);
                SqlParameter Version = cmd.Parameters.Add("@Version", System.Data.SqlDbType.NVarChar);
                SqlParameter SP = cmd.Parameters.Add("@SP", System.Data.SqlDbType.NVarChar);
                SqlParameter Build = cmd.Parameters.Add("@Build", System.Data.SqlDbType.NVarChar);
                SqlParameter ComputerName = cmd.Parameters.Add("@ComputerName", System.Data.SqlDbType.NVarChar);
                SqlParameter IpAdr = cmd.Parameters.Add("@IpAdr", System.Data.SqlDbType.NVarChar);
                SqlParameter DaVersion = cmd.Parameters.Add("@DaVersion", System.Data.SqlDbType.NVarChar);
                SqlParameter ITypeId = cmd.Parameters.Add("@InventoryTypeId", System.Data.SqlDbType.Int);

                AgentID.Value = this.agentId;
                SecondaryAgentId.Value = this.SecondaryAgentId;
                OS.Value = this.OS;
                Version.Value = this.Version;
                SP.Value = this.SP;
                Build.Value = this.Build;
                ComputerName.Value = this.ComputerName;
                IpAdr.Value = this.IpAdr;
                DaVersion.Value = this.DaVersion;
                ITypeId.Value = this.Operating_SystemID;

                if (!TestMode)
                    cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Global.LogError("AgentInfo.Execute Error: " + e.ToString());
                error = true;
                count = 0;
                return false;
            }
            return true;
        }

        public bool Valid { get { return this.valid; } }
        public string AgentId { get { return this.agentId; } }
    }

    public class Services: ItemStats
    {
        private bool TestMode;
        private XmlNode node;

        private int spversion;
        private int IITypeId;
        private string service;
        private string AgentID;
        private string Service;
        private string svcName;
        private string State;
        private string Startup;

        public Services(XmlNode services, string AgentId, int SpVersion, int IITypeID, bool testmode): base("services")
        {
            node = services;
            AgentID = AgentId;
            spversion = SpVersion;
            IITypeId = IITypeID;
            // Version 1 profiles name each service element caption, and later versions name it
            // service.
            service = (spversion > 1) ? "service" : "caption";
            TestMode = testmode;
        }

        /// <summary>
        /// One command is reused for every service, and only the per-service values change. The
        /// first child with a wrong name aborts the loop and returns false, leaving earlier rows
        /// already stored. A child missing attributes counts toward total but is neither inserted
        /// nor counted.
        /// </summary>
        public bool Execute(SqlConnection conn)
        {
            try
            {
                SqlCommand cmd = new SqlCommand("spAgentCenterAddService", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                SqlParameter AgentID = cmd.Parameters.Add("@AgentID", System.Data.SqlDbType.NVarChar);
                SqlParameter Service = cmd.Parameters.Add("@Service", System.Data.SqlDbType.NVarChar);
                SqlParameter svcName = cmd.Parameters.Add("@svcName", System.Data.SqlDbType.NVarChar);
                SqlParameter State = cmd.Parameters.Add("@State", System.Data.SqlDbType.NVarChar);
                SqlParameter Startup = cmd.Parameters.Add("@Startup", System.Data.SqlDbType.NVarChar);
                SqlParameter InvTypeId = cmd.Parameters.Add("@InventoryTypeId", System.Data.SqlDbType.NVarChar);

                AgentID.Value = this.AgentID;
                InvTypeId.Value = this.IITypeId;
                foreach (XmlNode n in node.ChildNodes)
                {
                    if (n.Name != service)
                    {
                        Global.LogError("SystemProfile.Services Error: Expected XML node name of '"
                            + service + "', not '" + n.Name + "'");
                        error = true;
                        return false;
                    }
                    ++total;
                    if (Load(n))
                    {
                        Service.Value = this.Service;
                        svcName.Value = this.svcName;
                        State.Value = this.State;
                        Startup.Value = this.Startup;
                        if (!TestMode)
                            cmd.ExecuteNonQuery();
                        ++count;
                    }
                    else
                    {
                        error = true;
                    }
                }
            }
            catch (System.Exception e)
            {
                Global.LogError("AgentInfo.Services Error: " + e.ToString());
                error = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// All three attributes are read even after one fails, so each missing one is logged and
        /// set to empty. The display name comes from the element's text.
        /// </summary>
        private bool Load(XmlNode n)
        {
            bool ok = true;

            XmlAttributeCollection attribs = n.Attributes;
            if (!GetAttribute(attribs, "svcName", ref svcName))
                ok = false;
            if (!GetAttribute(attribs, "State", ref State))
                ok = false;
            if (!GetAttribute(attribs, "Startup", ref Startup))
                ok = false;
            Service = n.InnerText;
            return ok;
        }

        private bool GetAttribute(XmlAttributeCollection attribs, string attrname, ref string val)
        {
            XmlAttribute attrib = attribs[attrname];
            if (attrib == null)
            {
                Global.LogError("Service.Load Error: Expected XML attribute of '" + attrname + "' in service element not found");
                val = "";
                error = true;
                return false;
            }
            val = attrib.Value;
            return true;
        }
    }

}
