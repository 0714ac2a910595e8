/*
 * Server control that renders a month calendar and turns each postback into a new selected date
 * and visible month. Dates and styles live in a lazily created CalendarLayout, which also backs
 * the WebControl style properties; client-side events and autopostback settings sit in separate
 * objects, and the layout and client events are saved in view state alongside the base state.
 * OnInit and OnPreRender detect the browser, build an HTML-safe id and prepare script and postback
 * references, and Render then hands output to an up-level or down-level renderer. Posted values
 * arrive as URL-encoded XML or as a short integer code. They are written into postValue and
 * postVisMonth, compared with the current values, and applied through OnValueChanged and
 * OnVisibleMonthChanged, whose handlers may cancel or replace them.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Design;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebSchedule.Util;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// Displays a month calendar that allows the user to select dates.
	/// </summary>
	 [ LicenseProvider(typeof(UltraLicenseProvider)) , IntellisenseTargetNamespace("http://schemas.vendor.example/ASPNET/WebControls/WebSchedule") , ToolboxData("<{0}:WebCalendar runat=server></{0}:WebCalendar>") , Designer(typeof(CalendarDesigner)) , DefaultProperty("Layout") , DefaultEvent("ValueChanged") ,UltraLicense("Infragistics.WebUI.WebSchedule.WebCalendar")]public class WebCalendar : CalendarBase, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, IGetClientSideEvents, IUltraLicensedComponent
	{
		#region Events

		#region ValueChanged event
		 /// <summary>
		 /// Subscribers are kept in valueChanged; a non-null list is one of the two conditions
		 /// Render checks before enabling autopostback for date changes.
		 /// </summary>
		 [LocalizedDescription("LD_Calendar_ValueChanged")]public event ValueChangedHandler ValueChanged
		{
			 // Synchronized locks the instance, so concurrent add and remove calls cannot lose a
			 // subscription to the shared delegate field.
			 [MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.valueChanged += value;
			}
			 [MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.valueChanged -= value;
			}
		}
		#endregion ValueChanged event

		#region VisibleMonthChanged event
		/// <summary>
		/// Occurs when the visible month of the Calendar changes.
		/// </summary>
		 [LocalizedDescription("LD_Calendar_VisibleMonthChanged")]public event VisibleMonthChangedHandler VisibleMonthChanged
		{
			 [MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.visibleMonthChanged += value;
			}
			 [MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.visibleMonthChanged -= value;
			}
		}
		#endregion VisibleMonthChanged event


		#endregion

		#region Private Variables

		/// <summary>
		/// Backing delegates for the two events; the On... methods invoke them and Render tests
		/// them for null.
		/// </summary>
		private ValueChangedHandler					valueChanged;
		private VisibleMonthChangedHandler			visibleMonthChanged;

		/// <summary>
		/// Created on first access through Layout, and every date, month and style read in this
		/// class goes through that property.
		/// </summary>
		internal CalendarLayout						layout;

		private	CalendarAutoPostBack				autoPostBack;

		private CalendarClientSideEvents			clientSideEvents;

		internal CalendarStylePreset				preset = CalendarStylePreset.Default;

		/// <summary>
		/// Set by InitID once this control or any ancestor is sited in design mode; after that
		/// InitID skips browser detection.
		/// </summary>
		internal bool								designMode = false;
		/// <summary>
		/// Browser kind from InitID: 2 when the browser name contains Netscape, 0 when it contains
		/// neither Netscape nor IE, otherwise 1, which is also the default.
		/// </summary>
		internal int								browser = 1;
		/// <summary>
		/// Major browser version; 5 or higher counts as up-level in IsUpLevel.
		/// </summary>
		internal int								browserVersion = 6;
		/// <summary>
		/// Name of the page's HtmlForm; while it stays empty InitID repeats its detection on every
		/// call.
		/// </summary>
		internal string							    formID = "";
		/// <summary>
		/// UniqueID with each character that is not a letter or digit replaced; LoadPostData reads
		/// the posted field under this name.
		/// </summary>
		internal string								htmlID = "";
		/// <summary>
		/// Postback reference built in OnPreRender; on the down-level path it is cut to a prefix
		/// that ends at the comma before the event argument.
		/// </summary>
		internal string								postMethod = "";
		internal Unit								width = Unit.Empty;
		internal Unit								height = Unit.Empty;

		/// <summary>
		/// Cached by GetRenderer; setting BrowserTarget clears it so the next render chooses again.
		/// </summary>
		private CalendarRendererBase				renderer;
		/// <summary>
		/// Set in Render: true only when a ValueChanged handler exists and
		/// AutoPostBack.ValueChanged is on; autoPostMonth follows the same rule for visible month
		/// changes.
		/// </summary>
		internal bool								autoPostValue = false;
		internal bool								autoPostMonth = false;

		internal object								owner;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes an instance of the <see cref="WebCalendar"/> control.
		/// </summary>
		public WebCalendar()
		{

			// The license is validated at construction and exposed only through
			// IUltraLicensedComponent.License.
			this.license = LicenseManager.Validate(typeof(WebCalendar), this) as UltraLicense;
		}



		#endregion

		#region IUltraLicensedComponent Implementation

		UltraLicense license = null;

		UltraLicense IUltraLicensedComponent.License
		{
			get {return this.license;}
		}

		#endregion

		#region Private Post Data Variables
		/// <summary>
		/// ProcessPostValues first copies the current date and visible month here, then overwrites
		/// only what the post changes, so these hold the candidate values later compared and
		/// applied.
		/// </summary>
		private DateTime							postValue = DateTime.MinValue;
		private DateTime							postVisMonth = DateTime.MinValue;
		#endregion

		#region Private Constants

		/// <summary>
		/// Short view-state keys for BrowserTarget, JavaScriptFileName, JavaScriptFileNameCommon
		/// and ImageDirectory.
		/// </summary>
		internal const string						BrowserTargetID = "A";
		internal const string						JavaScriptID = "B";
		internal const string						JavaScriptCommonID = "C";
		internal const string						ImageDirectoryID = "D";

		internal const string						DefImageDirectory = "/ig_common/webschedule1/";
		internal const string						DefJavaScript = "/ig_common/webschedule1/ig_calendar.js";
		internal const string						DefJavaScriptCommon = "/ig_common/scripts/ig_csom.js";

		#endregion

		#region ViewState

		#region Behavior (Invisifying etc.)

		#region CreateControlStyle & css

		/// <summary>
		/// Returning the layout's CalendarStyle means ControlStyle and the style overrides below
		/// share one object, so setting Font, colors, borders or CssClass changes the layout's
		/// calendar style.
		/// </summary>
		protected override System.Web.UI.WebControls.Style CreateControlStyle()
		{
			return Layout.CalendarStyle;
		}

		/// <summary>
		/// Hidden from the property grid and designer serialization because the values are kept in
		/// Layout.CalendarStyle.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override FontInfo Font
		{
			get{return Layout.CalendarStyle.Font;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override Color BackColor
		{
			get{return Layout.CalendarStyle.BackColor;}
			set{Layout.CalendarStyle.BackColor = value;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override Color ForeColor
		{
			get{return Layout.CalendarStyle.ForeColor;}
			set{Layout.CalendarStyle.ForeColor = value;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override Color BorderColor
		{
			get{return Layout.CalendarStyle.BorderColor;}
			set{Layout.CalendarStyle.BorderColor = value;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override Unit BorderWidth
		{
			get{return Layout.CalendarStyle.BorderWidth;}
			set{Layout.CalendarStyle.BorderWidth = value;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override BorderStyle BorderStyle
		{
			get{return Layout.CalendarStyle.BorderStyle;}
			set{Layout.CalendarStyle.BorderStyle = value;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override string CssClass
		{
			get{return Layout.CalendarStyle.CssClass;}
			set{Layout.CalendarStyle.CssClass = value;}
		}


		#endregion

		#region About property
		/// <summary>
		/// Invokes about dialog for confirmation of current Infragistics ASP.NET version level.
		/// </summary>
		[DesignOnly(true), LocalizedDescription("LD_Calendar_About"), LocalizedCategory("LC_Design"), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ParenthesizePropertyName(true)]
		public object About
		{
			// Always returns null; the property is design-only and never serialized.
			get{return null;}
		}
		#endregion About property
		#region BrowserTarget property

		/// <summary>
		/// Determines the level of DHTML supported by client browser.
		/// This property is obsolete and is ignored.
		/// </summary>
		[LocalizedCategory("LC_Behavior"), DefaultValue(BrowserTarget.Auto), LocalizedDescription("LD_Calendar_BrowserTarget")]
		public BrowserTarget BrowserTarget
		{
			get
			{
				object x = ViewState[BrowserTargetID];
				return (x!=null)? (BrowserTarget)x : BrowserTarget.Auto;
			}
			set
			{
				ViewState[BrowserTargetID] = value;
				// Dropping the cached renderer makes GetRenderer decide again with the new target.
				this.renderer = null;
			}
		}
		#endregion BrowserTarget property
		#region JavaScriptLocation property

		/// <summary>
		/// Specifies the URL of the .js file that generates all the script callback code for this instance of WebCalendar.
		/// </summary>
		[LocalizedCategory("LC_Data"), DefaultValue(DefJavaScript), LocalizedDescription("LD_Calendar_JavaScriptFileName")]
		public string JavaScriptFileName
		{
			get
			{
				// An empty string set here is kept rather than replaced by the default, and
				// OnPreRender then registers no calendar script because it needs a name longer
				// than two characters.
				string x = ViewState[JavaScriptID] as string;
				return (x!=null)? x : DefJavaScript;
			}
			set
			{
				ViewState[JavaScriptID] = value;
			}
		}
		#endregion JavaScriptLocation property
		#region JavaScriptFileNameCommon property

		/// <summary>
		/// Specifies the URL of the .js file that is shared by Infragistics JavaScript subsystem. Cross-browser compatible methods.
		/// </summary>
		[LocalizedCategory("LC_Data"), DefaultValue(DefJavaScriptCommon), LocalizedDescription("LD_Calendar_JavaScriptFileNameCommon")]
		public string JavaScriptFileNameCommon
		{
			get
			{
				// An empty string set here suppresses the shared script block in OnPreRender.
				string x = ViewState[JavaScriptCommonID] as string;
				return (null != x) ? x : DefJavaScriptCommon;
			}
			set
			{
				ViewState[JavaScriptCommonID] = value;
			}
		}
		#endregion JavaScriptFileNameCommon property
		#region ImageDirectory property

		/// <summary>
		/// Specifies the Path to a directory that contains images used on this instance of WebCalendar.
		/// </summary>
		[DefaultValue(DefImageDirectory),LocalizedDescription("LD_Calendar_ImageDirectory"), LocalizedCategory("LC_Data")]
		public string ImageDirectory
		{
			get
			{
				string x = ViewState[ImageDirectoryID] as string;
				return (x!=null)?x:DefImageDirectory;
			}
			set
			{
				ViewState[ImageDirectoryID] = value;
			}
		}
		#endregion ImageDirectory property
		#region Layout property
		/// <summary>
		/// Gets the <see cref="CalendarLayout"/> object that specifies formatting specifications that are specific to each element in the WebCalendar.
		/// </summary>
		[NotifyParentProperty(true), LocalizedCategory("LC_Appearance"), TypeConverter(typeof(ExpandableObjectConverter)), LocalizedDescription("LD_Calendar_Layout"), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CalendarLayout Layout
		{
			get
			{
				// Passing IsTrackingViewState lets a layout created after TrackViewState start
				// tracking at once, since TrackViewState reaches only a layout that already
				// exists.
				if (this.layout == null)
				{
					this.layout = new CalendarLayout(this, IsTrackingViewState);
				}
				return layout;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeLayout()
		{
			// Designer serialization writes Layout only when it exists and reports data.
			return layout != null && layout.HasData();
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetLayout()
		{
			if (layout != null)
			{
				// Only an already created layout is reset, so this never creates one.
				layout.Reset();
				Infragistics.WebUI.Shared.Style.UpdateDesigner(this, "Layout");
			}
		}

		#endregion Layout property

		#region ClientSideEvents

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		TypeConverter(typeof(ExpandableObjectConverter)), NotifyParentProperty(true), 
		PersistenceMode(PersistenceMode.InnerProperty), 
		LocalizedDescription("LD_Calendar_ClientSideEvents"), LocalizedCategory("LC_Behavior")]
		public CalendarClientSideEvents ClientSideEvents
		{
			get
			{
				if (this.clientSideEvents == null)
				{
					// Created with the current tracking state for the same reason as Layout.
					this.clientSideEvents = new CalendarClientSideEvents(IsTrackingViewState);
				}
				return clientSideEvents;
			}
		}
 
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeClientSideEvents()
		{
			return clientSideEvents != null && clientSideEvents.HasData();
		}

		/// <summary>
		/// Reset's the <see cref="ClientSideEvents"/> property to its default values.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetClientSideEvents()
		{
			if (clientSideEvents != null)
			{
				clientSideEvents.Reset();
				Infragistics.WebUI.Shared.Style.UpdateDesigner(this, "ClientSideEvents");
			}
		}
		#endregion ClientSideEvents

		/// <summary>
		/// Gets/sets settings that specify whether the WebCalendar should post back to the server when certain events occur on the client or on the server.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedDescription("LD_Calendar_AutoPostBack")]
		[LocalizedCategory("LC_Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public CalendarAutoPostBack AutoPostBack
		{
			get
			{
				if (this.autoPostBack == null)
				{
					// Unlike Layout and ClientSideEvents, this object gets a reference to the
					// control and takes no part in the view state saved and loaded below.
					this.autoPostBack = new CalendarAutoPostBack(this);
				}
				return autoPostBack;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeAutoPostBack()
		{
			return autoPostBack != null && autoPostBack.HasData();
		}

		/// <summary>
		/// Reset's the <see cref="AutoPostBack"/> property to its default values.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAutoPostBack()
		{
			if (autoPostBack != null)
			{
				autoPostBack.Reset();
				Infragistics.WebUI.Shared.Style.UpdateDesigner(this, "AutoPostBack");
			}
		}

		#endregion

		#region Content

		#region SelectedDate property
		public override DateTime SelectedDate
		{
			// The date is stored in Layout, replacing the base class behavior of always reporting
			// today.
			get{return Layout.SelectedDate;}
			set{Layout.SelectedDate = value;}
		}
		#endregion SelectedDate property

		#endregion

		#region Private Load ViewState for WebCalendar

		protected override void LoadViewState(object savedState)
		{
			// Accepts each shape SaveViewState produces: the base state alone, or an array of base
			// state, layout state and optionally client-event state; a null or absent slot is
			// skipped.
			if (savedState is object [])
			{
				object [] o = (object [])savedState;
				if (o.Length > 0) savedState = o[0];
				if (o.Length > 1 && o[1] != null)
					((IStateManager)Layout).LoadViewState(o[1]);
				if (o.Length > 2 && o[2] != null)
					((IStateManager)ClientSideEvents).LoadViewState(o[2]);
			}
			base.LoadViewState(savedState);
		}
		#endregion

		#region Private Save ViewState for WebCalendar
		protected override object SaveViewState()
		{
			// Layout state is always requested, which creates the layout if needed; client-event
			// state only when IsDataPossible allows. Example: null layout state and no
			// client-event state returns just the base state, while client-event state gives a
			// three-item array even if the layout slot is null.
			object stts = base.SaveViewState();
			object layStts = ((IStateManager)Layout).SaveViewState();
			object cseStts = CalendarClientSideEvents.IsDataPossible(this.clientSideEvents)? ((IStateManager)this.clientSideEvents).SaveViewState() : null;
			if (cseStts != null)
			{
				return new object [] { stts, layStts, cseStts };
			}
			if (layStts != null)
			{
				return new object [] { stts, layStts };
			}
			return stts;
		}

		#endregion

		#region Private Track ViewState for control

		protected override void TrackViewState()
		{
			// Only parts that already exist are told to track; parts created later take
			// IsTrackingViewState in their constructors.
			base.TrackViewState();
			if (this.layout != null)
			{
				((IStateManager)layout).TrackViewState();
			}
			if (this.clientSideEvents != null)
			{
				((IStateManager)this.clientSideEvents).TrackViewState();
			}
		}


		#endregion

		#region Internal accessors
		/// <summary>
		/// Exposes the control's view state to other classes in the assembly.
		/// </summary>
		internal System.Web.UI.StateBag GetBag()
		{
			return this.ViewState;
		}
		#endregion
		#endregion

		#region Rendering
		#region Rendering main Code


		protected override void Render(HtmlTextWriter output)
		{
			// Autopostback flags are computed at render time, so they reflect handlers attached at
			// any point before rendering.
			this.autoPostValue = (this.valueChanged != null && this.AutoPostBack.ValueChanged);
			this.autoPostMonth = (this.visibleMonthChanged != null && this.AutoPostBack.VisibleMonthChanged);
			// Width and height are copied from the shared control style for the renderer to read.
			this.width = this.ControlStyle.Width;
			this.height = this.ControlStyle.Height;

			GetRenderer().Render(output);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			Page page = this.Page;
			if (page != null)
			{
				// All registration and script work is skipped at design time.
				if (this.Site == null || !this.Site.DesignMode)
				{
					// RegisterRequiresRaiseEvent routes a postback aimed at this control to
					// RaisePostBackEvent, and RegisterRequiresPostBack makes LoadPostData run on
					// every postback.
					page.RegisterRequiresRaiseEvent(this);
					page.RegisterRequiresPostBack(this);
					this.postMethod = page.GetPostBackEventReference(this);
			
					// we only need to register the ig_csom.js file once
					string jsCommonScript = string.Empty;
					// Same test as GetRenderer, so script files are registered exactly when the
					// up-level renderer will be used.
					if (this.BrowserTarget == BrowserTarget.None
						|| (IsUpLevel() && this.BrowserTarget != BrowserTarget.DownLevel))
					{
						jsCommonScript = this.JavaScriptFileNameCommon;
						if (jsCommonScript.Length > 0)
							page.RegisterClientScriptBlock("IGCSOM", "<script language=\"javascript\" src=\"" + jsCommonScript + "\"></script>");

						jsCommonScript = this.JavaScriptFileName;
						// A name of two characters or fewer is treated as no script.
						if (jsCommonScript.Length > 2)
						{
							jsCommonScript = "<script Language=\"javascript\" src=\"" + jsCommonScript + "\"></script>";
							
							page.RegisterClientScriptBlock("IGCal", jsCommonScript);
						}
					}
					else
					{
						int index = 0;
						if (postMethod != null)
						{
							// Keeps the reference up to and including its first comma when that
							// comma is at index 7 or later, otherwise discards it. Example:
							// __doPostBack('Cal1','') has its comma at index 19 and becomes
							// __doPostBack('Cal1',.
							this.postMethod = ((index = postMethod.IndexOf(',')) < 7) ? null : postMethod.Substring(0, index + 1);
						}
						if (postMethod == null)
						{
							// Fallback prefix built from UniqueID with the same open-argument
							// shape.
							postMethod = "__doPostBack('" + this.UniqueID + "',";
						}

						// The leading quote and javascript: prefix leave the string open after the
						// comma for an event argument.
						postMethod = "\"javascript:" + postMethod;
					}
				}
			}
			
			// InitID repeats its work here when OnInit found no form, and returns at once if
			// formID is already set.
			this.InitID();

		}

		private CalendarRendererBase GetRenderer()
		{
			if (renderer != null)
			{
				return renderer;
			}
			// BrowserTarget.None forces up-level; otherwise up-level needs a major version of 5 or
			// more and a target other than DownLevel. Example: Auto with major version 4 gives the
			// down-level renderer.
			if (this.BrowserTarget == BrowserTarget.None || (IsUpLevel() && this.BrowserTarget != BrowserTarget.DownLevel))
			{
				renderer = new CalendarRenderUpLevel(this);
			}
			else
			{
				renderer = new CalendarRenderDownLevel(this);
			}
			return renderer;
		}

		internal bool IsUpLevel()
		{
			return browserVersion >= 5;
		}

		internal bool IsNetscape()
		{
			return browser == 2;
		}
		internal bool IsIE4()
		{
			// Kind 1 with major version 4; InitID uses the same test to pick its replacement
			// character.
			return browser == 1 && browserVersion == 4;
		}


		#endregion

		#region Private Init ID method
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitID();
		}
		private void InitID()
		{
			// A known form name marks detection as done, so later calls do nothing.
			if (formID != null && formID.Length > 0) return;
			// These defaults stand whenever detection is skipped or the request yields no browser
			// data.
			browser = 1;
			browserVersion = 6;
			if (designMode) return;

			Control ctrl;
			// Any sited ancestor in design mode puts the control in design mode, ending InitID
			// before htmlID and formID are set.
			for ( ctrl = this; ctrl != null; ctrl = ctrl.Parent )
			{
				if(ctrl.Site != null && ctrl.Site.DesignMode)
				{
					designMode = true;
					return;
				}
			}

			Page page = this.Page;
			if (page != null)
			{
				if (this.Site == null || !this.Site.DesignMode)
				{
					try
					{
						if (page.Request != null && page.Request.Browser != null)
						{
							// The minor version is read but not used in any decision.
							browserVersion = page.Request.Browser.MajorVersion;
							double minor = page.Request.Browser.MinorVersion;
							string browserName = page.Request.Browser.Browser;
							if (browserName.IndexOf("Netscape") >= 0)
								browser = 2;
							else if (browserName.IndexOf("IE") < 0)
								browser = 0;
						}
					}
					catch(System.Web.HttpException) // from ISAPI query
					{
					}
				}
			}

			// Kind 1 with major version 4 gets 'x' as the replacement character; all others get
			// '_'.
			char fixChar = (browser == 1 && browserVersion == 4) ? 'x' : '_';
			StringBuilder sb = new StringBuilder(this.UniqueID);
			int index;
			
			// Scans from the end and replaces each character that is not a letter or digit.
			// Example: _ctl0:Cal1 becomes __ctl0_Cal1.
			for (index = sb.Length; index-- > 0;)
			{
				if (!char.IsLetterOrDigit(sb[index]))
				{
					sb[index] = fixChar;
				}
			}
			// After replacement, a first character that is still not a letter or digit gets 'x'
			// prepended, so the example becomes x_ctl0_Cal1.
			if (index == 0 || !char.IsLetterOrDigit(sb[0]))
				sb.Insert(0, 'x');

			htmlID = sb.ToString();
			if (page == null || page.Controls == null) return;
			
			// Searches the page's top-level controls from last to first and stops at the first
			// HtmlForm found; when none is found formID stays empty.
			for (index = page.Controls.Count; index-- > 0;)
			{
				object child = page.Controls[index];
				if (child is System.Web.UI.HtmlControls.HtmlForm)
				{
					formID = ((System.Web.UI.HtmlControls.HtmlForm)child).Name;
					return;
				}
			}
		}

		#endregion


		#endregion

		#region IPostBackEventHandler Members

		void System.Web.UI.IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			// A postback aimed at this control is processed and its events are raised immediately.
			ProcessPostValues(eventArgument, true);
		}

		#endregion

		#region IPostBackDataHandler members
		bool IPostBackDataHandler.LoadPostData(string key, NameValueCollection names)
		{
			// Reads the field named by htmlID rather than key; returning true makes the page call
			// RaisePostDataChangedEvent later.
			return ProcessPostValues(names[htmlID], false);
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			bool valueChange = !CalendarLayout.EqualDay(this.postValue, SelectedDate);
			// Each event fires only for its own change, and the date event always runs before the
			// month event.
			bool visMonthChange = !CalendarLayout.EqualMonth(this.postVisMonth, Layout.GetVisibleMonth(false));

			if (valueChange)
				OnValueChanged();
			if (visMonthChange)
				OnVisibleMonthChanged();
		}
		#endregion

		#region Private ProcessPostValue(s) method(s)
		private bool ProcessPostValues(string values, bool raise)
		{
			// Snapshot of the current values, so a post that mentions only the month leaves the
			// date untouched and vice versa.
			postValue = Layout.SelectedDate;
			postVisMonth = Layout.GetVisibleMonth(false);

			if (values == null)
			{
				return false;
			}

			// More than ten characters is taken as URL-encoded XML, ten or fewer as an integer
			// code for ProcessPostInt.
			if (values.Length > 10)
			{		// The Selected Date will be serialized in the XML format
				XmlDocument xmlDoc = new XmlDocument();
				// A null XmlResolver keeps LoadXml from resolving external resources such as DTDs.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(HttpUtility.UrlDecode(values).Trim());
				if (!xmlDoc.HasChildNodes)
					return false;
				// Only the first top-level CALENDAR node is passed to the parser; other nodes are
				// ignored.
				for (XmlNode node = xmlDoc.FirstChild; node != null; node = node.NextSibling)
				{
					if ("CALENDAR".Equals(node.Name))
					{
						WebSchedule.Util.ClientStateXmlParser.ProcessXmlData(this, node, this, true);
						break;
					}
				}
			}
			else
			{		// Selected Date will not be serialized in the XML format
				if (!this.ProcessPostInt(values))
				{
					return false;
				}
			}

			// The raise path fires the events itself; the LoadPostData path only reports whether
			// the date or month differs, leaving the page to raise them.
			if (raise)
			{
				((IPostBackDataHandler)this).RaisePostDataChangedEvent();
			}
			else
			{
				raise = !CalendarLayout.EqualDay(this.postValue, this.Layout.SelectedDate) ||
					!CalendarLayout.EqualMonth(this.postVisMonth, this.Layout.GetVisibleMonth(false));
			}
			return raise;
		}

		/// <summary>
		/// Reads a down-level code (see CalendarRenderDownLevel): 1-31, 101-131 and 201-231 a day
		/// of the month before, the visible month or the month after; 300-311 a month; 350/351 the
		/// previous/next month; 352 today; a year from the year list. The new values go to
		/// postValue and postVisMonth.
		/// </summary>
		private bool ProcessPostInt(string values)
		{
			int code;
			if (values == null || !int.TryParse(values.Trim(), out code)) return false;
			// Month steps and day codes work from the first day of the visible month.
			DateTime month = new DateTime(postVisMonth.Year, postVisMonth.Month, 1);
			// A four-digit code replaces the year and keeps the visible month.
			if (code >= 1000 && code <= 9999)
				postVisMonth = new DateTime(code, month.Month, 1);
			else if (code == 350 || code == 351)
				postVisMonth = month.AddMonths(code == 350 ? -1 : 1);
			else if (code == 352)
				postValue = postVisMonth = DateTime.Today;
			else if (code >= 300 && code <= 311)
				postVisMonth = new DateTime(month.Year, code - 299, 1);
			else if (code >= 1 && code < 300 && code % 100 >= 1 && code % 100 <= 31)
			{
				// code / 100 is 0, 1 or 2, giving an offset of -1, 0 or +1 months. Example: 205
				// moves one month forward and picks day 5.
				month = month.AddMonths(code / 100 - 1);
				// A day past the end of its month is rejected, such as 131 when the visible month
				// has 30 days.
				if (code % 100 > DateTime.DaysInMonth(month.Year, month.Month)) return false;
				postValue = month.AddDays(code % 100 - 1);
				// A day outside the visible month moves the visible month there only when
				// Layout.ChangeMonthToDateClicked is set.
				if (code / 100 != 1 && Layout.ChangeMonthToDateClicked) postVisMonth = month;
			}
			else
				return false;
			return true;
		}

		#endregion

		#region Private PostData property
		/// <summary>
		/// Returns the hidden field's value
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
			public string PostData
		{
			get
			{
				return null;
			}
			set
			{
				// Expects x-separated numbers: year and month of the visible month first, and with
				// five or more items the selected year, month and day. Input shorter than six
				// characters or with a single item is ignored.
				if (value == null || value.Length < 6) return;
				string pv = value.Trim();
				string[] values = pv.Split('x');
				int length = values.Length;
				if (length < 2) return;
				int[] ints = new int[length];
				// Empty items stay 0, and items that fail parsing with ArgumentException or
				// FormatException also stay 0.
				for (int index = length; index-- > 0; )
				{
					try
					{
						if (values[index].Length > 0)
							ints[index] = Convert.ToInt16(values[index]);
					}
					catch(ArgumentException)
					{
					}
					catch(FormatException)
					{
					}
				}

				// A first item of 1500 or less yields DateTime.MinValue instead of a visible
				// month.
				this.postVisMonth = (ints[0] > 1500 && ints[0] > 0)? new DateTime(ints[0], ints[1], 1) : DateTime.MinValue;
				if (length >= 5)
				{
					// Needs a year over 1500 plus a positive month and selected year, otherwise
					// gives DateTime.MinValue.
					this.postValue = (ints[0] > 1500 && ints[1] > 0 && ints[2] > 0)? new DateTime(ints[2], ints[3], ints[4]) : DateTime.MinValue;
				}
			}
		}
		#endregion

		#region OnValueChanged & OnVisibleMonthChanged methods
		protected virtual void OnValueChanged()
		{
			if (valueChanged != null)
			{
				// Handlers receive the posted date and the current SelectedDate.
				ValueChangedEventArgs e = new ValueChangedEventArgs(this, this.postValue, this.SelectedDate);
				valueChanged(this, e);
				if (e != null)
				{
					// A handler that sets Cancel leaves SelectedDate unchanged; one that changes
					// e.Value decides what is stored.
					if (e.Cancel) return;
					this.postValue = e.Value;
				}
			}
			// With no handler attached, the posted date is applied directly.
			SelectedDate = this.postValue;
		}

		protected virtual void OnVisibleMonthChanged()
		{
			if (visibleMonthChanged != null)
			{
				// Same pattern as OnValueChanged: handlers may cancel or replace the posted month
				// before it reaches Layout.VisibleMonth.
				VisibleMonthChangedEventArgs e = new VisibleMonthChangedEventArgs(this, this.postVisMonth, Layout.GetVisibleMonth(false));
				visibleMonthChanged(this, e);
				if (e != null)
				{
					if (e.Cancel) return;
					this.postVisMonth = e.Value;
				}
			}
			Layout.VisibleMonth = this.postVisMonth;
		}
		#endregion

		#region Controls

		public override System.Web.UI.ControlCollection Controls
		{
			get
			{
				// Any outside access to Controls first builds the footer template children.
				EnsureChildControls();
				return base.Controls;
			}
		}

		protected override void CreateChildControls()
		{
			ITemplate template = Layout.FooterTemplate;
			if (template != null)
			{
				// Existing children are cleared only when a footer template exists, so repeated
				// creation does not duplicate them.
				this.Controls.Clear();
				try
				{
					template.InstantiateIn(this);
				}
				catch(NullReferenceException)
				{
				}
			}
		}

		#endregion

		public override void DataBind()
		{
			// Rebuilds the children and marks them created before binding, so EnsureChildControls
			// will not build them again during binding.
			CreateChildControls();
			ChildControlsCreated = true;
			base.DataBind();
		}

		protected override void OnDataBinding(EventArgs e)
		{
			EnsureChildControls();
			base.OnDataBinding(e);
		}


		#region IGetClientSideEvents Members
		object Infragistics.WebUI.Design.IGetClientSideEvents.GetClientSideEvents()
		{
			// Lets design-time code reach the client-side event settings, creating them if needed.
			return this.ClientSideEvents;
		}

		string Infragistics.WebUI.Design.IGetClientSideEvents.GetClientSideControlName()
		{
			return this.ID; 
		}

		#endregion

		#region "SetStylePresets' method
        /// <summary>
        /// Applies a preset formatting combination to an instance of WebCalendar
        /// </summary>
        /// <param name="preset"><see cref="CalendarStylePreset"/> to apply</param>
        /// <param name="nextPrevMonthFormat">Specifies how the arrows in the next month and previous month elements should appear; either as pictures or text</param>
		/// <param name="reset">Specifies if the current settings should be reset</param>
		public void SetStylePresets(CalendarStylePreset preset, CalendarPresetNextPrevFormat nextPrevMonthFormat, bool reset)
		{
			// Delegates all preset formatting to CalendarStylePresets.
			CalendarStylePresets.Preset(this, preset, nextPrevMonthFormat, reset);
		}

		#endregion 

	}
}
