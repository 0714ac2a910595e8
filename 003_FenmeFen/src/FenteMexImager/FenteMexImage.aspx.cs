using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing.Imaging;
using System.Data.SqlClient;

using ZaltaRix;

namespace FenteMexImager
{
	/// <summary>
	/// Streams a graph as a JPEG into the response, or a stock error image when any step fails.
	/// </summary>
	public class FenteMexImage : System.Web.UI.Page
	{
		private ZaltaRix.Variables v;
		private System.Data.SqlClient.SqlConnection sqlConn;
		private LorviVio.Graph graph;
		private int LanguageID;
		private string graphname;
		private string graphparams = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			v = new Variables(this.Application, Session);
			sqlConn = v.Connection;
			LanguageID = v.LangId;

			bool processingOK = GetParams();

			// Runs even when GetParams failed. With graphparams still empty, no @GroupID is found
			// and the check is skipped.
			checkSecurity();

			if (processingOK)
				processingOK = BuildGraph();

			if (!processingOK) 
				SendFailureImage();
		}

		private bool GetParams()
		{
			try 
			{
				//
				//Get Name of report from the GET parameter "GrName"
				//
				string gn = Request.QueryString.Get("GrName");
				// A missing or empty GrName stops processing. GrParams is optional and stays "".
				if (gn == null || gn.Length <= 0)
				{
					Log("GetParms Error: Graph name 'GrName' not found in GET.");
					return false;
				}
			
				graphname = gn;

				// Get report parameters from the GET parameter "GrParams"
				gn = Request.QueryString.Get("GrParams");
				if (gn != null && gn.Length > 0) 
				{
					graphparams = gn;
				}
			} 
			catch (Exception ex) 
			{
				Log("GetParms Error: " + ex.ToString());
				return false;
			}
			return true;
		}

		//////////////////////////////////////////////////////////////////////////
		// checkSecurity
		//
		// Check the groupid parameter passed (if any) to see if the requesting
		// User is authorized to access that group.  If no group id parameter
		// was passed then skip this check.
		//
		// Called from page_load
		//////////////////////////////////////////////////////////////////////////
		public void checkSecurity() 
		{
			try 
			{
				try 
				{
					//Get the groupid parameter.
					string gid = getParamValue(graphparams,"@GroupID");

					//If we have an groupid check it, otherwise skip it.
					if (!isNull(gid)) 
					{
						//Get the paramater value
						int groupid = int.Parse(getParamValue(graphparams,"@GroupID"));

						//open the sql connection
						sqlConn.Open();

						//check to make sure the requesting user has access to this group
						if (!LorviVio.Security.hasGroupAccess(sqlConn,Session["ContactID"].ToString(),groupid))
							Response.Redirect("/ErrorMessages/InvalidAccess.asp");
					}
				} 
				catch 
				{
					//error has occurred - send user to access error page.
					Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				}
			}
			finally 
			{
				//Make sure to always close the sql connection.
				if (sqlConn.State == System.Data.ConnectionState.Open)
					sqlConn.Close();
			}
		}
		/// <summary>
		/// A null string throws on Trim and is caught, so null gives true, as does whitespace only.
		/// </summary>
		public bool isNull(string str) 
		{
			try 
			{
				if (str.Trim()=="" || str==null)
				{
					return true;
				}
				else
				{
					return false;
				}
			} 
			catch 
			{
				return true;
			}
		}
		public string getParamValue(string paramList, string paramName) 
		{
			try 
			{
				string[] myParams = paramList.Split(',');
				string parmString = "";
				string storedValue="";
				for(int i=0; i<myParams.Length; i++) 
				{
					if (myParams[i].Trim().IndexOf(paramName + "=",0)==0) 
					{
						parmString = myParams[i];
						break;
					}
				}
				storedValue = parmString.Split('=')[1];
				return storedValue;
			} 
			catch 
			{
				return "";
			}
		}

		/// <summary>
		/// One connection is opened here and shared by OpenGraph and GenerateGraph. Errors are
		/// caught, so it is always closed below.
		/// </summary>
		private bool BuildGraph()
		{
			bool retVal = false;

			try
			{
				sqlConn.Open();

				if (OpenGraph())
					retVal = GenerateGraph();
			}
			catch (Exception ex)
			{
				Log("BuildGraph Error: " + ex.ToString());
				retVal = false;
			}

			if (sqlConn.State == System.Data.ConnectionState.Open)
				sqlConn.Close();

			return retVal;
		}

		private bool OpenGraph()
		{
			try 
			{
				if (graphname.Length <= 0)
				{
					Log("OpenGraph Error: No graph name.");
					return false;
				}

				LorviVio.GraphBase gb = new LorviVio.GraphBase(sqlConn, graphname);
				// Id 0 means no graph with that name was found.
				if (gb.Id == 0)
				{
					Log("OpenGraph Error: GraphBase failed to find graph '" + graphname + "'.");
					return false;
				}

				// Only pie charts can be built; every other type fails.
				switch (gb.GraphType)
				{
					case LorviVio.GraphType.Pie:
						graph = new LorviVio.PieChart(LanguageID, sqlConn, gb);
						break;
					case LorviVio.GraphType.Bar:
						Log("OpenGraph Error: This version of FenteMexImager does not support Bar Charts.");
						return false;
					default:
						Log("OpenGraph Error: GraphBase returned unknown graph type of '" + gb.GraphType.ToString() + "'.");
						return false;
				}
			}
			catch (Exception ex)
			{
				Log("OpenGraph Error: " + ex.ToString());
				return false;
			}

			if (graph == null || graph.Id == 0)
			{
				Log("OpenGraph Error: The creation of the graph object failed.");
				return false;
			}

			return true;
		}

		private bool GenerateGraph()
		{
			try 
			{
				graph.Fill(sqlConn, graphparams);
				// The rendered bitmap is disposed once it is written.
				using (Bitmap image = graph.Render())
					image.Save(this.Response.OutputStream,ImageFormat.Jpeg);
			}
			catch (Exception ex)
			{
				Log("GenerateGraph Error: " + ex.ToString());
				return false;
			}

			return true;
		}

		private void SendFailureImage()
		{
			try 
			{
				// The error image is read from the application's /FenteMexImager folder. If that
				// fails the error is only logged and nothing more is written.
				string abString = Server.MapPath("/FenteMexImager") + "/GraphError.jpg";
				Bitmap image = (Bitmap)Bitmap.FromFile(abString);
				image.Save(this.Response.OutputStream,ImageFormat.Jpeg);
			}
			catch (Exception ex)
			{
				Log("SendFailureImage Error: " + ex.ToString());
			}
		}
		
		
		/// <summary>
		/// Logging errors are swallowed so they never change a method's result.
		/// </summary>
		private void Log(string entry)
		{
			try 
			{
				System.Diagnostics.Trace.WriteLine(entry);
			}
			catch (Exception)
			{}
		}

	
		#region Web Form Designer generated code
		override protected void OnInit(System.EventArgs e)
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
