using System;
using System.Net;
using System.Xml;

namespace DalriVan
{
	/// <summary>
	/// Web requests to the PLUS server and other sites.
	/// </summary>
	public class WebData
	{
		public WebData()
		{
		}

		public string CheckURL(string URL, bool Head, out string Status, out string CheckResult)
		{
			return CheckURL(URL, "", "", Head, out Status, out CheckResult);
		}

		// Status is the HTTP status code ("" when no answer came); the return value is the error text.
		public string CheckURL(string URL, string User, string Password, bool Head, out string Status, out string CheckResult)
		{
			Status = "";
			CheckResult = "Failed";
			try
			{
				HttpWebRequest oWebRequest = (HttpWebRequest) WebRequest.Create(URL);
				oWebRequest.Timeout = 30000;
				if (Head)
				{
					oWebRequest.Method = "HEAD";
				}
				if (User != null && User != "")
				{
					oWebRequest.Credentials = new NetworkCredential(User, Password);
				}
				HttpWebResponse oWebResponse = (HttpWebResponse)oWebRequest.GetResponse();
				Status = ((int)oWebResponse.StatusCode).ToString();
				oWebResponse.Close();
				CheckResult = "Success";
				return "";
			}
			catch (WebException e)
			{
				if (e.Response != null)
				{
					Status = ((int)((HttpWebResponse)e.Response).StatusCode).ToString();
					e.Response.Close();
				}
				return e.Message;
			}
			catch (Exception e)
			{
				return e.Message;
			}
		}

		// The counter pages answer with one XML element holding the value; a counter that cannot be
		// read shows 0, as the callers convert it to a number.
		public string ReadXMLRequestValue(string URL, string User, string Password)
		{
			try
			{
				HttpWebRequest oWebRequest = (HttpWebRequest) WebRequest.Create(URL);
				oWebRequest.Timeout = 10000;
				oWebRequest.Credentials = new NetworkCredential(User, Password);
				HttpWebResponse oWebResponse = (HttpWebResponse)oWebRequest.GetResponse();
				XmlDocument Doc = new XmlDocument();
				Doc.Load(oWebResponse.GetResponseStream());
				oWebResponse.Close();
				return Doc.DocumentElement.InnerText.Trim();
			}
			catch
			{
				return "0";
			}
		}

		// 200, 302 and 401 count as reachable.
		public bool HitPLUS(string ServerURL)
		{
			try
			{
				HttpWebRequest oWebRequest = (HttpWebRequest) WebRequest.Create(ServerURL);
				oWebRequest.Timeout = 5000;
				HttpWebResponse oWebResponse = (HttpWebResponse)oWebRequest.GetResponse();
				bool RESULT = (oWebResponse.StatusCode == HttpStatusCode.OK || oWebResponse.StatusCode == HttpStatusCode.Found);
				oWebResponse.Close();
				return RESULT;
			}
			catch (WebException e)
			{
				HttpWebResponse oWebResponse = e.Response as HttpWebResponse;
				return (oWebResponse != null && oWebResponse.StatusCode == HttpStatusCode.Unauthorized);
			}
			catch
			{
				return false;
			}
		}
	}
}
