/*
 * A templated drop-down server control whose settings live almost entirely in a shared RenderProps
 * object, rp, which most public properties read and write. CreateChildControls builds one
 * DropDownPanel from PanelTemplate. OnPreRender picks a renderer for the requesting browser,
 * derives a script name from UniqueID and registers the renderer's script blocks; Render then
 * hands the output to that renderer. On postback the control reads the hidden field the renderer
 * writes, and view state is saved as a pair of the base state and rp's state. WebDropDownDesigner
 * adds designer verbs, PanelTemplate editing and a design-time show/hide toggle, and ExpandEffects
 * keeps animation settings in its own StateBag.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Web.UI.Design;
using System.Collections.Specialized;
using System.Design;

namespace Infragistics.WebUI.WebDropDown
{
	/// <summary>
	/// ValidationProperty makes validators read Text, and Designer attaches WebDropDownDesigner,
	/// defined below.
	/// </summary>
	[Designer(typeof(WebDropDownDesigner))]
	[ValidationProperty("Text")]
	[ToolboxBitmap(typeof(WebDropDown))]
	[ToolboxItem(false)]
	[DefaultProperty("Panel")]
	[ToolboxData("<{0}:WebDropDown runat=server></{0}:WebDropDown>")]
	public class WebDropDown : System.Web.UI.WebControls.WebControl, System.Web.UI.IPostBackDataHandler, System.Web.UI.IPostBackEventHandler, INamingContainer, Infragistics.WebUI.Design.IGetClientSideEvents
	{
		// internal vars
		internal ITemplate _panelTemplate;
		/// <summary>
		/// The same rp instance is handed to every renderer and forms the second half of the saved
		/// view state, so every setting made through the properties reaches both.
		/// </summary>
		internal RenderProps rp = null;
		/// <summary>
		/// Assigned only in CreateChildControls. The DropDownPanel property calls
		/// EnsureChildControls before returning it.
		/// </summary>
		internal DropDownPanel _panel = null; 
		/// <summary>
		/// Set by WebDropDownDesigner.GetDesignTimeHtml on each design-time render.
		/// </summary>
		internal ControlDesigner designer = null;
		/// <summary>
		/// Holds the raw string read in LoadPostData, which is null when the hidden field was not
		/// posted.
		/// </summary>
		string _value = "";

		// JavaScript Version specific vars
		ComboRendererBase renderer = null;

		/// <summary>
		/// Public, so pages, the toolbox and the designer can create an instance. The defaults
		/// give a 200x22 white inset box.
		/// </summary>
		public WebDropDown() 
		{
			rp = new RenderProps();
			// Gives rp a back-reference to the control. OnPreRender and Render assign it again
			// before rendering.
			rp.combo = this;

			// These defaults are written to rp.Style. CreateControlStyle returns that object, so
			// it also becomes the control's ControlStyle.
			rp.Style.Width = new Unit("200px");
			rp.Style.Height = new Unit("22px");
			rp.Style.BorderStyle = BorderStyle.Inset;
			rp.Style.BorderWidth = Unit.Pixel(2);
			rp.Style.BackColor = Color.White;
			rp.Style.ForeColor = Color.Black;

			// Width and Height store into ControlStyle, which is rp.Style, so this writes the same
			// 200px by 22px values back into the same object.
			this.Width = rp.Style.Width;
			this.Height = rp.Style.Height;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Web.UI.ControlCollection Controls
		{
			get
			{
				// Reading Controls builds the panel first, so outside code never sees an empty
				// collection before CreateChildControls has run.
				EnsureChildControls();
				return base.Controls;
			}
		}

		protected override System.Web.UI.WebControls.Style CreateControlStyle()
		{
			// ControlStyle, and with it Width, Height, BackColor and the other style properties,
			// becomes the very object the renderers read as rp.Style.
			return rp.Style;
		}

		#region Public Properties

		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Determines if the combo is editable")]
		public bool Editable
		{
			get
			{
				return rp.Editable;
			}

			set
			{
				rp.Editable = value;
			}
		}

		[DefaultValue(false)]
		[Category("Behavior")]
		[Description("Determines if the combo is ReadOnly")]
		public bool ReadOnly
		{
			get
			{
				return rp.ReadOnly;
			}

			set
			{
				rp.ReadOnly = value;
			}
		}

		[Browsable(false)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DefaultValue(null)]
		[TemplateContainer(typeof(DropDownPanel))]
		public ITemplate PanelTemplate 
		{ 
			get 
			{ 
				return _panelTemplate; 
			} 
			set 
			{ 
				_panelTemplate = value; 
			} 
		}

		/// <summary>
		/// There is no setter. As an inner property, markup fills the returned Style in place, and
		/// the same holds for PanelStyle, DropButton, ExpandEffects and ClientSideEvents.
		/// </summary>
		[Description("The style applied to the input portion of this control.")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public Infragistics.WebUI.Shared.Style EditStyle
		{
			get
			{
				return rp.EditStyle;
			}
		}
		
		[Description("Determines the panel's appearance")]
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Infragistics.WebUI.Shared.Style PanelStyle
		{
			get
			{
				return rp.PanelStyle;
			}
		}
  
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool CompactRendering
		{
			get
			{
				return rp.CompactRendering;
			}

			set
			{
				rp.CompactRendering = value;
			}
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Description("The button used to drop down this control")]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public DropButton DropButton
		{
			get
			{
				return rp.DropButton;
			}
		}

		[DefaultValue(PanelLayout.Auto)]
		[Category("Style")]
		[Description("PanelLayout")]
		public PanelLayout PanelLayout
		{
			get
			{
				return rp.PanelLayout;
			}

			set
			{
				rp.PanelLayout = value;
			}
		}

		[DefaultValue(DropDownAlignment.Left)]
		[Category("Style")]
		[Description("DropDownAlignment")]
		public DropDownAlignment DropDownAlignment
		{
			get
			{
				return rp.DropDownAlignment;
			}

			set
			{
				rp.DropDownAlignment = value;
			}
		}

		/// <summary>
		/// The DefaultValue attribute only tells designers which value to omit from markup. The
		/// value actually returned is whatever rp holds.
		/// </summary>
		[DefaultValue("/ig_common/webschedule1/ig_WebDropDown.js")]
		[Category("Behavior")]
		[Description("The path and name for the JavaScript file")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string JavaScriptFileName
		{
			get
			{
				return rp.JavaScriptFileName;
			}

			set
			{
				rp.JavaScriptFileName = value;
			}
		}
		/// <summary>
		/// OnPreRender substitutes this path for the {0} in the renderer's common script tag.
		/// </summary>
		[Category("Behavior")]
		[Description("The path and name for the common JavaScript file")]
		[DefaultValue("/ig_common/scripts/ig_csom.js")]
		[Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string JavaScriptFileNameCommon
		{
			get
			{
				return rp.JavaScriptFileNameCommon;
			}
			set
			{
				rp.JavaScriptFileNameCommon = value;
			}
		}
		[Category("Behavior")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExpandEffects ExpandEffects
		{
			get
			{
				return rp.ExpandEffects;
			}
		}

		[Category("Behavior")]
		[Description("ClientSideEvents")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public ClientSideEvents ClientSideEvents
		{
			get
			{
				return rp.ClientSideEvents;
			}
		}

		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Close the Calendar after a date has been selected")]
		public bool AutoCloseUp
		{
			get
			{
				return rp.AutoCloseUp;
			}
			set
			{
				rp.AutoCloseUp = value;
			}
		}

		[DefaultValue("")]
		[Description("The text displayed in the edit portion of this control")]
		public string Text
		{
			get
			{
				return rp.Text;
			}

			set
			{
				rp.Text = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(null)]
		[Description("The object value associated with this control")]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				return rp.Value;
			}

			set
			{
				rp.Value = value; 
			}
		}

		[Description("Dropdown panel")]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[NotifyParentProperty(true)]
		[Category("Layout")]
		[Browsable(false)]
		public Panel DropDownPanel
		{
			get
			{
				// The property is typed as Panel but returns the DropDownPanel built in
				// CreateChildControls.
				EnsureChildControls();
				return _panel;
			}
		}
		#endregion

		#region IGetClientSideEvents Interface Members
		object Infragistics.WebUI.Design.IGetClientSideEvents.GetClientSideEvents()
		{
			return this.ClientSideEvents;
		}

		string Infragistics.WebUI.Design.IGetClientSideEvents.GetClientSideControlName()
		{
			// rp.Name is set from UniqueID in OnPreRender, so before then this returns whatever rp
			// held.
			return this.rp.Name;
		}
		#endregion

		#region implementation of interfaces
		public void RaisePostBackEvent(string eventArgument)
		{
			string[] args = eventArgument.Split(new char[]{':'});
			if (args == null)
				return;
			if (args.Length != 2)
				return;
		}

		/// <summary>
		/// Returns true only when a non-empty value is posted under UniqueID+"_hidden", the field the renderers write. Absent or empty input
		/// counts as no change.
		/// </summary>
		public bool LoadPostData(string postDataKey, NameValueCollection values)
		{
			_value = values[this.UniqueID + "_hidden"];
			if ( _value != null && _value.Length > 0 )
				return true;
			return false;
		}

		/// <summary>
		/// The page calls this only after LoadPostData returned true. It is virtual and empty so
		/// that subclasses can react to the change.
		/// </summary>
		public virtual void RaisePostDataChangedEvent()
		{
		}
		#endregion

		#region DropDownPanel

		// keep check for events and stuff, adding the entire set of children to the panel first
		protected override void CreateChildControls()
		{
			// DataBind calls this again, so clearing first keeps a second panel from being added
			// next to the old one.
			Controls.Clear();

			_panel = new DropDownPanel();
			ITemplate template1 = this.PanelTemplate ;
			// With no PanelTemplate the panel is added empty.
			if ( null != template1 )
				template1.InstantiateIn(_panel);
			Controls.Add(_panel);
		}

		public override void DataBind()
		{
			// Rebuilds the panel from the template so that base.DataBind binds fresh children.
			// Marking ChildControlsCreated stops a later EnsureChildControls from rebuilding and
			// discarding the bound controls.
			CreateChildControls();
			ChildControlsCreated = true;

			base.DataBind();
		}
		#endregion

		#region Rendering

		[DefaultValue(false)] 
		[Category("LC_Behavior")]
		public bool HideDropDowns
		{
			get
			{
				return this.rp.HideDropDowns;
			}
			set
			{
				this.rp.HideDropDowns = value;
			}
		}

		/// <summary>
		/// Left empty, so the standard WebControl attributes are not written through this hook. The
		/// markup comes from the renderer.
		/// </summary>
		protected override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer)
		{
		}
			
		// pre render all generic javascript files
		protected override void OnPreRender(System.EventArgs e)
		{
			// The renderer is chosen once per control instance and reused by Render.
			if (renderer == null)
				renderer = getRenderer();
	
			rp.combo = this;
			rp.Name = this.UniqueID;
			// The two replacements turn UniqueID into a script-friendly name. For example,
			// "Form1:dd_1" becomes "Form1xddx1", which keys the specific script block and is
			// returned by GetClientSideControlName.
			rp.Name = rp.Name.Replace(":","x");
			rp.Name = rp.Name.Replace("_","x");
			// The unaltered UniqueID is kept for the hidden field name, which must match the key
			// LoadPostData reads.
			rp.UniqueID = this.UniqueID;
			// No posted field is named UniqueID itself, only UniqueID+"_hidden", so LoadPostData
			// runs only because of this registration.
			Page.RegisterRequiresPostBack(this);
			// Called for its side effect of making the page emit its postback script. The returned
			// string is not kept.
			Page.GetPostBackEventReference(this);

			string s = renderer.RenderGeneralJavaScript();
			// RegisterClientScriptBlock ignores a second block under an existing key. "IGWebJS"
			// and "IGCSOM" are therefore emitted once per page however many drop-downs exist,
			// while the specific block, keyed by rp.Name, is emitted for each instance.
			Page.RegisterClientScriptBlock("IGWebJS", s);
			s = renderer.RenderSpecificJavaScript();
			Page.RegisterClientScriptBlock(rp.Name + "JavaScript", s);
			s = renderer.RenderCommonJavaScript();
			// Format fills the {0} of the script tag with JavaScriptFileNameCommon. The down-level
			// renderer returns "", which Format leaves as "".
			Page.RegisterClientScriptBlock("IGCSOM",String.Format(s, this.JavaScriptFileNameCommon));
			base.OnPreRender(e);
		}

		// render
		protected override void Render(HtmlTextWriter output)
		{
			// The test uses the number only, whatever the unit. An empty Height (0) or "10%" both
			// become 22px, and since ControlStyle is rp.Style this also changes rp.Style.Height.
			if (Height.Value < 22)
				Height = Unit.Pixel(22);
			EnsureChildControls();
			rp.combo = this;
			// Covers rendering that happens without OnPreRender having run first.
			if (renderer == null)
				renderer = getRenderer();
			renderer.Render(output);
		}

		// figures out which renderer strategy to use
		internal ComboRendererBase getRenderer() 
		{
			// Main Design Time render
			if ( Page != null && this.Page.Site != null && this.Page.Site.DesignMode )
				return new RenderDHTMLCombo(rp);

			string browserName = this.Page.Request.Browser.Browser;
			int browserMajorVersion = this.Page.Request.Browser.MajorVersion;
	
			// IE 4 or later and Netscape 5 or later get the DHTML renderer. Every other name or
			// version gets the down-level one, so Netscape 4 is down-level and so is any browser
			// reporting another name, whatever its version.
			if ( browserName == "IE" )
			{
				if ( browserMajorVersion >= 4 )
					renderer = new RenderDHTMLCombo(rp);
				else 
					renderer = new RenderDownLevelCombo(rp);
			} 
			else if ( browserName == "Netscape" )
			{
				if ( browserMajorVersion >= 5 )
					renderer = new RenderDHTMLCombo(rp);
				else 
					renderer = new RenderDownLevelCombo(rp);
			} 
			else 
			{
				renderer = new RenderDownLevelCombo(rp);
			}

			return renderer;
		}
		#endregion

		#region ViewState

		// to support collection items
		protected override void LoadViewState(object savedState)
		{
			Object baseState = null;
			object[] statePair = null ;
			if (savedState != null) 
			{
				// The state must be the two-element array SaveViewState produces: base state at
				// [0], rp state at [1]. Any other length throws.
				statePair = (object[])savedState;
				if (statePair.Length != 2) 
				{
					throw new ArgumentException("Invalid view state");
				}
				baseState = statePair[0];
			}

			// The base is called even when no state was saved, with null.
			base.LoadViewState(baseState);

			 // load collection items

			if (statePair != null && statePair[1] != null)
			{ 
				((IStateManager)rp).LoadViewState(statePair[1]);
			}
	
		}

		// to support collection items
		protected override object SaveViewState()
		{
			// Null is returned only when both halves are null, so nothing is stored. Otherwise
			// either slot may be null, and LoadViewState checks slot [1] before passing it on.
			object baseState = base.SaveViewState();
			object rendererState = null;
			if ( rp != null )
				rendererState = ((IStateManager)rp).SaveViewState();
			if ( (baseState != null) || (rendererState != null) )
			{
				object[] statePair = new object[2];
				statePair[0] = baseState;
				statePair[1] = rendererState;
				return statePair;
			}
			return null;
		}

		// to support collection items
		protected override void TrackViewState()
		{
			base.TrackViewState();
			// rp starts tracking at the same point as the control, so values set after Init are
			// saved in its half of the state.
			if ( rp != null )
				((IStateManager)rp).TrackViewState();
		}
		#endregion
	}

	/// <summary>
	/// Designer for WebDropDown. It offers verbs for template and layout editing, an HTML
	/// Intellisense toggle and a show/hide toggle for the design-time dropdown, and edits
	/// PanelTemplate through a single cached "Edit Panel" template verb.
	/// </summary>
	public class WebDropDownDesigner : TemplatedControlDesigner 
	{
		DesignerVerbCollection			verbs;
		TemplateEditingVerb[]			templateVerbs;

		/// <summary>
		/// The first read of Verbs lists both Show and Hide. Later reads list only the one that
		/// matches rp._showDesignTimeDropDown.
		/// </summary>
		private bool bFirstTime = true;
		private Infragistics.WebUI.Design.DesignerHelper helper			=	null;

		public WebDropDownDesigner() 
		{
			verbs = new DesignerVerbCollection();
		}

		public override bool AllowResize 
		{
			get 
			{
				WebDropDown c = (WebDropDown)this.Component;
				// Resizing is allowed only while the design-time dropdown is hidden.
				if(c.rp._showDesignTimeDropDown == false)
				{
					return true;
				}
				return false;
			} // get
		} // AllowResize

		public override DesignerVerbCollection Verbs 
		{
			get 
			{
				// A new collection is built on every read, so the show/hide entry and the
				// Intellisense check mark follow the current state.
				verbs = new DesignerVerbCollection();

				verbs.Add(new DesignerVerb("Edit Dropdown Layout", new EventHandler(OnEditLayoutClick)));							
				verbs.Add(new DesignerVerb("Add Events for Child Controls", new EventHandler(OnAddEventsClick)));							
				
				WebDropDown wdd = (WebDropDown)this.Component;

				
				DesignerVerb enableHelp = new DesignerVerb("Enable HTML Intellisense", new EventHandler(OnEnableIntellisenseClick));
				// The helper is looked up once and cached. If it stays null, the verb shows
				// unchecked and clicking it changes nothing.
				if ( helper == null )
				{
					IWebFormReferenceManager refManager = this.GetService(typeof(IWebFormReferenceManager)) as IWebFormReferenceManager;
					this.helper = Infragistics.WebUI.Design.DesignerHelper.GetIntegrationHelper(this, refManager);
				}
				enableHelp.Checked = helper != null && helper.IsXMLNSAttributePresent;
				verbs.Add(enableHelp);


				if ( bFirstTime )
				{
					verbs.Add(new DesignerVerb("Show DropDown", new EventHandler(OnShowDropDownClick)));							
					verbs.Add(new DesignerVerb("Hide DropDown", new EventHandler(OnHideDropDownClick)));							
				
					bFirstTime = false;
				}
				else
				{
					if(wdd.rp._showDesignTimeDropDown == false)
					{
						verbs.Add(new DesignerVerb("Show DropDown", new EventHandler(OnShowDropDownClick)));							
					}
					else if (wdd.rp._showDesignTimeDropDown == true)
					{
						verbs.Add(new DesignerVerb("Hide DropDown", new EventHandler(OnHideDropDownClick)));							
					}
				}
				return verbs;
			}
		}

		public void OnAddEventsClick(object o, EventArgs e)
		{
			WebDropDown dropDown = (WebDropDown)this.Component;
		}

		public void OnEditLayoutClick(object o, EventArgs e)
		{
			WebDropDown dropDown = (WebDropDown)this.Component;
			System.Windows.Forms.MessageBox.Show("Do something here");
		}

		public void OnShowDropDownClick(object o, EventArgs e)
		{
			WebDropDown dropDown = (WebDropDown)this.Component;
			// Setting IsDirty lets the designer persist the change, and UpdateDesignTimeHtml
			// redraws the control with the dropdown shown. The Hide handler mirrors this.
			dropDown.rp._showDesignTimeDropDown = true;
			this.IsDirty = true;
			this.UpdateDesignTimeHtml();
		}
		
		public void OnHideDropDownClick(object o, EventArgs e)
		{
			WebDropDown dropDown = (WebDropDown)this.Component;
			dropDown.rp._showDesignTimeDropDown = false;
			this.IsDirty = true;
			this.UpdateDesignTimeHtml();
		}

		public void OnEnableIntellisenseClick(object sender, System.EventArgs e)
		{
			DesignerVerb verb = null;
			if ( (verb = sender as DesignerVerb) != null )
			{
				if ( helper != null )
				{
					// The check mark is flipped first, and the xmlns tag is then added or removed
					// to match its new state.
					verb.Checked = ! verb.Checked;
					if ( verb.Checked )
						helper.AddXMLNSTag();
					else
						helper.RemoveXMLNSTag();
				}
			}
		}

		public override string GetDesignTimeHtml() 
		{
			((WebDropDown)Component).designer = this;
			string s = null;
			try 
			{
				WebDropDown dropDown = ((WebDropDown)Component);
				dropDown.DataBind();
				s = base.GetDesignTimeHtml();
			}
			catch (Exception ex) 
			{
				s = GetErrorDesignTimeHtml(ex);
			}
			return s;
		}

		protected override string GetErrorDesignTimeHtml(Exception e)
		{
			// Yields, for example, "There was an error rendering the DropDownPanel: <message>",
			// followed by the inner exception's message in a yellow span when there is one.
			string s = "There was an error rendering the DropDownPanel: " + e.Message;
			if (e.InnerException != null)
				s += "<br><span style='background:yellow'>" + e.InnerException.Message + "</span>";
	
			return CreatePlaceHolderDesignTimeHtml(s);
		}

		protected override TemplateEditingVerb[] GetCachedTemplateEditingVerbs() 
		{
			// The single verb is cached until DisposeTemplateEditingVerbs clears it on a component
			// change or on dispose, and the next call then creates a fresh one.
			if (templateVerbs == null) 
			{
				// Create and cache the one verb we support
				templateVerbs = new TemplateEditingVerb[1];
				templateVerbs[0] = new TemplateEditingVerb("Edit Panel", 0, this);
			}
			return templateVerbs;
		}

		protected override ITemplateEditingFrame CreateTemplateEditingFrame(
			TemplateEditingVerb verb
			) 
		{
			ITemplateEditingFrame result = null;

			// A frame is made only for the cached verb. It edits the single template
			// "PanelTemplate", styled with the control's ControlStyle, which is rp.Style.
			if (templateVerbs != null && templateVerbs[0] == verb) 
			{
				ITemplateEditingService editingService = (ITemplateEditingService)GetService(
					typeof(ITemplateEditingService)
					);
				if (editingService != null) 
				{
					System.Web.UI.WebControls.Style style = ((WebDropDown)Component).ControlStyle;	
					result = editingService.CreateFrame(
						this,
						verb.Text,
						new string[]{"PanelTemplate"},
						style,
						null
						);
				}
			}
			return result;
		}

		public override string GetTemplateContent(
			ITemplateEditingFrame editingFrame, 
			string templateName, 
			out bool allowEditing
			) 
		{
			string templateContent = String.Empty;
			// Editing is allowed on every path. The content stays empty when there is no template
			// or the frame is not this designer's.
			allowEditing = true;	// Enables the template editing mode
			if (templateVerbs != null && templateVerbs[0] == editingFrame.Verb) 
			{
				ITemplate template1 = ((WebDropDown)Component).PanelTemplate;
				if (template1 != null) 
				{
					templateContent = GetTextFromTemplate(template1);
				}
			}
			return templateContent;
		}

		public override void SetTemplateContent(
			ITemplateEditingFrame editingFrame, 
			string templateName, 
			string templateContent
			) 
		{
			if (templateVerbs != null && templateVerbs[0] == editingFrame.Verb) 
			{
				WebDropDown dropDown = (WebDropDown)Component;
				ITemplate template1 = null;
				// Null or empty text sets PanelTemplate to null rather than to an empty template,
				// so CreateChildControls then leaves the panel empty.
				if ((templateContent != null) && (templateContent.Length > 0)) 
				{
					template1 = GetTemplateFromText(templateContent);
				}
				dropDown.PanelTemplate = template1;
			}
		}

		protected override void Dispose(bool disposing) 
		{
			if (disposing) 
			{
				DisposeTemplateEditingVerbs();
			}
			base.Dispose(disposing);
		}

		public override void Initialize(IComponent component) 
		{
			// Rejecting other component types keeps the casts of Component throughout this
			// designer valid.
			if (!(component is WebDropDown)) 
			{
				throw new ArgumentException("Component must be a WebDropDown", "component");
			}
			base.Initialize(component);
		}

		public override void OnComponentChanged(Object sender, ComponentChangedEventArgs ce) 
		{
			base.OnComponentChanged(sender, ce);
			// Drops the cached template verb after every change, so the next request builds a new
			// one.
			DisposeTemplateEditingVerbs();
		}


		private void DisposeTemplateEditingVerbs() 
		{
			if (templateVerbs != null)
				templateVerbs[0].Dispose();
			templateVerbs = null;
		}
	}

	/// <summary>
	/// Holds expand-animation settings in a private StateBag. Values never set read as Type NotSet,
	/// Duration 300, Opacity 100, ShadowColor LightGray and ShadowWidth 0.
	/// </summary>
	public class ExpandEffects : IStateManager
	{
		/// <summary>
		/// Remembers a TrackViewState call that arrived before the bag existed, so the bag starts
		/// tracking when it is created.
		/// </summary>
		bool _isTrackingViewState=false;
		StateBag _viewState=null;

		public ExpandEffects()
		{
		}

		[NotifyParentProperty(true)] 
		[DefaultValue(ExpandEffectType.NotSet)]
		public ExpandEffectType Type
		{
			get
			{
				object o = ViewState["Type"];
				if ( null == o)
					return ExpandEffectType.NotSet;
				return (ExpandEffectType) o;
			}
			set
			{
				ViewState["Type"] = value;
			}
		}

		[NotifyParentProperty(true)] 
		[DefaultValue(300)]
		public int Duration
		{
			get
			{
				object o = ViewState["Duration"];
				if ( null == o)
					return 300;
				return (int) o;
			}
			set
			{
				ViewState["Duration"] = value;
			}
		}

		[NotifyParentProperty(true)] 
		[DefaultValue(100)]
		public int Opacity
		{
			get
			{
				object o = ViewState["Opacity"];
				if ( null == o)
					return 100;
				return (int) o;
			}
			set
			{
				ViewState["Opacity"] = value;
			}
		}

		[NotifyParentProperty(true)] 
		[DefaultValue("")]
		public Color ShadowColor
		{
			get
			{
				object o = ViewState["ShadowColor"];
				if ( null == o)
					return Color.LightGray;
				return (Color) o;
			}
			set
			{
				ViewState["ShadowColor"] = value;
			}
		}

		[NotifyParentProperty(true)] 
		[DefaultValue(0)]
		public int ShadowWidth
		{
			get
			{
				object o = ViewState["ShadowWidth"];
				if ( null == o)
					return 0;
				return (int) o;
			}
			set
			{
				ViewState["ShadowWidth"] = value;
			}
		}
		
		public override string ToString()
		{
			// The ExpandableObjectConverter shows this text beside the expandable node in the
			// property grid, so that text is blank.
			return "";
		}

		#region IStateManager

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected StateBag ViewState
		{
			get 
			{
				if ( null == _viewState)
				{
					// Passing false makes the bag's keys case-sensitive.
					_viewState = new StateBag(false);
					if(_isTrackingViewState)
						((IStateManager) _viewState).TrackViewState();
				}
				return _viewState;
			}
		}

		bool IStateManager.IsTrackingViewState
		{
			get 
			{
				return _isTrackingViewState;
			}
		}
		
		void IStateManager.LoadViewState(object savedState) 
		{
			// Null state is skipped, so unset properties keep their defaults.
			if (savedState != null)
				((IStateManager) ViewState).LoadViewState(savedState);
		}
			
		object IStateManager.SaveViewState() 
		{
			// Returns null when no property was ever set, so nothing is stored for this object.
			return (_viewState!=null) ? ((IStateManager) _viewState).SaveViewState() : null;
		}
			
		void IStateManager.TrackViewState()
		{
			_isTrackingViewState = true;
			// Tracking starts at once if the bag exists; otherwise the ViewState getter starts it
			// on creation.
			if (_viewState != null)
				((IStateManager) _viewState).TrackViewState();
				
		}
		#endregion
	}
}
