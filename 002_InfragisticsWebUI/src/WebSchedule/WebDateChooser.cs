using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDropDown;

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// A text box for a date with a drop-down holding a WebCalendar, or the CustomCalendar's
	/// place when the page supplies its own.
	/// </summary>
	[ToolboxData("<{0}:WebDateChooser runat=server></{0}:WebDateChooser>")]
	public class WebDateChooser : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer
	{
		private WebDropDown.WebDropDown dropDown;
		internal WebCalendar calendar;
		private ICalendar customCalendar;
		private ComboRendererBase renderer;
		private DateChooserClientSideEvents clientSideEvents = new DateChooserClientSideEvents();
		private DateChooserAutoPostBack autoPostBack = new DateChooserAutoPostBack();

		public WebDateChooser()
		{
			dropDown = new WebDropDown.WebDropDown();
			dropDown.ID = "dd";
		}

		[Browsable(false)]
		public WebDropDown.WebDropDown DropDown { get { return dropDown; } }

		/// <summary>
		/// The calendar in the drop-down; built with the child controls, and licensed.
		/// </summary>
		[Browsable(false)]
		public WebCalendar Calendar
		{
			get
			{
				EnsureChildControls();
				return calendar;
			}
		}

		/// <summary>
		/// A calendar of the page's own; when set, no WebCalendar is built into the drop-down.
		/// </summary>
		[Browsable(false)]
		public ICalendar CustomCalendar
		{
			get { return customCalendar; }
			set { customCalendar = value; }
		}

		[Bindable(true), DefaultValue(null)]
		public object Value
		{
			get { return ViewState["Value"]; }
			set { ViewState["Value"] = value is DateTime ? value : null; }
		}

		public string Text
		{
			get
			{
				if (!(Value is DateTime)) return NullDateLabel;
				return ((DateTime)Value).ToString(Format == DateChooserFormat.Long ? "D" : "d", CultureInfo.CurrentCulture);
			}
		}

		public DateTime MinDate
		{
			get { object o = ViewState["MinDate"]; return o is DateTime ? (DateTime)o : new DateTime(1900, 1, 1); }
			set { ViewState["MinDate"] = value; }
		}

		public DateTime MaxDate
		{
			get { object o = ViewState["MaxDate"]; return o is DateTime ? (DateTime)o : DateTime.MaxValue.Date; }
			set { ViewState["MaxDate"] = value; }
		}

		[DefaultValue("")]
		public string NullDateLabel
		{
			get { string s = ViewState["NullDateLabel"] as string; return s != null ? s : ""; }
			set { ViewState["NullDateLabel"] = value; }
		}

		[DefaultValue(DateChooserFormat.Short)]
		public DateChooserFormat Format
		{
			get { object o = ViewState["Format"]; return o is DateChooserFormat ? (DateChooserFormat)o : DateChooserFormat.Short; }
			set { ViewState["Format"] = value; }
		}

		/// <summary>
		/// Down-level only: whether the drop-down is open; the drop button toggles it.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowDropDown
		{
			get { object o = ViewState["ShowDropDown"]; return o is bool && (bool)o; }
			set { ViewState["ShowDropDown"] = value; }
		}

		public Infragistics.WebUI.Shared.Style EditStyle { get { return dropDown.EditStyle; } }

		public Infragistics.WebUI.Shared.Style DropDownStyle { get { return dropDown.PanelStyle; } }

		public DropButton DropButton { get { return dropDown.DropButton; } }

		[PersistenceMode(PersistenceMode.Attribute)]
		public DateChooserClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

		[PersistenceMode(PersistenceMode.Attribute)]
		public DateChooserAutoPostBack AutoPostBack { get { return autoPostBack; } }

		protected override void CreateChildControls()
		{
			Controls.Clear();
			Controls.Add(dropDown);
			if (customCalendar == null)
			{
				calendar = new WebCalendar();
				calendar.owner = this;
				dropDown.DropDownPanel.Controls.Add(calendar);
			}
		}

		/// <summary>
		/// The client name the drop-down's renderers use, worked out as WebDropDown.OnPreRender does.
		/// </summary>
		private string ClientName()
		{
			EnsureChildControls();
			return dropDown.UniqueID.Replace(":", "x").Replace("_", "x");
		}

		protected override void OnPreRender(EventArgs e)
		{
			EnsureChildControls();
			RenderProps rp = dropDown.rp;
			rp.combo = dropDown;
			rp.Name = ClientName();
			rp.UniqueID = dropDown.UniqueID;
			renderer = GetRenderer();
			Page.RegisterRequiresPostBack(this);
			Page.RegisterClientScriptBlock("IGWebJS", renderer.RenderGeneralJavaScript());
			Page.RegisterClientScriptBlock(rp.Name + "JavaScript", renderer.RenderSpecificJavaScript());
			Page.RegisterClientScriptBlock("IGCSOM", String.Format(renderer.RenderCommonJavaScript(), dropDown.JavaScriptFileNameCommon));
			if (renderer is RenderUpLevelDateChooser)
				Page.RegisterClientScriptBlock("IGMask", "<script language=javascript src='" + MaskScriptFileName + "'></script>");
			base.OnPreRender(e);
		}

		/// <summary>
		/// The client date editor (igmask_date) the up-level renderer builds on.
		/// </summary>
		[DefaultValue("/igdrp_script/ig_edit.js")]
		public string MaskScriptFileName
		{
			get { string s = ViewState["MaskScriptFileName"] as string; return s != null ? s : "/igdrp_script/ig_edit.js"; }
			set { ViewState["MaskScriptFileName"] = value; }
		}

		private ComboRendererBase GetRenderer()
		{
			System.Web.HttpBrowserCapabilities b = Page.Request.Browser;
			if ((b.Browser == "IE" && b.MajorVersion >= 4) || (b.Browser == "Netscape" && b.MajorVersion >= 5))
				return new RenderUpLevelDateChooser(this);
			return new RenderDownLevelDateChooser(this);
		}

		protected override void Render(HtmlTextWriter output)
		{
			EnsureChildControls();
			if (renderer == null)
				renderer = GetRenderer();
			renderer.Render(output);
		}

		/// <summary>
		/// Reads the text posted from the edit box; text that is no date clears the value.
		/// </summary>
		public bool LoadPostData(string postDataKey, NameValueCollection values)
		{
			string text = values[ClientName() + "_input"];
			if (text == null) return false;
			object old = Value;
			DateTime d;
			if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) && d >= MinDate && d <= MaxDate)
				Value = d;
			else
				Value = null;
			return !Object.Equals(old, Value);
		}

		public void RaisePostDataChangedEvent()
		{
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			if (eventArgument == "ToggleDropDown")
				ShowDropDown = !ShowDropDown;
		}
	}

	/// <summary>
	/// Names of the client-side handlers, in the order the client script reads them.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DateChooserClientSideEvents
	{
		public string InitializeDateChooser = "", BeforeDropDown = "", AfterDropDown = "", BeforeCloseUp = "",
			AfterCloseUp = "", EditKeyDown = "", EditKeyUp = "", ValueChanged = "", TextChanged = "";
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DateChooserAutoPostBack
	{
		/// <summary>
		/// The client posts the page back when the value changes.
		/// </summary>
		public bool ValueChanged = false;
	}
}
