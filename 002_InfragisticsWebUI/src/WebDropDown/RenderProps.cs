/*
 * Holds the settings the renderer reads for one drop-down and keeps them in ASP.NET view state.
 * Scalar settings live in a private StateBag, and each getter returns a fixed default when its key
 * is absent. Object settings such as styles, the drop button and client-side events are created on
 * first access and, if tracking has already started, told to track at once. The IStateManager
 * members save and restore five parts in a fixed order, so SaveViewState and LoadViewState must
 * agree on index positions.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.ComponentModel;
using Infragistics.WebUI.Shared;


namespace Infragistics.WebUI.WebDropDown
{
	/// <summary>
	/// Contains rendering properties that are passed to each render object.
	/// </summary>
	internal class RenderProps : IStateManager
	{
		
		// Properties
		private const string imageDirectoryDefault = "/ig_images2";
		/// <summary>
		/// The control being rendered; the renderer reads its attributes, text, tab index, tool
		/// tip, size and panel through this field.
		/// </summary>
		internal WebDropDown combo;
		private Style style;
		private DropButton dropButton;
		private Style panelStyle;
		private Style editStyle;
		private PanelLayout panelLayout;
		private string name;
		private string uniqueID;

		/// <summary>
		/// When true, the general script output includes a trial notice alert.
		/// </summary>
		internal bool demo = false;
		/// <summary>
		/// When false, the panel container is written hidden.
		/// </summary>
		internal bool _showDesignTimeDropDown = false;

		private ExpandEffects expandEffects = null;
		private ClientSideEvents clientSideEvents = new ClientSideEvents();

		internal string javaScriptFileNameDefault = "/igdrp_script/ig_WebDropDown.js";

		#region View State
		private bool _isTrackingViewState = false;
		private StateBag _viewState = null;
		#endregion

		/// <summary>
		/// Style, expand effects, panel style and drop button are created here; editStyle stays
		/// null until EditStyle is first read, and clientSideEvents comes from its field
		/// initializer.
		/// </summary>
		internal RenderProps()
		{
			style = new Style();
			ExpandEffects = new ExpandEffects();
			panelStyle = new Style();
			dropButton = new DropButton();

		}

		/// <summary>
		/// Unlike the other object settings this has no lazy creation, so it returns whatever was
		/// last assigned.
		/// </summary>
		internal ExpandEffects ExpandEffects
		{
			get { return expandEffects; }
			set { expandEffects = value; }
		}

		internal bool CompactRendering
		{
			// Defaults to true, so output is compact unless false has been stored.
			get
			{
				object oVal = ViewState["CompactRendering"];
				if (oVal == null)
				{
					return true;
				}
				return (bool)oVal;
			}
			set { ViewState["CompactRendering"] = value; }
		}
		internal bool Editable
		{
			get
			{
				object oVal = ViewState["Editable"];
				if (oVal == null)
				{
					return true;
				}
				return (bool)oVal;
			}
			set { ViewState["Editable"] = value; }
		}
		internal bool ReadOnly
		{
			get
			{
				object oVal = ViewState["ReadOnly"];
				if (oVal == null)
				{
					return false;
				}
				return (bool)oVal;
			}
			set { ViewState["ReadOnly"] = value; }
		}
		internal ClientSideEvents ClientSideEvents
		{
			get 
			{
				// Created on demand so the getter never returns null; an instance made after
				// TrackViewState must start tracking too, or its changes would not be marked for
				// saving.
				if (clientSideEvents == null)
				{
					clientSideEvents = new ClientSideEvents();
					if (_isTrackingViewState)
					{
						((IStateManager)clientSideEvents).TrackViewState();
					}
				}
				return clientSideEvents; 
			}
		}
		internal Style Style
		{
			get 
			{
				if (style == null)
				{
					style = new Style();
					if (_isTrackingViewState)
					{
						((IStateManager)style).TrackViewState();
					}
				}
				return style; 
			}
		}
		internal Style EditStyle
		{
			get 
			{
				if (editStyle == null)
				{
					editStyle = new Style();
					if (_isTrackingViewState)
					{
						((IStateManager)editStyle).TrackViewState();
					}
				}
				return editStyle; 
			}
		}
		internal Style PanelStyle
		{	
			get 
			{
				if (panelStyle == null)
				{
					panelStyle = new Style();
					if (_isTrackingViewState)
					{
						((IStateManager)panelStyle).TrackViewState();
					}
				}
				return panelStyle; 
			}
		}
		internal PanelLayout PanelLayout { get { return panelLayout; } set { panelLayout = value; } }
		internal DropDownAlignment DropDownAlignment 
		{ 
			get 
			{ 
				if (ViewState["DropDownAlignment"] == null)
				{
					return DropDownAlignment.Left;
				}
				return (DropDownAlignment)ViewState["DropDownAlignment"]; 
			} 
			set 
			{ 
				ViewState["DropDownAlignment"] = value; 
			} 
		}
		internal bool AutoCloseUp 
		{ 
			get 
			{
				if(ViewState["AutoCloseUp"] == null)
				{
					return true;
				}
				return (bool)ViewState["AutoCloseUp"]; 
			} 
			set { ViewState["AutoCloseUp"] = value;} 
		}
		internal string JavaScriptFileName 
		{
			get 
			{
				object oVal = ViewState["JSFileName"];
				if (oVal == null)
				{
					return javaScriptFileNameDefault;
				}
				return (string)oVal;
			}
			set { ViewState["JSFileName"] = value; }
		}
		internal string JavaScriptFileNameCommon 
		{
			get 
			{
				object oVal = ViewState["JavaScriptFileNameCommon"];
				if (oVal == null)
				{
					return "/ig_common/scripts/ig_csom.js";
				}
				return (string)oVal;
			}
			set { ViewState["JavaScriptFileNameCommon"] = value; }
		}
		internal DropButton DropButton
		{
			get 
			{
				if (dropButton == null)
				{
					dropButton = new DropButton();
					if (_isTrackingViewState)
					{
						((IStateManager)dropButton).TrackViewState();
					}
				}
				return dropButton;
			}
		}
		internal object Value { get { return ViewState["Value"]; } set { ViewState["Value"] = value; } }
		internal string Text 
		{ 
			get 
			{
				object oVal = ViewState["Text"];
				if (oVal != null)
				{
					return (string)oVal; 
				}
				return "";
			} 
			set { ViewState["Text"] = value;} 
		}
		internal bool HideDropDowns 
		{ 
			get 
			{
				object oVal = ViewState["HideDropDowns"];
				return (oVal == null || (bool)oVal); 
			} 
			set { ViewState["HideDropDowns"] = value;} 
		}
		internal string ImageDirectory
		{
			get 
			{
				object oVal = ViewState["ImageDir"];
				if (oVal == null)
				{
					return imageDirectoryDefault;
				}
				return (string)oVal;
			}
			set
			{
				// Backslashes become slashes and a trailing slash is appended, so images\combo is
				// stored as images/combo/. An empty string is stored as it is and, being non-null,
				// is returned instead of the default.
				string str = value;
				if (str != null)
				{

					str = str.Replace('\\', '/');
					if (str != null && str.Length > 0 && !str.EndsWith("\\") && !str.EndsWith("/"))
					{
						str += "/";
					}
				}
				ViewState["ImageDir"] = str;
			}
		}
		internal string Name
		{
			get { return name; }
			set { name = value; }
		}
		internal string UniqueID
		{
			get { return uniqueID; }
			set { uniqueID = value;}
		}


		/// <summary>
		/// Used to create a default style sheet if one was not provided.
		/// </summary>
		internal string ResolvePanelStyleClassName()
		{
			// A CSS class set on the style wins; otherwise the result is Name plus a suffix, for
			// example Combo1drop for a control named Combo1.
			if (PanelStyle.CssClass != null && PanelStyle.CssClass.Length > 0)
			{
				return PanelStyle.CssClass;
			}
			return Name + "drop";
		}

		internal string ResolveEditStyleClassName()
		{
			if (EditStyle.CssClass != null && EditStyle.CssClass.Length > 0)
			{
				return EditStyle.CssClass;
			}
			return Name + "edit";
		}
		// The default class name prefix is the name of the control so multiple web dropdowns on the same page
		// don't look the same.
		internal string ResolveDropButtonClassName(StyleType styleType)
		{
			// Default looks at DropButton.Style and Hover at DropButton.HoverStyle; any other
			// StyleType gets an empty class name.
			switch(styleType)
			{
				case StyleType.Default:
					if (DropButton.Style.CssClass != null && DropButton.Style.CssClass.Length > 0)
					{
						return DropButton.Style.CssClass;
					}
					return Name + "btnDef";
				case StyleType.Hover:
					if (DropButton.HoverStyle.CssClass != null && DropButton.HoverStyle.CssClass.Length > 0)
					{
						return DropButton.HoverStyle.CssClass;
					}
					return Name + "btnHov";
				default:
					return "";
			}
		}

		/// <summary>
		/// Private view every property we store in ViewState.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]		
		protected StateBag ViewState 
		{ 
			get
			{
				if (_viewState == null)
				{
					// Passing false makes keys case-sensitive, so "Text" and "text" would be
					// different entries.
					_viewState = new StateBag(false);
					if (_isTrackingViewState)
					{
						((IStateManager)_viewState).TrackViewState();
					}
				}
				return _viewState; 
			}
		}

		/// <summary>
		/// Marks every key now in the bag dirty so the next save includes all of them, not only
		/// values changed since tracking began; does nothing if the bag was never created.
		/// </summary>
		internal void SetDirty()
		{
			if (_viewState != null)
			{
				ICollection keys = _viewState.Keys;
				foreach (string key in keys)
				{
					_viewState.SetItemDirty(key, true);
				}
			}
		}

		bool IStateManager.IsTrackingViewState
		{
			get { return _isTrackingViewState; }
		}
		void IStateManager.LoadViewState(object savedState)
		{
			// A null saved state leaves everything as it is. Otherwise exactly five entries are
			// required, loaded in the order SaveViewState writes them: bag, expand effects, client
			// events, panel style, edit style.
			object[] viewStateArray = null;
			if (savedState != null)
			{
				viewStateArray = (object[])savedState;
				if (viewStateArray.Length != 5)
				{
					throw new ArgumentException("Invalid view state");
				}
				else
				{
					((IStateManager)ViewState).LoadViewState(viewStateArray[0]);
					((IStateManager)ExpandEffects).LoadViewState(viewStateArray[1]);
					((IStateManager)ClientSideEvents).LoadViewState(viewStateArray[2]);
					((IStateManager)PanelStyle).LoadViewState(viewStateArray[3]);
					((IStateManager)EditStyle).LoadViewState(viewStateArray[4]);
				}
			}
		}
		object IStateManager.SaveViewState()
		{
			// These getters create any missing state bag, ClientSideEvents, PanelStyle or
			// EditStyle, so after a save all of them are non-null.
			object stateBagViewState = ((IStateManager)ViewState).SaveViewState();
			object expandEffectsViewState = ((IStateManager)ExpandEffects).SaveViewState();
			object clientSideEventsViewState = ((IStateManager)ClientSideEvents).SaveViewState();
			object panelStyleViewState = ((IStateManager)PanelStyle).SaveViewState();
			object editStyleViewState = ((IStateManager)EditStyle).SaveViewState();

			// The whole state is dropped only when none of the five parts has anything to save.
			if (expandEffectsViewState != null || stateBagViewState != null || clientSideEventsViewState != null
				|| panelStyleViewState != null || editStyleViewState != null)
			{
				// These index positions are what LoadViewState reads back; changing one side alone
				// breaks restoring.
				object[] viewStateArray = new object[5];
				viewStateArray[0] = stateBagViewState;
				viewStateArray[1] = expandEffectsViewState;
				viewStateArray[2] = clientSideEventsViewState;
				viewStateArray[3] = panelStyleViewState;
				viewStateArray[4] = editStyleViewState;
				return viewStateArray;
			}
			return null;
		}
		void IStateManager.TrackViewState()
		{
			// The flag is set first so that objects created lazily later also start tracking;
			// objects not yet created are skipped here for that reason.
			_isTrackingViewState = true;

			if (expandEffects != null)
			{
				((IStateManager)expandEffects).TrackViewState();
			}
			// Client events and both styles are told to track whether or not the state bag
			// exists yet.
			if (_viewState != null)
			{
				((IStateManager)_viewState).TrackViewState();
			}
			if (clientSideEvents != null)
			{
				((IStateManager)clientSideEvents).TrackViewState();
			}
			if (panelStyle != null)
			{
				((IStateManager)panelStyle).TrackViewState();
			}
			if (editStyle != null)
			{
				((IStateManager)editStyle).TrackViewState();
			}
		}
	}
}
