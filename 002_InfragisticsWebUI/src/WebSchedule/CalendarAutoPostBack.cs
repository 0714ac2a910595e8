using System;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.ComponentModel;
using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.WebSchedule
{
	#region CalendarAutoPostBack

	/// <summary>
	/// Incapsulates properties which define whether auto postback will happen when a specific event occurs.
	/// </summary>
	public class CalendarAutoPostBack
	{
		#region Private Members
		/// <summary>
		/// These keys share the owner's StateBag with the owner's other entries, so they must not
		/// match any key the owner uses.
		/// </summary>
		internal const string MonthChangedID	= "MonthID";
		internal const string ValueChangedID	= "ValueID";
		WebCalendar owner;
		#endregion //Private Members

		#region Public Members

		/// <summary>
		/// Creates a new CalendarAutoPostBack object.
		/// </summary>
		public CalendarAutoPostBack( WebCalendar owner)
		{
			if (owner == null)
				throw new System.ArgumentException("Null parameter in constructor of CalendarAutoPostBack is not allowed");
			this.owner = owner;
		}

		#endregion // Public Members
		#region Protected Members
		System.Web.UI.StateBag ViewState
		{
			get
			{
				
				// No separate bag is kept here; values are read from and written to the owning
				// calendar's bag.
				return owner.GetBag();
			}
		}
		#endregion // Protected Members
		#region Public Methods

		#region ValueChanged
		///<summary>
		///Gets/Sets wheather autopostback will happen when value is changed.
		///</summary>
		[
		DefaultValue(false),
		LocalizedDescription("LD_CalendarAutoPostBack_ValueChanged"),
		NotifyParentProperty(true)
		]
		public bool ValueChanged
		{
			get
			{
				object val = ViewState[ValueChangedID]; 
				// A missing entry reads as false, which matches DefaultValue(false).
				return ( val is bool) ? (bool) val : false;
			}
			set
			{
				ViewState[ValueChangedID] = value;
			}
		}
		#endregion //ValueChanged

		#region VisibleMonthChanged
		///<summary>
		///Gets/Sets wheather autopostback will happen when visible month is changed.
		///</summary>
		[
		DefaultValue(false),
		LocalizedDescription("LD_CalendarAutoPostBack_VisibleMonthChanged"),
		NotifyParentProperty(true)
		]
		public bool VisibleMonthChanged
		{
			get
			{
				object val = ViewState[MonthChangedID]; 
				return ( val is bool) ? (bool) val : false;
			}
			set
			{
				ViewState[MonthChangedID] = value;
			}
		}
		#endregion //VisibleMonthChanged

		#region ToString
		/// <summary>
		/// Returns the events with autopostback enabled.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string retVal = string.Empty;
			// With both switches on the text is "VisibleMonthChanged, ValueChanged".
			if (VisibleMonthChanged)
				retVal = "VisibleMonthChanged";
			if (ValueChanged)
			{
				if (retVal.Length > 0) retVal = retVal + ", ";
				return retVal + "ValueChanged";
			}
			return retVal;
		}
		#endregion // ToString

		#region Reset
		/// <summary>
		/// Resets the AutoPostback.
		/// </summary>
		public void Reset()
		{
			// Removes only these two keys, so the rest of the owner's shared bag is left alone.
			if (ViewState[MonthChangedID] != null) 
				ViewState.Remove(MonthChangedID);
            
			if (ViewState[ValueChangedID] != null) 
				ViewState.Remove(ValueChangedID);
		}
		#endregion // Reset

		#region HasData
		internal bool HasData()
		{
			return VisibleMonthChanged || ValueChanged;
		}
		#endregion // HasData

		#endregion //Public Methods
	}
	#endregion //CalendarAutoPostBack
}
