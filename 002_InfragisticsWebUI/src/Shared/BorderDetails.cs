#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;


using Infragistics.WebUI.Design;

#endregion // Using directives

namespace Infragistics.WebUI.Shared
{
	#region BorderDetails
	/// <summary>
	/// Encapsulates a border on a control.
	/// </summary>
	/// <remarks>
	/// <para>This class is a collection of properties that together specify a border that can be applied to any control.</para>  
	/// </remarks>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[PersistenceMode(PersistenceMode.InnerProperty)]
	public class BorderDetails : IStateManager
	{
		#region Public Methods
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public BorderDetails() 
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="trackViewState">whether viewstate should be tracked.</param>
		internal BorderDetails( bool trackViewState) 
		{
			// Decides whether the StateBag, created later, starts tracking changes.
			isTrackingViewState = trackViewState;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		/// <remarks>
		/// <para>This method only returns a string if IsEmpty() returns false; meaning that any value has been assigned to BorderDetails.</para>  
		/// </remarks>
		/// <seealso cref="IsEmpty"/>
		public override String ToString() 
		{		
			// Returns "" when empty; otherwise a fixed resource text and not the values
			// themselves.
			string borderInfo = string.Empty;

			//  if BorderDetails is not empty, then ask resource for information
			//  
			if (!IsEmpty()) {
				try
				{
					borderInfo = SR.GetString("ToString_HasData");
				}
				// silently catch MissingManifestResourceException if it occurs
				catch (MissingManifestResourceException)
				{
				}
			}

			return borderInfo;
		}

		/// <summary>
		/// Indicates whether this instance is empty
		/// </summary>
		/// <returns>True if empty, otherwise false</returns>
		public bool IsEmpty()
		{
			// A missing or empty bag returns true without touching properties, which would create
			// the bag.
			if (!BorderDetails.IsDataPossible(this))
				return true;

			// Empty only when all twelve values are unset; stored keys holding empty values still
			// count as empty.
			if (this.ColorLeft.IsEmpty &&
				this.ColorTop.IsEmpty &&
				this.ColorRight.IsEmpty &&
				this.ColorBottom.IsEmpty &&
				this.WidthLeft.IsEmpty &&
				this.WidthTop.IsEmpty &&
				this.WidthRight.IsEmpty &&
				this.WidthBottom.IsEmpty &&
				this.StyleLeft == BorderStyle.NotSet &&
				this.StyleTop == BorderStyle.NotSet &&
				this.StyleRight == BorderStyle.NotSet &&
				this.StyleBottom == BorderStyle.NotSet)
				return true;

			return false;
		}

		/// <summary>
		/// Clears all properties on the instance.
		/// </summary>
		/// <remarks>
		/// <para>Invoking this method clears all properties on the instance.</para>  
		/// </remarks>
		public void Reset()
		{
			// Clearing an existing bag leaves it in place; none is created when none exists.
			if (viewState != null)
				viewState.Clear();
		}

		/// <summary>
		/// Copies properties from another object.  
		/// </summary>
		/// <param name="source">BorderDetails object to copy properties from.</param>
		/// <remarks>
		/// <para>Properties are copied onto the current instance from the source instance, only if they are not empty on that instance.</para>  
		/// </remarks>
		public void CopyFrom(Infragistics.WebUI.Shared.BorderDetails source)
		{
            // Merge: only non-empty colors, non-empty widths and styles other than NotSet
            // overwrite this instance; a null or unused source changes nothing.
            if (!BorderDetails.IsDataPossible(source))
                return;

			Color color = source.ColorLeft;
			if (!color.IsEmpty)
				this.ColorLeft = color;

			color = source.ColorTop;
			if (!color.IsEmpty)
				this.ColorTop = color;
			
			color = source.ColorRight;
			if (!color.IsEmpty)
				this.ColorRight = color;
			
			color = source.ColorBottom;
			if (!color.IsEmpty)
				this.ColorBottom= color;


			System.Web.UI.WebControls.Unit val = source.WidthLeft;
			if (!val.IsEmpty)
				this.WidthLeft = val;

			val = source.WidthTop;
			if (!val.IsEmpty)
				this.WidthTop = val;
			
			val = source.WidthRight;
			if (!val.IsEmpty)
				this.WidthRight = val;
			
			val = source.WidthBottom;
			if (!val.IsEmpty)
				this.WidthBottom = val;

			System.Web.UI.WebControls.BorderStyle borderStyle = source.StyleLeft;
            if (borderStyle != BorderStyle.NotSet )
				this.StyleLeft = borderStyle;

            borderStyle = source.StyleTop;
            if (borderStyle != BorderStyle.NotSet )
				this.StyleTop = borderStyle;
			
            borderStyle = source.StyleRight;
            if (borderStyle != BorderStyle.NotSet )
				this.StyleRight = borderStyle;
			
            borderStyle = source.StyleBottom;
            if (borderStyle != BorderStyle.NotSet )
				this.StyleBottom = borderStyle;
		}

        /// <summary>
        /// Method to determine if there is data set in this instance.
        /// </summary>
        /// <param name="bd"></param>
        /// <returns></returns>
        public static bool IsDataPossible(BorderDetails bd)
        {
            // True once any key was stored, even an empty value; IsEmpty tells whether real data
            // exists.
            if (bd == null || bd.viewState == null || bd.viewState.Count == 0)
                return false;
            
            return true;        
        }
        #endregion // Public Methods

		#region Public Properties
		/// <summary>
		/// Gets/sets the left border color.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the left border color.</para>  
		/// </remarks>
		/// <seealso cref="ColorRight"/>
		[DefaultValue(typeof(Color), "")]
		[LocalizedDescription("LD_BorderDetails_P_ColorLeft")]
		[NotifyParentProperty(true)]
		public Color ColorLeft
		{
			get 
			{ 
				// Values of the wrong type or missing keys read as Color.Empty; the same holds
				// below for Unit.Empty and NotSet.
				object color = this.ViewState[BorderDetails.ColorLeftID];
				if (color is Color)
				{
					return (Color)color;	
				}
				return Color.Empty;
			}
			set
			{ 
				this.ViewState[BorderDetails.ColorLeftID] = value; 
			} 
		}

		/// <summary>
		/// Gets/sets the top border color.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the top border color.</para>  
		/// </remarks>
		/// <seealso cref="ColorLeft"/>
		[DefaultValue(typeof(Color), "")]
		[LocalizedDescription("LD_BorderDetails_P_ColorTop")]
		[NotifyParentProperty(true)]
		public Color ColorTop
		{
			get	
			{ 
				object color = this.ViewState[BorderDetails.ColorTopID];
				if (color is Color)
				{
					return (Color)color;	
				}
				return Color.Empty;
			}
			set 
			{ 
				this.ViewState[BorderDetails.ColorTopID] = value; 
			}
		}


		

		/// <summary>
		/// Gets/sets the right border color.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the right border color.</para>  
		/// </remarks>
		/// <seealso cref="ColorLeft"/>
		[LocalizedDescription("LD_BorderDetails_P_ColorRight")]
		[NotifyParentProperty(true)]
		[DefaultValue(typeof(Color), "")]
		public Color ColorRight
		{
			get	
			{ 
				object color = this.ViewState[BorderDetails.ColorRightID];
				if (color is Color)
				{
					return (Color)color;	
				}
				return Color.Empty;
			}
			set 
			{ 
				this.ViewState[BorderDetails.ColorRightID] = value; 
			}
		}

		/// <summary>
		/// Gets/sets the bottom border color.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the bottom border color.</para>  
		/// </remarks>
		/// <seealso cref="ColorLeft"/>
		/// <seealso cref="ColorRight"/>
		/// <seealso cref="ColorTop"/>
		[DefaultValue(typeof(Color), "")]
		[LocalizedDescription("LD_BorderDetails_P_ColorBottom")]
		[NotifyParentProperty(true)]
		public Color ColorBottom
		{
			get	
			{ 
				object color = this.ViewState[BorderDetails.ColorBottomID];
				if (color is Color)
				{
					return (Color)color;	
				}
				return Color.Empty;
			}
			set	
			{ 
				this.ViewState[BorderDetails.ColorBottomID] = value; 
			}
		}

		/// <summary>
		/// Gets/sets the left border width.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the left border width.</para>  
		/// </remarks>
		/// <seealso cref="WidthTop"/>
		/// <seealso cref="WidthRight"/>
		/// <seealso cref="WidthBottom"/>
		[LocalizedDescription("LD_BorderDetails_P_WidthLeft")]
		[NotifyParentProperty(true)]
		[DefaultValue(typeof(Unit), "")]
		public Unit WidthLeft
		{
			get	
			{ 
				object borderWidth = this.ViewState[BorderDetails.WidthLeftID];
                if (borderWidth is Unit)
				{
                    return (Unit)borderWidth;	
				}
                return Unit.Empty ;
			}
			set
			{ 
				this.ViewState[BorderDetails.WidthLeftID] = value; 
			}
		}

		/// <summary>
		/// Gets/sets the top border width.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the top border width.</para>  
		/// </remarks>
		/// <seealso cref="WidthLeft"/>
		/// <seealso cref="WidthRight"/>
		/// <seealso cref="WidthBottom"/>
		[DefaultValue(typeof(Unit), "")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_BorderDetails_P_WidthTop")]
		public Unit WidthTop
		{
			get	
			{ 
				object borderWidth = this.ViewState[BorderDetails.WidthTopID];
				if (borderWidth is Unit)
				{
					return (Unit)borderWidth;	
				}
                return Unit.Empty;
			}
			set	
			{ 
				this.ViewState[BorderDetails.WidthTopID] = value; 
			}
		}

	
		/// <summary>
		/// Gets/sets the right border width.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the right border width.</para>  
		/// </remarks>
		/// <seealso cref="WidthLeft"/>
		/// <seealso cref="WidthTop"/>
		/// <seealso cref="WidthBottom"/>
		[DefaultValue(typeof(Unit), "")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_BorderDetails_P_WidthRight")]
		public Unit WidthRight
		{
			get	
			{ 
				object borderWidth = this.ViewState[BorderDetails.WidthRightID];
				if (borderWidth is Unit)
				{
					return (Unit)borderWidth;	
				}
				return Unit.Empty;
			}
			set
			{ 
				this.ViewState[BorderDetails.WidthRightID] = value; 
			}
		}
		
		/// <summary>
		/// Gets/sets the bottom border width.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the bottom border width.</para>  
		/// </remarks>
		/// <seealso cref="WidthLeft"/>
		/// <seealso cref="WidthTop"/>
		/// <seealso cref="WidthRight"/>
		[LocalizedDescription("LD_BorderDetails_P_WidthBottom")]
		[NotifyParentProperty(true)]
		[DefaultValue(typeof(Unit), "")]
		public Unit WidthBottom
		{
			get	
			{ 
				object borderWidth = this.ViewState[BorderDetails.WidthBottomID];
				if (borderWidth is Unit)
				{
					return (Unit)borderWidth;	
				}
				return Unit.Empty;
			}
			set	
			{ 
				this.ViewState[BorderDetails.WidthBottomID] = value; 
			}
		}

		/// <summary>
		/// Gets/sets the left border style.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the left border style.</para>  
		/// </remarks>
		/// <seealso cref="StyleTop"/>
		/// <seealso cref="StyleRight"/>
		/// <seealso cref="StyleBottom"/>
		[LocalizedDescription("LD_BorderDetails_P_StyleLeft")]
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		public BorderStyle StyleLeft
		{
			get	
			{ 
				object borderStyle = this.ViewState[BorderDetails.StyleLeftID];
				if (borderStyle is BorderStyle)
				{
					return (BorderStyle)borderStyle;	
				}
				return BorderStyle.NotSet;
			}
			set	
			{ 
				this.ViewState[BorderDetails.StyleLeftID] = value; 
			}
		}

		/// <summary>
		/// Gets/sets the right border style.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the right border style.</para>  
		/// </remarks>
		/// <seealso cref="StyleLeft"/>
		/// <seealso cref="StyleTop"/>
		/// <seealso cref="StyleBottom"/>
		[NotifyParentProperty(true)]
		[DefaultValue(BorderStyle.NotSet)]
		[LocalizedDescription("LD_BorderDetails_P_StyleRight")]
		public BorderStyle StyleRight
		{
			get	
			{ 
				object borderStyle = this.ViewState[BorderDetails.StyleRightID];
				if (borderStyle is BorderStyle)
				{
					return (BorderStyle)borderStyle;	
				}
				return BorderStyle.NotSet;
			}
			set	
			{ 
				this.ViewState[BorderDetails.StyleRightID] = value; 
			}
		}

		/// <summary>
		/// Gets/sets the top border style.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the top border style.</para>  
		/// </remarks>
		/// <seealso cref="StyleLeft"/>
		/// <seealso cref="StyleRight"/>
		/// <seealso cref="StyleBottom"/>
		[LocalizedDescription("LD_BorderDetails_P_StyleTop")]
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		public BorderStyle StyleTop
		{
			get	
			{ 
				object borderStyle = this.ViewState[BorderDetails.StyleTopID];
				if (borderStyle is BorderStyle)
				{
					return (BorderStyle)borderStyle;	
				}
				return BorderStyle.NotSet;
			}
			set	
			{ 
				this.ViewState[BorderDetails.StyleTopID] = value; 
			}
		}

		/// <summary>
		/// Gets/sets the bottom border style.
		/// </summary>
		/// <remarks>
		/// <para>This property gets or sets the bottom border style.</para>  
		/// </remarks>
		/// <seealso cref="StyleLeft"/>
		/// <seealso cref="StyleTop"/>
		/// <seealso cref="StyleRight"/>
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_BorderDetails_P_StyleBottom")]
		public BorderStyle StyleBottom
		{
			get	
			{ 
				object borderStyle = this.ViewState[BorderDetails.StyleBottomID];
				if (borderStyle is BorderStyle)
				{
					return (BorderStyle)borderStyle;	
				}
				return BorderStyle.NotSet;
			}
			set	
			{ 
				this.ViewState[BorderDetails.StyleBottomID] = value; 
			}
		}


        #endregion // Public Properties

		#region Member Variables

		//  IDs used for serialization
		internal const string ColorLeftID = "A";
		internal const string ColorRightID = "B";
		internal const string ColorTopID = "C";
		internal const string ColorBottomID = "D";

		internal const string StyleLeftID = "E";
		internal const string StyleRightID = "F";
		internal const string StyleTopID = "G";
		internal const string StyleBottomID = "H";

		internal const string WidthLeftID = "K";
		internal const string WidthRightID = "L";
		internal const string WidthTopID = "M";
		internal const string WidthBottomID = "N";

		private bool isTrackingViewState;
		private StateBag viewState;

		#endregion Member Variables

		#region Inernal Stuff

		#region IStateManager

		/// <summary>
		/// Protected property
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected StateBag ViewState
		{
			get	
			{ 
				// Created on first use and starts tracking if this instance already does.
				if (this.viewState == null)
				{
					this.viewState = new StateBag(false);
					if (this.isTrackingViewState)
					{
						((IStateManager)this.viewState).TrackViewState();
					}
				}
				return this.viewState;
			}
		}
		#endregion IStateManager

		#region #IStateManager

		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return this.isTrackingViewState;
			}
		}

		/// <summary>
		/// Loading goes through the property, so a bag exists to receive saved state.
		/// </summary>
		void  IStateManager.LoadViewState( object savedState )
		{
			((IStateManager)ViewState).LoadViewState( savedState);
		}

		/// <summary>
		/// Null when nothing was ever set, so unused borders add nothing to page state.
		/// </summary>
		object  IStateManager.SaveViewState()
		{
			if (this.viewState != null)
			{
				return ((IStateManager)this.viewState).SaveViewState();
			}
			return null;
		}

		/// <summary>
		/// The flag is kept so a bag created later also tracks.
		/// </summary>
		void  IStateManager.TrackViewState()
		{
			this.isTrackingViewState = true;
			if (this.viewState !=null)
			{
				((IStateManager)this.viewState).TrackViewState();
			}
		}
		
		#endregion #IStateManager
		#endregion Inernal Stuff



	}
	#endregion // BorderDetails
}
