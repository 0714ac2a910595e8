using System;

namespace FenmeFen.VELVALIO.Web
{
	/// <summary>
	/// Allows for selection of different behaviors with Package deployments
	/// </summary>
	public class DW_Behavior : System.Web.UI.Page
	{
		private const string DefSummarySort = "Name asc";
		private const string Title = "Package Deployment Behavior Options";

		public DW_Intro sourcepage;
		protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		protected System.Web.UI.WebControls.DataGrid dgBehavior;
		protected System.Web.UI.WebControls.Label lblNotes;
		protected System.Web.UI.WebControls.Label PackageID;
		protected System.Web.UI.WebControls.TextBox CustomFlags;
		protected System.Web.UI.WebControls.Label subtitleline;
		protected System.Web.UI.WebControls.Label SelectedFlags;
		protected System.Web.UI.WebControls.Label DisplayedFlags;
		protected System.Web.UI.WebControls.Label CustomFlags1;
		protected System.Web.UI.WebControls.Label lblDesc;
		protected System.Web.UI.WebControls.Label MIBit;
		DraroRo.PrivoRio.PackageSelect PkgObj = null;
		DraroRo.PrivoRio.UserProfile UserObj = null;
		DraroRo.PrivoRio.dsDeploy dsDeployData = null;
		private string SqlConnString = "";
		private int RepItem = 0;
		private int ColorIndex = 0;
		private string HelpPage = "DW8";
		private bool Debug;
		private bool IsChecked = false;
		private int PackageTableID = -1;
		private bool IsCustom = false;


		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack == true)
			{
				// On the first request only; this reads the order page through Context.Handler,
				// which is set only when the page was reached by Server.Transfer from DW_Order.
				FetchValues();
				// Allows for Proper Orientation
				CustomFlags.TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
			}
			// Adding Click Events to Footer
			WizFooter1.CloseClick +=new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate(WizFooter1_CloseClick);
			WizFooter1.NextClick +=new FenmeFen.VELVALIO.WebComponents.NextClickDelegate(WizFooter1_NextClick);
			dgBehavior.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(dgBehavior_ItemCommand);
			dgBehavior.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(dgBehavior_ItemCommand);

			// Allows for Database Connection Information
			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();

			// Page Level Object for Functions
			PkgObj = new DraroRo.PrivoRio.PackageSelect(SqlConnString);

			// Fills Dataset Object
			GetData();

