using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Infragistics.WebUI.Design;
using System.Drawing.Design;


namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// Summary description for WebCalendarDesigner.
	/// </summary>
	public class CalendarDesigner : TemplatedControlDesigner 
	{
		#region Members

		TemplateEditingVerb[] templateEditingVerbs;

		#endregion //Members

		#region Verbs
		private bool customVerbsAdded = false;

		private Infragistics.WebUI.Design.DesignerHelper helper;
		
		public override DesignerVerbCollection Verbs 
		{
			get 
			{
				DesignerVerbCollection theseVerbs = base.Verbs;
				
				// The flag keeps the custom verbs from being added again each time the host reads
				// Verbs.
				if (!this.customVerbsAdded && theseVerbs != null )
				{
					string lbl_intellisense = string.Empty;
					try
					{
						lbl_intellisense = SR.GetString("LD_CalendarDesigner_EnableIntellisense");
					}
					catch (System.Resources.MissingManifestResourceException)
					{
					}
					// The literal text is used when the resource is missing or empty, so the verb
					// never has a blank caption.
					if (lbl_intellisense == null || lbl_intellisense.Length == 0)
						lbl_intellisense = "Enable HTML Intellisense";
					
					DesignerVerb intellisenseVerb = new DesignerVerb(lbl_intellisense, new EventHandler( this.OnEnableIntellisenseClick ) );

					if ( this.helper == null )
					{
                        IWebFormReferenceManager wfrm = GetService( typeof(IWebFormReferenceManager) ) as IWebFormReferenceManager;
						if ( wfrm != null )
							this.helper = Infragistics.WebUI.Design.DesignerHelper.GetIntegrationHelper( this, wfrm );
					}

					// The IntelliSense verb is added only when an integration helper is available.
					// The style presets verb is always added.
					if ( this.helper != null )
					{
						// The check mark reflects whether the namespace attribute is present in
						// the page markup right now.
						intellisenseVerb.Checked = this.helper.IsXMLNSAttributePresent;
						theseVerbs.Add( intellisenseVerb ); 
					}
                  
					string lbl_presets = string.Empty;
					try
					{
						lbl_presets = SR.GetString("LD_CalendarDesigner_StylePresets");
					}
					catch (System.Resources.MissingManifestResourceException)
					{
					}
                    if (lbl_presets == null || lbl_presets.Length == 0)
                        lbl_presets = "Style Presets";

					DesignerVerb stylePresetsVerb = new DesignerVerb(lbl_presets, new EventHandler( this.OnStylePresets ) );
					theseVerbs.Add( stylePresetsVerb );

					// This is set even when the helper was missing, so the IntelliSense verb is
					// not retried on later reads.
					this.customVerbsAdded = true;
				}

				return theseVerbs;

			}
		}

		private void OnEnableIntellisenseClick( object sender, EventArgs e ) 
		{
			
			DesignerVerb verb = null;

			// The click handler toggles the check mark first, then adds or removes the tag to
			// match the new state.
			if ( ( verb = sender as DesignerVerb ) != null && this.helper != null )
			{
				verb.Checked = !verb.Checked;

				if ( verb.Checked )
					helper.AddXMLNSTag();
				else
					helper.RemoveXMLNSTag();
			}

		}


		public void OnStylePresets( object o, EventArgs e )
		{
			CalendarStylePresets sp = new CalendarStylePresets( this );
			
			sp.ShowDialog( );
		}

		#endregion //Verbs

		/// <summary>
		/// Allow this designer to resize its component.
		/// </summary>
		public override bool AllowResize
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// When control is resized - update its design-time HTML.
		/// </summary>
		protected override void OnControlResize()
		{
			this.UpdateDesignTimeHtml();
		}

		/// <summary>
		/// Overridden. Sets the WebCalendar in design-mode and forces databind.
		/// </summary>
		/// <returns></returns>
		public override string GetDesignTimeHtml()
		{
			((WebCalendar)Component).designMode = true;
			((WebCalendar)Component).DataBind();
			return base.GetDesignTimeHtml ();
		}

		/// <summary>
		/// Overridden. Disposes template editing verbs
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) DisposeTemplateEditingVerbs();
			base.Dispose (disposing);
		}
   

		/// <summary>
		/// Overridden. Checks that the component is a WebCalendar.
		/// </summary>
		/// <param name="component"></param>
		public override void Initialize(IComponent component)
		{
			// Fails early because later code casts Component to WebCalendar without checks.
			if ( !( component is WebCalendar ) )
			{
				throw new ArgumentException("Component must be a WebCalendar.","component");
			}
			base.Initialize (component);
            
		}


		#region TemplateEditor Support
		/// <summary>
		/// Returns the array of template editing verbs used on the component.
		/// Creates them if neccessary.
		/// </summary>
		/// <returns></returns>
		protected override TemplateEditingVerb[] GetCachedTemplateEditingVerbs()
		{
			// Cached verbs are reused only when exactly one exists, the footer verb. Anything else
			// is rebuilt.
			if (templateEditingVerbs != null && templateEditingVerbs.Length == 1)
				return templateEditingVerbs;

			string lb_Footer = string.Empty;
			try
			{
				lb_Footer = SR.GetString("LD_CalendarDesigner_Footer");
			}
			catch (System.Resources.MissingManifestResourceException)
			{
			}
			if (lb_Footer == null || lb_Footer.Length == 0)
				lb_Footer = "Calendar Footer";

			templateEditingVerbs = new TemplateEditingVerb[] {
				new TemplateEditingVerb(lb_Footer, 0, this)}; // Layout.Footer

			return templateEditingVerbs;
		}

		/// <summary>
		/// Creates an ITemplateEditingFrame to be used by the host.
		/// </summary>
		/// <param name="verb">Verb doing the request.</param>
		/// <returns>ITemplateEditingFrame or null.</returns>
		protected override ITemplateEditingFrame CreateTemplateEditingFrame(TemplateEditingVerb verb)
		{
			// Only the cached footer verb gets a frame. Any other verb returns null.
			if (templateEditingVerbs != null && templateEditingVerbs.Length == 1 && templateEditingVerbs[0] == verb) 
			{
				
				ITemplateEditingService templatingService = (ITemplateEditingService)GetService(typeof(ITemplateEditingService));
				
				if (templatingService != null)
				{
					string lb_temp = string.Empty;
					try
					{
						lb_temp = SR.GetString("LD_CalendarDesigner_Template");
					}
					catch (System.Resources.MissingManifestResourceException)
					{
					}
					if (lb_temp == null || lb_temp.Length == 0)
						lb_temp = "Footer Template";
					return templatingService.CreateFrame(this, verb.Text, new string[] {lb_temp}, 
						((WebCalendar) Component).ControlStyle, null);
						
				}
			}
               
			return null;
		}

		/// <summary>
		/// Returns the HTML for a given template name on the associated component.
		/// </summary>
		/// <param name="editingFrame">The frame that represents the session.</param>
		/// <param name="templateName">Name of the template to get.</param>
		/// <param name="allowEditing">Out - true for templates allowed to edit, false for not.</param>
		/// <returns>string - HTML of template.</returns>
		public override string GetTemplateContent(ITemplateEditingFrame editingFrame, string templateName, out bool allowEditing)
		{
			allowEditing = true;
			// Every valid request maps to the footer template, whatever templateName is passed.
			if (editingFrame != null && editingFrame.Verb != null && templateEditingVerbs != null && templateEditingVerbs.Length > 0)
			{
				ITemplate temp = ((WebCalendar) Component).Layout.FooterTemplate;
				if ( temp != null )
					return this.GetTextFromTemplate(temp); 
			}
            
			return string.Empty;
		}

		/// <summary>
		/// Sets the HTML for a given template name on the associated component.
		/// </summary>
		/// <param name="editingFrame">The frame that represents the session.</param>
		/// <param name="templateName">Name of the template to set.</param>
		/// <param name="templateContent">The HTML to set for the template.</param>
		public override void SetTemplateContent(ITemplateEditingFrame editingFrame, string templateName, string templateContent)
		{
			if (editingFrame != null && editingFrame.Verb != null && templateEditingVerbs != null && templateEditingVerbs.Length > 0) 
			{
				((WebCalendar) Component).Layout.FooterTemplate = (templateContent == null || templateContent.Length == 0) ? null : this.GetTemplateFromText (templateContent);		
			}
		}

		/// <summary>
		/// Disposes the template editing verbs.
		/// </summary>
		private void DisposeTemplateEditingVerbs()
		{
			if (templateEditingVerbs == null) return;

			int count = templateEditingVerbs.Length;
			// Disposes from last to first, then drops the array so the next request rebuilds the
			// verbs.
			while (count-- > 0)
				templateEditingVerbs[count].Dispose();
            
			templateEditingVerbs = null;
		}
		#endregion //Template Editor Support

	}
}
