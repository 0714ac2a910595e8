using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;

namespace Infragistics.WebUI.WebDropDown
{	
	// CLASS: ClientSideEvents
	// ============================================
	/// <summary>
	/// A class that will be used to add client-side events on all of the
	/// settings exposed through this class.
	/// </summary>
	public class ClientSideEvents : System.Web.UI.IStateManager
	{
		/// <summary>
		/// Stays null until an event property is read or written, so an untouched object saves no
		/// state at all.
		/// </summary>
		private bool _isTrackingViewState = false;
		private StateBag _viewState = null;

		/// <summary>
		/// Constructor for new object.
		/// </summary>
		public ClientSideEvents()
		{
		}

		/// <summary>
		/// Returns an empty string rather than the type name whenever this object is shown as text.
		/// </summary>
		public override string ToString() { return ""; }
		
		#region Event Properties

		[DescriptionAttribute("Occurs after the control has been initialized on the client.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[NotifyParentProperty(true)]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, oEvent")]
		[DefaultValue("")]
		public string InitializeCombo
		{
			get
			{
				// The bag has no entry for a handler that was never set, so null maps to "",
				// matching DefaultValue("").
				object val = this.ViewState[ "InitializeCombo" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			// Even reading a handler creates the bag through the ViewState property.
			set { this.ViewState[ "InitializeCombo" ] = value; }
		}

		[DescriptionAttribute("Occurs when the value of the control has been changed.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, newValue, oEvent")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string ValueChanged
		{
			get
			{
				object val = this.ViewState[ "ValueChanged" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			set { this.ViewState[ "ValueChanged" ] = value; }
		}

		[DescriptionAttribute("Occurs when the text has been changed.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, newText, oEvent")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string TextChanged
		{
			get
			{
				object val = this.ViewState[ "TextChanged" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			set { this.ViewState[ "TextChanged" ] = value; }
		}

		[DescriptionAttribute("Occurs before the dropdown is opened.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, dropDownPanel, oEvent")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string BeforeDropDown
		{
			get
			{
				object val = this.ViewState[ "BeforeDropDown" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			set { this.ViewState[ "BeforeDropDown" ] = value; }
		}

		[DescriptionAttribute("Occurs after the dropdown has been opened.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, dropDownPanel, oEvent")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string AfterDropDown
		{
			get
			{
				object val = this.ViewState[ "AfterDropDown" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			set { this.ViewState[ "AfterDropDown" ] = value; }
		}

		[DescriptionAttribute("Occurs on a keyDown, when in the edit portion of the control.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, keyCode, oEvent")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string EditKeyDown
		{
			get
			{
				object val = this.ViewState[ "EditKeyDown" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			set { this.ViewState[ "EditKeyDown" ] = value; }
		}

		[DescriptionAttribute("Occurs on a keyUp, when in the edit portion of the control.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, keyCode, oEvent")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string EditKeyUp
		{
			get
			{
				object val = this.ViewState[ "EditKeyUp" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			set { this.ViewState[ "EditKeyUp" ] = value; }
		}

		[DescriptionAttribute("Occurs before the dropdown is closed.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, dropDownPanel, oEvent")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string BeforeCloseUp
		{
			get
			{
				object val = this.ViewState[ "BeforeCloseUp" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			set { this.ViewState[ "BeforeCloseUp" ] = value; }
		}

		[DescriptionAttribute("Occurs after the dropdown has been closed.")]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Infragistics.WebUI.Design.ClientSideEventArguments("oDropDown, dropDownPanel, oEvent")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string AfterCloseUp
		{
			get
			{
				object val = this.ViewState[ "AfterCloseUp" ];
				if ( val == null )
					return "";
				return (string)val;
			}
			set { this.ViewState[ "AfterCloseUp" ] = value; }
		}
		#endregion

		#region IStateManager Implementation

		// Mark TrackViewState()/IsTrackingViewState/LoadViewState()/SaveViewState() as being explictly implemented so that they can't
		// be called in user code. If they are methods that will only be used by the asp.net runtime.
		#region TrackViewState/IsTrackingViewState/LoadViewState/SaveViewState

		/// <summary>
		/// Protects registered state from further changes.
		/// </summary>
		
		void IStateManager.TrackViewState()
		{
			// The flag is set first so that a bag created later through ViewState also starts
			// tracking.
			_isTrackingViewState = true;

			// If no bag exists yet there is nothing to forward to; the ViewState getter starts
			// tracking when it creates one.
			if ( null != _viewState )
				((IStateManager)_viewState).TrackViewState();
		}

		/// <summary>
		/// Gets whether or not state is being monitored.
		/// </summary>
		
		bool IStateManager.IsTrackingViewState
		{
			get { return _isTrackingViewState; }
		}

		/// <summary>
		/// Loads a previously saved state. This is called from our parent when it is being initialized from cached state.
		/// </summary>
		/// <param name="savedState">An <see cref="object"/> returned from <see cref="SaveViewState"/> that is to be restored.</param>
		
		void IStateManager.LoadViewState( object savedState )
		{
			// Null means nothing was saved last time, so the bag is not created just to load
			// nothing.
			if( null != savedState )
			{
				((IStateManager)this.ViewState).LoadViewState( savedState );
			}
		}

		/// <summary>
		/// Returns an <see cref="object"/> that represents our state since either the beginning of execution or 
		/// the call to <see cref="TrackViewState"/> if we are tracking state.
		/// </summary>		
		
		object IStateManager.SaveViewState()
		{
			// Gives null when no handler was ever touched, so the parent stores nothing for this
			// object.
			if ( null != _viewState )
				return ((IStateManager)_viewState).SaveViewState();

			return null;
		}
		#endregion //TrackViewState/IsTrackingViewState/LoadViewState/SaveViewState

		#region ViewState

		/// <summary>
		/// Gets the StateBag for this object.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected StateBag ViewState
		{
			get
			{
				if ( null == _viewState )
				{
					// The false argument makes keys case-sensitive, so each key must match the
					// property name exactly, e.g. "ValueChanged".
					_viewState = new StateBag( false );

					// If TrackingViewState is enabled on this object it should also be enabled on the associated View State.
					if ( _isTrackingViewState )
						((IStateManager)_viewState).TrackViewState();
				}

				return _viewState;
			}
		}
		#endregion //ViewState
		#endregion //IStateManager Implementation
	}
}
