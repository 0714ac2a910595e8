/*
 * Declares event-handler delegate types for wizard navigation and action buttons, such as next,
 * back, finish and refresh. Each has the sender and System.EventArgs signature, so any method
 * fitting System.EventHandler can subscribe.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace FenmeFen.VELVALIO.WebComponents
{
	public delegate void AgainClickDelegate(object sender, System.EventArgs e);
	public delegate void AgreeClickDelegate(object sender, System.EventArgs e);
	public delegate void BackClickDelegate(object sender, System.EventArgs e);
	public delegate void CacheClickDelegate(object sender, System.EventArgs e);
	public delegate void CloseClickDelegate(object sender, System.EventArgs e);
	public delegate void FinishClickDelegate(object sender, System.EventArgs e);
	public delegate void NextClickDelegate(object sender, System.EventArgs e);
	public delegate void RedoClickDelegate(object sender, System.EventArgs e);
	public delegate void RefreshClickDelegate(object sender, System.EventArgs e);
}
