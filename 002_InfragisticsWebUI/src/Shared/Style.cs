using System;
using System.Drawing;
using System.Collections;
using System.Text;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;

using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.Shared
{
	public class Style:System.Web.UI.WebControls.Style,IStateManager
	{
		internal const string BackgroundImageID = "A";
		internal const string CustomRulesID = "B";
		internal const string CursorID = "C";

        #region Member Variables

        private Padding padding;
		private Margin margin;
		private BorderDetails borderDetails;

		// used for updating designer view
		private object designerOwner;
		private string ownerPropName;

		#endregion  // Member Variables
		
		#region Ctor

		// constructors
		public Style()
		{
		}


		/// <summary>
		/// Passing true starts tracking at once, so values set afterwards are kept across
		/// postbacks.
		/// </summary>
		public Style( bool trackViewState )
		{
			// start tracking changes if told to
			if ( trackViewState )
				base.TrackViewState();
		}

        #endregion //Ctor

		#region Properties

        #region BackgroundImage

        [LocalizedDescription("LD_Style_P_BackgroundImage")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Editor(typeof(Infragistics.WebUI.Design.FilePathUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string BackgroundImage
        {
            get
            {
                object val = base.ViewState[BackgroundImageID];

                // An unset or non-string entry reads as an empty string, never null.
                return val is string ? (string)val : string.Empty;
            }
            set
            {
                base.ViewState[BackgroundImageID] = value;
            }
        }

        #endregion //BackgroundImage

        #region CustomRules

        [LocalizedDescription("LD_Style_P_CustomRules")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string CustomRules
        {
            get
            {
                object val = base.ViewState[CustomRulesID];

                return val is string ? (string)val : string.Empty;
            }
            set { base.ViewState[CustomRulesID] = value; }
        }

        #endregion //CustomRules

        #region Cursor

        [ NotifyParentProperty( true )]
		[LocalizedDescription("LD_Style_P_Cursor")]
        [DefaultValue(Cursors.NotSet)]
		public Cursors Cursor
		{
			get
			{
				object value = base.ViewState[CursorID];

				// Anything other than a Cursors value reads as NotSet.
				return value is Cursors ? (Cursors)value : Cursors.NotSet;
			}
			set
			{
				this.ViewState[CursorID] = value;
			}
		}

        #endregion //Cursor

        #region Margin

        [ NotifyParentProperty( true )]
		[LocalizedDescription("LD_Style_P_Margin")]
		public Margin Margin
		{
			get
			{
				// Created lazily with the owner's current tracking state, so changes made after
				// tracking starts are saved.
				if ( this.margin == null )
					this.margin = new Margin( base.IsTrackingViewState );

				return this.margin;
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeMargin()
		{
			// The designer persists a margin only when it exists and holds values.
			return this.margin != null && false == this.margin.IsEmpty();
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetMargin()
		{
			// Nothing is reset when there is no margin data, so the designer is not notified
			// needlessly.
			if ( this.HasMargin )
			{
				this.margin.Reset();

				UpdateDesigner( this.designerOwner, this.ownerPropName );
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool HasMargin
		{
			get { return Rectangle.IsDataPossible( this.margin ); }
		}
        #endregion //Margin

        #region Padding

        [ NotifyParentProperty( true )]
		[LocalizedDescription("LD_Style_P_Padding")]
		public Padding Padding
		{
			get
			{
				if ( this.padding == null )
					this.padding = new Padding( base.IsTrackingViewState );

				return this.padding;
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializePadding()
		{
			return this.padding != null && false == this.padding.IsEmpty();
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetPadding()
		{
			if ( this.HasPadding )
			{
				this.padding.Reset();

				UpdateDesigner( this.designerOwner, this.ownerPropName );
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool HasPadding
		{
			get { return Rectangle.IsDataPossible( this.padding ); }
		}

        #endregion //Padding

        #region BorderDetails

        [ NotifyParentProperty( true )]
		[LocalizedDescription("LD_Style_P_BorderDetails")]
		public BorderDetails BorderDetails
		{
			get
			{
				if ( this.borderDetails == null )
					this.borderDetails = new BorderDetails( base.IsTrackingViewState );

				return this.borderDetails;
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeBorderDetails()
		{
			return this.borderDetails != null && false == this.borderDetails.IsEmpty();
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetBorderDetails()
		{
			if ( this.HasBorderDetails )
			{
				this.borderDetails.Reset();

				UpdateDesigner( this.designerOwner, this.ownerPropName );
			}
		}

		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool HasBorderDetails
		{
			get { return  Infragistics.WebUI.Shared.BorderDetails.IsDataPossible( this.borderDetails ); }
		}

        #endregion //BorderDetails

		#endregion // Properties

		#region Methods

        #region ToString

        public override string ToString()
		{
			string retValue = string.Empty;
			
			// An empty style yields an empty string; a missing resource also falls back to the
			// empty string.
			if ( HasData( false ) )
			{
				try
				{
					retValue = SR.GetString("ToString_HasData");
				}
				catch ( MissingManifestResourceException )
				{
				}
			}
			
			return retValue;
		}
        #endregion //ToString

		#region Reset

		public override void Reset()
		{
			Reset( false );
		}
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void Reset( bool control )
		{
			// fore and bg color have to be reset for both standard and custom styles
			if ( control )
			{
				this.BackColor = Color.Empty;
				this.ForeColor = Color.Empty;

				this.BorderColor = Color.Empty;
				this.BorderWidth = Unit.Empty;
				this.BorderStyle = BorderStyle.NotSet;
      
				this.Font.Bold = false;
                this.Font.Italic = false;
				this.Font.Underline = false;
                this.Font.Overline = false;
				this.Font.Strikeout = false;
                this.Font.Size = FontUnit.Empty;
				this.Font.Name = string.Empty;
			}
			
			// otherwise use the base for normal style
			else
			{
				// Base reset leaves width and height set to zero, which would count as set data,
				// so they are cleared to Unit.Empty below.
				base.Reset();

				// Base sets width, height to Unit(0) which we don't want.  Unlike the font color 
				// properties those are required to be considered as having been set. So, just
				// set them to default/unset values.
				base.Width = Unit.Empty;
				base.Height = Unit.Empty;
			}

			// Only unique for Style
			if ( null != base.ViewState["C"] )
				base.ViewState.Remove( "C" );

			
			if ( null != base.ViewState["A"] )
				base.ViewState.Remove( "A" );


			if ( null != base.ViewState["B"] )
				base.ViewState.Remove( "B" );

			if ( null != this.margin )
				this.margin.Reset();

			if ( null != this.padding )
				this.padding.Reset();

		
			if ( null != this.borderDetails )
				this.borderDetails.Reset();
		}

        #endregion //Reset

        #region CopyFrom

        public override void CopyFrom(System.Web.UI.WebControls.Style s) 
		{
			// Copying from itself or from null leaves this style unchanged.
			if (s == this || s == null) 
				return;
			try 
			{
				base.CopyFrom(s);
			} 
			catch ( NullReferenceException ) 
			{
				return;
			}

			// Also copy Style-specific fields
			if ( false == s is Style ) 
				return;

			Style converted = s as Style;
			
			string s2 = converted.BackgroundImage;
			if ( s2.Length > 0 ) 
				this.BackgroundImage = s2;
			
			s2 = converted.CustomRules;
			if ( s2.Length > 0 ) 
				this.CustomRules = s2;
			
			Cursors cs2 = converted.Cursor;
			if ( cs2 != Cursors.NotSet ) 
				this.Cursor = cs2;

			if ( Rectangle.IsDataPossible( converted.margin ) )
				this.Margin.Copy( converted.margin );

			if ( Rectangle.IsDataPossible( converted.padding ) )
				this.Padding.Copy( converted.padding );

			if ( Infragistics.WebUI.Shared.BorderDetails.IsDataPossible( converted.borderDetails ) )
				this.BorderDetails.CopyFrom( converted.borderDetails );


		}
        #endregion //CopyFrom

        #region IsFontEmpty
        [EditorBrowsable( EditorBrowsableState.Never )]
		public bool IsFontEmpty()
		{
			FontInfo fi = this.Font;

			// A font counts as set once it has a name, whatever its size or flags.
			if (null != fi.Name && fi.Name.Length > 0)
				return false;
			return fi.Size.IsEmpty && !fi.Bold && !fi.Italic && !fi.Overline && !fi.Strikeout && !fi.Underline;
		}
		#endregion //IsFontEmpty

		#region IsEmpty

		/// <summary>
		/// Returns true if none of the key members of the style that would affect the control are set.
		/// </summary>
		/// <returns>true if style is empty, false otherwise</returns>
		public bool IsEmpty()
		{
			return false == this.HasData( false );
		}

		#endregion //IsEmpty

		#region Merge

		[ EditorBrowsable(EditorBrowsableState.Never) ]
        public void Merge( Infragistics.WebUI.Shared.Style s, bool reset )
        {
            // if this is not the same object and reset was true then reset all properties
            if ( reset && s != this )
                this.Reset();

            // A null source with reset true still leaves this style reset.
            if ( s == null )
                return;

            Color c = this.BackColor;
            Color f = this.ForeColor;
            Color f2 = this.BorderColor;

            // Base CopyFrom overwrites colors when the source has them set; the saved values are
            // put back below where the source color is Transparent.
            try
            {
                // copy all settings to this style
                base.CopyFrom( s );
            }
            catch ( NullReferenceException )
            {
                return;
            }

            // If the colors from the two instances are the same as the original colors
            // set them back to the base instance colors because a html color constant maps
            // to a transparent color, which means they were not set
            if ( s.BackColor.Equals( Color.Transparent ) )
                this.BackColor = c;

            if ( s.ForeColor.Equals( Color.Transparent ) )
                this.ForeColor = f;

			if ( s.BorderColor.Equals( Color.Transparent ) )
				this.BorderColor = f2;

            string s2 = s.BackgroundImage;
            // Only non-empty source values overwrite, so merging never clears a value that is
            // already set here.
            if ( s2.Length > 0 )
                this.BackgroundImage = s2;

            s2 = s.CustomRules;
            if ( s2.Length > 0 )
                this.CustomRules = s2;

            Cursors cs = s.Cursor;
            if ( cs != Cursors.NotSet )
                this.Cursor = cs;

            if ( Rectangle.IsDataPossible( s.margin ) )
                this.Margin.Copy( s.margin );

			if ( Rectangle.IsDataPossible( s.padding ) )
				this.Padding.Copy( s.padding );

			if ( Infragistics.WebUI.Shared.BorderDetails.IsDataPossible( s.borderDetails ) )
				this.BorderDetails.CopyFrom( s.borderDetails );

				
        }

        #endregion //Merge

        #region HasData


        [EditorBrowsable( EditorBrowsableState.Never )]
		public static bool HasData( Style s )
		{
			return HasData( s, false );
		}

        [EditorBrowsable( EditorBrowsableState.Never )]
		public static bool HasData( Style s, bool control )
		{
			return s != null && s.HasData( control );
		}

		/// <summary>
		/// True when any base or extra property is set; the result drives IsEmpty and ToString.
		/// </summary>
		private bool HasData( bool control )
		{
			// if any of the properties is set then the style has data, color
			// and font are tested regardless of whether its a style or a control
			// width and height don't exist in control
			if ( this.BackColor.IsEmpty == false || 
				 this.BorderColor.IsEmpty == false || 
				 this.ForeColor.IsEmpty == false ||
				 this.BorderWidth.IsEmpty == false ||
				 this.BorderStyle != BorderStyle.NotSet ||
				 this.CssClass.Length > 0 || 
				 this.IsFontEmpty() == false )
				return true;

			// Width and height count only for a full style; with control set they are ignored.
			if ( false == control )
			{
				if ( !this.Height.IsEmpty || !this.Width.IsEmpty )
					return true;
			
			}

			if ( this.Cursor != Cursors.NotSet ||
				 this.BackgroundImage.Length > 0 ||
				 this.CustomRules.Length > 0 )
				return true;

			// The sub-objects are read through their fields so that testing for data never creates
			// them.
			if ( this.margin != null && this.margin.IsEmpty() == false )
				return true;

			if ( this.padding != null && this.padding.IsEmpty() == false )
				return true;

			if ( this.borderDetails != null && this.borderDetails.IsEmpty() == false )
				return true;

			return false;
		}	

        #endregion //HasData

        #region Save and Load  ViewState

		/// <summary>
		/// Only sub-objects that already exist start tracking; later ones pick up tracking from the
		/// Margin, Padding and BorderDetails getters.
		/// </summary>
		void IStateManager.TrackViewState()
		{
			// track property changes
			base.TrackViewState();

			// track changes for composite members
			if ( this.margin != null )
				( (IStateManager)this.margin ).TrackViewState();

			if ( this.padding != null )
				( (IStateManager)this.padding ).TrackViewState();

			if ( this.borderDetails != null )
				( (IStateManager)this.borderDetails ).TrackViewState();
		}
		
		void IStateManager.LoadViewState(object savedState)
		{
			// If there is no view state, exit the method.
			if ( null == savedState )
				return;

			object[]  subObjectStates = null;

			if (savedState is object[])
			{
				subObjectStates = (object[])savedState;

				// An empty array carries no base state, so nothing is loaded at all.
				if ( subObjectStates.Length < 1 )
					return;

				// Initialize the style elements of the view state array.
				savedState = subObjectStates[0];

				// This style has padding.
				if ( subObjectStates.Length > 1 && subObjectStates[1] != null ) 
					( (IStateManager)this.Padding ).LoadViewState(subObjectStates[1]);

				// This style has border details.
				if ( subObjectStates.Length > 2 && subObjectStates[2] != null ) 
					( (IStateManager)this.BorderDetails ).LoadViewState(subObjectStates[2]);

				// This style has margins. 
				if ( subObjectStates.Length > 3 && subObjectStates[3] != null ) 
					( (IStateManager)this.Margin ).LoadViewState(subObjectStates[3]);
			}
	
			// Runs after the sub-objects load, with savedState now holding slot 0 when an array
			// came in.
			base.LoadViewState( savedState );
		}

		object IStateManager.SaveViewState() 
		{
			// Slot order is fixed: 0 base style, 1 padding, 2 border details, 3 margin.
			// LoadViewState reads the same positions, so changing one means changing both.
			object[] savedState = new object[ 4 ];
			int index = 0;
			
			savedState[index++] = base.SaveViewState();

			savedState[index++] = this.HasPadding ? ( (IStateManager)this.padding ).SaveViewState() : null;
			savedState[index++] = this.HasBorderDetails ? ( (IStateManager)this.borderDetails ).SaveViewState() : null;
			savedState[index++] = this.HasMargin ? ( (IStateManager)this.margin ).SaveViewState() : null;

			// shrink the savedState array to exclude unnecessary(null) elements, 
			// but leave at least one element in the array. 
			while ( --index > 0 ) 
			{
				if ( savedState[index] != null ) 
					break;
			}
			
			// When every sub-object slot is null, only the base state is returned, not an array;
			// LoadViewState passes such a non-array value straight to the base.
			if ( index <= 0 )
				return savedState[0];

			object[] shrinkElements = new object[ ++index ];

			// Copy the non-null elements into the 
			// returned saved state elements array.
			while ( index-- > 0 )
				shrinkElements[index] = savedState[index];

			return shrinkElements;
		}

        #endregion //Save and Load  ViewState

        #region SetDirty
		internal void SetDirty()
		{
			ICollection keys = this.ViewState.Keys;

			// Marks every stored key dirty so all current values are written out in the next saved
			// state.
			foreach ( string key in keys )
			{
				this.ViewState.SetItemDirty( key, true );
			}
		}
        #endregion //SetDirty

        #region Design Time Support

        /// <summary>
        /// The owner and property name are kept so later Reset calls can notify the designer.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
		public void SetDesignerOwner( System.Object control, string ownerPropName )
		{
			this.designerOwner = control;
			this.ownerPropName = ownerPropName;
		}

		/// <summary>
		/// Returns null outside a design host, when the control has no site or no designer; runtime
		/// callers get no side effects.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public static ControlDesigner UpdateDesigner( System.Object control, string propName )
		{
			// inorder for us to get to the designer we first need to 
			// locate the site from the control and designer host
			System.ComponentModel.ISite ownerSite = ( control is System.ComponentModel.IComponent ) ? 
				( ( System.ComponentModel.IComponent )control ).Site : null;

			if ( null == ownerSite )
				return null;

			// get the current service object
			System.Object cc = null,
				service = ownerSite.GetService( typeof( IDesignerHost ) );

			// the service should be the designer host
			if ( service is IDesignerHost )
			{
				// extract the component change service 
				// from the designer host
				cc = ( ( IDesignerHost )service ).GetService( 
					typeof( IComponentChangeService ) );

				// get the designer from the designer host
				service = ( ( IDesignerHost )service ).GetDesigner( 
					( System.ComponentModel.IComponent )control );
			}

			// exit if we couldn't get the designer
			if ( !( service is System.Web.UI.Design.ControlDesigner ) )
				return null;

			// find out if the component change service
			// is valid, if so fire off an update event
			if ( cc is IComponentChangeService )
			{
				// Notify the control that the property changed, ignore if propName not provided
				MemberDescriptor md = (MemberDescriptor)(propName == null ? null : TypeDescriptor.GetProperties( control )[propName]);
				( ( System.ComponentModel.Design.IComponentChangeService )cc ).OnComponentChanged( ( System.ComponentModel.IComponent )control, md, null, null );
			}

			return (System.Web.UI.Design.ControlDesigner)service;
		}

        #endregion // Design Time Support

        #endregion //Methods
	}
}
