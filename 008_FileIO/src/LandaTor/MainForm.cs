/*
 * A Windows Forms console browses a three-level store: accounts, the systems under each account,
 * and the vulnerabilities under each system. The tree on the left mirrors that hierarchy, and the
 * read-only grid on the right shows the DataSet for the level last loaded. A left click on a node
 * reloads its children and the grid from AccountManager, SystemRepository or
 * VulnerabilityRepository. A right click stores the node in m_RepositoryTreeNode and opens the
 * context menu for its type, and every menu Click handler acts on that stored node. Account nodes
 * can be exported through the FileIO builder chain (account, then systems, then vulnerabilities)
 * or imported from a FileIO file, which posts each system and then its vulnerabilities.
 */
namespace LandaTor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Security;

	using System.Data;

	/// <summary>
	/// The main window owns the tree, grid, status bar, context menus and file dialogs. Every event
	/// handler catches its own exceptions and turns them into a message box, so one failed action
	/// never closes the form.
	/// </summary>
	public class MainForm : BaseForm
	{
		#region RepositoryTreeNode
		/// <summary>
		/// A tree node that carries the keys needed to query the store at its level. Deeper nodes
		/// copy their ancestors' account name and address, so a menu handler can call the
		/// repositories straight from the clicked node without walking up the tree.
		/// </summary>
		public class RepositoryTreeNode : TreeNode
		{
			#region RepositoryTreeNodeTypes
			/// <summary>
			/// The order of the four real levels matches the image indices 0 to 3 that createIcon
			/// assigns.
			/// </summary>
			public enum RepositoryTreeNodeTypes
			{
				/// <summary>
				/// Unknow is the field default; createIcon gives it no image, and both mouse
				/// switches ignore it.
				/// </summary>
				Unknow,
				VulnerabilityRepository,
				Account,
				System,
				Vulnerability
			}
			#endregion

			#region Public Members
			/// <summary>
			/// Root overload: the account, address and vendor keys stay empty. Every overload calls
			/// createIcon and then trims the caption, so a caption of " Acct " shows as "Acct", and
			/// a null caption throws at Trim.
			/// </summary>
			public RepositoryTreeNode(RepositoryTreeNodeTypes repositoryTreeNodeType, string caption, string parentID, string ID)
			{
				m_RepositoryTreeNodeType = repositoryTreeNodeType;
				createIcon(m_RepositoryTreeNodeType);
				base.Text = caption.Trim();
				m_ParentID = parentID;
				m_ID = ID;
				m_AccountName = "";
				m_MacOrIpAddress = "";
				m_VendorIdentifier = "";
			}

			/// <summary>
			/// Account overload: also stores the account name that the system and vulnerability
			/// queries are keyed on.
			/// </summary>
			public RepositoryTreeNode(RepositoryTreeNodeTypes repositoryTreeNodeType, string caption, string parentID, string ID, string accountName)
			{
				m_RepositoryTreeNodeType = repositoryTreeNodeType;
				createIcon(m_RepositoryTreeNodeType);
				base.Text = caption.Trim();
				m_ParentID = parentID;
				m_ID = ID;
				m_AccountName = accountName;
				m_MacOrIpAddress = "";
				m_VendorIdentifier = "";
			}

			/// <summary>
			/// System overload: adds the MAC-or-IP key that SystemRepository and
			/// VulnerabilityRepository calls use together with the account name.
			/// </summary>
			public RepositoryTreeNode(RepositoryTreeNodeTypes repositoryTreeNodeType, string caption, string parentID, string ID, string accountName, string macOrIpAddress)
			{
				m_RepositoryTreeNodeType = repositoryTreeNodeType;
				createIcon(m_RepositoryTreeNodeType);
				base.Text = caption.Trim();
				m_ParentID = parentID;
				m_ID = ID;
				m_AccountName = accountName;
				m_MacOrIpAddress = macOrIpAddress;
				m_VendorIdentifier = "";
			}

			/// <summary>
			/// Vulnerability overload: adds the vendor identifier that the single-vulnerability
			/// delete needs as its third key.
			/// </summary>
			public RepositoryTreeNode(RepositoryTreeNodeTypes repositoryTreeNodeType, string caption, string parentID, string ID,
				string accountName, string macOrIpAddress, string vendorIdentifier)
			{
				m_RepositoryTreeNodeType = repositoryTreeNodeType;
				createIcon(m_RepositoryTreeNodeType);
				base.Text = caption.Trim();
				m_ParentID = parentID;
				m_ID = ID;
				m_AccountName = accountName;
				m_MacOrIpAddress = macOrIpAddress;
				m_VendorIdentifier = vendorIdentifier;
			}

			/// <summary>
			/// Setting a new type does not change the icon, because createIcon runs only in the
			/// constructors.
			/// </summary>
			public RepositoryTreeNodeTypes RepositoryTreeNodeType
			{
				get {return m_RepositoryTreeNodeType;}
				set {m_RepositoryTreeNodeType = value;}
			}

			/// <summary>
			/// The database row id as text for loaded nodes, and "" for the root.
			/// </summary>
			public string ID {get	{return m_ID;}}

			/// <summary>
			/// The Load methods fill this with the parent node's ID, so children of the root get
			/// "".
			/// </summary>
			public string ParentID
			{
				get	{return m_ParentID;}
				set	{m_ParentID = value;}
			}

			/// <summary>
			/// The account name is used as the key for every repository call below the root; it is
			/// empty on the root.
			/// </summary>
			public string accountName {get {return m_AccountName;}}

			public string macOrIpAddress {get {return m_MacOrIpAddress;}}

			public string vendorIdentifier {get {return m_VendorIdentifier;}}
			#endregion

			#region Private Members
			/// <summary>
			/// These initializers run before the constructor bodies, which then overwrite every
			/// field.
			/// </summary>
			private RepositoryTreeNodeTypes	m_RepositoryTreeNodeType = RepositoryTreeNodeTypes.Unknow;
			private string					m_ParentID = "";
			private string					m_ID = "";
			private string					m_AccountName = "";
			private string					m_MacOrIpAddress = "";
			private string					m_VendorIdentifier = "";

			/// <summary>
			/// Maps each level to an imageList index from 0 to 3. It sets both ImageIndex and
			/// SelectedImageIndex so the icon does not change when the node is selected; for Unknow
			/// it leaves both indices at their defaults.
			/// </summary>
			private void createIcon(RepositoryTreeNodeTypes repositoryTreeNodeType)
			{
				switch (repositoryTreeNodeType)
				{
					case RepositoryTreeNodeTypes.VulnerabilityRepository:
					{
						base.ImageIndex = 0;
						base.SelectedImageIndex = 0;
						break;
					}
					case RepositoryTreeNodeTypes.Account:
					{
						base.ImageIndex = 1;
						base.SelectedImageIndex = 1;
						break;
					}
					case RepositoryTreeNodeTypes.System:
					{
						base.ImageIndex = 2;
						base.SelectedImageIndex = 2;
						break;
					}
					case RepositoryTreeNodeTypes.Vulnerability:
					{
						base.ImageIndex = 3;
						base.SelectedImageIndex = 3;
						break;
					}
				}
			}

			#endregion
		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		#region Designed Variables
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Splitter splitter;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.ImageList imageList;
		/// <summary>
		/// There is one context menu per node level, and treeView_MouseUp picks it by the node's
		/// type.
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenu_VulnerabilityRepository;
		private System.Windows.Forms.ContextMenu contextMenu_Account;
		private System.Windows.Forms.ContextMenu contextMenu_System;
		private System.Windows.Forms.ContextMenu contextMenu_Vulnerability;
		private System.Windows.Forms.MenuItem menuItem_VulnerabilityRepository_AddAccount;
		private System.Windows.Forms.MenuItem menuItem_Account_Delete;
		private System.Windows.Forms.MenuItem menuItem_System_Delete;
		private System.Windows.Forms.MenuItem menuItem_Vulnerability_Delete;
		private System.Windows.Forms.MenuItem menuItem_Account_Edit;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.DataGrid dataGrid;
		private System.Windows.Forms.StatusBarPanel statusBarPanel;
		private System.Windows.Forms.MenuItem menuItem_System_DeleteAllVulnerabilities;
		private System.Windows.Forms.MenuItem menuItem_Account_DeleteAllSystems;
		/// <summary>
		/// menuItem1, menuItem2 and menuItem3 have the text "-", which makes them separators.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem_VulnerabilityRepository_AddAccount_Harris_STAT;
		private System.Windows.Forms.MenuItem menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem_Account_Export;
		private System.Windows.Forms.MenuItem menuItem_Account_Import;
		/// <summary>
		/// The export handler replaces this dialog's Filter and FileName every time before showing
		/// it.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.MenuItem menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard;
		private System.Windows.Forms.MenuItem menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan;
		private System.Windows.Forms.MenuItem menuItem_VulnerabilityRepository_AddAccount_ISS_IS70;
		private System.Windows.Forms.MenuItem menuItem_VulnerabilityRepository_AddAccount_Nessus;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Private Members
		/// <summary>
		/// Assigned in MainForm_Load after InitApplication, and dereferenced by Status().
		/// </summary>
		private IStatus					m_Status;
		/// <summary>
		/// The node most recently right-clicked. It is cleared before each menu opens and then set
		/// to the node under the cursor; every menu handler reads it and does nothing, or shows a
		/// message, when it is null.
		/// </summary>
		private MainForm.RepositoryTreeNode		m_RepositoryTreeNode = null;
		#endregion

		#region Public Methods
		/// <summary>
		/// Builds the controls only; the tree is filled later, when Load runs.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released, and only when called from Dispose() rather
			// than from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.panelLeft = new System.Windows.Forms.Panel();
			this.treeView = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.splitter = new System.Windows.Forms.Splitter();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.contextMenu_VulnerabilityRepository = new System.Windows.Forms.ContextMenu();
			this.menuItem_VulnerabilityRepository_AddAccount = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan = new System.Windows.Forms.MenuItem();
			this.menuItem_VulnerabilityRepository_AddAccount_Harris_STAT = new System.Windows.Forms.MenuItem();
			this.menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina = new System.Windows.Forms.MenuItem();
			this.menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard = new System.Windows.Forms.MenuItem();
			this.menuItem_VulnerabilityRepository_AddAccount_ISS_IS70 = new System.Windows.Forms.MenuItem();
			this.menuItem_VulnerabilityRepository_AddAccount_Nessus = new System.Windows.Forms.MenuItem();
			this.contextMenu_Account = new System.Windows.Forms.ContextMenu();
			this.menuItem_Account_Edit = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem_Account_Delete = new System.Windows.Forms.MenuItem();
			this.menuItem_Account_DeleteAllSystems = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem_Account_Export = new System.Windows.Forms.MenuItem();
			this.menuItem_Account_Import = new System.Windows.Forms.MenuItem();
			this.contextMenu_System = new System.Windows.Forms.ContextMenu();
			this.menuItem_System_Delete = new System.Windows.Forms.MenuItem();
			this.menuItem_System_DeleteAllVulnerabilities = new System.Windows.Forms.MenuItem();
			this.contextMenu_Vulnerability = new System.Windows.Forms.ContextMenu();
			this.menuItem_Vulnerability_Delete = new System.Windows.Forms.MenuItem();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.panelLeft.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// panelLeft
			// 
			this.panelLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelLeft.Controls.Add(this.treeView);
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(0, 0);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(208, 473);
			this.panelLeft.TabIndex = 2;
			// 
			// treeView
			// 
			this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.ImageList = this.imageList;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			this.treeView.Size = new System.Drawing.Size(204, 469);
			this.treeView.TabIndex = 5;
			this.treeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseUp);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitter
			// 
			this.splitter.Location = new System.Drawing.Point(208, 0);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(4, 473);
			this.splitter.TabIndex = 3;
			this.splitter.TabStop = false;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(212, 451);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(480, 22);
			this.statusBar.TabIndex = 4;
			// 
			// statusBarPanel
			// 
			this.statusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel.Width = 464;
			// 
			// contextMenu_VulnerabilityRepository
			// 
			this.contextMenu_VulnerabilityRepository.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																												this.menuItem_VulnerabilityRepository_AddAccount,
																												this.menuItem1,
																												this.menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan,
																												this.menuItem_VulnerabilityRepository_AddAccount_Harris_STAT,
																												this.menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina,
																												this.menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard,
																												this.menuItem_VulnerabilityRepository_AddAccount_ISS_IS70,
																												this.menuItem_VulnerabilityRepository_AddAccount_Nessus});
			// 
			// menuItem_VulnerabilityRepository_AddAccount
			// 
			this.menuItem_VulnerabilityRepository_AddAccount.Index = 0;
			this.menuItem_VulnerabilityRepository_AddAccount.Text = "Add Account...";
			this.menuItem_VulnerabilityRepository_AddAccount.Click += new System.EventHandler(this.menuItem_VulnerabilityRepository_AddAccount_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan
			// 
			this.menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan.Index = 2;
			this.menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan.Text = "Add Account: {Foundstone FoundScan}";
			this.menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan.Click += new System.EventHandler(this.menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan_Click);
			// 
			// menuItem_VulnerabilityRepository_AddAccount_Harris_STAT
			// 
			this.menuItem_VulnerabilityRepository_AddAccount_Harris_STAT.Index = 3;
			this.menuItem_VulnerabilityRepository_AddAccount_Harris_STAT.Text = "Add Account: {Harris STAT}";
			this.menuItem_VulnerabilityRepository_AddAccount_Harris_STAT.Click += new System.EventHandler(this.menuItem_VulnerabilityRepository_AddAccount_Harris_STAT_Click);
			// 
			// menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina
			// 
			this.menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina.Index = 4;
			this.menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina.Text = "Add Account: {eEye Retina}";
			this.menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina.Click += new System.EventHandler(this.menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina_Click);
			// 
			// menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard
			// 
			this.menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard.Index = 5;
			this.menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard.Text = "Add Account: {Qualys QualysGuard}";
			this.menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard.Click += new System.EventHandler(this.menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard_Click);
			// 
			// menuItem_VulnerabilityRepository_AddAccount_ISS_IS70
			// 
			this.menuItem_VulnerabilityRepository_AddAccount_ISS_IS70.Index = 6;
			this.menuItem_VulnerabilityRepository_AddAccount_ISS_IS70.Text = "Add Account: {ISS IS 7.0}";
			this.menuItem_VulnerabilityRepository_AddAccount_ISS_IS70.Click += new System.EventHandler(this.menuItem_VulnerabilityRepository_AddAccount_ISS_IS70_Click);
			// 
			// menuItem_VulnerabilityRepository_AddAccount_Nessus
			// 
			this.menuItem_VulnerabilityRepository_AddAccount_Nessus.Index = 7;
			this.menuItem_VulnerabilityRepository_AddAccount_Nessus.Text = "Add Account: {Nessus}";
			this.menuItem_VulnerabilityRepository_AddAccount_Nessus.Click += new System.EventHandler(this.menuItem_VulnerabilityRepository_AddAccount_Nessus_Click);
			// 
			// contextMenu_Account
			// 
			this.contextMenu_Account.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.menuItem_Account_Edit,
																								 this.menuItem2,
																								 this.menuItem_Account_Delete,
																								 this.menuItem_Account_DeleteAllSystems,
																								 this.menuItem3,
																								 this.menuItem_Account_Export,
																								 this.menuItem_Account_Import});
			// 
			// menuItem_Account_Edit
			// 
			this.menuItem_Account_Edit.Index = 0;
			this.menuItem_Account_Edit.Text = "Edit...";
			this.menuItem_Account_Edit.Click += new System.EventHandler(this.menuItem_Account_Edit_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// menuItem_Account_Delete
			// 
			this.menuItem_Account_Delete.Index = 2;
			this.menuItem_Account_Delete.Text = "Delete...";
			this.menuItem_Account_Delete.Click += new System.EventHandler(this.menuItem_Account_Delete_Click);
			// 
			// menuItem_Account_DeleteAllSystems
			// 
			this.menuItem_Account_DeleteAllSystems.Index = 3;
			this.menuItem_Account_DeleteAllSystems.Text = "Delete All Systems...";
			this.menuItem_Account_DeleteAllSystems.Click += new System.EventHandler(this.menuItem_Account_DeleteAllSystems_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 4;
			this.menuItem3.Text = "-";
			// 
			// menuItem_Account_Export
			// 
			this.menuItem_Account_Export.Index = 5;
			this.menuItem_Account_Export.Text = "Export...";
			this.menuItem_Account_Export.Click += new System.EventHandler(this.menuItem_Account_Export_Click);
			// 
			// menuItem_Account_Import
			// 
			this.menuItem_Account_Import.Index = 6;
			this.menuItem_Account_Import.Text = "Import...";
			this.menuItem_Account_Import.Click += new System.EventHandler(this.menuItem_Account_Import_Click);
			// 
			// contextMenu_System
			// 
			this.contextMenu_System.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.menuItem_System_Delete,
																								this.menuItem_System_DeleteAllVulnerabilities});
			// 
			// menuItem_System_Delete
			// 
			this.menuItem_System_Delete.Index = 0;
			this.menuItem_System_Delete.Text = "Delete...";
			this.menuItem_System_Delete.Click += new System.EventHandler(this.menuItem_System_Delete_Click);
			// 
			// menuItem_System_DeleteAllVulnerabilities
			// 
			this.menuItem_System_DeleteAllVulnerabilities.Index = 1;
			this.menuItem_System_DeleteAllVulnerabilities.Text = "Delete All Vulnerabilities...";
			this.menuItem_System_DeleteAllVulnerabilities.Click += new System.EventHandler(this.menuItem_System_DeleteAllVulnerabilities_Click);
			// 
			// contextMenu_Vulnerability
			// 
			this.contextMenu_Vulnerability.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									  this.menuItem_Vulnerability_Delete});
			// 
			// menuItem_Vulnerability_Delete
			// 
			this.menuItem_Vulnerability_Delete.Index = 0;
			this.menuItem_Vulnerability_Delete.Text = "Delete...";
			this.menuItem_Vulnerability_Delete.Click += new System.EventHandler(this.menuItem_Vulnerability_Delete_Click);
			// 
			// dataGrid
			// 
			this.dataGrid.AllowNavigation = false;
			this.dataGrid.CaptionBackColor = System.Drawing.SystemColors.ControlLightLight;
			this.dataGrid.CaptionForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.CausesValidation = false;
			this.dataGrid.DataMember = "";
			this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid.GridLineColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.dataGrid.Location = new System.Drawing.Point(212, 0);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.PreferredColumnWidth = 175;
			this.dataGrid.ReadOnly = true;
			this.dataGrid.RowHeaderWidth = 15;
			this.dataGrid.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
			this.dataGrid.Size = new System.Drawing.Size(480, 451);
			this.dataGrid.TabIndex = 7;
			this.dataGrid.TabStop = false;
			this.dataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGrid_MouseUp);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.CreatePrompt = true;
			this.saveFileDialog.DefaultExt = "xml";
			this.saveFileDialog.FileName = "Vulnerabilities Data";
			this.saveFileDialog.Filter = "DraroRo XML File Format|*.xml|Comma Separated Value Format (CSV)|*.csv|Tab Separ" +
				"arted Value Format|*.tab";
			this.saveFileDialog.Title = "Export File";
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "xml";
			this.openFileDialog.Filter = "DraroRo XML File Format|*.PL.xml|XML File|*.xml";
			this.openFileDialog.RestoreDirectory = true;
			this.openFileDialog.Title = "Import File";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(692, 473);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.panelLeft);
			this.Name = "MainForm";
			this.Text = "Scanner Integration Point Management Console";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.panelLeft.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Public Events
		/// <summary>
		/// The root and its accounts are loaded before m_Status exists; that path never calls
		/// Status, so the order is safe as long as it stays that way.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			InitApplication();
			m_Status = new Status(statusBar);
		}
		#endregion

		#region Private Methods
		#region Navigation
		/// <summary>
		/// Creates the single root node with empty parent and ID, adds it to the tree, and fills it
		/// with one child per account.
		/// </summary>
		private void InitApplication()
		{
			RepositoryTreeNode vulnerabilityRepository = new RepositoryTreeNode(RepositoryTreeNode.RepositoryTreeNodeTypes.VulnerabilityRepository,
				"Vulnerability Repository",	"", "");
			treeView.Nodes.Add(vulnerabilityRepository);
			LoadVulnerabilityRepository(vulnerabilityRepository);
			//
			this.Text = "Scanner Integration Point Management Console";
		}

		/// <summary>
		/// Lists the accounts and rebuilds the root's children. The old children are cleared first,
		/// so repeated clicks do not duplicate nodes. Column positions: 4 is the caption, 0 is the
		/// integer id and 2 is the account name. The grid is then bound to the DataSet's "Results"
		/// member.
		/// </summary>
		private void LoadVulnerabilityRepository(RepositoryTreeNode repositoryTreeNode)
		{
			try
			{
				AccountManager accountManager = MakeAccountManager();
				DataSet accounts = accountManager.List();
				//
				repositoryTreeNode.Nodes.Clear();
				String	name, tag, key;
				// A DBNull in any of these columns makes its cast throw. The catch below then
				// shows the message, and the nodes added so far remain.
				foreach(DataRow row in accounts.Tables[0].Rows)
				{
					name = (string)row.ItemArray[4];
					tag = ((int)row.ItemArray[0]).ToString();
					key = (string)row.ItemArray[2];
					repositoryTreeNode.Nodes.Add(new RepositoryTreeNode(RepositoryTreeNode.RepositoryTreeNodeTypes.Account, name, repositoryTreeNode.ID, tag, key));
				}
				dataGrid.CaptionText = "Accounts";
				dataGrid.DataSource = accounts;
				dataGrid.DataMember = "Results";
			}
			catch (Exception theException)
			{
				// When this runs, the children may already be cleared or partly rebuilt, and the
				// grid keeps its previous binding.
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Lists the systems for the node's account and rebuilds its children as System nodes. Each
		/// child inherits the account name and takes its address key from the row.
		/// </summary>
		private void LoadAccount(RepositoryTreeNode repositoryTreeNode)
		{
			try
			{
				SystemRepository repository = MakeSystemRepository();
				DataSet systems = repository.List(repositoryTreeNode.accountName);
				//
				repositoryTreeNode.Nodes.Clear();
				String	name, tag, key;
				foreach(DataRow row in systems.Tables[0].Rows)
				{
					name = (string)row.ItemArray[2];
					if (name.Trim().Length == 0)
					{
						name = (string)row.ItemArray[3];
                    }
					if (name.Trim().Length == 0)
					{
						name = "Database ID: " + ((int)row.ItemArray[0]).ToString();
                    }
					tag = ((int)row.ItemArray[0]).ToString();
					key = (string)row.ItemArray[2];
					// The address key uses the same column 2, then column 3, fallback but not the
					// id fallback, so it can still be blank.
					if (key.Trim().Length == 0)
					{
						key = (string)row.ItemArray[3];
                    }
					repositoryTreeNode.Nodes.Add(new RepositoryTreeNode(RepositoryTreeNode.RepositoryTreeNodeTypes.System,
						name, repositoryTreeNode.ID, tag, repositoryTreeNode.accountName, key));
				}
				dataGrid.CaptionText = "Systems";
				dataGrid.DataSource = systems;
				dataGrid.DataMember = "Results";
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Lists the vulnerabilities for one account and address. Unlike the other loaders, it
		/// binds the grid before rebuilding the children. Column 5 is the caption, 0 the id and 3
		/// the vendor identifier. Each child copies the account and address, so the vulnerability
		/// delete handler has all three keys.
		/// </summary>
		private void LoadSystem(RepositoryTreeNode repositoryTreeNode)
		{
			try
			{
				VulnerabilityRepository repository = MakeVulnerabilityRepository();
				DataSet vulnerabilities = repository.List(repositoryTreeNode.accountName, repositoryTreeNode.macOrIpAddress);
				//
				dataGrid.CaptionText = "[" + repositoryTreeNode.macOrIpAddress + "] Vulnerabilities";
				dataGrid.DataSource = vulnerabilities;
				dataGrid.DataMember = "Results";
				//
				repositoryTreeNode.Nodes.Clear();
				String	name, tag, key;
				foreach(DataRow row in vulnerabilities.Tables[0].Rows)
				{
					name = (string)row.ItemArray[5];
					tag = ((int)row.ItemArray[0]).ToString();
					key = (string)row.ItemArray[3];
					repositoryTreeNode.Nodes.Add(new RepositoryTreeNode(RepositoryTreeNode.RepositoryTreeNodeTypes.Vulnerability,
						name, repositoryTreeNode.ID, tag, repositoryTreeNode.accountName, repositoryTreeNode.macOrIpAddress, key));
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}
		#endregion Navigation

		/// <summary>
		/// Forwards to m_Status, which is null until MainForm_Load has run.
		/// </summary>
		private void Status(String message)
		{
			m_Status.StatusMessage(message);
		}

		/// <summary>
		/// A right click opens the menu for the clicked node's type; a left click reloads that
		/// node's level. The first cast throws if a plain TreeNode were ever in the tree; the outer
		/// catch would then show the message.
		/// </summary>
		private void treeView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				//
				//  This switch shows a menu when the user has clicked the right mouse button.
				//
				if(sender is TreeView)
				{
					//
					//	Show the context menu when RIGHT MOUSE BUTTON is clicked
					//
					if(e.Button == MouseButtons.Right)
					{
						RepositoryTreeNode	repositoryTreeNode = (RepositoryTreeNode)treeView.GetNodeAt(e.X, e.Y);
						if(repositoryTreeNode != null)
						{
						    // The node under the cursor is selected only while its menu is open,
						    // so it stays highlighted. The earlier selection is put back
						    // afterwards at the end of this branch.
						    RepositoryTreeNode oldSelectedNode = (RepositoryTreeNode)treeView.SelectedNode;
							treeView.SelectedNode = repositoryTreeNode;
							// Cleared first, so a node of unknown type leaves no stale target for
							// a later menu click.
							m_RepositoryTreeNode = null;
							switch(repositoryTreeNode.RepositoryTreeNodeType)
							{
								case RepositoryTreeNode.RepositoryTreeNodeTypes.VulnerabilityRepository:
								{
									// ContextMenu.Show blocks until the menu closes, and the
									// chosen item's Click handler runs during it, so the target
									// node is recorded before the menu is shown.
									m_RepositoryTreeNode = (RepositoryTreeNode)treeView.GetNodeAt(e.X, e.Y);
									contextMenu_VulnerabilityRepository.Show(treeView, new Point(e.X, e.Y));
									break;
								}
								case RepositoryTreeNode.RepositoryTreeNodeTypes.Account:
								{
									m_RepositoryTreeNode = (RepositoryTreeNode)treeView.GetNodeAt(e.X, e.Y);
									contextMenu_Account.Show(treeView, new Point(e.X, e.Y));
									break;
								}
								case RepositoryTreeNode.RepositoryTreeNodeTypes.System:
								{
									m_RepositoryTreeNode = (RepositoryTreeNode)treeView.GetNodeAt(e.X, e.Y);
									contextMenu_System.Show(treeView, new Point(e.X, e.Y));
									break;
								}
								case RepositoryTreeNode.RepositoryTreeNodeTypes.Vulnerability:
								{
									m_RepositoryTreeNode = (RepositoryTreeNode)treeView.GetNodeAt(e.X, e.Y);
									contextMenu_Vulnerability.Show(treeView, new Point(e.X, e.Y));
									break;
								}
								default:
								{
									m_RepositoryTreeNode = null;
									break;
								}
							}
							// Runs after Show returns, which is after any chosen menu handler has
							// finished.
							treeView.SelectedNode = oldSelectedNode;
						}
					}

					//
					//	Alert of selection change when LEFT MOUSE BUTTON is clicked
					//
					if((e.Button == MouseButtons.Left) && (sender is TreeView))
					{
						// Every left click queries the store again, even for a node that was
						// already loaded, so the tree and grid always show current data.
						RepositoryTreeNode	repositoryTreeNode = (RepositoryTreeNode)treeView.GetNodeAt(e.X, e.Y);
						if (repositoryTreeNode != null)
						{
							// FullPath joins the captions from the root down, using the tree's
							// path separator.
							this.Status(repositoryTreeNode.FullPath);
							switch(repositoryTreeNode.RepositoryTreeNodeType)
							{
								case RepositoryTreeNode.RepositoryTreeNodeTypes.VulnerabilityRepository:
								{
									LoadVulnerabilityRepository(repositoryTreeNode);
									break;
								}
								case RepositoryTreeNode.RepositoryTreeNodeTypes.Account:
								{
									LoadAccount(repositoryTreeNode);
									break;
								}
								case RepositoryTreeNode.RepositoryTreeNodeTypes.System:
								{
									LoadSystem(repositoryTreeNode);
									break;
								}
								default:
								{
									//
									//	Ignore this selection
									//
									break;
								}
							}
						}
					}
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		#region Repository
		/// <summary>
		/// Creates an account whose name is a fresh GUID string, with status Disabled and display
		/// name "Account [guid]". The root is reloaded whether or not the create succeeded.
		/// </summary>
		private void menuItem_VulnerabilityRepository_AddAccount_Click(object sender, System.EventArgs e)
		{
			try
			{
				if  (m_RepositoryTreeNode != null)
				{
					AccountManager accountManager = MakeAccountManager();
					String	accountKey = System.Guid.NewGuid().ToString();

					if (!accountManager.Create(accountKey, AccountManager.StatusCodes.Disabled, "Account [" + accountKey + "]"))
					{
						MessageBox.Show(this, "Failed to create new account");
					}
					LoadVulnerabilityRepository(m_RepositoryTreeNode);
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}
		
		/// <summary>
		/// This function saves the new account in the Account Table in AdminDB
		/// </summary>
		/// <param name="accountName">The account name of the new account to be saved in to the Account Table</param>
		/// <param name="displayName">The value for the display name field in the Account Table</param>
		/// <param name="UniqueIdentifier">The value for the key field in the Account Table</param>
		/// <returns>True if the function succeeds and False if it fails</returns>
		private bool MakeAuthorizedAccount (string accountName, string displayName, Guid UniqueIdentifier)
		{
			// Enabled accounts with a fixed name and identifier are created through this method.
			bool retVal;			
			try
			{
				//Create a new Account Repository
				AccountManager accountManager = MakeAccountManager();				
				//Add a new Account to the Account Repository
				if (!accountManager.Create(accountName, AccountManager.StatusCodes.Enabled , displayName, UniqueIdentifier ))
				{
					// Failure is reported here, so the preset handlers only reload on true and add
					// no message of their own.
					MessageBox.Show(this, "Failed to create new account");
					retVal = false;
				}
				else
				{
					retVal = true;
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
				retVal = false;
			}
			return retVal;
		}
		#endregion Repository

		#region Account
		/// <summary>
		/// Opens AccountForm loaded with the node's account, as a modal dialog. The parent (the
		/// root) is reloaded whether the user saved or cancelled, so the account's caption is
		/// refreshed.
		/// </summary>
		private void menuItem_Account_Edit_Click(object sender, System.EventArgs e)
		{
			try
			{
				if  (m_RepositoryTreeNode != null)
				{
					using (AccountForm accountForm = new AccountForm())
					{
						accountForm.LoadAccount(m_RepositoryTreeNode.accountName);
						// Only an OK from the form saves the account.
						if(accountForm.ShowDialog(this) == DialogResult.OK && !accountForm.SaveAccount())
						{
							ShowMessageBox("Failed: Didnot update the Account..", "Edit Account");
						}
						//
						//	Reload the Node
						//
						RepositoryTreeNode parentNode = (RepositoryTreeNode)m_RepositoryTreeNode.Parent;
						// Reloading the root rebuilds every account node, so m_RepositoryTreeNode
						// is left pointing at a node that is no longer in the tree.
						LoadVulnerabilityRepository(parentNode);
					}
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Deletes after an OK/Cancel confirmation, using the account name as the key. Only a
		/// successful delete reloads the root, which removes the node.
		/// </summary>
		private void menuItem_Account_Delete_Click(object sender, System.EventArgs e)
		{
			try
			{
				if  (m_RepositoryTreeNode != null)
				{
					DialogResult	dialogResult = ShowMessageBox("Click OK to Delete the Account [" + m_RepositoryTreeNode.Text + "]", "Delete Account", MessageBoxButtons.OKCancel);
					if(dialogResult == DialogResult.OK)
					{
						//
						//	Delete the Account
						//
						AccountManager accountManager = MakeAccountManager();
						if (!accountManager.Delete(m_RepositoryTreeNode.accountName))
						{
							ShowMessageBox("Failed to Delete the selected Account.", "Delete Account");
						}
						else
						{
							RepositoryTreeNode parentNode = (RepositoryTreeNode)m_RepositoryTreeNode.Parent;
							LoadVulnerabilityRepository(parentNode);
						}
					}
				}
				else
				{
					ShowMessageBox("Filed to Delete the selected Account. The required node is not selected", "Delete Account");
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Calls the one-argument SystemRepository.Delete with the account name. On success it
		/// reloads this same account node, so its children and the grid show what remains.
		/// </summary>
		private void menuItem_Account_DeleteAllSystems_Click(object sender, System.EventArgs e)
		{
			try
			{
				if  (m_RepositoryTreeNode != null)
				{
					DialogResult	dialogResult = ShowMessageBox("Click OK to Delete the Delete All Systems [" + m_RepositoryTreeNode.Text + "]", "Delete All Systems", MessageBoxButtons.OKCancel);
					if(dialogResult == DialogResult.OK)
					{
						//
						//	Delete the Systems
						//
						SystemRepository repository = MakeSystemRepository();
						if (!repository.Delete(m_RepositoryTreeNode.accountName))
						{
							ShowMessageBox("Failed to Delete the selected Systems.", "Delete All Systems");
						}
						else
						{
							LoadAccount(m_RepositoryTreeNode);
						}
					}
				}
				else
				{
					ShowMessageBox("Filed to Delete the selected Systems. The required node is not selected", "Delete All Systems");
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Exports one account through the FileIO builder chain. The file type is chosen from the
		/// picked file name, and an IExportFile is created for it. The account builder is given the
		/// account name and returns the systems builder, which ExportSystems fills. Save then
		/// writes the file in one step.
		/// </summary>
		private void menuItem_Account_Export_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_RepositoryTreeNode != null)
				{
					string accountName = m_RepositoryTreeNode.accountName;
					// The designer's Filter is overwritten here on every export, and the suggested
					// name embeds the account, for example "vulnerability Data (NAME)".
					this.saveFileDialog.Filter = "DraroRo XML File Format|*.PL.xml|XML File|*.xml";
					this.saveFileDialog.FileName = "vulnerability Data (" + accountName + ")";
					DialogResult	dialogResult = this.saveFileDialog.ShowDialog(this);
					if(dialogResult == DialogResult.OK)
					{
						this.Status("Started Exporting File: " + this.saveFileDialog.FileName);
						// Returns none when the chosen name does not map to a supported type; in
						// that case nothing is created or written.
						FileIO.FileFactory.ExportFileType exportFileType = FileIO.FileFactory.GetExportFileType(this.saveFileDialog.FileName);
						if (exportFileType == FileIO.FileFactory.ExportFileType.none)
						{
							ShowMessageBox("Failed to Export the selected Systems. Please choose a supported file type.", "Export All Systems and Vulnerabilities");
						}
						else
						{
							FileIO.IExportFile exportFile = FileIO.FileFactory.CreateExportFile(exportFileType);
							FileIO.IAccountBuilder accountBuilder = exportFile.CreateAccountBuilder();
							// The systems builder remembers the account name, and ExportSystems
							// reads it back through accountName().
							FileIO.ISystemsBuilder systemsBuilder = accountBuilder.AddAccount(accountName);
							this.ExportSystems(systemsBuilder);
							// Save runs even if ExportSystems stopped early, so the file holds
							// whatever was added before that.
							if(!exportFile.Save(this.saveFileDialog.FileName))
								ShowMessageBox("Failed to Export the selected Systems. Failed to write the file.", "Export All Systems and Vulnerabilities");
							else
								this.Status("Completed Exporting File: " + this.saveFileDialog.FileName);
						}
					}
				}
				else
				{
					ShowMessageBox("Failed to Export the selected Systems. The required node is not selected", "Export All Systems and Vulnerabilities");
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Lists the account's systems. Column 2 is the MAC, 3 the IP, 4 the OS and 5 the name. For
		/// each system it adds a builder entry and fills it with that system's vulnerabilities
		/// before moving to the next one.
		/// </summary>
		private void ExportSystems(FileIO.ISystemsBuilder systemsBuilder)
		{
			try
			{
				SystemRepository systemRepository = MakeSystemRepository();
				DataSet systems = systemRepository.List(systemsBuilder.accountName());
				String macAddress;
				String iPAddress;
				String oSIdentifier;
				String systemName;
				String description;
				FileIO.IVulnerabilitiesBuilder vulnerabilitiesBuilder;
				foreach(DataRow row in systems.Tables[0].Rows)
				{
					macAddress = (string)row.ItemArray[2];
					iPAddress = (string)row.ItemArray[3];
					oSIdentifier = (string)row.ItemArray[4];
					systemName = (string)row.ItemArray[5];
					description = "";
					// The status text prefers the MAC and uses the IP only when the MAC is empty.
					if (macAddress.Length > 0)
					{
						description = macAddress;
					}
					else
					{
						description = iPAddress;
					}
					this.Status("Saving System: [" + description + "]");
					// The returned builder is bound to this system, and ExportVulnerabilities
					// reads its address key through macOrIpAddress().
					vulnerabilitiesBuilder = systemsBuilder.AddSystem(macAddress, iPAddress, oSIdentifier, systemName);
					ExportVulnerabilities(vulnerabilitiesBuilder);
				}				
			}
			catch (Exception theException)
			{
				// An exception stops the remaining systems, shows its message and returns
				// normally, so the caller still saves.
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Lists the vulnerabilities for the builder's account and address and passes each row to
		/// AddVulnerability. Column 3 is the vendor id, 4 the exists flag, and 5 to 17 are text
		/// fields in the order of the call's arguments.
		/// </summary>
		private void ExportVulnerabilities(FileIO.IVulnerabilitiesBuilder vulnerabilitiesBuilder)
		{
			try
			{
				VulnerabilityRepository vulnerabilityRepository = MakeVulnerabilityRepository();
				DataSet vulnerabilities = vulnerabilityRepository.List(vulnerabilitiesBuilder.accountName(), vulnerabilitiesBuilder.macOrIpAddress());
				String vendorIdentifier;
				bool vulnerabilityExists;
				object objectValue;
				String vulnerabilityName;
				String vulnerabilityCategory;				
				String vulnerabilityType;				
				String vulnerabilityRiskIdentifier;				
				String vulnerabilityInfo;				
				String vulnerabilityDescription;				
				String vulnerabilitySolution;				
				String vulnerabilityAdvisory;
				String cveID;
				String iavaID;
				String acertID;
				String afcertID;
				String navcirtID;
				foreach(DataRow row in vulnerabilities.Tables[0].Rows)
				{
					vendorIdentifier = (string)row.ItemArray[3];
					// Reset for each row, so an unreadable flag never inherits the previous row's
					// value.
					vulnerabilityExists = true;
					try
					{
						objectValue = row.ItemArray[4];
						// A byte 0 gives false, and any other byte gives true. A DBNull or any
						// non-byte value makes the cast throw, so the flag stays true.
						if ((byte)objectValue == 0)
						{
							vulnerabilityExists = false;
						}
						else
						{
							vulnerabilityExists = true;
						}
					}
					catch (Exception)
					{
						//
						//	Default to true;
						//
					}
					vulnerabilityName = (string)row.ItemArray[5];
					vulnerabilityCategory = (string)row.ItemArray[6];
					vulnerabilityType = (string)row.ItemArray[7];
					vulnerabilityRiskIdentifier = (string)row.ItemArray[8];
					vulnerabilityInfo = (string)row.ItemArray[9];
					vulnerabilityDescription = (string)row.ItemArray[10];
					vulnerabilitySolution = (string)row.ItemArray[11];
					vulnerabilityAdvisory = (string)row.ItemArray[12];
					cveID = (string)row.ItemArray[13];
					iavaID = (string)row.ItemArray[14];
					acertID = (string)row.ItemArray[15];
					afcertID = (string)row.ItemArray[16];
					navcirtID = (string)row.ItemArray[17];
					this.Status("Saving System Vulnerability: [" + vulnerabilitiesBuilder.macOrIpAddress() + "]: " + vulnerabilityName);
					vulnerabilitiesBuilder.AddVulnerability(
						vendorIdentifier, 
						vulnerabilityExists, 
						vulnerabilityName, 
						vulnerabilityCategory,
						vulnerabilityType,
						vulnerabilityRiskIdentifier,
						vulnerabilityInfo,
						vulnerabilityDescription,
						vulnerabilitySolution,
						vulnerabilityAdvisory,
						cveID, 
						iavaID,
						acertID, 
						afcertID,
						navcirtID);
				}				
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Imports only the data for the selected account from a FileIO file. Each matching system
		/// is posted first, and only when that succeeds are its vulnerabilities posted. The tree is
		/// not reloaded here, so new systems appear on the next left click on the account.
		/// </summary>
		private void menuItem_Account_Import_Click(object sender, System.EventArgs e)
		{
			try
			{
				if  (m_RepositoryTreeNode != null)
				{
					bool accountNotFound = true;
					string accountName = m_RepositoryTreeNode.accountName;
					// Presets the suggested name to the same pattern the export uses for this
					// account.
					this.openFileDialog.FileName = "vulnerability Data (" + accountName + ")";
					DialogResult	dialogResult = this.openFileDialog.ShowDialog(this);
					if(dialogResult == DialogResult.OK)
					{
						// Like the export, the importer is chosen from the file name alone; none
						// means the extension is not supported.
						FileIO.FileFactory.ImportFileType importFileType = FileIO.FileFactory.GetImportFileType(this.openFileDialog.FileName);
						if (importFileType == FileIO.FileFactory.ImportFileType.none)
						{
							ShowMessageBox("Failed to Import the selected file. Please choose a supported file type.", "Import File");
						}
						else
						{
							FileIO.IImportFile importFile = FileIO.FileFactory.CreateImportFile(importFileType);
							try
							{
								importFile.Open(this.openFileDialog.FileName);
								FileIO.IAccountList accountList = importFile.GetAccountList();
								FileIO.AccountDescription[] accountDescriptions = accountList.GetAccountDescriptions();
								FileIO.ISystemList systemList;
								FileIO.SystemDescription[] systemDescriptions;
								SystemRepository systemRepository;
								String systemDescription;
								bool systemAddedSuccessfully;
								FileIO.IVulnerabilityList vulnerabilityList;
								FileIO.VulnerabilityDescription[] vulnerabilityDescriptions;
								VulnerabilityRepository vulnerabilityRepository;
								bool vulnerabilityAddedSuccessfully;
								foreach(FileIO.AccountDescription accountDescription in accountDescriptions)
								{
									// Exact, case-sensitive match. Other accounts in the file are
									// skipped, and if the account appears twice, both copies are
									// posted.
									if (accountDescription.accountName == accountName)
									{
										accountNotFound = false;
										systemList = accountList.GetSystemList(accountDescription.accountName);
										systemDescriptions = systemList.GetSystemDescriptions();
										foreach(FileIO.SystemDescription systemDescriptionMember in systemDescriptions)
										{
											// A new repository is created for every system and
											// disposed at the end of its iteration.
											using (systemRepository = MakeSystemRepository())
											{
												systemDescription = "";
												// The MAC is preferred over the IP. The same string
												// becomes both the status text and the address key
												// for the vulnerability lookup and posts.
												if (systemDescriptionMember.macAddress.Length > 0)
												{
													systemDescription = systemDescriptionMember.macAddress;
												}
												else
												{
													systemDescription = systemDescriptionMember.iP;
												}
												this.Status("Loading System: [" + systemDescription + "]");
												systemAddedSuccessfully = systemRepository.Post(accountDescription.accountName, systemDescriptionMember.macAddress, systemDescriptionMember.iP, systemDescriptionMember.oS, systemDescriptionMember.systemName);
												// When the system post fails, its vulnerabilities
												// are skipped without a message.
												if (systemAddedSuccessfully)
												{
													// The file's vulnerability list is looked up by the
													// same MAC-or-IP string that was chosen above.
													vulnerabilityList = systemList.GetVulnerabilityList(accountDescription.accountName, systemDescription);
													vulnerabilityDescriptions = vulnerabilityList.GetVulnerabilityDescriptions();
													foreach(FileIO.VulnerabilityDescription vulnerabilityDescriptionMember in vulnerabilityDescriptions)
													{
														// One repository per vulnerability, each disposed
														// after its single Post.
														using (vulnerabilityRepository = MakeVulnerabilityRepository())
														{
															this.Status("Loading System Vulnerability: [" + systemDescription + "]: " + vulnerabilityDescriptionMember.vulnerabilityName);
															vulnerabilityAddedSuccessfully = vulnerabilityRepository.Post(accountDescription.accountName, systemDescription, vulnerabilityDescriptionMember.vendorIdentifier, vulnerabilityDescriptionMember.vulnerabilityExists, vulnerabilityDescriptionMember.vulnerabilityName, vulnerabilityDescriptionMember.vulnerabilityCategory, vulnerabilityDescriptionMember.vulnerabilityType, vulnerabilityDescriptionMember.vulnerabilityRiskIdentifier, vulnerabilityDescriptionMember.vulnerabilityInfo, vulnerabilityDescriptionMember.vulnerabilityDescription, vulnerabilityDescriptionMember.vulnerabilitySolution, vulnerabilityDescriptionMember.vulnerabilityAdvisory, vulnerabilityDescriptionMember.cveID, vulnerabilityDescriptionMember.iavaID, vulnerabilityDescriptionMember.acertID, vulnerabilityDescriptionMember.afcertID, vulnerabilityDescriptionMember.navcirtID);
														}
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
							catch(Exception exceptionMember)
							{
								// Covers open, parse and post failures alike. Systems and
								// vulnerabilities posted before the exception stay in the store.
								ShowMessageBox("Failed to Import the selected file. Could not read and parse file.\n\r" + exceptionMember.Message, "Import File");
							}
                        }
                    }
					// accountNotFound starts true and is cleared once the account is found
					// in the file, so this message also shows when parsing failed. The
					// dialogResult check keeps a cancelled dialog silent.
					if(accountNotFound && dialogResult == DialogResult.OK)
						ShowMessageBox("Failed to Import File. The Scanner Account(" + accountName + ") was not in the file(" + this.openFileDialog.FileName + "). Please note that the file being imported must have been generated with data for the Scanner Account(" + accountName + ").",  "Import File"); 
				}
				else
				{
					ShowMessageBox("Failed to Import File. The required node is not selected.",  "Import File");
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}
		#endregion Account

		#region System
		/// <summary>
		/// The account node is captured before the confirmation. On a successful delete by account
		/// and address it is reloaded, which drops this system's node.
		/// </summary>
		private void menuItem_System_Delete_Click(object sender, System.EventArgs e)
		{
			try
			{
				if  (m_RepositoryTreeNode != null)
				{
					RepositoryTreeNode	accountNode = (RepositoryTreeNode)m_RepositoryTreeNode.Parent;
					DialogResult		dialogResult = ShowMessageBox("Click OK to Delete the System [" + m_RepositoryTreeNode.Text + "]", "Delete System", MessageBoxButtons.OKCancel);
					if(dialogResult == DialogResult.OK)
					{
						//
						//	Delete the System
						//
						SystemRepository repository = MakeSystemRepository();
						if (!repository.Delete(m_RepositoryTreeNode.accountName, m_RepositoryTreeNode.macOrIpAddress))
						{
							ShowMessageBox("Failed to Delete the selected System.", "Delete System");
						}
						else
						{
							LoadAccount(accountNode);
						}
					}
				}
				else
				{
					ShowMessageBox("Filed to Delete the selected System. The required node is not selected", "Delete System");
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Calls the two-argument VulnerabilityRepository.Delete with the system's account and
		/// address. On success it reloads this same system node.
		/// </summary>
		private void menuItem_System_DeleteAllVulnerabilities_Click(object sender, System.EventArgs e)
		{
			try
			{
				if  (m_RepositoryTreeNode != null)
				{
					DialogResult	dialogResult = ShowMessageBox("Click OK to Delete the Delete All Vulnerabilities [" + m_RepositoryTreeNode.Text + "]", "Delete All Vulnerabilities", MessageBoxButtons.OKCancel);
					if(dialogResult == DialogResult.OK)
					{
						//
						//	Delete the Vulnerability
						//
						VulnerabilityRepository repository = MakeVulnerabilityRepository();
						if (!repository.Delete(m_RepositoryTreeNode.accountName, m_RepositoryTreeNode.macOrIpAddress))
						{
							ShowMessageBox("Failed to Delete the selected Vulnerability.", "Delete Vulnerability");
						}
						else
						{
							LoadSystem(m_RepositoryTreeNode);
						}
					}
				}
				else
				{
					ShowMessageBox("Filed to Delete the selected Vulnerabilities. The required node is not selected", "Delete All Vulnerabilities");
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}
		#endregion System

		#region Vulnerability
		/// <summary>
		/// Deletes one vulnerability keyed by account, address and vendor identifier, then reloads
		/// the parent system node to refresh its children and the grid.
		/// </summary>
		private void menuItem_Vulnerability_Delete_Click(object sender, System.EventArgs e)
		{
			try
			{
				if  (m_RepositoryTreeNode != null)
				{
					RepositoryTreeNode	systemNode = (RepositoryTreeNode)m_RepositoryTreeNode.Parent;
					DialogResult		dialogResult = ShowMessageBox("Click OK to Delete the Vulnerability [" + m_RepositoryTreeNode.Text + "]", "Delete Vulnerability", MessageBoxButtons.OKCancel);
					if(dialogResult == DialogResult.OK)
					{
						//
						//	Delete the Vulnerability
						//
						VulnerabilityRepository repository = MakeVulnerabilityRepository();
						if (!repository.Delete(m_RepositoryTreeNode.accountName, m_RepositoryTreeNode.macOrIpAddress, m_RepositoryTreeNode.vendorIdentifier))
						{
							ShowMessageBox("Failed to Delete the selected Vulnerability.", "Delete Vulnerability");
						}
						else
						{
							LoadSystem(systemNode);
						}
					}
				}
				else
				{
					ShowMessageBox("Filed to Delete the selected System. The required node is not selected", "Delete System");
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		#endregion Vulnerability

		//
		// Open a new AccountRepository
		//
		private AccountManager MakeAccountManager()
		{
			// Every call returns a new instance. The import loop disposes them with using blocks;
			// the other callers let them go out of scope.
			return new AccountManager();
		}

		//
		// Open a new SystemRepository
		//
		private SystemRepository MakeSystemRepository()
		{
			// A new instance is returned for each call, so no connection state is shared between
			// handlers.
			return new SystemRepository();
		}

		//
		// Open a new VulnerabilityRepository
		//
		private VulnerabilityRepository MakeVulnerabilityRepository()
		{
			// A new instance is returned for each call; the import loop creates one per
			// vulnerability.
			return new VulnerabilityRepository();
		}

		/// <summary>
		/// This handler and the five like it differ only in the fixed account name, the display
		/// name and the Configuration identifier. Each reloads the root only when
		/// MakeAuthorizedAccount reports success.
		/// </summary>
		private void menuItem_VulnerabilityRepository_AddAccount_Harris_STAT_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_RepositoryTreeNode != null)
				{
					// A second click for the same preset calls Create again with the same name and
					// identifier; what happens then depends on AccountManager.Create.
					if (MakeAuthorizedAccount("HARRIS_STAT", "Harris 'STAT' Scanner", Configuration.UniqueIdentifier_HARRIS_STAT))
					{
						this.LoadVulnerabilityRepository(m_RepositoryTreeNode);
					}
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		private void menuItem_VulnerabilityRepository_AddAccount_Eeye_Retina_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_RepositoryTreeNode != null)
				{
					if (MakeAuthorizedAccount("EEYE_RETINA", "eEye 'Retina' Scanner", Configuration.UniqueIdentifier_EEYE_RETINA))
					{
						this.LoadVulnerabilityRepository(m_RepositoryTreeNode);
					}
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		private void menuItem_VulnerabilityRepository_AddAccount_Qualys_QualGuard_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_RepositoryTreeNode != null)
				{
					if (MakeAuthorizedAccount("QUALYS_QUALYSGUARD", "Qualys 'QualysGuard' Scanner", Configuration.UniqueIdentifier_QUALYS_QUALGUARD))
					{
						this.LoadVulnerabilityRepository(m_RepositoryTreeNode);
					}
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		private void menuItem_VulnerabilityRepository_AddAccount_Foundstone_FoundScan_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_RepositoryTreeNode != null)
				{
					if (MakeAuthorizedAccount("FOUNDSTONE_FOUNDSCAN", "Foundstone 'FoundScan' Scanner", Configuration.UniqueIdentifier_FOUNDSTONE_FOUNDSCAN))
					{
						this.LoadVulnerabilityRepository(m_RepositoryTreeNode);
					}
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		private void menuItem_VulnerabilityRepository_AddAccount_ISS_IS70_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_RepositoryTreeNode != null)
				{
					if (MakeAuthorizedAccount("ISS_IS70", "ISS 'IS 7.0' Scanner", Configuration.UniqueIdentifier_ISS_IS70))
					{
						this.LoadVulnerabilityRepository(m_RepositoryTreeNode);
					}
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		private void menuItem_VulnerabilityRepository_AddAccount_Nessus_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (m_RepositoryTreeNode != null)
				{
					if (MakeAuthorizedAccount("NESSUS", "'Nessus' Scanner", Configuration.UniqueIdentifier_NESSUS))
					{
						this.LoadVulnerabilityRepository(m_RepositoryTreeNode);
					}
				}
			}
			catch (Exception theException)
			{
				ShowMessageBox(theException.Message);
			}
		}

		/// <summary>
		/// Opens DetailForm with the full text of the current cell, but only when the click landed
		/// on the grid's cell-editing text box. That check compares the child control's type name
		/// as a string.
		/// </summary>
		private void dataGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				// GetChildAtPoint returns null away from a child control, for example on a header.
				// GetType then throws, and the empty catch below swallows it.
				string	childText = dataGrid.GetChildAtPoint(new System.Drawing.Point(e.X,e.Y)).GetType().ToString();
				if (childText == "System.Windows.Forms.DataGridTextBox")
				{
					int currentRow = dataGrid.CurrentCell.RowNumber;
					int currentColumn = dataGrid.CurrentCell.ColumnNumber;
					// The two-index grid indexer returns the cell's value, and ToString turns it
					// into the detail text.
					String detail = dataGrid[currentRow, currentColumn].ToString();

					using (DetailForm detailForm = new DetailForm())
					{
						detailForm.Detail = detail;
						detailForm.ShowDialog(this);
					}
				}
			}
			catch (Exception)
			{
			}
			// This runs whether or not the try threw, so focus always returns to the tree.
			treeView.Focus();
		}
		#endregion
	}
}
