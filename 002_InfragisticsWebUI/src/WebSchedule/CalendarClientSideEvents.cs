using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Design;
using System.ComponentModel.Design.Serialization;

using System.Security.Permissions;

namespace Infragistics.WebUI.WebSchedule
{
	#region CalendarClientSideEvents

	/// <summary>
	/// Summary description for CalendarClientSideEvents.
	/// </summary>
	public class CalendarClientSideEvents : IStateManager
	{

		#region Private Members
		/// <summary>
		/// Created lazily by the ViewState property, so it stays null until a handler is set or
		/// view state is loaded; HasData, Copy and SaveViewState depend on that null to mean
		/// nothing was stored.
		/// </summary>
		internal StateBag viewState;

		// when tracking view state, update the respective flag
		internal bool isTrackingViewState = false;

		/// <summary>
		/// These single-letter strings are the StateBag keys for the handler names. Changing one
		/// makes view state saved under the old key unreadable.
		/// </summary>
		internal const string InitializeCalendarID	= "A";
		internal const string DateClickedID			= "B";
		internal const string MonthChangedID		= "C";
		internal const string MonthChangingID		= "D";
		internal const string ValueChangedID		= "E";
		internal const string ValueChangingID		= "F";
		internal const string RenderDayID			= "G";
		#endregion //Private Members

		#region Public Members

		/// <summary>
		/// Creates a new CalendarClientSideEvents object.
		/// </summary>
		public CalendarClientSideEvents( )
		{
		}

		/// <summary>
		/// Creates a new CalendarClientSideEvents object.
		/// </summary>
		/// <param name="isTrack"></param>
		internal CalendarClientSideEvents( bool isTrack )
		{
			// Tracking from construction means later assignments are marked dirty and written to
			// view state.
			if (isTrack) ((IStateManager)this).TrackViewState();
		}

		#endregion //Public Members

		#region Public Methods

		#region InitializeCalendar
		/// <summary>
		/// Fires before Component is rendered.
		/// </summary>
		[
		DefaultValue(""),
		LocalizedDescription("LD_CalendarClientSideEvents_InitializeCalendar"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oCalendar"),
		NotifyParentProperty(true),
		Editor(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(UITypeEditor))
		]
		public string InitializeCalendar
		{
			get
			{
				object val = ViewState[InitializeCalendarID]; 
				// A missing or non-string entry reads as empty, so callers can test Length without
				// a null check.
				return ( val is string) ? (string) val : string.Empty;
			}
			set
			{
				// Assigning null removes the key from the StateBag, and the getter then returns
				// empty again.
				ViewState[InitializeCalendarID] = value;
			}
		}
		#endregion //InitializeCalendar

		#region DateClicked
		/// <summary>
		/// Fires when a page element is clicked.
		/// </summary>
		[
		Infragistics.WebUI.Design.ClientSideEventArguments("oCalendar, oDate, oEvent"),
		LocalizedDescription("LD_CalendarClientSideEvents_DateClicked"),
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(UITypeEditor))
		]
		public string DateClicked
		{
			get
			{
				object val = ViewState[DateClickedID]; 
				return ( val is string) ? (string) val : string.Empty;
			}
			set
			{
				ViewState[DateClickedID] = value;
			}
		}

		#endregion //DateClicked

