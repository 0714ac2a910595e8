using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI.Design;

namespace Infragistics.WebUI.Design
{
	/// <summary>
	/// Implemented by controls whose client-side event handlers the designer edits.
	/// </summary>
	public interface IGetClientSideEvents
	{
		object GetClientSideEvents();
		string GetClientSideControlName();
	}

	/// <summary>
	/// Lists the arguments a client-side event handler receives, e.g. "oCalendar, oDate, oEvent".
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ClientSideEventArgumentsAttribute : Attribute
	{
		public ClientSideEventArgumentsAttribute(string argList)
		{
		}
	}

	/// <summary>
	/// Edits a client-side event handler name as plain text.
	/// </summary>
	public class ClientSideEventEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.None;
		}
	}

	/// <summary>
	/// The schema namespace a control's markup uses for HTML Intellisense.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class IntellisenseTargetNamespaceAttribute : Attribute
	{
		private string ns;

		public IntellisenseTargetNamespaceAttribute(string ns)
		{
			this.ns = ns;
		}

		public string Namespace { get { return ns; } }
	}

	/// <summary>
	/// Adds or removes the xmlns attribute for a control's tag prefix in the page being designed.
	/// </summary>
	public class DesignerHelper
	{
		private ControlDesigner designer;
		private string attribute;
		private string ns;

		private DesignerHelper(ControlDesigner designer, string attribute, string ns)
		{
			this.designer = designer;
			this.attribute = attribute;
			this.ns = ns;
		}

		/// <summary>
		/// Null when the control has no tag prefix or schema namespace to write.
		/// </summary>
		public static DesignerHelper GetIntegrationHelper(ControlDesigner designer, IWebFormReferenceManager manager)
		{
			if (designer == null || manager == null) return null;
			Type type = designer.Component.GetType();
			IntellisenseTargetNamespaceAttribute ns = (IntellisenseTargetNamespaceAttribute)Attribute.GetCustomAttribute(type, typeof(IntellisenseTargetNamespaceAttribute));
			string prefix = manager.GetTagPrefix(type);
			if (ns == null || prefix == null || prefix.Length == 0) return null;
			return new DesignerHelper(designer, "xmlns:" + prefix, ns.Namespace);
		}

		private System.Web.UI.HtmlControls.HtmlControl Body()
		{
			IDesignerHost host = designer.Component.Site == null ? null : designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			System.Web.UI.Control root = host == null ? null : host.RootComponent as System.Web.UI.Control;
			return root == null ? null : root.FindControl("body") as System.Web.UI.HtmlControls.HtmlControl;
		}

		public bool IsXMLNSAttributePresent
		{
			get
			{
				System.Web.UI.HtmlControls.HtmlControl body = Body();
				return body != null && body.Attributes[attribute] != null;
			}
		}

		public void AddXMLNSTag()
		{
			System.Web.UI.HtmlControls.HtmlControl body = Body();
			if (body != null) body.Attributes[attribute] = ns;
		}

		public void RemoveXMLNSTag()
		{
			System.Web.UI.HtmlControls.HtmlControl body = Body();
			if (body != null) body.Attributes.Remove(attribute);
		}
	}
}
