using System;
using System.Drawing;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.WebControls;

using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// This class defines the rectangle area
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[PersistenceMode(PersistenceMode.InnerProperty)]
	public class Rectangle : IStateManager
	{
		#region "Constructors"

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="trackViewState">tracking View State</param>
		internal Rectangle(bool trackViewState)
		{
			// Decides whether the StateBag, created later, starts tracking changes.
			this.isTrackingViewState = trackViewState;
		}
		#endregion  //"Constructors"
		

		#region "Properties"

			#region "Public Properties"

				#region "Top"
				/// <summary>
				/// Gets or sets top value.
				/// </summary>
				[LocalizedDescription("LD_Rectangle_P_Top")]
				[NotifyParentProperty(true)]
				[DefaultValue(typeof(Unit), "")]
				public Unit Top
				{
					get	
					{ 
						// Edges read as Unit.Empty when the key is missing or holds a value of
						// another type.
						object oUnit = this.ViewState["top"];
						if (oUnit is Unit)
							return (Unit)oUnit;	
						return Unit.Empty;
					}
					set	
					{ 
						this.ViewState["top"] = value; 
					}
				}
							#endregion Top
        
				#region "Left"
				/// <summary>
				/// Gets or sets left value.
				/// </summary>
				[LocalizedDescription("LD_Rectangle_P_Left")]
				[NotifyParentProperty(true)]
				[DefaultValue(typeof(Unit), "")]
				public Unit Left
				{
					get	
					{ 
						object oUnit = this.ViewState["left"];
						if (oUnit is Unit)
							return (Unit)oUnit;	
						return Unit.Empty;
					}
					set	
					{ 
						this.ViewState["left"] = value; 
					}
				}
			#endregion Left

				#region "Right"
				/// <summary>
				/// Gets or sets the rigth value.
				/// </summary>
				[LocalizedDescription("LD_Rectangle_P_Right")]
				[NotifyParentProperty(true)]
				[DefaultValue(typeof(Unit), "")]
				public Unit Right
				{
					get	
					{ 
						object oUnit = this.ViewState["right"];
						if (oUnit is Unit)
							return (Unit)oUnit;	
						return Unit.Empty;
					}
					set	
					{ 
						this.ViewState["right"] = value; 
					}
				}
				#endregion Right
        
				#region "Bottom"
				/// <summary>
				/// Gets or sets the bottom value.
				/// </summary>
				[LocalizedDescription("LD_Rectangle_P_Bottom")]
				[NotifyParentProperty(true)]
				[DefaultValue(typeof(Unit), "")]
				public Unit Bottom
				{
					get	
					{ 
						object oUnit = this.ViewState["bottom"];
						if (oUnit is Unit)
							return (Unit)oUnit;	
						return Unit.Empty;
					}
					set	
					{ 
						this.ViewState["bottom"] = value; 
					}
				}

				#endregion Bottom
			#endregion "Public Properties"
		#endregion Properties

		#region "Methods"
			#region "Public Methods"
				#region "ToString"

				/// <summary>
				/// Converts the value of the rectangle to its equivalent string representation. 
				/// </summary>
				/// <returns>A string containing top, left, right, bottom.</returns>
				public override String ToString()
				{
					// Only set edges are listed, comma-separated, e.g. "top=3px, left=5px"; all
					// empty gives "".
					string str = "";
					if (!Top.IsEmpty)
						str += "top=" + Top.ToString();

					if (!Left.IsEmpty)
					{
						if (str.Length > 0)
							str += ", ";

						str += "left=" + Left.ToString();
					}

					if (!Right.IsEmpty)
					{
						if (str.Length > 0)
							str += ", ";
						str += "right=" + Right.ToString();
					}

					if (!Bottom.IsEmpty)
					{
						if (str.Length > 0)
							str += ", ";
						str += "bottom=" + Bottom.ToString();
					}

					return str;
				}
				#endregion "ToString"

				#region "IsEmpty"
				/// <summary>
				/// Finds if has any data in top, left, right and bottom.
				/// </summary>
				/// <returns>true/false</returns>
				public bool IsEmpty()
				{
					// A missing or empty bag returns true without reading the properties, which
					// would create the bag.
					if (!Rectangle.IsDataPossible(this))
						return true;

					if (this.Top.IsEmpty && this.Left.IsEmpty && this.Right.IsEmpty && this.Bottom.IsEmpty)
						return true;

					return false;
				}
			#endregion "IsEmpty"

				#region "QCopy"

				/// <summary>
				/// Copies the rectangle object values into the corresponding properties.
				/// </summary>
				/// <param name="rect">The value to be copied.</param>
				public void Copy( Rectangle rect )
				{
                    // Merge rather than replace: only the source's non-empty edges overwrite this
                    // instance; its other edges are kept.
                    if (!Rectangle.IsDataPossible(rect))
                        return;

					Unit value = rect.Bottom;
					if (!value.IsEmpty)
						this.Bottom = value;

					value = rect.Left;
					if (!value.IsEmpty)
						this.Left = value;

					value = rect.Top;
					if (!value.IsEmpty)
						this.Top = value;

					value = rect.Right;
					if (!value.IsEmpty)
						this.Right = value;
				}
			#endregion "QCopy"

				#region "QReset"
				/// <summary>
				/// Removes all settings.
				/// </summary>
				public void Reset()
				{
					// Clearing an existing bag leaves it in place; no bag is created when none
					// exists.
					if (this.viewState != null)
						this.viewState.Clear();
				}
				#endregion "QReset"

       #endregion "Public Methods"

		#region "Protected Methods"
       
				#region "IsDataPossible"
				/// <summary>
				/// Determins if there is any data in the rect.
				/// </summary>
				/// <param name="rect"></param>
				/// <returns></returns>
				internal static bool IsDataPossible( Rectangle rect )
				{
					// True only if some key was ever stored; an edge set to Unit.Empty still
					// counts, so IsEmpty checks the values too.
					return (rect != null && rect.viewState != null && rect.viewState.Count > 0);
				}

				#endregion "IsDataPossible"

                #region "QEquals"
				/// <summary>
				/// Determins whether specified object is a Rectangle and is equal to this instance.
				/// </summary>
				/// <param name="obj"></param>
				/// <returns></returns>
				public override bool Equals(object obj)
				{
					// Equality compares the four edge values, but GetHashCode stays
					// reference-based.
					if (!(obj is Rectangle))
						return false;
					
					Rectangle val = (Rectangle)obj;
					if (!this.Left.Equals(val.Left))
						return false;
					
					if (!this.Top.Equals(val.Top))
						return false;

					if (!this.Right.Equals(val.Right))
						return false;

					if (!this.Bottom.Equals(val.Bottom))
						return false;

					return true;
				}

				#endregion //"QEquals"

				#region "GetHashCode"
				/// <summary>
				/// Returns the hash function.
				/// </summary>
				/// <returns></returns>
				public override int GetHashCode()
				{				
					return base.GetHashCode();
				}
				#endregion //"GetHashCode"
        
			#endregion "Protected Methods"
		#endregion Methods

		#region "Interface Implementation"
			#region "IStateManager"

				#region "ViewState"
				/// <summary>
				/// Protected
				/// </summary>
				[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
				[Browsable(false)]
				protected StateBag ViewState
				{
					get
					{ 
						// Created on first use and starts tracking if this instance already does,
						// so later changes are saved.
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
				#endregion "ViewState"

				#region #IStateManager
		
				bool IStateManager.IsTrackingViewState
				{
					get
					{
						return this.isTrackingViewState;
					}
				}

				/// <summary>
				/// Loading goes through the property, so the bag is created if needed before it
				/// receives saved state.
				/// </summary>
				void  IStateManager.LoadViewState( object savedState )
				{
					((IStateManager)ViewState).LoadViewState( savedState);
				}
				/// <summary>
				/// Null when nothing was ever set, so unused instances add nothing to page state.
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
			#endregion "IStateManager"
		#endregion "Interface Implementation"

		#region Member Variables

		private bool isTrackingViewState;
		private StateBag viewState;

		#endregion Member Variables
	}
	#region "Margin class"
	/// <summary>
	/// This class defines Margins for a web control
	/// </summary>
	public class Margin : Rectangle
	{
		#region Constructors
		/// <summary>
		/// Class constructor
		/// </summary>
		public Margin() : base(false)
		{
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="trackViewState">Whether viewstate should be tracked. True or False</param>
		internal Margin( bool trackViewState):base(trackViewState)
		{
		}
        
		#endregion Constructors
	}
	#endregion
	#region "Padding class"
	/// <summary>
	/// This class defines Padding for a web control
	/// </summary>
	/// <remarks>
	/// <para>This class is a derivative of the Rectangle class, and it's used to create the Padding property of some controls. </para>
	/// <para>You can use the Padding property to increase the space between an element and its border. Because the border is displayed between the padding and the margin, the padding distance also depends on the width of the border.</para>
	/// <para>Typically, the value of the Padding property is set to a non-negative integer, defining a padding distance in pixels. </para>
	/// </remarks>
	public class Padding : Rectangle
	{
		#region Constructors
		/// <summary>
		/// Class constructor
		/// </summary>
		public Padding() : base(false)
		{
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="trackViewState">Whether viewstate should be tracked. True or False</param>
		internal Padding( bool trackViewState):base(trackViewState)
		{
		}
        
		#endregion Constructors
	}
	#endregion
}
