// Stand-in for the update server's side of 013 (DalriVan), run on this machine:
//   UpdateServer.exe isapi <port> <pfx file>
//                                   the IIS site with the gravitixISAPI.dll extension under /update/
//                                   (action=test, action=sql, Action=GetCounter&Counter=..., and
//                                   action=register for a subscribing agent, also as the outside
//                                   subscription hosts), the /gravitix/ folder, and, for requests sent
//                                   to it as a proxy, the outside web sites; a proxy's CONNECT to one
//                                   of them is answered over TLS with the certificate that setup makes
//                                   for the hosts 013 names (<pfx file>).
//   UpdateServer.exe service <port> the "DraroRo Update" service: it carries out the SQL Agent job
//                                   "PLUS: Register Server Agent" (started by msdb..sp_start_job) by
//                                   registering the SubAgent with the subscription host (SystemConfig
//                                   SubHostURL, through the proxy in Discovery Agent\Proxy) and writing
//                                   HKLM\SOFTWARE\DraroRo.com\Gravitix\SubAgent.
// Both read the connection string from HKLM\SOFTWARE\DraroRo.com\Gravitix sConnect.
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;

class UpdateServer
{
	static int SuccessCount = 0;
	static int FailedCount = 0;
	static int ThreadCount = 0;
	static bool Running = true;
	static X509Certificate2 Certificate;
	static int Inner;

