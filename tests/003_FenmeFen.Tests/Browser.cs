/*
 * A minimal HTML client for page tests: Send makes each request with one cookie jar and basic
 * credentials for admin and stores the final path and body in Url and Html. Fields, Names and
 * Label read the stored Html with regular expressions. Post rebuilds the form from those fields,
 * applies changes and sends them to the form's action resolved against Url, so each call acts on
 * the page the previous one returned. Html is public and writable, so a caller can put back an
 * earlier page before posting from it.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace FenmeFen.Tests
{
	// A signed-in browser session on the / site: GET, and posting a page's form back with its
	// __VIEWSTATE and control values, as a browser does.
	public class Browser
	{
		public const string Site = "http://127.0.0.1";
		CookieContainer cookies = new CookieContainer();
		public string Url, Html;

		public string Get(string url) { return Send(url, null); }

		string Send(string url, string body)
		{
			// A relative url is resolved against Site; an absolute one is used as given.
			HttpWebRequest r = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(Site), url));
			r.CookieContainer = cookies;
			r.Credentials = new NetworkCredential("admin", "admin");
			// The Authorization header is sent up front as well as Credentials, so the server gets
			// it without a 401 challenge first.
			r.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("admin:admin"));
			if (body != null)
			{
				r.Method = "POST";
				r.ContentType = "application/x-www-form-urlencoded";
				byte[] b = Encoding.UTF8.GetBytes(body);
				using (Stream s = r.GetRequestStream()) s.Write(b, 0, b.Length);
			}
			using (HttpWebResponse resp = (HttpWebResponse)r.GetResponse())
			using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
			{
				// After any redirects ResponseUri is the final page; Post resolves form actions
				// against this path.
				Url = resp.ResponseUri.AbsolutePath;
				return Html = sr.ReadToEnd();
			}
		}

		static string Attr(string tag, string name)
		{
			Match m = Regex.Match(tag, name + "=\"([^\"]*)\"");
			// Returns null when the attribute is absent, which callers tell apart from an empty
			// value.
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		// The values the form would send: text and hidden inputs, checked boxes, selected options.
		public NameValueCollection Fields()
		{
			NameValueCollection f = new NameValueCollection();
			foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
			{
				// An input with no type attribute counts as text.
				string tag = m.Value, name = Attr(tag, "name"), type = Attr(tag, "type") ?? "text";
				if (name == null || type == "submit" || type == "image" || type == "button") continue;
				// Unchecked boxes and radio buttons are not sent, as in a browser.
				if ((type == "checkbox" || type == "radio") && tag.IndexOf("checked") < 0) continue;
				// A checked checkbox with no value attribute sends "on"; other inputs with no
				// value send "".
				f[name] = Attr(tag, "value") ?? (type == "checkbox" ? "on" : "");
			}
			foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
			{
				// Only the exact selected="selected" form is recognised; otherwise the first
				// option is taken, as a browser does.
				Match o = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				if (!o.Success) o = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
				if (o.Success) f[HttpUtility.HtmlDecode(m.Groups[1].Value)] = HttpUtility.HtmlDecode(o.Groups[1].Value);
			}
			foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
				f[HttpUtility.HtmlDecode(m.Groups[1].Value)] = HttpUtility.HtmlDecode(m.Groups[2].Value).Trim();
			return f;
		}

		// Posts the form with the given name/value pairs changed (a null value removes the field).
		public string Post(params string[] changes)
		{
			NameValueCollection f = Fields();
			// Arguments come in name/value pairs; an odd count throws IndexOutOfRangeException on
			// the last name.
			for (int i = 0; i < changes.Length; i += 2)
			{
				if (changes[i + 1] == null) f.Remove(changes[i]); else f[changes[i]] = changes[i + 1];
			}
			StringBuilder b = new StringBuilder();
			// Keys keep insertion order, so fields added by changes are sent after the page's own
			// fields.
			foreach (string k in f.AllKeys)
				b.Append(b.Length > 0 ? "&" : "").Append(HttpUtility.UrlEncode(k)).Append('=').Append(HttpUtility.UrlEncode(f[k]));
			string action = Attr(Regex.Match(Html, "<form[^>]*>").Value, "action");
			// E.g. Url "/a/b.aspx" with action "./b.aspx?x=1" posts to "/a/b.aspx?x=1".
			return Send(new Uri(new Uri(new Uri(Site), Url), action).PathAndQuery, b.ToString());
		}

		// A button of the footer (or any submit button) by its name.
		public string Press(string name) { return Post(name, "x"); }

		// A LinkButton: its __doPostBack target, found by the link's text.
		public string Click(string text)
		{
			// The whole page is decoded first so encoded quotes inside href match; the first link
			// whose trimmed text equals text wins.
			foreach (Match m in Regex.Matches(HttpUtility.HtmlDecode(Html), "__doPostBack\\('([^']*)','([^']*)'\\)\"[^>]*>([^<]*)</a>"))
				if (m.Groups[3].Value.Trim() == text) return Post("__EVENTTARGET", m.Groups[1].Value, "__EVENTARGUMENT", m.Groups[2].Value);
			throw new Exception("no link " + text + " on " + Url);
		}

		public string[] Names(string pattern)
		{
			// pattern is inserted as a regular expression group; names are returned in document
			// order.
			MatchCollection ms = Regex.Matches(Html, "name=\"(" + pattern + ")\"");
			string[] r = new string[ms.Count];
			for (int i = 0; i < r.Length; i++) r[i] = ms[i].Groups[1].Value;
			return r;
		}

		public string Label(string id)
		{
			// The first span with exactly that id; its inner HTML is decoded, or null is returned
			// if none is found.
			Match m = Regex.Match(Html, "<span id=\"" + id + "\"[^>]*>(.*?)</span>", RegexOptions.Singleline);
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
		}
	}
}
