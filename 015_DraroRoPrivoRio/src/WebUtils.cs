using System;
using System.Collections.Specialized;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Web;

namespace DraroRo.PrivoRio
{
	// Summary description for WebUtils.
	public class WebUtils
	{
		public WebUtils()
		{ }

        /// <summary>
        /// Takes a queue and turns it into a comma delimited list.
        /// </summary>
        /// <param name="QueueObj">The queue to convert.</param>
        public static String QueueToCSVString(Queue QueueObj)
        {
            StringBuilder sb = new StringBuilder();
            while (QueueObj.Count > 0)
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append(QueueObj.Dequeue().ToString());
            }
            return sb.ToString();
        }

		/// <summary>
		/// Joins the ID column of rows whose "selected" column is true, in table order. A null
		/// table gives an empty string.
		/// </summary>
		public static String LoadCSVfromSelectedTable(DataTable dt)
		{
			DataView		DV_Sel = null;
			StringBuilder	sb = new StringBuilder();

			if (dt != null)
			{
				DV_Sel = new DataView(dt, "selected = true", null, DataViewRowState.CurrentRows);
				for (int i = 0; i < DV_Sel.Count; i++) 
				{
					if (sb.Length == 0)
					{
						sb.Append(DV_Sel[i]["ID"].ToString());
					}
					else
					{
						sb.Append(",");
						sb.Append(DV_Sel[i]["ID"].ToString());
					}
				}
			}
			return sb.ToString();
		}
        
		/// <summary>
		/// Makes sure an incoming string doesnt have invalid characters used to
		/// cause Cross Site Scripting breaches.
		/// </summary>
		/// <param name="StringToCheck">Incoming String</param>
		/// <returns>Returns a boolean value.  True for no bad characters found, false if bad character found.</returns>
		public static bool ValidateString(string StringToCheck)
		{
			// Catches any text that opens a markup tag, in any letter case, and any "--". A null argument
			// throws.
			bool		result = false;

			if (!Regex.IsMatch(StringToCheck, @"<[a-zA-Z/!?]") && 
				StringToCheck.IndexOf("--") == -1)
			{
				result = true;
			} 
			return result;
		}

		/// <summary>
		/// Check to see if a string is empty.
		/// </summary>
		/// <param name="StringToCheck">String to test.</param>
		/// <returns>True if the string is empty.</returns>
		public static bool StringIsEmpty(object StringToCheck)
		{
			bool		result=false;

			if (StringToCheck == null || 
				StringToCheck.GetType().Equals(System.Type.GetType("System.DBNull")) ||
				StringToCheck.ToString().Length == 0 || 
				StringToCheck.ToString() == "")
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Steps through a given QueryString and pulls out the value of the QueryString
		/// Parameter given.
		/// </summary>
		/// <param name="ItemName">QueryString Parameter to find</param>
		/// <param name="QSObj">QueryString object</param>
		/// <returns>Return the given Int32 Value of the Parameter, if parameter not found returns 0</returns>
		public static int QSGetInt32Value(string ItemName, NameValueCollection QSObj)
		{
			int				parameter = 0;
			object			tmpObj = null;
			StringBuilder	errorMssg = new StringBuilder();

			if (QSObj.HasKeys())
			{
				if (QSObj.ToString().IndexOf(ItemName + "=") > -1)
				{
					tmpObj = QSObj[ItemName];
					try
					{
						parameter = Convert.ToInt32(tmpObj);
					}
					catch(System.InvalidCastException)
					{
						errorMssg.Append("Error in trying to convert ");
						errorMssg.Append(ItemName);
						errorMssg.Append(" from the query string.");
					}
					catch(Exception Exc)
					{
						errorMssg.Append("Error in trying to convert ");
						errorMssg.Append(ItemName);
						errorMssg.Append(" from the query string.");
						errorMssg.Append("\r\n");
						errorMssg.Append(Exc.Message.ToString());
					}
				}
				else
				{
					errorMssg.Append(ItemName);
					errorMssg.Append(" not found on query string.");
				}
			}
			else
			{
				errorMssg.Append(ItemName);
				errorMssg.Append(" not found on query string.");
			}

			if (errorMssg.Length > 0)
			{
				errorMssg.Append("\r\n");
				errorMssg.Append("Name to find: ");
				errorMssg.Append(ItemName);
				errorMssg.Append("\r\n");
				errorMssg.Append("QueryString: ");
				errorMssg.Append(QSObj.ToString());
				Publish.PublishMessage(errorMssg.ToString(), "ERR", "PLUS Application Reporting");
			}
			return parameter;
		}

		/// <summary>
		/// Checks to see if the given guid string is the first GUID in the string, or by itself.
		/// </summary>
		/// <param name="GuidString">String to check.</param>
		/// <returns>True if it is the first GUID, false otherwise.</returns>
		public static bool IsFirstElementGuid(string GuidString)
		{
			bool		result = false;
			string		GuidToCheck;
			int			i = -1;

			// Get index of first comma, if there is one.
			i = GuidString.IndexOf(",");
			// If there is a comma then
			if (i != -1)
			{
				// Get the parameter before the first comma and trim off any spaces.
				GuidToCheck = GuidString.Substring(0, i).Trim();
			}
				// Otherwise there could certainly be 1 GUID by itself, so see if we have GUID, with no spaces,
				// i.e., minimum length of 36.
			else
			{
				GuidToCheck = GuidString.Trim();
			}
			// See if we could possibly have a GUID.
			if (GuidToCheck.Length >= 36) 
				result = true;
			return result;
		}

		/// <summary>
		/// Returns a string version of the passed parameter
		/// </summary>
		/// <param name="RequestedStringName">String to grab from query string</param>
		/// <param name="QueryString">Request.QueryString object</param>
		/// <returns>String truncated of spaces, or empty string</returns>
		public static string GetRequestData(string RequestedStringName, NameValueCollection QueryString)
		{
			string		result = "";
			if (QueryString[RequestedStringName] != null)
			{
				result = QueryString[RequestedStringName].Trim();
			}
			return result;
		}
	}
}
