/*
 * Provides a wizard footer user control with nine buttons that stands between the buttons and the
 * page hosting it. During OnInit each button's Click is routed to a private handler, which passes
 * the sender and arguments on to a matching public event. The host therefore handles navigation
 * through events and never touches the buttons directly. The host also shows, hides, enables and
 * relabels the buttons through boolean properties that wrap each control access in a try/catch,
 * which publishes the exception through Publish.PublishException and makes getters report false.
 * Page_Load resets most tooltips on every request, so the order in which the host sets options
 * matters.
 */
namespace FenmeFen.VELVALIO.WebComponents {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Runtime.CompilerServices;

	using DraroRo.PrivoRio;
	
	/// <summary>
	/// Keeps no state of its own except the nine event delegates; visibility, enabled state, text
	/// and tooltips are stored on the Button controls themselves.
	/// </summary>
	public class WizFooter : System.Web.UI.UserControl {
		/// <summary>
		/// ASP.NET binds these fields to the buttons with the same ID in the .ascx markup. If a
		/// button is missing, its field stays null and InitializeComponent throws when it attaches
		/// that button's Click handler.
		/// </summary>
		protected System.Web.UI.WebControls.Button RedoButton;
		protected System.Web.UI.WebControls.Button AgainButton;
		protected System.Web.UI.WebControls.Button AgreeButton;
		protected System.Web.UI.WebControls.Button BackButton;
		protected System.Web.UI.WebControls.Button FinishButton;
		protected System.Web.UI.WebControls.Button NextButton;
		protected System.Web.UI.WebControls.Button CloseButton;
		protected System.Web.UI.WebControls.Button RefreshButton;
		protected System.Web.UI.WebControls.Button CacheButton;

		#region Web Form Designer generated code
		/// <summary>
		/// Calls InitializeComponent before base.OnInit, so the Click and Load handlers are
		/// attached before the Init event is raised and long before postback events are dispatched.
		/// </summary>
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.RedoButton.Click += new EventHandler(this.RedoButton_Click);
			this.AgainButton.Click += new EventHandler(this.AgainButton_Click);
			this.AgreeButton.Click += new EventHandler(this.AgreeButton_Click);
			this.BackButton.Click += new EventHandler(this.BackButton_Click);
			this.NextButton.Click += new EventHandler(this.NextButton_Click);
			this.FinishButton.Click += new EventHandler(this.FinishButton_Click);
			this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
			this.RefreshButton.Click += new EventHandler(this.RefreshButton_Click);
			this.CacheButton.Click += new EventHandler(this.CacheButton_Click);
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion
	
		/// <summary>
		/// Runs on every Load, postbacks included, so these tooltips are written again on each
		/// request; CacheButton's tooltip is the only one left untouched.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			RedoButton.ToolTip = "Click to restore the default package deployment order.";
			AgainButton.ToolTip = "Click to go back and be able to create another deployment.";
			AgreeButton.ToolTip = "Click to agree to all of the licenses.";
			BackButton.ToolTip = "Click to go back one page in the wizard.";
			NextButton.ToolTip = "Click to go the next page of the wizard.";
			FinishButton.ToolTip = "Click to create the deployment or deployment changes.";
			RefreshButton.ToolTip = "Click to refresh the current page.";
			// The comparison ignores case, so text "CLOSE" gets the close tooltip here, while the
			// CloseButtonOption getter compares exactly and reports false for the same text. Any
			// other text, such as "Cancel", gets the cancel tooltip.
			if (CloseButton.Text.ToLower() == "close")
				CloseButton.ToolTip = "Click to close the deployment wizard.";
			else
				CloseButton.ToolTip = "Click to cancel the deployment or changes to the deployment.";
		}