			// GetData must run first because the grid is bound from its FlagData table and the
			// notes rely on PackageTableID.
			if (!Page.IsPostBack == true)
			{
				// Adds Page Title
				WizHeader1.IntroTextString = Title;
				HelpLocation.Text = HelpPage;  // Help Page URL

				// Sets Visibility and Options for Page Footer Elements 
				WizFooter1.RedoButtonEnable = false;
				WizFooter1.RedoButtonVisible = false;
				
				WizFooter1.RefreshButtonEnable = false; 
				WizFooter1.RefreshButtonVisible = false;

				WizFooter1.CacheButtonEnable = false;
				WizFooter1.CacheButtonVisible = false;

				WizFooter1.AgreeButtonEnable = false;
				WizFooter1.AgreeButtonVisible = false;

				WizFooter1.AgainButtonEnable = false;
				WizFooter1.AgainButtonVisible = false;
			
				WizFooter1.FinishButtonEnable = false;
				WizFooter1.FinishButtonVisible = false;

				WizFooter1.BackButtonEnable = false;
				WizFooter1.BackButtonVisible = false;

				WizFooter1.NextButtonEnable = true;
				WizFooter1.NextButtonVisible = true;

				WizFooter1.CloseButtonEnable = true;
				
				WizFooter1.NextButtonOption=true;
                				
				dgBehavior.DataSource = dsDeployData.Tables["FlagData"];
				dgBehavior.DataBind();

				int i = 0;

				for(i=0 ; i < dgBehavior.Items.Count ; i++)
				{
					// RebootIsRequired is matched against the checkbox text, which GetFlagName
					// prefixes with two "&nbsp;" entities, so IndexOf is used rather than an
					// equality test; disabling the box keeps that behaviour from being switched
					// off by the user.
					if(((System.Web.UI.WebControls.CheckBox)dgBehavior.Items[i].Cells[1].Controls[1]).Text.IndexOf("RebootIsRequired")  > -1)
					{
						((System.Web.UI.WebControls.CheckBox)dgBehavior.Items[i].Cells[1].Controls[1]).Enabled = false;
					}
				}

				lblNotes.Text = GetNotes();
			}
		}
		/// <summary>
		/// Fetches Values from the Cache and Sets Security Access for page
		/// </summary>
		private void FetchValues()
		{
			// Sets Page Level Variables
			DW_Order OrderPageObj = (DW_Order)Context.Handler;
			PackageID.Text = Convert.ToString(OrderPageObj.PackageWizID);
            DeployID.Text = Convert.ToString(OrderPageObj.DeployWizID);
			// The user profile is cached per deployment, with a 30-minute sliding expiry, so a
			// long wizard session does not reload it on every page.
			UserObj = (DraroRo.PrivoRio.UserProfile)Cache[DraroRo.PrivoRio.DWUtils.GetUserTitle(DeployID.Text)];
			if (UserObj == null)
			{
				UserObj = new DraroRo.PrivoRio.UserProfile();
				// Building a fresh profile needs Account_ID and Contact_ID in the session; if
				// either is missing, ToString throws.
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID  = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
				UserObj.FillProfile();
				UserObj.Debug = Debug;
				// Allows for long sessions
				Cache.Insert(DraroRo.PrivoRio.DWUtils.GetUserTitle(DeployID.Text), UserObj, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, 30, 0),System.Web.Caching.CacheItemPriority.AboveNormal, null);

			}
			// Debug is read back from the profile so that a cached profile, not the page default,
			// decides the setting.
			Debug = UserObj.Debug;

			if (Session["Contact_ID"] == null || 
				Session["Contact_ID"].ToString().Length == 0 || 
				UserObj.UserSecurityAccess == false)
			{
				// Response.End stops the request, so nothing after the redirect runs for a user
				// without access.
				this.Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				this.Response.End();
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		protected internal int DeployWizID
		{
			get 
			{
				// Throws if DeployID is empty or not numeric.
				return Convert.ToInt32(DeployID.Text.ToString());
			}
		}

		/// <summary>
		/// Captures the click event from any of the checkboxes on the form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected internal void CheckboxPressed(Object sender, System.EventArgs e)
		{
			System.Web.UI.WebControls.CheckBox PressedCheckBox = (System.Web.UI.WebControls.CheckBox)sender;
			string FlagName = PressedCheckBox.Text;
			string FlagText="";
			string tmpFlags="";

			// Skips the twelve characters of the two "&nbsp;" entities that GetFlagName puts in
			// front of the name; if that prefix changes, this offset must change with it.
			FlagName = FlagName.Substring(12);

			if(PkgObj.IsCustomSpecFlag(FlagName,CustomFlags.Text,MIBit.Text))
			{
				// Keeps the MI-Bit from causing a reset when true by customs changes
				Page.RegisterStartupScript("NoCustomChangeAlert", "<script>alert('Unable to change fixed deployment behaviors.');</script>");
				// Forces the box back on so a fixed behaviour cannot be cleared, and returns
				// before SelectedFlags is touched.
				PressedCheckBox.Checked = true;
				return;
			}

			FlagText = PkgObj.GetSelectedPackageFlag(FlagName, ref dsDeployData);

			if(PressedCheckBox.Checked)
			{
				SelectedFlags.Text = DraroRo.PrivoRio.DWUtils.AddToText(FlagText,SelectedFlags.Text);  
			}
			else
			{
				SelectedFlags.Text = DraroRo.PrivoRio.DWUtils.RemoveFromText(FlagText,SelectedFlags.Text);// Remove Flag from Selected Flags
			}
			// Clear all other mode flags if these are selected
			tmpFlags=PkgObj.SmartFlagAction(FlagName, PressedCheckBox.Checked, SelectedFlags.Text.ToString(), DisplayedFlags.Text.ToString());
			
			// SmartFlagAction may clear conflicting mode flags; a change in length is the only
			// sign checked here, and it triggers a rebind so the grid shows the cleared boxes.
			if(tmpFlags.Length != SelectedFlags.Text.Length)
			{
				// Rebinding resets ColorIndex and RepItem only per request, so the row colours and
				// table layout of this rebind continue from the counts left by the first binding
				// in the same request.
				SelectedFlags.Text = tmpFlags.Trim();
				dgBehavior.DataSource = dsDeployData.Tables["FlagData"];
				dgBehavior.DataBind();
			}

			lblNotes.Text = GetNotes();
		}
		/// <summary>
		/// Sets the Flagname with HTML spaces
		/// </summary>
		/// <param name="FlagName"></param>
		/// <returns></returns>
		protected internal string GetFlagName(string FlagName)
		{
			return "&nbsp;&nbsp;" + FlagName;
		}
		/// <summary>
		/// Gets Notes for Flags that have custom text in them
		/// </summary>
		/// <param name="FlagName"></param>
		/// <returns></returns>
		protected internal string GetCustomNotes(string FlagName)
		{
			return PkgObj.GetCustomFlagNotes(FlagName,CustomFlags.Text,MIBit.Text);
		}
		/// <summary>
		/// Fills out the NotesBox with relevant assumtions, verbage, 
		/// validation messages for User ( ie In case of conflicting flags)
		/// </summary>
		/// <returns></returns>
		private string GetNotes()
		{
			string Notes = "";
			
			if(CustomFlags.Text.Length == 0 && SelectedFlags.Text.Length == 0 && DisplayedFlags.Text.Length == 0)
			{
				Notes="This is a standard deployment which has no configurable behavior options.";
			}
			else
			{
				Notes = PkgObj.GetSelectedFlagNotes(ref dsDeployData, SelectedFlags.Text);
			}

			// Manual-install and mandatory-reboot notes are always appended, even for a standard
			// deployment.
			Notes = PkgObj.AddManualInstallNotes(ref dsDeployData,PackageTableID,Notes);
			Notes = PkgObj.AddInMandatoryRebootNotes(CustomFlags.Text,Notes);
           
			return Notes;
		}
		/// <summary>
		/// Gets Flag Data from Database to Fill Dataset
		/// </summary>
		private void GetFlagData()
		{
			PackageTableID = PkgObj.GetPackageTableID( PackageID.Text.ToString(), true, ref dsDeployData);
			if (PackageTableID > -1)
			{
				// The hidden labels are loaded from the cached row only while all three are empty,
				// so on postback the user's unsaved edits held in view state are not overwritten.
				// A package with no flags at all is read again on every request.
				if(CustomFlags.Text.Length == 0 && SelectedFlags.Text.Length == 0 && DisplayedFlags.Text.Length == 0)
				{
					CustomFlags.Text = dsDeployData.Tables["Packages"].Rows[PackageTableID]["CustomFlags"].ToString();
					SelectedFlags.Text = dsDeployData.Tables["Packages"].Rows[PackageTableID]["SelectedFlags"].ToString();
					DisplayedFlags.Text = dsDeployData.Tables["Packages"].Rows[PackageTableID]["DisplayedFlags"].ToString();
					lblDesc.Text = dsDeployData.Tables["Packages"].Rows[PackageTableID]["PackageDescription"].ToString();
					subtitleline.Text = "Behavior Options for " + dsDeployData.Tables["Packages"].Rows[PackageTableID]["PackageName"].ToString();
					MIBit.Text = PkgObj.IsPackageManualInstall( ref dsDeployData,PackageTableID).ToString();
				}
			}
		}
		/// <summary>
		/// Checks if the Flag is Available to show on form
		/// </summary>
		/// <param name="FlagName"></param>
		/// <returns></returns>
		protected internal string isValid(string FlagName)
		{
			return PkgObj.IsFlagAvailable(ref dsDeployData, ref IsChecked, ref IsCustom, 
				FlagName, MIBit.Text, SelectedFlags.Text, DisplayedFlags.Text, CustomFlags.Text);
		}
		/// <summary>
		/// Get CustomText Bool
		/// </summary>
		/// <returns></returns>
		protected internal bool GetCustomText()
		{
			return IsCustom;
		}
		/// <summary>
		/// Get IsChecked Bool
		/// </summary>
		/// <returns></returns>
		protected internal bool GetChecked()
		{
			return IsChecked;
		}
		/// <summary>
		/// Gets the alternating row back color
		/// </summary>
		/// <returns></returns>
		protected internal string getBackColor()
		{
			string backcolor = "";
			ColorIndex++;

			// The first call gives ColorIndex 1, so the first row is the shaded colour and rows
			// alternate from there.
			if(ColorIndex % 2 == 0)
			{
				backcolor="#FFFFFF";
			}
			else
			{
				backcolor="#e8e5db";
			}
			return backcolor;
		}
		/// <summary>
		/// Creates Table Header Rows
		/// </summary>
		/// <returns></returns>
		protected internal string getTableHeader()
		{
			string output="";
			RepItem++;
			// Opens a new table row before items 1, 4, 7, 10 and 13, giving three items per row; a
			// fourteenth item or later never opens a row, so more than thirteen flags break the
			// layout.
			if(RepItem==1 || RepItem==4 || RepItem==7 || RepItem==10 || RepItem==13)
			{
				output="<TR valign='top'>";
			}
			return output;
		}
		/// <summary>
		/// Creates Table Footer Rows
		/// </summary>
		/// <returns></returns>
		protected internal string getTableFooter()
		{
			string output="";

			// Closes the row after every third item, matching getTableHeader; for example, with 5
			// items the second row is opened at item 4 but never closed.
			if(RepItem%3==0)
			{
				output="</tr>";
			}
			return output;
		}
		/// <summary>
		/// Gets the Dataset Object from Cache
		/// </summary>
		private void GetData()
		{
			// The dataset is shared through the cache between the wizard pages of one deployment,
			// keyed by DeployID.
			dsDeployData = (DraroRo.PrivoRio.dsDeploy)Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)];
			if (UserObj == null && (dsDeployData == null || dsDeployData.Tables["Packages"].Rows.Count == 0))
			{
				UserObj = (DraroRo.PrivoRio.UserProfile)Cache[DraroRo.PrivoRio.DWUtils.GetUserTitle(DeployID.Text)];
				if (UserObj == null)
				{
					UserObj = new DraroRo.PrivoRio.UserProfile();
					UserObj.Account_ID = Session["Account_ID"].ToString();
					UserObj.Contact_ID  = Session["Contact_ID"].ToString();
					UserObj.SQLConnectionString = SqlConnString;
					UserObj.FillProfile();
				}
			}
			if (dsDeployData == null)
			{
				if (PkgObj.FillDataSet(ref dsDeployData, Convert.ToInt32(DeployID.Text), UserObj.StartPage))
				{
					Cache.Insert(DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text), dsDeployData, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, 30, 0),
					System.Web.Caching.CacheItemPriority.AboveNormal, null);
				}
			}
			else
			{
				// A cached dataset with no package rows is treated as stale and is filled again.
				if(dsDeployData.Tables["Packages"].Rows.Count == 0)
				{
					if (PkgObj.FillDataSet(ref dsDeployData, Convert.ToInt32(DeployID.Text), UserObj.StartPage))
					{
						Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
					}
				}
			}
			// Flag definitions are filled once and stored back, so later requests reuse them.
			if(dsDeployData.Tables["FlagData"].Rows.Count==0)
			{
				PkgObj.FillFlagData( ref dsDeployData);
				Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
			// Must run after the dataset is in place, because it reads the Packages table by row
			// index.
			GetFlagData();
		}
		/// <summary>
		/// Redirect to DW_Order.aspx
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WizFooter1_CloseClick(object sender, System.EventArgs e)
		{
			
			this.Server.Transfer("DW_Order.aspx");
		}
