using System.Collections;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;

using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.WebDropDown
{	
	/// <summary>
	/// A class that will define an instance of the drop button.
	/// </summary>
	public class DropButton : System.Web.UI.IStateManager
	{
		Style style;
		Style hoverStyle;
		
		private bool isTrackingViewState = false;

		private StateBag _viewState = null;

		/// <summary>
		/// Constructor for a new object.
		/// </summary>
		public DropButton()
		{
		}

		/// <summary>
		/// Gets or sets the image displayed for this button.
		/// </summary>
		[NotifyParentProperty(true)]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.FilePathUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Images")]
		[Description("The image displayed for this button.")]
		[DefaultValue("/ig_common/webschedule1/igsch_xpblueup.gif")]
		public string ImageUrl1
		{
			get
			{
				if ( ViewState["ImageUrl1"] == null )
					return "/ig_common/webschedule1/igsch_xpblueup.gif";

				return (string)ViewState["ImageUrl1"];
			}

			set
			{
				ViewState["ImageUrl1"] = value;

			}
		}

		/// <summary>
		/// Gets or sets the image displayed while the button is clicked.
		/// </summary>
		[NotifyParentProperty(true)]
		[EditorAttribute(typeof(Infragistics.WebUI.Design.FilePathUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Images")]
		[Description("The image displayed while the button is clicked.")]
		[DefaultValue("/ig_common/webschedule1/igsch_xpbluedn.gif")]
		public string ImageUrl2
		{
			get
			{
				if ( ViewState["ImageUrl2"] == null )
					return "/ig_common/webschedule1/igsch_xpbluedn.gif";

				return (string)ViewState["ImageUrl2"];
			}

			set
			{
				ViewState["ImageUrl2"] = value;
			}
		}
		
		/// <summary>
		/// The style applied to the button.
		/// </summary>
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]		
		[Description("The style used for this button.")]
		[DefaultValue(null)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Style Style
		{
			get
			{				
				if( null == this.style )
				{
					this.style = new Style();

					// if we are already tracking our state then we need to make sure our child track their state
					if( this.IsTrackingViewState )
					{
						((IStateManager)this.style).TrackViewState();
					}
				}
				return this.style;
			}
			set
			{				
				this.style = value;

				// if we are already tracking our state then we need to make sure our child track their state
				if( this.IsTrackingViewState && null != this.style )
				{
					((IStateManager)this.style).TrackViewState();
				}
			}
		}

		/// <summary>
		/// The style applied to the button when moused over.
		/// </summary>
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]		
		[Description("The style applied to this button, when moused over.")]
		[DefaultValue(null)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Style HoverStyle
		{
			get
			{				
				if( null == this.hoverStyle )
				{
					this.hoverStyle = new Style();

					// if we are already tracking our state then we need to make sure our child track their state
					if( this.IsTrackingViewState )
					{
						((IStateManager)this.hoverStyle).TrackViewState();
					}
				}
				return this.hoverStyle;
			}
			set
			{				
				this.hoverStyle = value;

				// if we are already tracking our state then we need to make sure our child track their state
				if( this.IsTrackingViewState && null != this.hoverStyle )
				{
					((IStateManager)this.hoverStyle).TrackViewState();
				}
			}
		}

		public override string ToString() { return ""; }

		#region "IStateManager Implmentation"

		/// <summary>
		/// Flag used to determine if this object/property should be tracking state 
		/// </summary>
		protected bool IsTrackingViewState
		{
			get { return this.isTrackingViewState; }
            set { isTrackingViewState = value; }
		}

		// Makes all of the view state values in this object dirty for the next postback,
		// so that the control overwrites values in the objects that could be modified
		// in javascript environment.
		internal void SetDirty( )
		{
			if ( null != this._viewState )
			{
				ICollection keys = this._viewState.Keys;
				foreach ( string key in keys )
					this._viewState.SetItemDirty( key, true );
			}
		}

		// Mark TrackViewState()/IsTrackingViewState/LoadViewState()/SaveViewState() as being explictly implemented so that they can't
		// be called in user code. If they are methods that will only be used by the asp.net runtime.
		#region TrackViewState/IsTrackingViewState/LoadViewState/SaveViewState

		/// <summary>
		/// Gets whether or not state is being monitored.
		/// </summary>
		
		bool IStateManager.IsTrackingViewState
		{
			get { return this.IsTrackingViewState; }
		}

		/// <summary>
		/// Loads a previously saved state. This is called from our parent when it is being initialized from cached state.
		/// </summary>
		/// <param name="savedState">An <see cref="object"/> returned from <see cref="SaveViewState"/> that is to be restored.</param>
		
		void IStateManager.LoadViewState( object savedState )
		{
			object[] childrenState = null;
			
			if( null == savedState )
				return ;

			childrenState = (object[]) savedState;

			if ( childrenState[0] != null )
				((IStateManager)this.ViewState).LoadViewState(childrenState[0]);

			if ( childrenState[1] != null )
				((IStateManager)this.Style).LoadViewState(childrenState[1]);

			if ( childrenState[2] != null )
				((IStateManager)this.HoverStyle).LoadViewState(childrenState[2]);

		}

		/// <summary>
		/// Returns an <see cref="object"/> that represents our state since either the beginning of execution or 
		/// the call to <see cref="TrackViewState"/> if we are tracking state.
		/// </summary>		
		
		object IStateManager.SaveViewState()
		{
			object[] childrenState = new object[3];

            if (this._viewState != null)
                childrenState[0] = ((IStateManager)this._viewState).SaveViewState();

            if (this.style != null)
                childrenState[1] = ((IStateManager)this.Style).SaveViewState();

            if (this.hoverStyle != null)
                childrenState[2] = ((IStateManager)this.HoverStyle).SaveViewState();

			return childrenState;
		}

		/// <summary>
		/// Protects registered state from further changes.
		/// </summary>

		void IStateManager.TrackViewState()
		{
			this.IsTrackingViewState = true;
            if (this._viewState != null)
                ((IStateManager)this._viewState).TrackViewState();
            if (this.style != null)
                ((IStateManager)this.Style).TrackViewState();
            if (this.hoverStyle != null)
                ((IStateManager)this.HoverStyle).TrackViewState();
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
				if ( null == this._viewState )
				{
					this._viewState = new StateBag(false);

					// If TrackingViewState is enabled on this object it should also be enabled on the associated View State.
					if ( this.IsTrackingViewState )
						((IStateManager)this._viewState).TrackViewState();
				}

				return this._viewState;
			}
		}
		#endregion //ViewState

		#endregion //IStateManager Implementation
	}


}