		#region click function/event triggers
		/// <summary>
		/// Each event stores its handlers in a private delegate field. Synchronized makes add and
		/// remove lock on this instance, so two threads that subscribe at the same time cannot lose
		/// a handler.
		/// </summary>
		public event BackClickDelegate BackClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { backClick += value; } 
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { backClick -= value; } 
		}
		/// <summary>
		/// Stays null until a handler is added, and becomes null again once the last handler is
		/// removed.
		/// </summary>
		private BackClickDelegate backClick;

		public event FinishClickDelegate FinishClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { finishClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { finishClick -= value; }
		}
		private FinishClickDelegate finishClick;

		public event CloseClickDelegate CloseClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { closeClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { closeClick -= value; }
		}
		private CloseClickDelegate closeClick;

		public event RedoClickDelegate RedoClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { redoClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { redoClick -= value; }
		}
		private RedoClickDelegate redoClick;

		public event AgainClickDelegate AgainClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { againClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { againClick -= value; }
		}
		private AgainClickDelegate againClick;

		public event AgreeClickDelegate AgreeClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { agreeClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { agreeClick -= value; }
		}
		private AgreeClickDelegate agreeClick;

		public event NextClickDelegate NextClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { nextClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { nextClick -= value; }
		}
		private NextClickDelegate nextClick;

		public event RefreshClickDelegate RefreshClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { refreshClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { refreshClick -= value; }
		}
		private RefreshClickDelegate refreshClick;

		public event CacheClickDelegate CacheClick {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { cacheClick += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { cacheClick -= value; }
		}
		private CacheClickDelegate cacheClick;

		/// <summary>
		/// Each of the nine handlers passes the sender and arguments on unchanged and calls the
		/// delegate without a null test. The host must therefore subscribe to the matching event
		/// before a click on that button is processed, or the call throws NullReferenceException,
		/// which is not caught here.
		/// </summary>
		private void NextButton_Click(object sender, EventArgs e)
		{ nextClick(sender, e); }

		private void BackButton_Click(object sender, EventArgs e)
		{ backClick(sender, e); }

		private void FinishButton_Click(object sender, EventArgs e)
		{ finishClick(sender, e); }

		private void CloseButton_Click(object sender, EventArgs e)
		{ closeClick(sender, e); }

		private void RedoButton_Click(object sender, EventArgs e)
		{ redoClick(sender, e); }

		private void AgainButton_Click(object sender, EventArgs e)
		{ againClick(sender, e); }

		private void AgreeButton_Click(object sender, EventArgs e)
		{ agreeClick(sender, e); }

		private void RefreshButton_Click(object sender, EventArgs e)
		{ refreshClick(sender, e); }

		private void CacheButton_Click(object sender, EventArgs e)
		{ cacheClick(sender, e); }
		#endregion
		#region visibility functions
		/// <summary>
		/// Every Visible and Enable property follows this pattern: the setter copies the boolean
		/// onto the button, and both accessors catch any exception, publish it and carry on, with
		/// the getter returning false. A false from a getter can mean either that the button is off
		/// or that reading it failed.
		/// </summary>
		public bool RedoButtonVisible 
		{
			get
			{
				// Control.Visible reads false whenever this footer or one of its ancestors is
				// hidden, even when the button's own setting is true.
				try { return RedoButton.Visible; }
				catch (Exception err) {
						// Publishing absorbs the error, so a missing button makes the footer
						// report it as hidden instead of failing the page.
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
				}
			}
			set
			{
				// The if/else has the same effect as assigning value directly.
				try {
						if (value)
							RedoButton.Visible = true;
						else
							RedoButton.Visible = false;
				}
				catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
				}
			}
		}

		public bool RefreshButtonVisible
		{
			get
			{
				try { return RefreshButton.Visible; }
				catch (Exception err) {
					DraroRo.PrivoRio.Publish.PublishException(err);
					return false;
				}
			}
			set
			{
				try {
					if (value)
						RefreshButton.Visible = true;
					else
						RefreshButton.Visible = false;
				}
				catch (Exception err) {
					DraroRo.PrivoRio.Publish.PublishException(err);
				}
			}
		}

		public bool CacheButtonVisible
		{
			get
			{
				try { return CacheButton.Visible; }
				catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
							return false;
				}
			}
			set
			{
				try {
							if (value)
								CacheButton.Visible = true;
							else
								CacheButton.Visible = false;
				}
				catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
				}
			}
		}

		public bool AgainButtonVisible 
		{
			get 
			{ 
					try { return AgainButton.Visible; }
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
			}
			set 
			{
					try {
						if (value)
							AgainButton.Visible = true;
						else
							AgainButton.Visible = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
			}
		}

		public bool AgreeButtonVisible 
		{ 
			get { 
					try { return AgreeButton.Visible; }
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
				} 
			set {
					try {
						if (value) 
							AgreeButton.Visible = true;
						else
							AgreeButton.Visible = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
				} 
		}

		public bool BackButtonVisible 
		{ 
			get {
					try {return BackButton.Visible;}
					catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
							return false;
					}
				} 
			set {
					try {
						if (value)
							BackButton.Visible = true;
						else
							BackButton.Visible = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
		}
		
		public bool NextButtonVisible 
		{ 
			get {
					try { return NextButton.Visible; }
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
				}
			set {
					try {
						if (value)
							NextButton.Visible = true;
						else
							NextButton.Visible = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
		}
		
		public bool FinishButtonVisible 
		{ 
			get {
					try { return FinishButton.Visible; }
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
				} 
			set {
					try {
						if (value) 
							FinishButton.Visible = true;
						else
							FinishButton.Visible = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
		}

		public bool CloseButtonVisible 
		{ 
			get { 
					try {return CloseButton.Visible;}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
				} 
			set {
					try {
						if (value) 
							CloseButton.Visible = true;
						else
							CloseButton.Visible = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
		}
		#endregion
		#region enable functions
		/// <summary>
		/// The Enable properties mirror the Visible ones but target Enabled. A disabled button
		/// still renders, with the disabled attribute, whereas a hidden button is not rendered at
		/// all.
		/// </summary>
		public bool RedoButtonEnable 
		{
			get 
			{ 
					try { return RedoButton.Enabled; }
					catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
							return false;
					}
			}
			set 
			{
					try {
						if (value)
							RedoButton.Enabled = true;
						else
							RedoButton.Enabled = false;
					}
					catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
					}
			}
		}

		public bool RefreshButtonEnable
		{
			get
			{
					try { return RefreshButton.Enabled; }
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
			}
			set
			{
					try {
						if (value)
							RefreshButton.Enabled = true;
						else
							RefreshButton.Enabled = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
			}
		}

		public bool CacheButtonEnable
		{
			get
			{
					try { return CacheButton.Enabled; }
					catch (Exception err) {
								DraroRo.PrivoRio.Publish.PublishException(err);
								return false;
					}
			}
			set
			{
					try {
								if (value)
									CacheButton.Enabled = true;
								else
									CacheButton.Enabled = false;
					}
					catch (Exception err) {
								DraroRo.PrivoRio.Publish.PublishException(err);
					}
			}
		}

		public bool AgainButtonEnable 
		{ 
			get 
			{ 
					try { return AgainButton.Enabled; }
					catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
							return false;
					}
			}
			set 
			{
					try {
							if (value)
								AgainButton.Enabled = true;
							else
								AgainButton.Enabled = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
			}
		}

		public bool AgreeButtonEnable 
		{ 
			get {
					try {return AgreeButton.Enabled;}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
				} 
			set {
					try {
						if (value)
							AgreeButton.Enabled = true;
						else
							AgreeButton.Enabled = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
				
		}

		public bool BackButtonEnable 
		{ 
			get {
					try { return BackButton.Enabled; }
					catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
							return false;
					}
				} 
			set {
					try {
						if (value)
							BackButton.Enabled = true;
						else
							BackButton.Enabled = false;
					}
					catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
		}

		public bool NextButtonEnable 
		{ 
			get {
					try {return NextButton.Enabled;} 
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
				}
			set {
					try {
						if (value)
							NextButton.Enabled = true;
						else
							NextButton.Enabled = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
		}

		public bool FinishButtonEnable 
		{ 
			get {
					try { return FinishButton.Enabled; }
					catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
							return false;
					}
				}
			set {
					try {
							if (value)
								FinishButton.Enabled = true;
							else
								FinishButton.Enabled = false;
					}
					catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
		}

		public bool CloseButtonEnable 
		{ 
			get { 
					try { return CloseButton.Enabled; }
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
					}
				}
			set {
					try {
						if (value)
							CloseButton.Enabled = true;
						else
							CloseButton.Enabled = false;
					}
					catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
					}
				}
		}
		#endregion
		#region option functions
		/// <summary>
		/// Switches the Close button between two modes: true means "Close" and false means
		/// "Cancel". Text and tooltip are set together so that they agree.
		/// </summary>
		public bool CloseButtonOption
		{
			get
			{
				try {
						// An exact, case-sensitive match: any other text, including "close" or
						// "Cancel", reads as false.
						if (CloseButton.Text == "Close")
							return true;
						return false;
				}
				catch (Exception err) {
						DraroRo.PrivoRio.Publish.PublishException(err);
						return false;
				}
			}
			set
			{
				try {
						// The tooltips written here are the same strings Page_Load chooses from
						// the text, so a later Load keeps them in step.
						if (value) {
							CloseButton.Text = "Close";
							CloseButton.ToolTip = "Click to close the deployment wizard.";
						}
						else {
							CloseButton.Text = "Cancel";
							CloseButton.ToolTip = "Click to cancel the deployment or changes to the deployment.";
						}
				}
				catch (Exception err) {
					DraroRo.PrivoRio.Publish.PublishException(err);
				}
			}
		}

		/// <summary>
		/// Switches the Next button between Save mode (true) and normal forward mode (false). A
		/// click raises NextClick in both modes, so the host's handler can read this property to
		/// tell saving from moving forward.
		/// </summary>
		public bool NextButtonOption
		{
			get
			{
				try {
							// Only the exact text "Save" counts as Save mode; "Next >" and any
							// other text read as false.
							if (NextButton.Text == "Save")
								return true;
							return false;
				}
				catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
							return false;
				}
			}
			set
			{
				try {
							// If this runs before this control's Load, for example from the host
							// page's own Load handler, Page_Load then replaces the save tooltip
							// with the next-page one while the text stays "Save".
							if (value) {
								NextButton.Text = "Save";
								NextButton.ToolTip = "Click to save the changes to the page.";
							}
							else {
								NextButton.Text = "Next >";
								NextButton.ToolTip = "Click to go the next page of the wizard.";
							}
				}
				catch (Exception err) {
							DraroRo.PrivoRio.Publish.PublishException(err);
				}
			}
		}
		#endregion
		/// <summary>
		/// Only the cache button's tooltip is exposed this way, and Page_Load never sets it, so a
		/// value assigned here is not overwritten on later loads.
		/// </summary>
		public string CacheButtonTip
		{
			get
			{
				// Unlike every other accessor here, this getter has no try/catch, so an exception
				// raised while reading the button reaches the caller.
				return CacheButton.ToolTip;
			}
			set
			{
				try {
					// Any string, null included, is passed to ToolTip unchanged.
					CacheButton.ToolTip = value;
				} catch (Exception err) {
					DraroRo.PrivoRio.Publish.PublishException(err);
				}
			}
		}
	}
}
