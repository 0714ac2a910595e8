using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntegrationPoint.EndpointSecurity_V1
{
	/// <summary>
	/// Summary description for Search.
	/// </summary>
	public class Search : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		#region OVERRIDE
		/// <summary>
		/// Answers with an AgentID element holding the first agent found, or an empty element when
		/// nothing matches.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			// parameter
			string macOrIpAddresses = "";
			try
			{
				macOrIpAddresses = System.Web.HttpContext.Current.Request.QueryString.Get("MACORIPADDRESSES");
			}
			catch (System.Exception)
			{
				macOrIpAddresses = "";
			}

			// results
			string agentID = "";

			// search all mac addresses
			try
			{
				if (macOrIpAddresses != null && macOrIpAddresses.Trim().Length != 0)
				{
					// One comma-separated list feeds both passes; each entry is trimmed before it
					// is tested or searched.
					string[] macAddressArray = macOrIpAddresses.Split(',');
					// Every MAC entry is tried before any IP entry, so a MAC match wins even if an
					// IP appears earlier in the list.
					foreach (string macAddress in macAddressArray)
					{
						if (macAddress.Trim().Length > 0 && isMacAddress(macAddress.Trim()))
						{
							agentID = new BraraNo.EndpointSecurityService_V1().SearchByMac(macAddress.Trim());
							if (agentID.Length != 0)
							{
								break;
							}
						}
					}

					// if not found in the macaddress, search all ip addresses
					if (agentID.Length == 0)
					{
						// This reuses the same split array, so an entry that already passed the
						// MAC check can be searched again here as an IP.
						foreach (string ipAddress in macAddressArray)
						{
							if (ipAddress.Trim().Length > 0 && isIpAddress(ipAddress.Trim()))
							{
								agentID = new BraraNo.EndpointSecurityService_V1().SearchByIp(ipAddress.Trim());
								if (agentID.Length != 0)
								{
									break;
								}
							}
						}
					}
				}
			}
			catch (System.Exception)
			{
				// Any failure during the search gives an empty AgentID instead of an error.
				agentID = "";
			}

			// The ID is HTML-encoded so that characters in it cannot break the XML.
			writer.Write("<?xml version=\"1.0\" encoding=\"utf-8\" ?> " + System.Environment.NewLine + "<AgentID>" + HttpUtility.HtmlEncode(agentID) + "</AgentID>");
			base.Render(writer);
		}

		#endregion
		#region HELPER
		private bool isIpAddress(String macOrIpAddress)
		{
			if (macOrIpAddress.LastIndexOf(".") == -1)
			{
				return false;
			}
			return true;
		}
		private bool isMacAddress(String macOrIpAddress)
		{
			if (macOrIpAddress.LastIndexOf(":") == -1)
			{
				return false;
			}
			return true;
		}
		#endregion
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
