/*
 * Unit tests for a date chooser control, its drop-down, a style class, date helpers and an XML
 * client-state parser, run in-process with no web server. Run builds an HttpContext by hand with a
 * small browser capability table, places the control inside a form on HostPage and runs the full
 * page life cycle, returning the rendered HTML. The browser name and major version select
 * down-level ("Mozilla", "0") or up-level ("IE", "6") output. The one-time setup stores the
 * application-domain values that page processing reads. Run replaces the static
 * HttpContext.Current on every call and leaves it set afterwards.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Style = Infragistics.WebUI.Shared.Style;
using System.Xml;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebDropDown;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.WebSchedule.Util;
using NUnit.Framework;

namespace InfragisticsWebUI.Tests
{
	public class WebUITests
	{
		/// <summary>
		/// Child must be set before ProcessRequest; OnInit wraps it in a server form with ID "f",
		/// because controls that post back are rendered inside one.
		/// </summary>
		class HostPage : Page
		{
			public Control Child;
			protected override void OnInit(EventArgs e)
			{
				base.OnInit(e);
				HtmlForm form = new HtmlForm();
				form.ID = "f";
				Controls.Add(form);
				form.Controls.Add(Child);
			}
		}

		/// <summary>
		/// SelectedDate always reads today and ignores writes; Chooser gives it to the control as
		/// its CustomCalendar.
		/// </summary>
		class PageCalendar : ICalendar
		{
			public DateTime SelectedDate { get { return DateTime.Today; } set { } }
		}

		// Runs a page holding the control, as a browser with that name and major version asks for it.
		static string Run(Control control, string browser, string major)
		{
			StringWriter sw = new StringWriter();
			HttpRequest request = new HttpRequest("t.aspx", "http://localhost/t.aspx", "");
			HttpBrowserCapabilities caps = new HttpBrowserCapabilities();
			// Lookups ignore case, so capability names match in any casing; the remaining entries
			// give a browser with script, DOM and table support.
			Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
			h["browser"] = browser; h["majorversion"] = major; h["minorversion"] = "0"; h["ecmascriptversion"] = "1.5"; h["w3cdomversion"] = "1.0"; h["tables"] = "true";
			caps.Capabilities = h;
			request.Browser = caps;
			HttpContext context = new HttpContext(request, new HttpResponse(sw));
			HttpContext.Current = context;
			HostPage page = new HostPage();
			page.Child = control;
			// ProcessRequest runs the whole life cycle and writes the page to sw through the
			// HttpResponse.
			page.ProcessRequest(context);
			return sw.ToString();
		}

		[OneTimeSetUp]
		public void Host()
		{
			// What an ASP.NET host sets for its application domain.
			AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
			AppDomain.CurrentDomain.SetData(".appVPath", "/");
			AppDomain.CurrentDomain.SetData(".appId", "t");
			AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
			// The install directory is the folder that holds the core library assembly.
			AppDomain.CurrentDomain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
		}

		static WebDateChooser Chooser()
		{
			WebDateChooser dc = new WebDateChooser();
			// The ID "dc" yields client names such as "dc$dd_input" and "dc$dd_hidden", which the
			// tests assert and post.
			dc.ID = "dc";
			dc.CustomCalendar = new PageCalendar();
			return dc;
		}

		[Test]
		public void CalendarIsRefusedWithoutLicence()
		{
			// Constructing a WebCalendar with no licence must throw, naming the licensed type.
			LicenseException e = Assert.Throws<LicenseException>(delegate { new WebCalendar(); });
			Assert.AreEqual(typeof(WebCalendar), e.LicensedType);
			Assert.IsFalse(LicenseManager.IsValid(typeof(WebCalendar)));
		}

		[Test]
		public void DateChooserRendersDownLevelAndOpensOnItsButton()
		{
			WebDateChooser dc = Chooser();
			dc.Value = new DateTime(2004, 5, 17);
			dc.Style["height"] = "20px";
			string html = Run(dc, "Mozilla", "0");
			// The expected text uses ToString("d"), so the assertion follows the current culture's
			// short date format.
			StringAssert.Contains("name='dc$dd_input' value='" + new DateTime(2004, 5, 17).ToString("d") + "'", html);
			StringAssert.DoesNotContain("height:20px", html);
			StringAssert.Contains("__doPostBack('dc','ToggleDropDown')", html);
			StringAssert.Contains("display:none", html);
			// A new chooser gets the toggle before it runs, so the drop-down renders open, with
			// its container and without display:none.
			dc = Chooser();
			dc.RaisePostBackEvent("ToggleDropDown");
			html = Run(dc, "Mozilla", "0");
			StringAssert.DoesNotContain("display:none", html);
			StringAssert.Contains("<div id='dc$dd_container'", html);
		}

		[Test]
		public void DateChooserRendersUpLevel()
		{
			WebDateChooser dc = Chooser();
			dc.Value = new DateTime(2004, 5, 17);
			dc.ClientSideEvents.ValueChanged = "changed";
			dc.AutoPostBack.ValueChanged = true;
			dc.Style["height"] = "20px";
			dc.NullDateLabel = "Don't know";
			string html = Run(dc, "IE", "6");
			// The date is emitted as strings with a 1-based month, so May 17 2004 becomes
			// ['2004','5','17'].
			StringAssert.Contains("igdrp_dc$dd_Props[10]=['2004','5','17'];", html);
			StringAssert.DoesNotContain("height:20px", html);
			// The apostrophe in the label is escaped with a backslash for the JavaScript string
			// literal.
			StringAssert.Contains("_Props[13]='Don\\'t know';", html);
			// The handler name is paired with 1 here, with AutoPostBack.ValueChanged set to true.
			StringAssert.Contains("[\"changed\",1]", html);
			StringAssert.Contains("igdc_initDateChooser('dc$dd')", html);
			StringAssert.Contains("<script language=javascript src='/igdrp_script/ig_edit.js'>", html);
		}

		[Test]
		public void DateChooserReadsPostedText()
		{
			WebDateChooser dc = Chooser();
			NameValueCollection post = new NameValueCollection();
			post["dc$dd_input"] = new DateTime(2004, 5, 17).ToString("d");
			// Posted text under "dc$dd_input" that parses as a date returns true and sets Value.
			Assert.IsTrue(dc.LoadPostData("dc", post));
			Assert.AreEqual(new DateTime(2004, 5, 17), dc.Value);
			dc.MaxDate = new DateTime(2003, 1, 1);
			// A valid date later than MaxDate is still accepted as a change, but Value becomes
			// null.
			Assert.IsTrue(dc.LoadPostData("dc", post));
			Assert.IsNull(dc.Value);
			post["dc$dd_input"] = "no date";
			// Text that is not a date returns false.
			Assert.IsFalse(dc.LoadPostData("dc", post));
		}

		[Test]
		public void DropDownRendersAndReadsItsClientState()
		{
			WebDateChooser dc = Chooser();
			// Run first so that the drop-down child exists and has a page before it is rendered on
			// its own.
			Run(dc, "IE", "6");
			StringWriter sw = new StringWriter();
			dc.DropDown.Style["height"] = "20px";
			dc.DropDown.RenderControl(new HtmlTextWriter(sw));
			StringAssert.Contains("onkeydown=\"javascript:igdrp_editkeydown(event,'dc$dd');\"", sw.ToString());
			StringAssert.DoesNotContain("height:20px", sw.ToString());
			StringAssert.Contains("igdrp_initCombo('dc$dd')", sw.ToString());
			NameValueCollection post = new NameValueCollection();
			// With no "dc$dd_hidden" key the call returns false; any value under that key returns
			// true.
			Assert.IsFalse(dc.DropDown.LoadPostData("dc$dd", post));
			post["dc$dd_hidden"] = "<x/>";
			Assert.IsTrue(dc.DropDown.LoadPostData("dc$dd", post));
		}

		[Test]
		public void StyleMergesAndKeepsItsViewState()
		{
			Style a = new Style();
			// An empty style prints as ""; after any setting it prints "(Settings)".
			Assert.AreEqual("", a.ToString());
			((IStateManager)a).TrackViewState();
			a.BackgroundImage = "a.gif";
			a.Padding.Left = Unit.Pixel(3);
			a.Cursor = Cursors.Hand;
			Assert.AreEqual("(Settings)", a.ToString());
			Style b = new Style();
			((IStateManager)b).LoadViewState(((IStateManager)a).SaveViewState());
			Assert.AreEqual("a.gif", b.BackgroundImage);
			Assert.AreEqual(Unit.Pixel(3), b.Padding.Left);
			Style c = new Style();
			c.CustomRules = "x:1";
			// With false, c keeps its own CustomRules and takes the cursor from b, which b got
			// through view state.
			c.Merge(b, false);
			Assert.AreEqual("x:1", c.CustomRules);
			Assert.AreEqual(Cursors.Hand, c.Cursor);
			// Merging null with true leaves c empty.
			c.Merge(null, true);
			Assert.IsTrue(c.IsEmpty());
			// A button style made before tracking starts, with no image set, keeps later changes.
			DropButton button = new DropButton();
			button.Style.BackgroundImage = "a.gif";
			((IStateManager)button).TrackViewState();
			button.Style.BackgroundImage = "b.gif";
			DropButton copy = new DropButton();
			((IStateManager)copy).LoadViewState(((IStateManager)button).SaveViewState());
			Assert.AreEqual("b.gif", copy.Style.BackgroundImage);
		}

		[Test]
		public void DateUtilSplitsADate()
		{
			// Day and month are neither padded nor zero-based: 7 March 2004 gives 2004, 3, 7.
			CollectionAssert.AreEqual(new int[] { 2004, 3, 7 }, DateUtil.ConvertDateToIntArray(new DateTime(2004, 3, 7)));
			CollectionAssert.AreEqual(new string[] { "2004", "3", "7" }, DateUtil.ConvertDateToStringArray(new DateTime(2004, 3, 7)));
		}

		[Test]
		public void ClientStateSetsProperties()
		{
			WebDateChooser dc = Chooser();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<DC nulldatelabel='none' Format='Long' ShowDropDown='True'/>");
			// Attribute names match properties in any case ("nulldatelabel", "Format") and values
			// are converted to the property type, here an enum and a bool.
			ClientStateXmlParser.ProcessXmlData(dc, doc.DocumentElement, dc, true);
			Assert.AreEqual("none", dc.NullDateLabel);
			Assert.AreEqual(DateChooserFormat.Long, dc.Format);
			Assert.IsTrue(dc.ShowDropDown);
		}
	}
}
