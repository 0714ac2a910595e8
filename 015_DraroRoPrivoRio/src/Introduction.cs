using System;
using System.Data;
using System.Data.SqlClient;

namespace DraroRo.PrivoRio
{
	/// <summary>
	/// Looks up the wizard's help URL and saves the per-user setting for whether the introduction
	/// is shown.
	/// </summary>
	public class Introduction
	{
		#region Private Constants
		private const string HelpSP		= "sp_Help_GetPage";
		private const string SaveSP		= "spUI_SavePageInfoForUser";
		private const string HelpPage	= "DW0";
		private const string DeployPage	= "Deployment Wizard";
		
        //Hardcodes
		private const int ViewIntroNumber	= 0;					// For now, this is always zero
		#endregion

		#region Private Variables
		private string Title			= "Introduction";		// Title of this page
		private string HelpURL			= "";					// URL for the help screen
		private string SqlConnString	= "";					// Local connection property
		#endregion

		#region Constructors
		public Introduction()
		{
		}
		#endregion

		#region Public Properties
		public string PageTitle
		{
			get{ return this.Title;}
		}
		
		public string SqlConnectionString
		{
			set{this.SqlConnString = value;}
		}
		
		/// <summary>
		/// Every read runs a database query and overwrites HelpURL. It returns "" if the lookup
		/// fails or finds no row.
		/// </summary>
		public string GetHelpURL
		{
			get
			{
				SetHelpURL(HelpPage);
				return HelpURL;
			}
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Looks up the help URL for the given help page and stores it.
		/// </summary>
		/// <param name="HelpPage">Help URL page</param>
		private void SetHelpURL(string HelpPage)
		{
			SqlConnection conn	= null;
			SqlDataReader dr	= null;
			SqlParameter param;
			string strOut = "";

			try
			{
				param       = new SqlParameter("@refURL", SqlDbType.VarChar,255);
				param.Direction = ParameterDirection.Input;
				param.Value = Convert.ToString(HelpPage);
				
                conn = new SqlConnection(this.SqlConnString);
				// The connection is opened here before the helper is called, unlike the member
				// query in Groups.
				conn.Open();
				dr = DBHelper.ExecuteDataReader(HelpSP, conn, param);
				if (dr.Read())
				{
					strOut = dr["Output"].ToString();
				}
			}
			catch (Exception ex)
			{
				Publish.PublishException(ex);
			}
			finally
			{
				if (dr != null && !dr.IsClosed)
					dr.Close();
				if (conn != null && conn.State != ConnectionState.Closed)
					conn.Close();
			}
			// Set after the finally block, so a failed lookup clears any URL stored earlier.
			HelpURL = strOut;
		}
		#endregion

		#region Public Functions
		/// <summary>
		/// Saves whether intro should be shown the next time
		/// </summary>
		/// <param name="NewSetting">True: show intro, False: don't show</param>
		/// <param name="Contact_ID">Contact ID</param>
		/// <returns>A True value indicates success</returns>
		public bool CheckIntroCheckbox(bool NewSetting, string Contact_ID)
		{
			bool blnSuccess = false;
			try 
			{
				SqlParameter param1 = new SqlParameter("@Contact_ID", SqlDbType.UniqueIdentifier);
				param1.Direction = ParameterDirection.Input;
				// A Contact_ID that is not a valid GUID throws here, and the method returns false
				// without calling the database.
				param1.Value = new Guid(Contact_ID);

				SqlParameter param2 = new SqlParameter("@WebSite_Page", SqlDbType.VarChar, 100);
				param2.Direction = ParameterDirection.Input;
				param2.Value = (string)DeployPage;

				SqlParameter param3 = new SqlParameter("@Param_Number", SqlDbType.Int);
				param3.Direction = ParameterDirection.Input;
				param3.Value = (int)ViewIntroNumber;

				SqlParameter param4 = new SqlParameter("@Param_Value", SqlDbType.VarChar, 128);
				param4.Direction = ParameterDirection.Input;
				// The flag is stored as the text "1" for true and "0" for false.
				param4.Value = Convert.ToString(Convert.ToInt32(NewSetting));

				DBHelper.ExecuteNonQuery(SaveSP, this.SqlConnString, param1, param2, param3, param4);
				blnSuccess = true;
			}
			catch (Exception ex)
			{
				Publish.PublishException(ex);
			}

			return blnSuccess;
		} 
		#endregion
	}
}