/// <summary>
/// Redirect to DW_Order.aspx
/// </summary>
/// <param name="sender"></param>
/// <param name="e"></param>
		private void WizFooter1_NextClick(object sender, System.EventArgs e)
		{
			bool PackageReset=false;
			// PackageTableID is -1 when the package is not found; nothing is saved then and the
			// page simply goes back to the ordering step.
			if(PackageTableID > -1)
			{
				System.Data.DataRow TargetRow = dsDeployData.Tables["Packages"].Rows[PackageTableID];
				// Reset of children packages dependent on parent flags
				if(DraroRo.PrivoRio.DWUtils.SearchForFlaginFlagText("-sc",SelectedFlags.Text) != 
					DraroRo.PrivoRio.DWUtils.SearchForFlaginFlagText("-sc",TargetRow["SelectedFlags"].ToString()) )
				{
					PackageReset=true;
				}

				// The three flag strings are written back as one edit before the packages are
				// reordered, so the reordering sees the new selection.
				TargetRow.BeginEdit();
				TargetRow["CustomFlags"] = this.CustomFlags.Text;
				TargetRow["SelectedFlags"] = this.SelectedFlags.Text;
				TargetRow["DisplayedFlags"] = this.DisplayedFlags.Text;
				TargetRow.EndEdit();
				PkgObj.ReOrderSelectedPackages( ref dsDeployData);

				if(PackageReset)
				{
					// Dependent packages are reset only after the parent row and order are
					// updated, using the new "-sc" value.
					PkgObj.ResetChainPkgs(DraroRo.PrivoRio.DWUtils.SearchForFlaginFlagText("-sc",SelectedFlags.Text),ref dsDeployData );
				}

				// Stores the edited dataset again so the ordering page reads the saved choices.
				Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
			
			this.Server.Transfer("DW_Order.aspx");
		}

		private void dgBehavior_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			this.Response.Write(this.Server.HtmlEncode(e.CommandArgument.ToString()));
		}


	}
}