	static int Main(string[] args)
	{
		HttpListener listener = new HttpListener();
		Inner = int.Parse(args[1]);
		if (args[0] == "isapi")
		{
			// Front takes the port and hands every connection on to the listener on port + 10000.
			Certificate = new X509Certificate2(args[2]);
			TcpListener front = new TcpListener(IPAddress.Any, Inner);
			front.Start();
			Inner += 10000;
			new Thread(new ParameterizedThreadStart(Accept)).Start(front);
		}
		listener.Prefixes.Add("http://*:" + Inner + "/");
		listener.Start();
		if (args[0] == "service")
		{
			Thread agent = new Thread(new ThreadStart(RunJobs));
			agent.IsBackground = true;
			agent.Start();
		}
		while (Running)
		{
			HttpListenerContext context = listener.GetContext();
			if (args[0] == "service")
			{
				Running = context.Request.Url.Query != "?stop";
				Answer(context, 200, Running ? "running" : "stopping");
			}
			else
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(Serve), context);
			}
		}
		listener.Stop();
		return 0;
	}

	static void Accept(object front)
	{
		while (true)
		{
			new Thread(new ParameterizedThreadStart(Front)).Start(((TcpListener)front).AcceptTcpClient());
		}
	}

	// A proxy's CONNECT is answered and its tunnel taken over TLS; then the requests go to the listener
	// and its answers back, as on a plain connection.
	static void Front(object state)
	{
		TcpClient client = (TcpClient)state;
		TcpClient inner = new TcpClient();
		try
		{
			inner.Connect(IPAddress.Loopback, Inner);
			Stream stream = client.GetStream();
			MemoryStream head = new MemoryStream();
			int b = 0;
			while (!Encoding.ASCII.GetString(head.ToArray()).EndsWith("\r\n\r\n") && (b = stream.ReadByte()) != -1)
			{
				head.WriteByte((byte)b);
			}
			if (Encoding.ASCII.GetString(head.ToArray()).StartsWith("CONNECT "))
			{
				byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
				stream.Write(ok, 0, ok.Length);
				SslStream ssl = new SslStream(stream);
				ssl.AuthenticateAsServer(Certificate);
				stream = ssl;
			}
			else
			{
				inner.GetStream().Write(head.ToArray(), 0, (int)head.Length);
			}
			new Thread(new ParameterizedThreadStart(Pipe)).Start(new object[] {inner.GetStream(), stream, client, inner});
			Pipe(new object[] {stream, inner.GetStream(), client, inner});
		}
		catch
		{
			client.Close();
			inner.Close();
		}
	}

	static void Pipe(object state)
	{
		object[] ends = (object[])state;
		try
		{
			((Stream)ends[0]).CopyTo((Stream)ends[1]);
		}
		catch
		{
		}
		((TcpClient)ends[2]).Close();
		((TcpClient)ends[3]).Close();
	}

	static string Registry(string key, string name)
	{
		RegistryKey k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\DraroRo.com\\" + key);
		object v = k == null ? null : k.GetValue(name);
		return v == null ? "" : v.ToString();
	}

	static SqlConnection Connect()
	{
		StringBuilder s = new StringBuilder();
		foreach (string part in Registry("Gravitix", "sConnect").Split(';'))
		{
			if (part.Trim() != "" && !part.Trim().ToLower().StartsWith("provider"))
			{
				s.Append(part).Append(';');
			}
		}
		SqlConnection c = new SqlConnection(s.ToString());
		c.Open();
		return c;
	}

	static string Config(string name)
	{
		using (SqlConnection c = Connect())
		{
			SqlCommand cmd = new SqlCommand("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = @name", c);
			cmd.Parameters.AddWithValue("@name", name);
			object v = cmd.ExecuteScalar();
			return v == null ? "" : v.ToString();
		}
	}

	static void Answer(HttpListenerContext context, int status, string body)
	{
		byte[] data = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		if (status == 401)
		{
			context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"PLUS\"");
		}
		context.Response.ContentLength64 = data.Length;
		if (context.Request.HttpMethod != "HEAD")
		{
			context.Response.OutputStream.Write(data, 0, data.Length);
		}
		context.Response.Close();
	}

	// The user of a Basic Authorization header that matches one of the named accounts, or "".
	static string User(HttpListenerRequest request, params string[] accounts)
	{
		string header = request.Headers["Authorization"];
		if (header == null || !header.StartsWith("Basic "))
		{
			return "";
		}
		string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6)));
		foreach (string account in accounts)
		{
			string user = Config(account);
			if (user != "" && pair == user + ":" + Config(account + "Pass"))
			{
				return user;
			}
		}
		return "";
	}

	static void Serve(object state)
	{
		HttpListenerContext context = (HttpListenerContext)state;
		HttpListenerRequest request = context.Request;
		string path = request.Url.AbsolutePath.ToLower();
		Interlocked.Increment(ref ThreadCount);
		try
		{
			if (path == "/update/gravitixisapi.dll" && request.QueryString["action"] == "register")
			{
				Answer(context, 200, "<Agent><AgentID>" + Guid.NewGuid() + "</AgentID></Agent>");
			}
			else if (request.Url.Host != "127.0.0.1" && request.Url.Host != "localhost")
			{
				Answer(context, 200, "<html><body>" + request.Url.Host + "</body></html>");
			}
			else if (path == "/" || path == "/update/")
			{
				Answer(context, 200, "<html><body>PLUS Update Server</body></html>");
			}
			else if (path == "/update/gravitixisapi.dll" || path == "/gravitix/")
			{
				bool folder = path == "/gravitix/";
				if (User(request, folder ? new string[] {"PLUS_Agent", "PLUS_Anon"} : new string[] {"PLUS_Agent"}) == "")
				{
					Interlocked.Increment(ref FailedCount);
					Answer(context, 401, "Access denied");
					return;
				}
				string action = ("" + request.QueryString["action"]).ToLower();
				if (folder || action == "test")
				{
					Answer(context, 200, "OK");
				}
				else if (action == "sql")
				{
					Config("SerialNumber");
					Answer(context, 200, "OK");
				}
				else if (action == "getcounter")
				{
					string name = request.QueryString["Counter"];
					string value = name == "SuccessCount" ? SuccessCount.ToString() : name == "CBLCount" ? FailedCount.ToString()
						: name == "ThreadCount" ? ThreadCount.ToString() : Registry("Update\\ISAPI", name);
					if (value == "")
					{
						Answer(context, 404, "No such counter");
						return;
					}
					Answer(context, 200, "<Counter name=\"" + name + "\">" + value + "</Counter>");
				}
				else
				{
					Answer(context, 400, "Unknown action");
					return;
				}
				Interlocked.Increment(ref SuccessCount);
			}
			else
			{
				Answer(context, 404, "Not found");
			}
		}
		catch (Exception e)
		{
			Interlocked.Increment(ref FailedCount);
			try { Answer(context, 500, e.Message); } catch { }
		}
		finally
		{
			Interlocked.Decrement(ref ThreadCount);
		}
	}

	// SQL Agent's side of the register job: pending runs are listed by msdb..sp_help_jobactivity.
	static void RunJobs()
	{
		while (true)
		{
			try
			{
				string job = "";
				using (SqlConnection c = Connect())
				{
					SqlDataReader r = new SqlCommand("EXEC msdb..sp_help_jobactivity", c).ExecuteReader();
					while (r.Read())
					{
						if (r["job_name"].ToString() == "PLUS: Register Server Agent")
						{
							job = r["job_name"].ToString();
						}
					}
					r.Close();
				}
				if (job != "")
				{
					int outcome = Register() ? 1 : 0;
					using (SqlConnection c = Connect())
					{
						SqlCommand cmd = new SqlCommand("msdb..sp_stop_job", c);
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.AddWithValue("@job_name", job);
						cmd.Parameters.AddWithValue("@outcome", outcome);
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
			}
			Thread.Sleep(2000);
		}
	}

	static bool Register()
	{
		RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent");
		try
		{
			WebClient client = new WebClient();
			client.Proxy = new WebProxy(Registry("Discovery Agent", "Proxy"), true);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(client.DownloadString(Config("SubHostURL") + "gravitixISAPI.dll?action=register&AgentName=" + Environment.MachineName));
			key.SetValue("AccountID", Registry("Gravitix\\Agent", "AccountID"));
			key.SetValue("AgentID", doc.SelectSingleNode("/Agent/AgentID").InnerText);
			key.SetValue("InstallText", "Success");
			return true;
		}
		catch (Exception e)
		{
			key.SetValue("InstallText", "Error: " + e.Message);
			return false;
		}
		finally
		{
			key.Close();
		}
	}
}
