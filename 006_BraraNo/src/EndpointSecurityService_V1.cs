/*
 * Exposes endpoint security lookups as string results. The search and status methods forward to
 * EndpointSecurityDatabase and turn exceptions into text beginning with "ERROR ". Attributes
 * builds an XML document from an agent's date rows. Agents reads agent definition XML files from
 * two folders under the application base directory, fills in the DNS path placeholder, and joins
 * the chosen definitions inside an Agents root. Each call creates its own database object, so no
 * state is kept between calls.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Security;

namespace BraraNo
{
    public class EndpointSecurityService_V1
    {
        private enum AttributeTypes
        {
            NowDate,
            InstallDate,
            LastContactDate
        }

        #region Public Methods

        public string SearchByIp(string macOrIpAddress)
        {
            try
            {
                EndpointSecurityDatabase s = new EndpointSecurityDatabase();

                return s.SearchByIpAddress(macOrIpAddress);
            }
            catch (Exception ex)
            {
                return "ERROR " + ex.Message;
            }
        }  
     

        public string SearchByMac(string macOrIpAddress)
        {
            try
            {
                EndpointSecurityDatabase s = new EndpointSecurityDatabase();

                return s.SearchByMacAddress(macOrIpAddress);
            }
            catch (Exception ex)
            {
                return "ERROR " + ex.Message;
            }
        }        


        public string Status(String agentID)
        {
            // A blank or whitespace-only ID returns "UNMANAGED" without touching the database. A
            // non-blank ID that isn't a valid GUID makes the Guid constructor throw, and the catch
            // turns that into an ERROR string.
            if (agentID.Trim().Length == 0)
                return "UNMANAGED";

            try
            {
                EndpointSecurityDatabase s = new EndpointSecurityDatabase();

                return s.Status( new Guid(agentID) );
            }
            catch (Exception ex)
            {
                return "ERROR " + ex.Message;
            }
        }                


        public string Attributes(String agentID)
        {
            // There is no try block here, so a bad GUID or a database failure reaches the caller
            // as an exception.
            XmlDocument newDoc = new XmlDocument();
            XmlNode xmlNodeAttributes = newDoc.CreateElement("Attributes");

            newDoc.AppendChild(xmlNodeAttributes);

            EndpointSecurityDatabase s = new EndpointSecurityDatabase();
            DataTable dt = s.Attributes( new Guid(agentID) );

            foreach (DataRow dr in dt.Rows)
            {
                // Columns 0, 1 and 2 are read by position, and each row adds three Attribute
                // elements, so two rows would give six entries.
                DateTime? now = (DateTime?)dr.ItemArray[0];
                DateTime? installDate = (DateTime?)dr.ItemArray[1];
                DateTime? lastContactDate = (DateTime?)dr.ItemArray[2];

                AddAttribute(newDoc, xmlNodeAttributes, "NowDate", DateTimeFormat( (DateTime)now ));
                AddAttribute(newDoc, xmlNodeAttributes, "InstallDate", DateTimeFormat( (DateTime)installDate ));
                AddAttribute(newDoc, xmlNodeAttributes, "LastContactDate", DateTimeFormat( (DateTime)lastContactDate ));
            }

            // The declaration is added by hand because the document was built without an
            // XmlDeclaration node.
            return "<?xml version=\"1.0\" encoding=\"utf-8\" ?> \n" + newDoc.OuterXml;
        }

        string DateTimeFormat(DateTime dateTime)
        {
            // The "U" pattern converts to universal time and prints the full date and time. The
            // invariant culture keeps day and month names independent of the server's locale.
            return dateTime.ToString("U", System.Globalization.DateTimeFormatInfo.InvariantInfo);
        }


        /// <summary>
        /// Appends an Attribute element holding a Name child and a Value child to the given parent.
        /// Setting InnerText escapes any markup characters in the name or value.
        /// </summary>
        void AddAttribute(XmlDocument xmlDocument, XmlNode xmlNodeAttributes, string name, string value)
        {
            XmlNode xmlNodeAttribute = xmlDocument.CreateElement("Attribute");
            XmlNode xmlNodeName = xmlDocument.CreateElement("Name");
            XmlNode xmlNodeValue = xmlDocument.CreateElement("Value");

            xmlNodeAttribute.AppendChild(xmlNodeName);
            xmlNodeAttribute.AppendChild(xmlNodeValue);

            xmlNodeName.InnerText = name;
            xmlNodeValue.InnerText = value;

            xmlNodeAttributes.AppendChild(xmlNodeAttribute);
        }
                

        public string Agents(string dnsPath, string agentName)
        {
            string strAgents = "";
            string strXml = "";
            XmlDocument doc = null;

            // A null name is treated like an empty one, which selects every definition found.
            if (agentName == null)
                agentName = "";

            agentName = agentName.Trim();
            
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory +
                @"EndpointSecurity_V1/AgentInstalls/DraroRo/", "*.xml"))
            {
                // Each file is read whole, and the {{{DNS_PATH}}} placeholder is replaced with the
                // trimmed DNS path. That path is escaped with SecurityElement.Escape so characters
                // such as & or < keep the XML well-formed.
                strXml = File.OpenText(file).ReadToEnd();
                strXml = strXml.Replace("{{{DNS_PATH}}}", SecurityElement.Escape(dnsPath.Trim()));

                doc = new XmlDocument();
                // Clearing the resolver stops LoadXml from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(strXml);

                if (agentName == "")
                    strAgents += "\n" + doc.ChildNodes[1].ChildNodes[0].OuterXml;
                else
                {
                    // The agent name is the inner text of that element's first child. ToUpper on
                    // both sides makes the comparison ignore case.
                    string s = doc.ChildNodes[1].ChildNodes[0].ChildNodes[0].InnerText;

                    if (s.ToUpper() == agentName.ToUpper())
                    {
                        strAgents += "\n" + doc.ChildNodes[1].ChildNodes[0].OuterXml;
                        // This only stops the DraroRo loop, so an agent with the same name can
                        // also be added from the Integrators folder.
                        break;
                    }
                }
            }

            // Integrator definitions are appended after the DraroRo ones, using the same matching
            // rules.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory +
                @"EndpointSecurity_V1/AgentInstalls/Integrators/", "*.xml"))
            {
                strXml = File.OpenText(file).ReadToEnd();
                strXml = strXml.Replace("{{{DNS_PATH}}}", SecurityElement.Escape(dnsPath.Trim()));

                doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(strXml);

                if (agentName == "")
                    strAgents += "\n" + doc.ChildNodes[1].ChildNodes[0].OuterXml;
                else
                {
                    string s = doc.ChildNodes[1].ChildNodes[0].ChildNodes[0].InnerText;

                    if (s.ToUpper() == agentName.ToUpper())
                    {
                        strAgents += "\n" + doc.ChildNodes[1].ChildNodes[0].OuterXml;
                        break;
                    }
                }
            }
                       
            // Definitions are joined with newlines inside the Agents root. If nothing matched, the
            // root is empty.
            return string.Format("<?xml version=\"1.0\" encoding=\"utf-8\" ?> \n <Agents>{0}</Agents>", strAgents);
        }

        #endregion
    }
}
