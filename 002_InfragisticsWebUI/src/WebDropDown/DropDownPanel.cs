/*
 * Supplies the child panel that WebDropDown fills from its PanelTemplate, and a fallback template
 * that adds one empty LiteralControl. The panel's Style is kept in view state under "Style".
 */
using System.ComponentModel;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Security.Permissions;
using System.Design;

namespace Infragistics.WebUI.WebDropDown
{
	[ToolboxItem(false)]
	public class DropDownPanel : Panel, INamingContainer
	{
		public DropDownPanel()
		{
		}

		public Infragistics.WebUI.Shared.Style Style
		{
			get
			{
				object o = ViewState["Style"];
				// While nothing is stored, each read returns a new Style, so changes made to that
				// object are lost unless it is assigned back through the setter.
				if (o == null)
					return new Infragistics.WebUI.Shared.Style();
				return (Infragistics.WebUI.Shared.Style)o;
			}
			set
			{
				ViewState["Style"] = value;
			}
		}
		protected override void Render(HtmlTextWriter o)
		{
			EnsureChildControls();
			base.Render(o);
		}
	}

	public class DefaultDropDownPanelTemplate : ITemplate
	{
		void ITemplate.InstantiateIn(Control container)
		{
			container.Controls.Add(new LiteralControl());
		}
	}

}
