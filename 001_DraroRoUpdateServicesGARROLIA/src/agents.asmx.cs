/*
 * Looks up an agent's status by MAC address through a stored procedure and returns it as a
 * DataSet. GetAgentStatus1 fixes the group flag to "1" and forwards to GetAgentStatus2, which does
 * all the work. Failures come back as an Error table inside the DataSet rather than as an
 * exception.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Configuration;

namespace DraroRo.Update.Services.GARROLIA 
{
	[System.Web.Services.WebService(Namespace="http://services.example/webservices/")]
	public class Agents : System.Web.Services.WebService
	{
		/// <summary>
		/// The field initializer reads this connection string from the "plus" app setting for each
		/// new instance.
		/// </summary>
		private string PlusSqlConn = System.Configuration.ConfigurationSettings.AppSettings["plus"];


		public Agents()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}

		#region Component Designer generated code
		
		//Required by the Web Services Designer 
		private IContainer components = null;
				
		private void InitializeComponent()
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion

		[WebMethod(Description="Return the status for the agent based on data passed in.", EnableSession=false)]		
		public DataSet GetAgentStatus1(string MacAddress)
		{
			string tmpGroupFlag = "1";
			return GetAgentStatus2(MacAddress, tmpGroupFlag);
		}

		[WebMethod(Description="Return the status for the agent based on data passed in.", EnableSession=false)]		
		public DataSet GetAgentStatus2(string MacAddress, string GroupFlag)
		{
			SqlConnection MyConnection;
			SqlDataAdapter MyCommand;
			SqlParameter MyParam;
			DataSet MyDataSet =new DataSet();
			
			/**********************************/
			/* Call Stored Proc for Agent Data*/
			/**********************************/
			try
			{
				MyConnection= new SqlConnection(PlusSqlConn);

				MyCommand = new SqlDataAdapter();
				MyCommand.SelectCommand = new SqlCommand();
				MyCommand.SelectCommand.Connection = MyConnection;
				MyCommand.SelectCommand.CommandText = "spAgents_VerifyStatus"; 
				MyCommand.SelectCommand.CommandType = CommandType.StoredProcedure;

				MyParam = new SqlParameter("@MACAddress", SqlDbType.VarChar);
				MyParam.Size = 20;
				MyParam.Direction = ParameterDirection.Input;
				MyParam.Value = MacAddress;
				MyCommand.SelectCommand.Parameters.Add(MyParam);
                
				MyParam = new SqlParameter("@SystemGroup", SqlDbType.TinyInt);
				MyParam.Direction = ParameterDirection.Input;
				// Convert.ToByte turns "1" into 1. Non-numeric text or values outside 0–255 throw,
				// and the catch below turns that into the Error table.
				MyParam.Value = Convert.ToByte(GroupFlag);
				MyCommand.SelectCommand.Parameters.Add(MyParam);
                
				// Fill opens and closes the connection itself, so no explicit Open is needed.
				// Result rows land in a table named Computers.
				MyCommand.Fill(MyDataSet, "Computers");
			}
			catch (Exception ex)
			{
				// Any failure in the conversion, the connection or the procedure is reported in
				// the DataSet: a fixed message plus the exception text.
				DataTable dtSql = new DataTable("Error");
				dtSql.Columns.Add("Message", System.Type.GetType("System.String"));
				dtSql.Columns.Add("Description", System.Type.GetType("System.String"));
				MyDataSet.Tables.Add(dtSql);

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("<Error>");
				sb.Append("<Message>Error in trying to obtain the agent status.</Message>");
				sb.Append("<Description>");
				sb.Append(ex.Message);
				sb.Append("</Description>");
				sb.Append("'</Error>");

				System.IO.StringReader strm = new System.IO.StringReader(sb.ToString());
				// IgnoreSchema makes ReadXml use the Error table added above instead of inferring
				// one, so that table must exist first.
				MyDataSet.ReadXml(strm, XmlReadMode.IgnoreSchema);
			}
	
			// Callers tell success from failure by whether an Error table is present.
			return MyDataSet;
		}
	}
}