		#region MonthChanged
		/// <summary>
		/// Fires after month is changed.
		/// </summary>
		[
		DefaultValue(""),
		LocalizedDescription("LD_CalendarClientSideEvents_MonthChanged"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oCalendar, oDate, oEvent"),
		NotifyParentProperty(true),
		Editor(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(UITypeEditor))
		]
		public string MonthChanged
		{
			get
			{
				object val = ViewState[MonthChangedID]; 
				return ( val is string) ? (string) val : string.Empty;
			}
			set
			{
				ViewState[MonthChangedID] = value;
			}
		}
		#endregion //MonthChanged

		#region MonthChanging
		/// <summary>
		/// Fires before month is changed.
		/// </summary>
		[
		DefaultValue(""),
		LocalizedDescription("LD_CalendarClientSideEvents_MonthChanging"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oCalendar, oDate, oEvent"),
		NotifyParentProperty(true),
		Editor(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(UITypeEditor))
		]
		public string MonthChanging
		{
			get
			{
				object val = ViewState[MonthChangingID]; 
				return ( val is string) ? (string) val : string.Empty;
			}
			set
			{
				ViewState[MonthChangingID] = value;
			}
		}
		#endregion //MonthChanging

		#region ValueChanged
		/// <summary>
		/// Fires after value is changed.
		/// </summary>
		[
		DefaultValue(""),
		LocalizedDescription("LD_CalendarClientSideEvents_ValueChanged"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oCalendar, oDate, oEvent"),
		NotifyParentProperty(true),
		Editor(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(UITypeEditor))
		]
		public string ValueChanged
		{
			get
			{
				object val = ViewState[ValueChangedID]; 
				return ( val is string) ? (string) val : string.Empty;
			}
			set
			{
				ViewState[ValueChangedID] = value;
			}
		}
		#endregion //ValueChanged

		#region ValueChanging
		/// <summary>
		/// Fires before value is changed.
		/// </summary>
		[
		DefaultValue(""),
		LocalizedDescription("LD_CalendarClientSideEvents_ValueChanging"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oCalendar, oDate, oEvent"),
		NotifyParentProperty(true),
		Editor(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(UITypeEditor))
		]
		public string ValueChanging
		{
			get
			{
				object val = ViewState[ValueChangingID]; 
				return ( val is string) ? (string) val : string.Empty;
			}
			set
			{
				ViewState[ValueChangingID] = value;
			}
		}
		#endregion //ValueChanging

		#region RenderDay
		/// <summary>
		/// Fires for every day of the visible area while rendering.
		/// </summary>
		[
		DefaultValue(""),
		LocalizedDescription("LD_CalendarClientSideEvents_RenderDay"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oCalendar, oDay, oEvent"),
		NotifyParentProperty(true),
		Editor(typeof(Infragistics.WebUI.Design.ClientSideEventEditor), typeof(UITypeEditor))
		]
		public string RenderDay
		{
			get
			{
				object val = ViewState[RenderDayID]; 
				return ( val is string) ? (string) val : string.Empty;
			}
			set
			{
				ViewState[RenderDayID] = value;
			}
		}
		#endregion //RenderDay

		#region ToString
		/// <summary>
		/// Returns the event names which have some value.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// This stays empty when no handler is set, or when the resource lookup throws.
			string retVal = string.Empty;
			if (HasData())
			{
				try
				{
					retVal = Infragistics.WebUI.Design.SR.GetString("ToString_HasData");
				}
				catch (System.Resources.MissingManifestResourceException)
				{
					// resource not available, keep the empty text
				}
			}
			return retVal;
		}
		#endregion // ToString

		#region Reset
		/// <summary>
		/// Clears the StateBag from all the extra properties this object received.
		/// </summary>
		public void Reset()
		{
			if (viewState != null)
				viewState.Clear();
		}
		#endregion // Reset

		#region HasData, Copy, IsDataPossible
		internal bool HasData()
		{	
			// Returns early so an empty or absent bag is not created through the ViewState getter
			// just to read empty values.
			if (!IsDataPossible(this)) return false;
		
			return 
				InitializeCalendar.Length > 0 ||
				DateClicked.Length > 0 ||
				MonthChanged.Length > 0 ||
				MonthChanging.Length > 0 ||
				ValueChanged.Length > 0 ||
				ValueChanging.Length > 0 ||
				RenderDay.Length > 0;
		}

		/// <summary>
		/// Copies the properties from another CalendarClientSideEvents.
		/// </summary>
		/// <param name="evts"></param>
		public void Copy(CalendarClientSideEvents evts)
		{
			// Empty source values are skipped, so copying never clears a handler already set on
			// this object; a null source does nothing.
			if (!IsDataPossible(evts)) return;

			// copy only non-empty properties
			string val = evts.InitializeCalendar;
			if (val.Length > 0) this.InitializeCalendar = val;
			val = evts.DateClicked;
			if (val.Length > 0) this.DateClicked = val;
			val = evts.MonthChanged;
			if (val.Length > 0) this.MonthChanged = val;
			val = evts.MonthChanging;
			if (val.Length > 0) this.MonthChanging = val;
			val = evts.ValueChanged;
			if (val.Length > 0) this.ValueChanged = val;
			val = evts.ValueChanging;
			if (val.Length > 0) this.ValueChanging = val;
			val = evts.RenderDay;
			if (val.Length > 0) this.RenderDay = val;
		}

		internal static bool IsDataPossible(CalendarClientSideEvents evts)
		{
			// True only when the other object already holds entries. Its ViewState property is not
			// touched, so no bag is created as a side effect.
			return evts != null && (evts.viewState != null) && evts.viewState.Count > 0;
		}
      
		#endregion // HasData, Copy,

		#region IStateManager
		internal StateBag ViewState
		{
			get
			{
				// if no statebag available, create a new one
				if (viewState == null)
				{
					// The argument false makes keys case-sensitive, so the key "A" and the key "a"
					// would be separate entries.
					viewState = new StateBag(false);
                   
					// update its tracking flag
					if (isTrackingViewState) 
						((IStateManager)viewState).TrackViewState();
				}

				return viewState;
			}
		}
	
		bool IStateManager.IsTrackingViewState
		{
			get
			{
				// return the tracking flag 
				return isTrackingViewState;
			}
		}

		void IStateManager.LoadViewState(object savedState)
		{
			// load the saved view state
			((IStateManager)ViewState).LoadViewState(savedState);
		}

		object IStateManager.SaveViewState()
		{

			// if no statebag, return null
			// otherwise save and return the statebag
			if (viewState != null)
				 return ((IStateManager)viewState).SaveViewState();
			
			// Null means nothing to persist; the owner then stores no entry for these events.
			return null;
		}

		void IStateManager.TrackViewState()
		{
			// if we are already tracking the view state, nothing to do
			if (isTrackingViewState) 
				return;
				
			// otherwise update the flag and start tracking the statebag
			isTrackingViewState = true;

			// When no bag exists yet, only the flag is set, and the ViewState getter starts
			// tracking on the bag when it creates it.
			if (viewState != null)
				((IStateManager)viewState).TrackViewState();
		}
		#endregion // IStateManager
		#endregion //Public Methods
	}
	#endregion //CalendarClientSideEvents
}
