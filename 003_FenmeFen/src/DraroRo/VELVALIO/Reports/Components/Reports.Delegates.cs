/*
 * Declares event-handler delegate types for the report page's controls. Each one has the standard
 * sender-plus-EventArgs shape, so any method that fits System.EventHandler also matches these
 * delegates.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace DraroRo.VELVALIO.Reports.Components
{
	// Delegates
	public delegate void butGenerate_Delegate (object sender, EventArgs e);
	public delegate void lbutViewPrint_Delegate (object sender, EventArgs e);
	public delegate void SelPLUSLocal_Delegate (object sender, EventArgs e);
	public delegate void SelPLUSUTC_Delegate (object sender, EventArgs e);
	public delegate void btnExport_Delegate (object sender, EventArgs e);
	public delegate void ddlExport_Delegate (object sender, EventArgs e);
	public delegate void btnClose_Delegate (object sender, EventArgs e);
	/// <summary>
	/// Writing System.EventArgs in full names the same type that the other delegates reach through
	/// the System import.
	/// </summary>
	public delegate void SearchButtonClickDelegate(object sender, System.EventArgs e);
}
