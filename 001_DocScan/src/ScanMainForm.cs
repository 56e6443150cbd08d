/*
 * Main window of a desktop capture program. It lists batches from the database, filtered by the
 * configured user type, and shows the selected batch as a tree of batch, document and page nodes.
 * An image viewer shows the pages of one document node at a time. Load reads preferences, checks
 * the license, then builds the viewer, scanner list, default profile and batch list, in that
 * order. Dragging pages between nodes only changes tree objects and dirty flags until
 * SaveBatchChanges writes them to the database. _selectedBatch, _currentBatch, _currentViewer,
 * _currentBI and _iCurrentRotation are the state the handlers share.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using ICControls;
using ICClasses;
using ICClasses.Configuration;

namespace DocScan {
  public class ScanMainForm : System.Windows.Forms.Form {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel PicturePanel;
    private System.Windows.Forms.PictureBox ImagePB;
    private System.Windows.Forms.Panel LeftPanel;
    private System.Windows.Forms.MenuStrip MainMenu;
    private System.Windows.Forms.ToolStripMenuItem batchToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem configureToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    private System.Windows.Forms.Button PageDelete;
    private System.Windows.Forms.ListView BatchListView;
    private System.Windows.Forms.ColumnHeader BatchID;
    private System.Windows.Forms.ColumnHeader BatchName;
    private System.Windows.Forms.ColumnHeader CreatedOn;
    private System.Windows.Forms.Button SaveImage;
    private System.Windows.Forms.Button RotateLeft;
    private System.Windows.Forms.Button RotateRight;
    private System.Windows.Forms.Panel controlspanel;
    private System.Windows.Forms.Button FullSize;
    private System.Windows.Forms.Button FitImage;
    private System.Windows.Forms.Button FitHeight;
    private System.Windows.Forms.Button FitWidth;
    private System.Windows.Forms.TrackBar ZoomSlider;
    private System.Windows.Forms.Label SliderValue;
    private System.Windows.Forms.ComboBox ColorList;
    private System.Windows.Forms.Label FormatLabel;
    private System.Windows.Forms.Label ColorLabel;
    private System.Windows.Forms.ComboBox FormatList;
    private System.Windows.Forms.Label ResolutionLabel;
    private System.Windows.Forms.ComboBox ResolutionList;
    private System.Windows.Forms.Label SizeLabel;
    private System.Windows.Forms.ComboBox SizeList;
    private System.Windows.Forms.Label BrightnessLabel;
    private System.Windows.Forms.Label ContrastLabel;
    private System.Windows.Forms.TextBox ProfileNameBox;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox BPRemoveCheck;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.CheckBox ScannerUICheck;
    private System.Windows.Forms.CheckBox UseADFCheck;
    private System.Windows.Forms.Button SelectProfile;
    private System.Windows.Forms.Button SaveProfile;
    private System.Windows.Forms.Button SaveNewProfile;
    private System.Windows.Forms.Button MovePage;
    private System.Windows.Forms.ToolStrip MainToolBar;
    private System.Windows.Forms.ToolStripMenuItem createNewBatchToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem scanDocumentsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem importDocumentsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem deleteBatchToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem editConfigurationToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem gettingStartedToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem aboutInstaCaptureToolStripMenuItem;
    private System.Windows.Forms.ToolStripButton Configuration;
    private System.Windows.Forms.ToolStripButton Help;
    private System.Windows.Forms.ToolStripButton Exit;
    private System.Windows.Forms.Button CutImage;
    private System.Windows.Forms.Button Deskew;
    private System.Windows.Forms.ToolTip ICTooltip;
    private NumericTextBox BrightnessBox;
    private NumericTextBox ContrastBox;
    private NumericTextBox BlankThreshold;
    private ComboBox ScannerBox;
    private Label label3;
    private ColumnHeader BatchType;
    private Panel ProfilePanel;
    private ToolStripButton NewBatchTB;
    private ToolStripButton EditBatchTB;
    private ToolStripButton DeleteBatchTB;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton ScanTB;
    private ToolStripButton ImportTB;
    private ToolStripButton DocSepTB;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripButton IndexTB;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripButton CompleteTB;
    private ToolStripMenuItem DocToolStripMenuItem;
    private ToolStripMenuItem separateDocumentsToolStripMenuItem;
    private ToolStripMenuItem indexDocumentsToolStripMenuItem;
    private ToolStripMenuItem completeProcessingToolStripMenuItem;
    private TabControl iCaptureTabs;
    private TabPage IndexPage;
    private TabPage ScanPage;
    private Panel BackPanel;
    private TreeView DocTreeView;
    private ImageList TreeImageList;
    private Button SaveBatch;
    private Panel IndexerPanel;
    /// <summary>
    /// These folder defaults are replaced twice before any use: once by the constructor from the
    /// application directory and again by LoadPreferences from the configuration object.
    /// </summary>
    private string _strAppFolder = "." + Path.DirectorySeparatorChar;
    private string _strBatchRootFolder = "C:\\ICBatches\\";
    private string _strTempFolder = "C:\\Temp\\";
    private string _strDocumentFolder = "C:\\ICDocuments\\";
    private string _strLicenseKey = "";
    private string _strDefaultBatchPrefix = "BatchDefinition";
    /// <summary>
    /// ID of the batch whose tree is shown, taken from the first column of the selected list row. 0
    /// means no batch. BatchListView_SelectedIndexChanged compares against it so the tree is
    /// rebuilt only when the ID changes.
    /// </summary>
    private int _selectedBatch = 0;
    /// <summary>
    /// Pending rotation in degrees, always a multiple of 90 strictly between -360 and 360. It goes
    /// back to 0 when SaveImage writes it into the file or when another tree node is selected.
    /// </summary>
    private int _iCurrentRotation = 0;
    private int _iDefaultBatchType = 0;
    private int _iDefaultProfile = 1;
    /// <summary>
    /// Configured role. "Scanner", "Indexer", "Desktop" and "Manual" choose which batch statuses
    /// are listed, which toolbar items show, how a batch is validated and which status completion
    /// sets.
    /// </summary>
    private string _userType = "";
    private ScanProfile _curScanProfile = new ScanProfile();

    /// <summary>
    /// Set by CutImage_Click and cleared on every tab change. The three ImagePB mouse handlers do
    /// nothing while it is false.
    /// </summary>
    private bool _bAllowCut = false;
    /// <summary>
    /// True between MouseDown and MouseUp of a crop drag, so MouseMove only draws a rectangle while
    /// the button is held.
    /// </summary>
    private bool bHaveMouse = false;
    private Button SaveIndex;
    private Button NextPage;
    private Button PrevPage;
    private ComboBox PageCombo;
    private ToolStripMenuItem licenseInformationToolStripMenuItem;
    /// <summary>
    /// When true, CreateNewBatch names and types a batch from defaults instead of opening
    /// NewBatchWindow. The dialog can set it for the rest of the session.
    /// </summary>
    private bool _bDoNotShowWindow = false;
    private Button AddDoc;
    private Button SaveToDisk;
    /// <summary>
    /// Crop-drag corners in ImagePB coordinates. An X of -1 in ptLast means no rectangle is on
    /// screen yet, so there is nothing to erase.
    /// </summary>
    Point ptOriginal = new Point(), ptLast = new Point();
    /// <summary>
    /// _sourceNode is the page node being dragged, and null blocks a drop. _prevNode is the node
    /// currently highlighted under the cursor.
    /// </summary>
    TreeNode _sourceNode, _prevNode;
    /// <summary>
    /// Colors restored on a highlighted node. FillDocumentTree refreshes them from the batch node
    /// it builds.
    /// </summary>
    Color _nodeForeColor = Color.Black;
    Color _nodeBackColor = Color.White;

    /// <summary>
    /// Batch object behind the selected list row, or null. Its dirty flag drives the save prompts
    /// and the SaveBatch and page buttons.
    /// </summary>
    icBatch _currentBatch = null;
    /// <summary>
    /// Index-panel builder for the current batch. It is replaced by CreateBatchIndexer and cleared
    /// by ResetBatchIndexer.
    /// </summary>
    BatchIndexer _currentBI = null;
    /// <summary>
    /// True while the Index tab is selected. It keeps rotate, crop and save-image buttons disabled,
    /// and it makes the page combo drive the viewer directly.
    /// </summary>
    bool _bInIndexMode = false;

    /// <summary>
    /// Created in ScanMainForm_Load after the license check. Handlers that run before that, such as
    /// PicturePanel_Resize, must check for null.
    /// </summary>
    icImageViewer _currentViewer;

    private IConfigurationHandler baseObjConfiguration;
    private ControlManager controlManager;
    private DataAccess dbManager;

    /// <summary>
    /// Both lists are filled once at load and then handed to the batch and document identification
    /// calls in DocSepTB_Click.
    /// </summary>
    private ObjectTypeList _mObjTypeList = new ObjectTypeList();
    private IDDefinitionList _mIDDefList = new IDDefinitionList();

    private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );


    protected override void Dispose( bool disposing ) {
      if( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Designer layout. The Scan tab is index 0 and the Index tab index 1, which InitializeControls
    /// and the tab handlers rely on. ZoomSlider runs from 20 to 150. ScannerBox's initial format
    /// entries are replaced by LoadTwainSources. Page, image and save buttons start disabled until
    /// a page is selected.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager a = new System.ComponentModel.ComponentResourceManager( typeof( ScanMainForm ) );
      this.PicturePanel = new System.Windows.Forms.Panel();
      this.ImagePB = new System.Windows.Forms.PictureBox();
      this.LeftPanel = new System.Windows.Forms.Panel();
      this.BatchListView = new System.Windows.Forms.ListView();
      this.BatchID = new System.Windows.Forms.ColumnHeader();
      this.BatchName = new System.Windows.Forms.ColumnHeader();
      this.BatchType = new System.Windows.Forms.ColumnHeader();
      this.CreatedOn = new System.Windows.Forms.ColumnHeader();
      this.MovePage = new System.Windows.Forms.Button();
      this.PageDelete = new System.Windows.Forms.Button();
      this.MainMenu = new System.Windows.Forms.MenuStrip();
      this.batchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.createNewBatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.scanDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.importDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.deleteBatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.DocToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.separateDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.indexDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.completeProcessingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.configureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.editConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.licenseInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.gettingStartedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.aboutInstaCaptureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.SaveImage = new System.Windows.Forms.Button();
      this.RotateLeft = new System.Windows.Forms.Button();
      this.RotateRight = new System.Windows.Forms.Button();
      this.controlspanel = new System.Windows.Forms.Panel();
      this.PageCombo = new System.Windows.Forms.ComboBox();
      this.NextPage = new System.Windows.Forms.Button();
      this.PrevPage = new System.Windows.Forms.Button();
      this.FullSize = new System.Windows.Forms.Button();
      this.FitImage = new System.Windows.Forms.Button();
      this.Deskew = new System.Windows.Forms.Button();
      this.CutImage = new System.Windows.Forms.Button();
      this.FitHeight = new System.Windows.Forms.Button();
      this.FitWidth = new System.Windows.Forms.Button();
      this.ZoomSlider = new System.Windows.Forms.TrackBar();
      this.SliderValue = new System.Windows.Forms.Label();
      this.ColorList = new System.Windows.Forms.ComboBox();
      this.FormatLabel = new System.Windows.Forms.Label();
      this.ColorLabel = new System.Windows.Forms.Label();
      this.FormatList = new System.Windows.Forms.ComboBox();
      this.ResolutionLabel = new System.Windows.Forms.Label();
      this.ResolutionList = new System.Windows.Forms.ComboBox();
      this.SizeLabel = new System.Windows.Forms.Label();
      this.SizeList = new System.Windows.Forms.ComboBox();
      this.BrightnessLabel = new System.Windows.Forms.Label();
      this.ContrastLabel = new System.Windows.Forms.Label();
      this.ProfileNameBox = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.BPRemoveCheck = new System.Windows.Forms.CheckBox();
      this.label2 = new System.Windows.Forms.Label();
      this.ScannerUICheck = new System.Windows.Forms.CheckBox();
      this.UseADFCheck = new System.Windows.Forms.CheckBox();
      this.SelectProfile = new System.Windows.Forms.Button();
      this.SaveProfile = new System.Windows.Forms.Button();
      this.SaveNewProfile = new System.Windows.Forms.Button();
      this.MainToolBar = new System.Windows.Forms.ToolStrip();
      this.NewBatchTB = new System.Windows.Forms.ToolStripButton();
      this.EditBatchTB = new System.Windows.Forms.ToolStripButton();
      this.DeleteBatchTB = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.ScanTB = new System.Windows.Forms.ToolStripButton();
      this.ImportTB = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.DocSepTB = new System.Windows.Forms.ToolStripButton();
      this.IndexTB = new System.Windows.Forms.ToolStripButton();
      this.CompleteTB = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.Configuration = new System.Windows.Forms.ToolStripButton();
      this.Help = new System.Windows.Forms.ToolStripButton();
      this.Exit = new System.Windows.Forms.ToolStripButton();
      this.ICTooltip = new System.Windows.Forms.ToolTip( this.components );
      this.IndexPage = new System.Windows.Forms.TabPage();
      this.IndexerPanel = new System.Windows.Forms.Panel();
      this.SaveIndex = new System.Windows.Forms.Button();
      this.ScanPage = new System.Windows.Forms.TabPage();
      this.SaveToDisk = new System.Windows.Forms.Button();
      this.AddDoc = new System.Windows.Forms.Button();
      this.SaveBatch = new System.Windows.Forms.Button();
      this.DocTreeView = new System.Windows.Forms.TreeView();
      this.TreeImageList = new System.Windows.Forms.ImageList( this.components );
      this.ProfilePanel = new System.Windows.Forms.Panel();
      this.label3 = new System.Windows.Forms.Label();
      this.ScannerBox = new System.Windows.Forms.ComboBox();
      this.BlankThreshold = new ICControls.NumericTextBox();
      this.ContrastBox = new ICControls.NumericTextBox();
      this.BrightnessBox = new ICControls.NumericTextBox();
      this.iCaptureTabs = new System.Windows.Forms.TabControl();
      this.BackPanel = new System.Windows.Forms.Panel();
      this.PicturePanel.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize) (this.ImagePB) ).BeginInit();
      this.LeftPanel.SuspendLayout();
      this.MainMenu.SuspendLayout();
      this.controlspanel.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize) (this.ZoomSlider) ).BeginInit();
      this.MainToolBar.SuspendLayout();
      this.IndexPage.SuspendLayout();
      this.IndexerPanel.SuspendLayout();
      this.ScanPage.SuspendLayout();
      this.ProfilePanel.SuspendLayout();
      this.iCaptureTabs.SuspendLayout();
      this.BackPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // PicturePanel
      // 
      this.PicturePanel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right) ) );
      this.PicturePanel.AutoScroll = true;
      this.PicturePanel.BackColor = System.Drawing.SystemColors.Control;
      this.PicturePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.PicturePanel.Controls.Add( this.ImagePB );
      this.PicturePanel.Location = new System.Drawing.Point( 441, 64 );
      this.PicturePanel.Name = "PicturePanel";
      this.PicturePanel.Size = new System.Drawing.Size( 676, 678 );
      this.PicturePanel.TabIndex = 0;
      this.PicturePanel.Resize += new System.EventHandler( this.PicturePanel_Resize );
      // 
      // ImagePB
      // 
      this.ImagePB.Location = new System.Drawing.Point( 3, 3 );
      this.ImagePB.Name = "ImagePB";
      this.ImagePB.Size = new System.Drawing.Size( 665, 668 );
      this.ImagePB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.ImagePB.TabIndex = 0;
      this.ImagePB.TabStop = false;
      this.ImagePB.MouseMove += new System.Windows.Forms.MouseEventHandler( this.ImagePB_MouseMove );
      this.ImagePB.MouseDown += new System.Windows.Forms.MouseEventHandler( this.ImagePB_MouseDown );
      this.ImagePB.MouseUp += new System.Windows.Forms.MouseEventHandler( this.ImagePB_MouseUp );
      // 
      // LeftPanel
      // 
      this.LeftPanel.Controls.Add( this.BatchListView );
      this.LeftPanel.Location = new System.Drawing.Point( 3, 64 );
      this.LeftPanel.Name = "LeftPanel";
      this.LeftPanel.Size = new System.Drawing.Size( 437, 162 );
      this.LeftPanel.TabIndex = 6;
      // 
      // BatchListView
      // 
      this.BatchListView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.BatchID,
            this.BatchName,
            this.BatchType,
            this.CreatedOn} );
      this.BatchListView.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte) (0) ) );
      this.BatchListView.FullRowSelect = true;
      this.BatchListView.GridLines = true;
      this.BatchListView.HideSelection = false;
      this.BatchListView.Location = new System.Drawing.Point( 4, 5 );
      this.BatchListView.Margin = new System.Windows.Forms.Padding( 3, 3, 1, 3 );
      this.BatchListView.MultiSelect = false;
      this.BatchListView.Name = "BatchListView";
      this.BatchListView.Size = new System.Drawing.Size( 428, 151 );
      this.BatchListView.TabIndex = 0;
      this.BatchListView.UseCompatibleStateImageBehavior = false;
      this.BatchListView.View = System.Windows.Forms.View.Details;
      this.BatchListView.SelectedIndexChanged += new System.EventHandler( this.BatchListView_SelectedIndexChanged );
      this.BatchListView.DoubleClick += new System.EventHandler( this.BatchListView_DoubleClick );
      // 
      // BatchID
      // 
      this.BatchID.Text = "  ID ";
      // 
      // BatchName
      // 
      this.BatchName.Text = "      Name     ";
      this.BatchName.Width = 101;
      // 
      // BatchType
      // 
      this.BatchType.Text = "    Type ";
      this.BatchType.Width = 90;
      // 
      // CreatedOn
      // 
      this.CreatedOn.Text = "  Created On  ";
      this.CreatedOn.Width = 93;
      // 
      // MovePage
      // 
      this.MovePage.Enabled = false;
      this.MovePage.Image = ( (System.Drawing.Image) ( a.GetObject( "MovePage.Image" ) ) );
      this.MovePage.Location = new System.Drawing.Point( 373, 151 );
      this.MovePage.Name = "MovePage";
      this.MovePage.Size = new System.Drawing.Size( 48, 48 );
      this.MovePage.TabIndex = 10;
      this.ICTooltip.SetToolTip( this.MovePage, "Move page to another batch" );
      this.MovePage.UseVisualStyleBackColor = true;
      this.MovePage.Click += new System.EventHandler( this.MovePage_Click );
      // 
      // PageDelete
      // 
      this.PageDelete.Enabled = false;
      this.PageDelete.Image = ( (System.Drawing.Image) ( a.GetObject( "PageDelete.Image" ) ) );
      this.PageDelete.Location = new System.Drawing.Point( 373, 102 );
      this.PageDelete.Name = "PageDelete";
      this.PageDelete.Size = new System.Drawing.Size( 48, 48 );
      this.PageDelete.TabIndex = 8;
      this.ICTooltip.SetToolTip( this.PageDelete, "Delete page" );
      this.PageDelete.UseVisualStyleBackColor = true;
      this.PageDelete.Click += new System.EventHandler( this.PageDelete_Click );
      // 
      // MainMenu
      // 
      this.MainMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.batchToolStripMenuItem,
            this.DocToolStripMenuItem,
            this.configureToolStripMenuItem,
            this.helpToolStripMenuItem} );
      this.MainMenu.Location = new System.Drawing.Point( 0, 0 );
      this.MainMenu.Name = "MainMenu";
      this.MainMenu.Size = new System.Drawing.Size( 1188, 24 );
      this.MainMenu.TabIndex = 7;
      this.MainMenu.Text = "menuStrip1";
      // 
      // batchToolStripMenuItem
      // 
      this.batchToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.createNewBatchToolStripMenuItem,
            this.scanDocumentsToolStripMenuItem,
            this.importDocumentsToolStripMenuItem,
            this.deleteBatchToolStripMenuItem,
            this.exitToolStripMenuItem} );
      this.batchToolStripMenuItem.Name = "batchToolStripMenuItem";
      this.batchToolStripMenuItem.Size = new System.Drawing.Size( 46, 20 );
      this.batchToolStripMenuItem.Text = "Batch";
      // 
      // createNewBatchToolStripMenuItem
      // 
      this.createNewBatchToolStripMenuItem.Name = "createNewBatchToolStripMenuItem";
      this.createNewBatchToolStripMenuItem.Size = new System.Drawing.Size( 173, 22 );
      this.createNewBatchToolStripMenuItem.Text = "Create New Batch";
      this.createNewBatchToolStripMenuItem.Click += new System.EventHandler( this.createNewBatchToolStripMenuItem_Click );
      // 
      // scanDocumentsToolStripMenuItem
      // 
      this.scanDocumentsToolStripMenuItem.Name = "scanDocumentsToolStripMenuItem";
      this.scanDocumentsToolStripMenuItem.Size = new System.Drawing.Size( 173, 22 );
      this.scanDocumentsToolStripMenuItem.Text = "Scan Documents";
      this.scanDocumentsToolStripMenuItem.Click += new System.EventHandler( this.scanDocumentsToolStripMenuItem_Click );
      // 
      // importDocumentsToolStripMenuItem
      // 
      this.importDocumentsToolStripMenuItem.Name = "importDocumentsToolStripMenuItem";
      this.importDocumentsToolStripMenuItem.Size = new System.Drawing.Size( 173, 22 );
      this.importDocumentsToolStripMenuItem.Text = "Import Documents";
      this.importDocumentsToolStripMenuItem.Click += new System.EventHandler( this.importDocumentsToolStripMenuItem_Click );
      // 
      // deleteBatchToolStripMenuItem
      // 
      this.deleteBatchToolStripMenuItem.Name = "deleteBatchToolStripMenuItem";
      this.deleteBatchToolStripMenuItem.Size = new System.Drawing.Size( 173, 22 );
      this.deleteBatchToolStripMenuItem.Text = "Delete Batch";
      this.deleteBatchToolStripMenuItem.Click += new System.EventHandler( this.deleteBatchToolStripMenuItem_Click );
      // 
      // exitToolStripMenuItem
      // 
      this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
      this.exitToolStripMenuItem.Size = new System.Drawing.Size( 173, 22 );
      this.exitToolStripMenuItem.Text = "Exit";
      this.exitToolStripMenuItem.Click += new System.EventHandler( this.exitToolStripMenuItem_Click );
      // 
      // DocToolStripMenuItem
      // 
      this.DocToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.separateDocumentsToolStripMenuItem,
            this.indexDocumentsToolStripMenuItem,
            this.completeProcessingToolStripMenuItem} );
      this.DocToolStripMenuItem.Name = "DocToolStripMenuItem";
      this.DocToolStripMenuItem.Size = new System.Drawing.Size( 67, 20 );
      this.DocToolStripMenuItem.Text = "Document";
      // 
      // separateDocumentsToolStripMenuItem
      // 
      this.separateDocumentsToolStripMenuItem.Name = "separateDocumentsToolStripMenuItem";
      this.separateDocumentsToolStripMenuItem.Size = new System.Drawing.Size( 185, 22 );
      this.separateDocumentsToolStripMenuItem.Text = "Separate Documents";
      this.separateDocumentsToolStripMenuItem.Click += new System.EventHandler( this.separateDocumentsToolStripMenuItem_Click );
      // 
      // indexDocumentsToolStripMenuItem
      // 
      this.indexDocumentsToolStripMenuItem.Name = "indexDocumentsToolStripMenuItem";
      this.indexDocumentsToolStripMenuItem.Size = new System.Drawing.Size( 185, 22 );
      this.indexDocumentsToolStripMenuItem.Text = "Index Documents";
      this.indexDocumentsToolStripMenuItem.Click += new System.EventHandler( this.indexDocumentsToolStripMenuItem_Click );
      // 
      // completeProcessingToolStripMenuItem
      // 
      this.completeProcessingToolStripMenuItem.Name = "completeProcessingToolStripMenuItem";
      this.completeProcessingToolStripMenuItem.Size = new System.Drawing.Size( 185, 22 );
      this.completeProcessingToolStripMenuItem.Text = "Complete processing";
      this.completeProcessingToolStripMenuItem.Click += new System.EventHandler( this.completeProcessingToolStripMenuItem_Click );
      // 
      // configureToolStripMenuItem
      // 
      this.configureToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.editConfigurationToolStripMenuItem,
            this.licenseInformationToolStripMenuItem} );
      this.configureToolStripMenuItem.Name = "configureToolStripMenuItem";
      this.configureToolStripMenuItem.Size = new System.Drawing.Size( 66, 20 );
      this.configureToolStripMenuItem.Text = "Configure";
      // 
      // editConfigurationToolStripMenuItem
      // 
      this.editConfigurationToolStripMenuItem.Name = "editConfigurationToolStripMenuItem";
      this.editConfigurationToolStripMenuItem.Size = new System.Drawing.Size( 205, 22 );
      this.editConfigurationToolStripMenuItem.Text = "Application Configuration";
      this.editConfigurationToolStripMenuItem.Click += new System.EventHandler( this.editConfigurationToolStripMenuItem_Click );
      // 
      // licenseInformationToolStripMenuItem
      // 
      this.licenseInformationToolStripMenuItem.Name = "licenseInformationToolStripMenuItem";
      this.licenseInformationToolStripMenuItem.Size = new System.Drawing.Size( 205, 22 );
      this.licenseInformationToolStripMenuItem.Text = "License Information";
      this.licenseInformationToolStripMenuItem.Click += new System.EventHandler( this.licenseInformationToolStripMenuItem_Click );
      // 
      // helpToolStripMenuItem
      // 
      this.helpToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.gettingStartedToolStripMenuItem,
            this.aboutInstaCaptureToolStripMenuItem} );
      this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
      this.helpToolStripMenuItem.Size = new System.Drawing.Size( 40, 20 );
      this.helpToolStripMenuItem.Text = "Help";
      // 
      // gettingStartedToolStripMenuItem
      // 
      this.gettingStartedToolStripMenuItem.Name = "gettingStartedToolStripMenuItem";
      this.gettingStartedToolStripMenuItem.Size = new System.Drawing.Size( 159, 22 );
      this.gettingStartedToolStripMenuItem.Text = "Getting Started";
      this.gettingStartedToolStripMenuItem.Click += new System.EventHandler( this.gettingStartedToolStripMenuItem_Click );
      // 
      // aboutInstaCaptureToolStripMenuItem
      // 
      this.aboutInstaCaptureToolStripMenuItem.Name = "aboutInstaCaptureToolStripMenuItem";
      this.aboutInstaCaptureToolStripMenuItem.Size = new System.Drawing.Size( 159, 22 );
      this.aboutInstaCaptureToolStripMenuItem.Text = "About iCapture";
      this.aboutInstaCaptureToolStripMenuItem.Click += new System.EventHandler( this.aboutInstaCaptureToolStripMenuItem_Click );
      // 
      // SaveImage
      // 
      this.SaveImage.Enabled = false;
      this.SaveImage.Image = ( (System.Drawing.Image) ( a.GetObject( "SaveImage.Image" ) ) );
      this.SaveImage.Location = new System.Drawing.Point( 4, 572 );
      this.SaveImage.Name = "SaveImage";
      this.SaveImage.Size = new System.Drawing.Size( 48, 48 );
      this.SaveImage.TabIndex = 33;
      this.ICTooltip.SetToolTip( this.SaveImage, "Save changes" );
      this.SaveImage.UseVisualStyleBackColor = true;
      this.SaveImage.Click += new System.EventHandler( this.SaveImage_Click );
      // 
      // RotateLeft
      // 
      this.RotateLeft.Enabled = false;
      this.RotateLeft.Image = ( (System.Drawing.Image) ( a.GetObject( "RotateLeft.Image" ) ) );
      this.RotateLeft.Location = new System.Drawing.Point( 4, 523 );
      this.RotateLeft.Name = "RotateLeft";
      this.RotateLeft.Size = new System.Drawing.Size( 48, 48 );
      this.RotateLeft.TabIndex = 32;
      this.ICTooltip.SetToolTip( this.RotateLeft, "Rotate left" );
      this.RotateLeft.UseVisualStyleBackColor = true;
      this.RotateLeft.Click += new System.EventHandler( this.RotateLeft_Click );
      // 
      // RotateRight
      // 
      this.RotateRight.Enabled = false;
      this.RotateRight.Image = ( (System.Drawing.Image) ( a.GetObject( "RotateRight.Image" ) ) );
      this.RotateRight.Location = new System.Drawing.Point( 4, 473 );
      this.RotateRight.Name = "RotateRight";
      this.RotateRight.Size = new System.Drawing.Size( 48, 48 );
      this.RotateRight.TabIndex = 31;
      this.ICTooltip.SetToolTip( this.RotateRight, "Rotate right" );
      this.RotateRight.UseVisualStyleBackColor = true;
      this.RotateRight.Click += new System.EventHandler( this.RotateRight_Click );
      // 
      // controlspanel
      // 
      this.controlspanel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right) ) );
      this.controlspanel.AutoSize = true;
      this.controlspanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.controlspanel.Controls.Add( this.PageCombo );
      this.controlspanel.Controls.Add( this.NextPage );
      this.controlspanel.Controls.Add( this.PrevPage );
      this.controlspanel.Controls.Add( this.SaveImage );
      this.controlspanel.Controls.Add( this.RotateLeft );
      this.controlspanel.Controls.Add( this.RotateRight );
      this.controlspanel.Controls.Add( this.FullSize );
      this.controlspanel.Controls.Add( this.FitImage );
      this.controlspanel.Controls.Add( this.CutImage );
      this.controlspanel.Controls.Add( this.FitHeight );
      this.controlspanel.Controls.Add( this.FitWidth );
      this.controlspanel.Controls.Add( this.ZoomSlider );
      this.controlspanel.Controls.Add( this.SliderValue );
      this.controlspanel.Location = new System.Drawing.Point( 1123, 64 );
      this.controlspanel.Name = "controlspanel";
      this.controlspanel.Size = new System.Drawing.Size( 60, 676 );
      this.controlspanel.TabIndex = 100;
      // 
      // PageCombo
      // 
      this.PageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.PageCombo.FormattingEnabled = true;
      this.PageCombo.Location = new System.Drawing.Point( 4, 52 );
      this.PageCombo.Name = "PageCombo";
      this.PageCombo.Size = new System.Drawing.Size( 48, 21 );
      this.PageCombo.TabIndex = 37;
      this.PageCombo.SelectedIndexChanged += new System.EventHandler( this.PageCombo_SelectedIndexChanged );
      // 
      // NextPage
      // 
      this.NextPage.Enabled = false;
      this.NextPage.Image = ( (System.Drawing.Image) ( a.GetObject( "NextPage.Image" ) ) );
      this.NextPage.Location = new System.Drawing.Point( 4, 75 );
      this.NextPage.Name = "NextPage";
      this.NextPage.Size = new System.Drawing.Size( 48, 48 );
      this.NextPage.TabIndex = 36;
      this.ICTooltip.SetToolTip( this.NextPage, "Next Page" );
      this.NextPage.UseVisualStyleBackColor = true;
      this.NextPage.Click += new System.EventHandler( this.NextPage_Click );
      // 
      // PrevPage
      // 
      this.PrevPage.Enabled = false;
      this.PrevPage.Image = ( (System.Drawing.Image) ( a.GetObject( "PrevPage.Image" ) ) );
      this.PrevPage.Location = new System.Drawing.Point( 4, 2 );
      this.PrevPage.Name = "PrevPage";
      this.PrevPage.Size = new System.Drawing.Size( 48, 48 );
      this.PrevPage.TabIndex = 35;
      this.ICTooltip.SetToolTip( this.PrevPage, "Previous Page" );
      this.PrevPage.UseVisualStyleBackColor = true;
      this.PrevPage.Click += new System.EventHandler( this.PrevPage_Click );
      // 
      // FullSize
      // 
      this.FullSize.Enabled = false;
      this.FullSize.Image = ( (System.Drawing.Image) ( a.GetObject( "FullSize.Image" ) ) );
      this.FullSize.Location = new System.Drawing.Point( 4, 423 );
      this.FullSize.Name = "FullSize";
      this.FullSize.Size = new System.Drawing.Size( 48, 48 );
      this.FullSize.TabIndex = 30;
      this.ICTooltip.SetToolTip( this.FullSize, "Actual size" );
      this.FullSize.UseVisualStyleBackColor = true;
      this.FullSize.Click += new System.EventHandler( this.FullSize_Click );
      // 
      // FitImage
      // 
      this.FitImage.Enabled = false;
      this.FitImage.Image = ( (System.Drawing.Image) ( a.GetObject( "FitImage.Image" ) ) );
      this.FitImage.Location = new System.Drawing.Point( 4, 373 );
      this.FitImage.Name = "FitImage";
      this.FitImage.Size = new System.Drawing.Size( 48, 48 );
      this.FitImage.TabIndex = 29;
      this.ICTooltip.SetToolTip( this.FitImage, "Fit image" );
      this.FitImage.UseVisualStyleBackColor = true;
      this.FitImage.Click += new System.EventHandler( this.FitImage_Click );
      // 
      // CutImage
      // 
      this.CutImage.Enabled = false;
      this.CutImage.Image = ( (System.Drawing.Image) ( a.GetObject( "CutImage.Image" ) ) );
      this.CutImage.Location = new System.Drawing.Point( 4, 621 );
      this.CutImage.Name = "CutImage";
      this.CutImage.Size = new System.Drawing.Size( 48, 48 );
      this.CutImage.TabIndex = 34;
      this.ICTooltip.SetToolTip( this.CutImage, "Crop image" );
      this.CutImage.UseVisualStyleBackColor = true;
      this.CutImage.Click += new System.EventHandler( this.CutImage_Click );
      // 
      // Deskew
      // 
      this.Deskew.Image = ( (System.Drawing.Image) ( a.GetObject( "Deskew.Image" ) ) );
      this.Deskew.Location = new System.Drawing.Point( 373, 249 );
      this.Deskew.Name = "Deskew";
      this.Deskew.Size = new System.Drawing.Size( 48, 48 );
      this.Deskew.TabIndex = 108;
      this.ICTooltip.SetToolTip( this.Deskew, "Deskew" );
      this.Deskew.UseVisualStyleBackColor = true;
      this.Deskew.Click += new System.EventHandler( this.Deskew_Click );
      // 
      // FitHeight
      // 
      this.FitHeight.Enabled = false;
      this.FitHeight.Image = ( (System.Drawing.Image) ( a.GetObject( "FitHeight.Image" ) ) );
      this.FitHeight.Location = new System.Drawing.Point( 4, 322 );
      this.FitHeight.Name = "FitHeight";
      this.FitHeight.Size = new System.Drawing.Size( 48, 48 );
      this.FitHeight.TabIndex = 28;
      this.ICTooltip.SetToolTip( this.FitHeight, "Fit height" );
      this.FitHeight.UseVisualStyleBackColor = true;
      this.FitHeight.Click += new System.EventHandler( this.FitHeight_Click );
      // 
      // FitWidth
      // 
      this.FitWidth.Enabled = false;
      this.FitWidth.Image = ( (System.Drawing.Image) ( a.GetObject( "FitWidth.Image" ) ) );
      this.FitWidth.Location = new System.Drawing.Point( 4, 272 );
      this.FitWidth.Name = "FitWidth";
      this.FitWidth.Size = new System.Drawing.Size( 48, 48 );
      this.FitWidth.TabIndex = 27;
      this.ICTooltip.SetToolTip( this.FitWidth, "Fit width" );
      this.FitWidth.UseVisualStyleBackColor = true;
      this.FitWidth.Click += new System.EventHandler( this.FitWidth_Click );
      // 
      // ZoomSlider
      // 
      this.ZoomSlider.Enabled = false;
      this.ZoomSlider.LargeChange = 20;
      this.ZoomSlider.Location = new System.Drawing.Point( 6, 124 );
      this.ZoomSlider.Maximum = 150;
      this.ZoomSlider.Minimum = 20;
      this.ZoomSlider.Name = "ZoomSlider";
      this.ZoomSlider.Orientation = System.Windows.Forms.Orientation.Vertical;
      this.ZoomSlider.Size = new System.Drawing.Size( 45, 130 );
      this.ZoomSlider.TabIndex = 26;
      this.ZoomSlider.TickFrequency = 10;
      this.ICTooltip.SetToolTip( this.ZoomSlider, "Zoom image" );
      this.ZoomSlider.Value = 20;
      this.ZoomSlider.Scroll += new System.EventHandler( this.ZoomSlider_Scroll );
      // 
      // SliderValue
      // 
      this.SliderValue.AutoSize = true;
      this.SliderValue.Location = new System.Drawing.Point( 4, 256 );
      this.SliderValue.Name = "SliderValue";
      this.SliderValue.Size = new System.Drawing.Size( 49, 13 );
      this.SliderValue.TabIndex = 27;
      this.SliderValue.Text = "Fit Width";
      this.SliderValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // ColorList
      // 
      this.ColorList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ColorList.FormattingEnabled = true;
      this.ColorList.Items.AddRange( new object[] {
            "Black&White",
            "Color",
            "Grayscale"} );
      this.ColorList.Location = new System.Drawing.Point( 181, 59 );
      this.ColorList.Name = "ColorList";
      this.ColorList.Size = new System.Drawing.Size( 86, 21 );
      this.ColorList.TabIndex = 16;
      // 
      // FormatLabel
      // 
      this.FormatLabel.AutoSize = true;
      this.FormatLabel.Location = new System.Drawing.Point( 6, 63 );
      this.FormatLabel.Name = "FormatLabel";
      this.FormatLabel.Size = new System.Drawing.Size( 39, 13 );
      this.FormatLabel.TabIndex = 12;
      this.FormatLabel.Text = "Format";
      // 
      // ColorLabel
      // 
      this.ColorLabel.AutoSize = true;
      this.ColorLabel.Location = new System.Drawing.Point( 147, 63 );
      this.ColorLabel.Name = "ColorLabel";
      this.ColorLabel.Size = new System.Drawing.Size( 31, 13 );
      this.ColorLabel.TabIndex = 14;
      this.ColorLabel.Text = "Color";
      // 
      // FormatList
      // 
      this.FormatList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.FormatList.FormattingEnabled = true;
      this.FormatList.Items.AddRange( new object[] {
            "TIF",
            "JPG",
            "PNG",
            "BMP"} );
      this.FormatList.Location = new System.Drawing.Point( 50, 59 );
      this.FormatList.Name = "FormatList";
      this.FormatList.Size = new System.Drawing.Size( 86, 21 );
      this.FormatList.TabIndex = 14;
      // 
      // ResolutionLabel
      // 
      this.ResolutionLabel.AutoSize = true;
      this.ResolutionLabel.Location = new System.Drawing.Point( 6, 90 );
      this.ResolutionLabel.Name = "ResolutionLabel";
      this.ResolutionLabel.Size = new System.Drawing.Size( 25, 13 );
      this.ResolutionLabel.TabIndex = 16;
      this.ResolutionLabel.Text = "DPI";
      // 
      // ResolutionList
      // 
      this.ResolutionList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ResolutionList.FormattingEnabled = true;
      this.ResolutionList.Items.AddRange( new object[] {
            "200",
            "300",
            "100",
            "150",
            "400",
            "70"} );
      this.ResolutionList.Location = new System.Drawing.Point( 50, 86 );
      this.ResolutionList.Name = "ResolutionList";
      this.ResolutionList.Size = new System.Drawing.Size( 86, 21 );
      this.ResolutionList.TabIndex = 18;
      // 
      // SizeLabel
      // 
      this.SizeLabel.AutoSize = true;
      this.SizeLabel.Location = new System.Drawing.Point( 274, 63 );
      this.SizeLabel.Name = "SizeLabel";
      this.SizeLabel.Size = new System.Drawing.Size( 58, 13 );
      this.SizeLabel.TabIndex = 18;
      this.SizeLabel.Text = "Paper Size";
      // 
      // SizeList
      // 
      this.SizeList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.SizeList.FormattingEnabled = true;
      this.SizeList.Items.AddRange( new object[] {
            "A4",
            "Legal",
            "Letter",
            "A3",
            "Envelope",
            "Photo"} );
      this.SizeList.Location = new System.Drawing.Point( 330, 59 );
      this.SizeList.Name = "SizeList";
      this.SizeList.Size = new System.Drawing.Size( 86, 21 );
      this.SizeList.TabIndex = 15;
      // 
      // BrightnessLabel
      // 
      this.BrightnessLabel.AutoSize = true;
      this.BrightnessLabel.Location = new System.Drawing.Point( 274, 90 );
      this.BrightnessLabel.Name = "BrightnessLabel";
      this.BrightnessLabel.Size = new System.Drawing.Size( 56, 13 );
      this.BrightnessLabel.TabIndex = 21;
      this.BrightnessLabel.Text = "Brightness";
      // 
      // ContrastLabel
      // 
      this.ContrastLabel.AutoSize = true;
      this.ContrastLabel.Location = new System.Drawing.Point( 147, 90 );
      this.ContrastLabel.Name = "ContrastLabel";
      this.ContrastLabel.Size = new System.Drawing.Size( 46, 13 );
      this.ContrastLabel.TabIndex = 23;
      this.ContrastLabel.Text = "Contrast";
      // 
      // ProfileNameBox
      // 
      this.ProfileNameBox.Location = new System.Drawing.Point( 86, 3 );
      this.ProfileNameBox.Name = "ProfileNameBox";
      this.ProfileNameBox.Size = new System.Drawing.Size( 179, 20 );
      this.ProfileNameBox.TabIndex = 11;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point( 6, 6 );
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size( 67, 13 );
      this.label1.TabIndex = 25;
      this.label1.Text = "Profile Name";
      // 
      // BPRemoveCheck
      // 
      this.BPRemoveCheck.AutoSize = true;
      this.BPRemoveCheck.Checked = true;
      this.BPRemoveCheck.CheckState = System.Windows.Forms.CheckState.Checked;
      this.BPRemoveCheck.Location = new System.Drawing.Point( 6, 114 );
      this.BPRemoveCheck.Name = "BPRemoveCheck";
      this.BPRemoveCheck.Size = new System.Drawing.Size( 135, 17 );
      this.BPRemoveCheck.TabIndex = 20;
      this.BPRemoveCheck.Text = "Remove Blank Pages?";
      this.BPRemoveCheck.UseVisualStyleBackColor = true;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point( 223, 117 );
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size( 107, 13 );
      this.label2.TabIndex = 28;
      this.label2.Text = "Blank Threshold (KB)";
      // 
      // ScannerUICheck
      // 
      this.ScannerUICheck.AutoSize = true;
      this.ScannerUICheck.Location = new System.Drawing.Point( 6, 138 );
      this.ScannerUICheck.Name = "ScannerUICheck";
      this.ScannerUICheck.Size = new System.Drawing.Size( 116, 17 );
      this.ScannerUICheck.TabIndex = 22;
      this.ScannerUICheck.Text = "Show Scanner UI?";
      this.ScannerUICheck.UseVisualStyleBackColor = true;
      // 
      // UseADFCheck
      // 
      this.UseADFCheck.AutoSize = true;
      this.UseADFCheck.Location = new System.Drawing.Point( 233, 139 );
      this.UseADFCheck.Name = "UseADFCheck";
      this.UseADFCheck.Size = new System.Drawing.Size( 183, 17 );
      this.UseADFCheck.TabIndex = 23;
      this.UseADFCheck.Text = "Use Automatic Document Feeder";
      this.UseADFCheck.UseVisualStyleBackColor = true;
      // 
      // SelectProfile
      // 
      this.SelectProfile.Image = ( (System.Drawing.Image) ( a.GetObject( "SelectProfile.Image" ) ) );
      this.SelectProfile.Location = new System.Drawing.Point( 269, 2 );
      this.SelectProfile.Name = "SelectProfile";
      this.SelectProfile.Size = new System.Drawing.Size( 48, 48 );
      this.SelectProfile.TabIndex = 12;
      this.ICTooltip.SetToolTip( this.SelectProfile, "Select and load a profile" );
      this.SelectProfile.UseVisualStyleBackColor = true;
      this.SelectProfile.Click += new System.EventHandler( this.SelectProfile_Click );
      // 
      // SaveProfile
      // 
      this.SaveProfile.Image = ( (System.Drawing.Image) ( a.GetObject( "SaveProfile.Image" ) ) );
      this.SaveProfile.Location = new System.Drawing.Point( 319, 2 );
      this.SaveProfile.Name = "SaveProfile";
      this.SaveProfile.Size = new System.Drawing.Size( 48, 48 );
      this.SaveProfile.TabIndex = 24;
      this.ICTooltip.SetToolTip( this.SaveProfile, "Save current profile" );
      this.SaveProfile.UseVisualStyleBackColor = true;
      this.SaveProfile.Click += new System.EventHandler( this.SaveProfile_Click );
      // 
      // SaveNewProfile
      // 
      this.SaveNewProfile.Image = ( (System.Drawing.Image) ( a.GetObject( "SaveNewProfile.Image" ) ) );
      this.SaveNewProfile.Location = new System.Drawing.Point( 369, 2 );
      this.SaveNewProfile.Name = "SaveNewProfile";
      this.SaveNewProfile.Size = new System.Drawing.Size( 48, 48 );
      this.SaveNewProfile.TabIndex = 25;
      this.ICTooltip.SetToolTip( this.SaveNewProfile, "Save as new profile" );
      this.SaveNewProfile.UseVisualStyleBackColor = true;
      this.SaveNewProfile.Click += new System.EventHandler( this.SaveNewProfile_Click );
      // 
      // MainToolBar
      // 
      this.MainToolBar.AutoSize = false;
      this.MainToolBar.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.NewBatchTB,
            this.EditBatchTB,
            this.DeleteBatchTB,
            this.toolStripSeparator1,
            this.ScanTB,
            this.ImportTB,
            this.toolStripSeparator2,
            this.DocSepTB,
            this.IndexTB,
            this.CompleteTB,
            this.toolStripSeparator3,
            this.Configuration,
            this.Help,
            this.Exit} );
      this.MainToolBar.Location = new System.Drawing.Point( 0, 24 );
      this.MainToolBar.Name = "MainToolBar";
      this.MainToolBar.Size = new System.Drawing.Size( 1188, 36 );
      this.MainToolBar.TabIndex = 8;
      this.MainToolBar.Text = "Toolbar";
      // 
      // NewBatchTB
      // 
      this.NewBatchTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.NewBatchTB.Image = ( (System.Drawing.Image) ( a.GetObject( "NewBatchTB.Image" ) ) );
      this.NewBatchTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.NewBatchTB.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.NewBatchTB.Name = "NewBatchTB";
      this.NewBatchTB.Size = new System.Drawing.Size( 36, 33 );
      this.NewBatchTB.Text = "New Batch";
      this.NewBatchTB.Click += new System.EventHandler( this.NewBatchTB_Click );
      // 
      // EditBatchTB
      // 
      this.EditBatchTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.EditBatchTB.Image = ( (System.Drawing.Image) ( a.GetObject( "EditBatchTB.Image" ) ) );
      this.EditBatchTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.EditBatchTB.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.EditBatchTB.Name = "EditBatchTB";
      this.EditBatchTB.Size = new System.Drawing.Size( 36, 33 );
      this.EditBatchTB.Text = "Edit Batch";
      this.EditBatchTB.Click += new System.EventHandler( this.EditBatchTB_Click );
      // 
      // DeleteBatchTB
      // 
      this.DeleteBatchTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.DeleteBatchTB.Image = ( (System.Drawing.Image) ( a.GetObject( "DeleteBatchTB.Image" ) ) );
      this.DeleteBatchTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.DeleteBatchTB.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.DeleteBatchTB.Name = "DeleteBatchTB";
      this.DeleteBatchTB.Size = new System.Drawing.Size( 36, 33 );
      this.DeleteBatchTB.Text = "Delete Batch";
      this.DeleteBatchTB.Click += new System.EventHandler( this.DeleteBatchTB_Click );
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size( 6, 36 );
      // 
      // ScanTB
      // 
      this.ScanTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.ScanTB.Image = ( (System.Drawing.Image) ( a.GetObject( "ScanTB.Image" ) ) );
      this.ScanTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.ScanTB.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.ScanTB.Name = "ScanTB";
      this.ScanTB.Size = new System.Drawing.Size( 36, 33 );
      this.ScanTB.Text = "Scan Pages";
      this.ScanTB.Click += new System.EventHandler( this.ScanTB_Click );
      // 
      // ImportTB
      // 
      this.ImportTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.ImportTB.Image = ( (System.Drawing.Image) ( a.GetObject( "ImportTB.Image" ) ) );
      this.ImportTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.ImportTB.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.ImportTB.Name = "ImportTB";
      this.ImportTB.Size = new System.Drawing.Size( 36, 33 );
      this.ImportTB.Text = "Import Images";
      this.ImportTB.Click += new System.EventHandler( this.ImportTB_Click );
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size( 6, 36 );
      // 
      // DocSepTB
      // 
      this.DocSepTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.DocSepTB.Image = ( (System.Drawing.Image) ( a.GetObject( "DocSepTB.Image" ) ) );
      this.DocSepTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.DocSepTB.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.DocSepTB.Name = "DocSepTB";
      this.DocSepTB.Size = new System.Drawing.Size( 36, 33 );
      this.DocSepTB.Text = "Separate Documents";
      this.DocSepTB.Click += new System.EventHandler( this.DocSepTB_Click );
      // 
      // IndexTB
      // 
      this.IndexTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.IndexTB.Image = ( (System.Drawing.Image) ( a.GetObject( "IndexTB.Image" ) ) );
      this.IndexTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.IndexTB.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.IndexTB.Name = "IndexTB";
      this.IndexTB.Size = new System.Drawing.Size( 36, 33 );
      this.IndexTB.Text = "Index BatchDefinition";
      this.IndexTB.Click += new System.EventHandler( this.IndexTB_Click );
      // 
      // CompleteTB
      // 
      this.CompleteTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.CompleteTB.Image = ( (System.Drawing.Image) ( a.GetObject( "CompleteTB.Image" ) ) );
      this.CompleteTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.CompleteTB.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.CompleteTB.Name = "CompleteTB";
      this.CompleteTB.Size = new System.Drawing.Size( 36, 33 );
      this.CompleteTB.Text = "Complete Processing";
      this.CompleteTB.Click += new System.EventHandler( this.CompleteTB_Click );
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size( 6, 36 );
      // 
      // Configuration
      // 
      this.Configuration.AutoSize = false;
      this.Configuration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.Configuration.Image = ( (System.Drawing.Image) ( a.GetObject( "Configuration.Image" ) ) );
      this.Configuration.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.Configuration.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.Configuration.Name = "Configuration";
      this.Configuration.Size = new System.Drawing.Size( 36, 36 );
      this.Configuration.Text = "Application Configuration";
      this.Configuration.Click += new System.EventHandler( this.Configuration_Click );
      // 
      // Help
      // 
      this.Help.AutoSize = false;
      this.Help.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.Help.Image = ( (System.Drawing.Image) ( a.GetObject( "Help.Image" ) ) );
      this.Help.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.Help.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.Help.Name = "Help";
      this.Help.Size = new System.Drawing.Size( 36, 36 );
      this.Help.Text = "Help";
      this.Help.Click += new System.EventHandler( this.Help_Click );
      // 
      // Exit
      // 
      this.Exit.AutoSize = false;
      this.Exit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.Exit.Image = ( (System.Drawing.Image) ( a.GetObject( "Exit.Image" ) ) );
      this.Exit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.Exit.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.Exit.Name = "Exit";
      this.Exit.Size = new System.Drawing.Size( 36, 36 );
      this.Exit.Text = "Exit";
      this.Exit.Click += new System.EventHandler( this.Exit_Click );
      // 
      // ICTooltip
      // 
      this.ICTooltip.AutomaticDelay = 100;
      // 
      // IndexPage
      // 
      this.IndexPage.BackColor = System.Drawing.SystemColors.Control;
      this.IndexPage.Controls.Add( this.IndexerPanel );
      this.IndexPage.Location = new System.Drawing.Point( 4, 22 );
      this.IndexPage.Margin = new System.Windows.Forms.Padding( 1 );
      this.IndexPage.Name = "IndexPage";
      this.IndexPage.Padding = new System.Windows.Forms.Padding( 1 );
      this.IndexPage.Size = new System.Drawing.Size( 425, 485 );
      this.IndexPage.TabIndex = 1;
      this.IndexPage.Text = "       Index       ";
      this.ICTooltip.SetToolTip( this.IndexPage, "Index Documents" );
      // 
      // IndexerPanel
      // 
      this.IndexerPanel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left) );
      this.IndexerPanel.AutoScroll = true;
      this.IndexerPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.IndexerPanel.Controls.Add( this.SaveIndex );
      this.IndexerPanel.Location = new System.Drawing.Point( 3, 7 );
      this.IndexerPanel.Name = "IndexerPanel";
      this.IndexerPanel.Size = new System.Drawing.Size( 418, 475 );
      this.IndexerPanel.TabIndex = 102;
      // 
      // SaveIndex
      // 
      this.SaveIndex.Enabled = false;
      this.SaveIndex.Image = ( (System.Drawing.Image) ( a.GetObject( "SaveIndex.Image" ) ) );
      this.SaveIndex.Location = new System.Drawing.Point( 176, 411 );
      this.SaveIndex.Name = "SaveIndex";
      this.SaveIndex.Size = new System.Drawing.Size( 48, 48 );
      this.SaveIndex.TabIndex = 104;
      this.SaveIndex.UseVisualStyleBackColor = true;
      this.SaveIndex.Click += new System.EventHandler( this.SaveIndex_Click );
      // 
      // ScanPage
      // 
      this.ScanPage.BackColor = System.Drawing.SystemColors.Control;
      this.ScanPage.Controls.Add( this.SaveToDisk );
      this.ScanPage.Controls.Add( this.Deskew );
      this.ScanPage.Controls.Add( this.AddDoc );
      this.ScanPage.Controls.Add( this.SaveBatch );
      this.ScanPage.Controls.Add( this.DocTreeView );
      this.ScanPage.Controls.Add( this.ProfilePanel );
      this.ScanPage.Controls.Add( this.PageDelete );
      this.ScanPage.Controls.Add( this.MovePage );
      this.ScanPage.Location = new System.Drawing.Point( 4, 22 );
      this.ScanPage.Margin = new System.Windows.Forms.Padding( 1 );
      this.ScanPage.Name = "ScanPage";
      this.ScanPage.Padding = new System.Windows.Forms.Padding( 1 );
      this.ScanPage.Size = new System.Drawing.Size( 425, 485 );
      this.ScanPage.TabIndex = 0;
      this.ScanPage.Text = "         Scan         ";
      this.ICTooltip.SetToolTip( this.ScanPage, "Scan Batches" );
      // 
      // SaveToDisk
      // 
      this.SaveToDisk.Enabled = false;
      this.SaveToDisk.Image = ( (System.Drawing.Image) ( a.GetObject( "SaveToDisk.Image" ) ) );
      this.SaveToDisk.Location = new System.Drawing.Point( 373, 200 );
      this.SaveToDisk.Name = "SaveToDisk";
      this.SaveToDisk.Size = new System.Drawing.Size( 48, 48 );
      this.SaveToDisk.TabIndex = 107;
      this.ICTooltip.SetToolTip( this.SaveToDisk, "Save page to folder" );
      this.SaveToDisk.UseVisualStyleBackColor = true;
      this.SaveToDisk.Click += new System.EventHandler( this.SaveToDisk_Click );
      // 
      // AddDoc
      // 
      this.AddDoc.Image = ( (System.Drawing.Image) ( a.GetObject( "AddDoc.Image" ) ) );
      this.AddDoc.Location = new System.Drawing.Point( 373, 4 );
      this.AddDoc.Name = "AddDoc";
      this.AddDoc.Size = new System.Drawing.Size( 48, 48 );
      this.AddDoc.TabIndex = 106;
      this.ICTooltip.SetToolTip( this.AddDoc, "Add a new document" );
      this.AddDoc.UseVisualStyleBackColor = true;
      this.AddDoc.Click += new System.EventHandler( this.AddDoc_Click );
      // 
      // SaveBatch
      // 
      this.SaveBatch.Enabled = false;
      this.SaveBatch.Image = ( (System.Drawing.Image) ( a.GetObject( "SaveBatch.Image" ) ) );
      this.SaveBatch.Location = new System.Drawing.Point( 373, 53 );
      this.SaveBatch.Name = "SaveBatch";
      this.SaveBatch.Size = new System.Drawing.Size( 48, 48 );
      this.SaveBatch.TabIndex = 105;
      this.ICTooltip.SetToolTip( this.SaveBatch, "Save Batch" );
      this.SaveBatch.UseVisualStyleBackColor = true;
      this.SaveBatch.Click += new System.EventHandler( this.SaveBatch_Click );
      // 
      // DocTreeView
      // 
      this.DocTreeView.AllowDrop = true;
      this.DocTreeView.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left) ) );
      this.DocTreeView.ImageIndex = 0;
      this.DocTreeView.ImageList = this.TreeImageList;
      this.DocTreeView.ItemHeight = 18;
      this.DocTreeView.Location = new System.Drawing.Point( 4, 4 );
      this.DocTreeView.Name = "DocTreeView";
      this.DocTreeView.SelectedImageIndex = 0;
      this.DocTreeView.Size = new System.Drawing.Size( 364, 313 );
      this.DocTreeView.TabIndex = 104;
      this.DocTreeView.DragDrop += new System.Windows.Forms.DragEventHandler( this.DocTreeView_DragDrop );
      this.DocTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.DocTreeView_AfterSelect );
      this.DocTreeView.DragEnter += new System.Windows.Forms.DragEventHandler( this.DocTreeView_DragEnter );
      this.DocTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler( this.DocTreeView_ItemDrag );
      this.DocTreeView.DragOver += new System.Windows.Forms.DragEventHandler( this.DocTreeView_DragOver );
      // 
      // TreeImageList
      // 
      this.TreeImageList.ImageStream = ( (System.Windows.Forms.ImageListStreamer) ( a.GetObject( "TreeImageList.ImageStream" ) ) );
      this.TreeImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.TreeImageList.Images.SetKeyName( 0, "Batch16.PNG" );
      this.TreeImageList.Images.SetKeyName( 1, "docscat16.png" );
      this.TreeImageList.Images.SetKeyName( 2, "DocDef16.png" );
      this.TreeImageList.Images.SetKeyName( 3, "docsuncat16.png" );
      this.TreeImageList.Images.SetKeyName( 4, "saveddoc16.png" );
      // 
      // ProfilePanel
      // 
      this.ProfilePanel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) ) );
      this.ProfilePanel.Controls.Add( this.SizeList );
      this.ProfilePanel.Controls.Add( this.UseADFCheck );
      this.ProfilePanel.Controls.Add( this.label3 );
      this.ProfilePanel.Controls.Add( this.ScannerUICheck );
      this.ProfilePanel.Controls.Add( this.ScannerBox );
      this.ProfilePanel.Controls.Add( this.BlankThreshold );
      this.ProfilePanel.Controls.Add( this.ContrastBox );
      this.ProfilePanel.Controls.Add( this.BrightnessBox );
      this.ProfilePanel.Controls.Add( this.SaveNewProfile );
      this.ProfilePanel.Controls.Add( this.SaveProfile );
      this.ProfilePanel.Controls.Add( this.SelectProfile );
      this.ProfilePanel.Controls.Add( this.label2 );
      this.ProfilePanel.Controls.Add( this.BPRemoveCheck );
      this.ProfilePanel.Controls.Add( this.label1 );
      this.ProfilePanel.Controls.Add( this.ProfileNameBox );
      this.ProfilePanel.Controls.Add( this.ContrastLabel );
      this.ProfilePanel.Controls.Add( this.BrightnessLabel );
      this.ProfilePanel.Controls.Add( this.SizeLabel );
      this.ProfilePanel.Controls.Add( this.ResolutionLabel );
      this.ProfilePanel.Controls.Add( this.ResolutionList );
      this.ProfilePanel.Controls.Add( this.ColorLabel );
      this.ProfilePanel.Controls.Add( this.FormatList );
      this.ProfilePanel.Controls.Add( this.FormatLabel );
      this.ProfilePanel.Controls.Add( this.ColorList );
      this.ProfilePanel.Location = new System.Drawing.Point( 1, 320 );
      this.ProfilePanel.Name = "ProfilePanel";
      this.ProfilePanel.Size = new System.Drawing.Size( 424, 164 );
      this.ProfilePanel.TabIndex = 103;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point( 6, 35 );
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size( 47, 13 );
      this.label3.TabIndex = 102;
      this.label3.Text = "Scanner";
      // 
      // ScannerBox
      // 
      this.ScannerBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ScannerBox.FormattingEnabled = true;
      this.ScannerBox.Items.AddRange( new object[] {
            "TIF",
            "JPG",
            "PNG",
            "BMP"} );
      this.ScannerBox.Location = new System.Drawing.Point( 86, 30 );
      this.ScannerBox.Name = "ScannerBox";
      this.ScannerBox.Size = new System.Drawing.Size( 179, 21 );
      this.ScannerBox.TabIndex = 13;
      // 
      // BlankThreshold
      // 
      this.BlankThreshold.AllowNegative = false;
      this.BlankThreshold.AllowOperators = false;
      this.BlankThreshold.Location = new System.Drawing.Point( 359, 112 );
      this.BlankThreshold.MaxDecimals = 0;
      this.BlankThreshold.MaxDigits = 2;
      this.BlankThreshold.Name = "BlankThreshold";
      this.BlankThreshold.Size = new System.Drawing.Size( 57, 20 );
      this.BlankThreshold.TabIndex = 21;
      // 
      // ContrastBox
      // 
      this.ContrastBox.AllowNegative = true;
      this.ContrastBox.AllowOperators = false;
      this.ContrastBox.Location = new System.Drawing.Point( 210, 86 );
      this.ContrastBox.MaxDecimals = 0;
      this.ContrastBox.MaxDigits = 4;
      this.ContrastBox.Name = "ContrastBox";
      this.ContrastBox.Size = new System.Drawing.Size( 57, 20 );
      this.ContrastBox.TabIndex = 19;
      // 
      // BrightnessBox
      // 
      this.BrightnessBox.AllowNegative = true;
      this.BrightnessBox.AllowOperators = false;
      this.BrightnessBox.Location = new System.Drawing.Point( 359, 86 );
      this.BrightnessBox.MaxDecimals = 0;
      this.BrightnessBox.MaxDigits = 4;
      this.BrightnessBox.Name = "BrightnessBox";
      this.BrightnessBox.Size = new System.Drawing.Size( 57, 20 );
      this.BrightnessBox.TabIndex = 17;
      // 
      // iCaptureTabs
      // 
      this.iCaptureTabs.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left) ) );
      this.iCaptureTabs.Controls.Add( this.ScanPage );
      this.iCaptureTabs.Controls.Add( this.IndexPage );
      this.iCaptureTabs.Location = new System.Drawing.Point( 3, 3 );
      this.iCaptureTabs.Margin = new System.Windows.Forms.Padding( 1 );
      this.iCaptureTabs.Name = "iCaptureTabs";
      this.iCaptureTabs.SelectedIndex = 0;
      this.iCaptureTabs.ShowToolTips = true;
      this.iCaptureTabs.Size = new System.Drawing.Size( 433, 511 );
      this.iCaptureTabs.TabIndex = 5;
      this.iCaptureTabs.SelectedIndexChanged += new System.EventHandler( this.iCaptureTabs_SelectedIndexChanged );
      // 
      // BackPanel
      // 
      this.BackPanel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left) ) );
      this.BackPanel.Controls.Add( this.iCaptureTabs );
      this.BackPanel.Location = new System.Drawing.Point( 3, 230 );
      this.BackPanel.Name = "BackPanel";
      this.BackPanel.Size = new System.Drawing.Size( 437, 512 );
      this.BackPanel.TabIndex = 101;
      // 
      // ScanMainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.AutoSize = true;
      this.ClientSize = new System.Drawing.Size( 1188, 746 );
      this.Controls.Add( this.BackPanel );
      this.Controls.Add( this.controlspanel );
      this.Controls.Add( this.MainToolBar );
      this.Controls.Add( this.LeftPanel );
      this.Controls.Add( this.PicturePanel );
      this.Controls.Add( this.MainMenu );
      this.Icon = ( (System.Drawing.Icon) ( a.GetObject( "$this.Icon" ) ) );
      this.MainMenuStrip = this.MainMenu;
      this.Name = "ScanMainForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "iCapture : Desktop";
      this.Load += new System.EventHandler( this.ScanMainForm_Load );
      this.PicturePanel.ResumeLayout( false );
      this.PicturePanel.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize) (this.ImagePB) ).EndInit();
      this.LeftPanel.ResumeLayout( false );
      this.MainMenu.ResumeLayout( false );
      this.MainMenu.PerformLayout();
      this.controlspanel.ResumeLayout( false );
      this.controlspanel.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize) (this.ZoomSlider) ).EndInit();
      this.MainToolBar.ResumeLayout( false );
      this.MainToolBar.PerformLayout();
      this.IndexPage.ResumeLayout( false );
      this.IndexerPanel.ResumeLayout( false );
      this.ScanPage.ResumeLayout( false );
      this.ProfilePanel.ResumeLayout( false );
      this.ProfilePanel.PerformLayout();
      this.iCaptureTabs.ResumeLayout( false );
      this.BackPanel.ResumeLayout( false );
      this.ResumeLayout( false );
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// The constructor uses folders under the application directory, then fetches the shared
    /// configuration object and database manager from the ControlManager singleton. Load later
    /// overwrites these folders with configured ones.
    /// </summary>
    public ScanMainForm() {
      InitializeComponent();
      _strAppFolder = ICUtil.GetApplicationDirectory();
      _strBatchRootFolder = _strAppFolder + "ICBatches\\";
      _strTempFolder = _strAppFolder + "Temp\\";

      controlManager = ControlManager.Instance;
      baseObjConfiguration = controlManager.GetBaseConfigurationObj;
      dbManager = controlManager.GetDBManager();
    }

    /// <summary>
    /// Order matters here. LoadPreferences must come before InitializeControls, which reads
    /// _userType. The license check runs before anything is loaded, and failure closes the form.
    /// The viewer must exist before FillBatchList, because FillDocumentTree resets it. Scanner
    /// names are listed before LoadProfile so the profile's scanner can match an entry.
    /// </summary>
    private void ScanMainForm_Load( object sender, System.EventArgs e ) {
      LoadPreferences();
      InitializeControls();
      if( !EvaluateLicense() ) {
        Close();
        return;
      }

      // The splash window stays up while the viewer, scanner list, profile, batch list and
      // definition lists load. The using block disposes it even if a load step throws.
      using( icSplash fd = new icSplash() ) {
        fd.Show( this );
        _currentViewer = new icImageViewer( ImagePB, PicturePanel, ZoomSlider, SliderValue, FitWidth, FitHeight, FitImage, FullSize );
        _currentViewer.SetNavigationControls( PrevPage, NextPage, PageCombo );

        LoadTwainSources();
        _curScanProfile.ReadProfile( _iDefaultProfile );
        LoadProfile( _curScanProfile );
        FillBatchList( 0 );
        _mObjTypeList.ReadAllObjectTypes();
        _mIDDefList.ReadAllDefinitions();
        fd.Close();
      }
    }

    private void InitializeControls() {
      // Scanner and Manual users cannot separate or index. The Separate button is hidden, and the
      // Index tab (index 1) is removed from the tab control.
      if( _userType.Equals( "Scanner" ) || _userType.Equals( "Manual" ) ) {
        DocSepTB.Visible = false;
        iCaptureTabs.TabPages.RemoveAt( 1 );
      }
    }
    /// <summary>
    /// Copies every configured folder, default and flag into fields. Configuration edits made later
    /// only take effect after a restart, as ApplicationConfiguration tells the user.
    /// </summary>
    private void LoadPreferences() {
      logManager.Info( "Load Preferences" );
      _strBatchRootFolder = baseObjConfiguration.BatchFolder;
      _strTempFolder = baseObjConfiguration.TempFolder;
      _strDefaultBatchPrefix = baseObjConfiguration.BatchPrefix;
      _strDocumentFolder = baseObjConfiguration.DocFolder;
      _iDefaultBatchType = baseObjConfiguration.DefaultBatchType;
      _iDefaultProfile = baseObjConfiguration.DefaultProfile;
      _userType = baseObjConfiguration.UserType;
      _strLicenseKey = baseObjConfiguration.LicenseKey;
      _bDoNotShowWindow = baseObjConfiguration.DoNotShowWindow;
    }

    /// <summary>
    /// Treats the "First Time" setting case-insensitively. The "&lt;EMPTY&gt;" marker from
    /// GetConfiguration means the key is absent: the method stores "YES" and returns true. A stored
    /// "YES" also returns true, and any other value returns false.
    /// </summary>
    private bool RunningFirstTime() {
      string strFirstTime = dbManager.GetConfiguration( "First Time" );
      if( strFirstTime.ToUpper() == "<EMPTY>" ) {
        dbManager.AddConfiguration( "First Time", "YES" );
        return true;
      } else if( strFirstTime.ToUpper() == "YES" ) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Generates an evaluation key, stores it, and sets "First Time" to "NO". A later start with an
    /// empty key then goes to the license dialog instead of getting another evaluation key.
    /// </summary>
    private void AddEvalLicense() {
      _strLicenseKey = icLicense.CreateFormattedLicenseKey( 1 , 4 , 1 , 15 , "iCapture" );
      dbManager.AddConfiguration( "License Key", _strLicenseKey );
      dbManager.UpdateConfiguration( "First Time" , "NO" );
    }

    /// <summary>
    /// Creates and stores a serial number only when the setting reads as the "&lt;EMPTY&gt;"
    /// marker. An existing number is left unchanged.
    /// </summary>
    private void ValidateSerialNumber() {
      string SerialNumber = dbManager.GetConfiguration( "Serial Number" );
      if( SerialNumber.ToUpper() == "<EMPTY>" ) {
        SerialNumber = icLicense.CreateSerialNumber(1);
        dbManager.AddConfiguration( "Serial Number" , SerialNumber );
      }
    }

    /// <summary>
    /// An empty key gets an evaluation key on first run. Otherwise it goes straight to the license
    /// dialog, whose answer is returned unchecked. A non-empty key is checked by
    /// icLicense.EvaluateLicense, which may rewrite the key and error text through ref. Results 1
    /// to 4 pass, and 2 or 4 also store the rewritten key. Any other result shows the error and
    /// falls back to the dialog.
    /// </summary>
    private bool EvaluateLicense() {
      if( _strLicenseKey.Length <= 0 ) {
        if( RunningFirstTime() ) {
          AddEvalLicense();
        } else {
          return ShowLicenseDialog();
        }
      }
      logManager.Info( "Evaluate License - " );
      String strMessage1 = "iCapture has not detected a valid license on your system.\n\nError : ";
      String strMessage2 = "\n\nPlease contact ValroRel Software for a valid software license by email at support@valrorel.example";
      String strErrMsg = "Invalid License. Cannot proceed";
      // strErrMsg keeps its default text unless the license call replaces it through the ref
      // parameter.
      Int32 nCheck = icLicense.EvaluateLicense( 1 , ref _strLicenseKey , ref strErrMsg );
      if( nCheck > 0 && nCheck <= 4 ) {
        if( nCheck == 2 || nCheck == 4 ) {
          dbManager.UpdateConfiguration( "License Key" , _strLicenseKey );
        }
        return true;  // Valid License
      } else {
        MessageBox.Show( strMessage1 + strErrMsg + strMessage2 , "License Error" ,
          MessageBoxButtons.OK , MessageBoxIcon.Error );
        return ShowLicenseDialog();
      }

    }

    #region "Menu Handlers"
    private void createNewBatchToolStripMenuItem_Click( object sender , EventArgs e ) {
      CreateNewBatch();
    }

    private void scanDocumentsToolStripMenuItem_Click( object sender , EventArgs e ) {
      ScanDocumentsToBatch();
    }

    private void importDocumentsToolStripMenuItem_Click( object sender , EventArgs e ) {
      ImportDocumentsToBatch();
    }

    private void deleteBatchToolStripMenuItem_Click( object sender , EventArgs e ) {
      DeleteBatch();
    }

    private void exitToolStripMenuItem_Click( object sender , EventArgs e ) {
      // The confirmation defaults to No (Button2), so pressing Enter does not close the window.
      // Exit_Click uses the same prompt.
      if( System.Windows.Forms.MessageBox.Show( "Do you want to exit the application?" , "Are You Sure?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.No ) {
        return;
      }
      Close();
    }

    private void editConfigurationToolStripMenuItem_Click( object sender , EventArgs e ) {
      ApplicationConfiguration();
    }

    private void gettingStartedToolStripMenuItem_Click( object sender , EventArgs e ) {
      ApplicationHelp();
    }

    private void aboutInstaCaptureToolStripMenuItem_Click( object sender , EventArgs e ) {
      AboutInstaCapture();
    }
    #endregion

    #region "Toolbar Handlers"
    private void Configuration_Click( object sender , EventArgs e ) {
      ApplicationConfiguration();
    }

    private void Help_Click( object sender , EventArgs e ) {
      ApplicationHelp();
    }

    private void Exit_Click( object sender , EventArgs e ) {
      if( System.Windows.Forms.MessageBox.Show( "Do you want to exit the application?" , "Are You Sure?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.No ) {
        return;
      }
      Close();
    }
    #endregion

    /// <summary>
    /// Opens a scanning session only to read the device names. "Select" stays as entry 0, ahead of
    /// one entry per name returned. The session is closed before returning.
    /// </summary>
    private void LoadTwainSources() {
      logManager.Info( "Load Twain Sources" );
      ScannerBox.Items.Clear();
      ScannerBox.Items.Add( "Select" );
      VictorScan vwS = new VictorScan();
      vwS.OpenSession( this , _strBatchRootFolder , _curScanProfile );
      ArrayList _saSource = (ArrayList) vwS.GetScannerNames();

      // The count is read once into i, and jIndex walks every returned name in order.
      for( int i = _saSource.Count , jIndex = 0 ; jIndex < i ; jIndex++ ) {
        String strEntry = (String) _saSource[ jIndex ];
        ScannerBox.Items.Add( strEntry );
      }
      vwS.CloseSession();
    }

    // Evernt Handlers
    private void SelectProfile_Click( object sender , EventArgs e ) {
      // Cancelling the profile list returns before anything is read. The initial 1 only matters if
      // the dialog returns OK without changing its selection.
      int iProfile = 1;
      using( ProfilesList frmPL = new ProfilesList() ) {
        if( frmPL.ShowDialog( this ) == DialogResult.OK ) {
          iProfile = frmPL._selectedProfile;
        } else {
          return;
        }
      }
      _curScanProfile.ReadProfile( iProfile );
      LoadProfile( _curScanProfile );
    }

    /// <summary>
    /// After a Yes, the on-screen settings overwrite the fields of the loaded profile object and it
    /// is saved in place. No leaves both the object and the stored profile as they were.
    /// </summary>
    private void SaveProfile_Click( object sender , EventArgs e ) {
      if( System.Windows.Forms.MessageBox.Show( "Do you want to update the current profile?" , "Are You Sure?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.Yes ) {
        // Update the current profile
        AssignProfile( ref _curScanProfile );
        _curScanProfile.SaveProfile();
      }
    }

    /// <summary>
    /// The settings go into a fresh ScanProfile, so _curScanProfile and the profile it came from
    /// stay unchanged. No confirmation is asked.
    /// </summary>
    private void SaveNewProfile_Click( object sender , EventArgs e ) {
      // Save the profile as a new profile
      ScanProfile sp = new ScanProfile();
      AssignProfile( ref sp );
      sp.SaveProfile();
    }

    /// <summary>
    /// The slider value (20 to 150) becomes the size argument. The first argument -1 is what every
    /// zoom, fit and rotate handler passes in place of a page index. UpdateViewerPages passes a
    /// real one.
    /// </summary>
    private void ZoomSlider_Scroll( object sender , EventArgs e ) {
      int iSize = ZoomSlider.Value;
      _currentViewer.ViewPage( -1 , iSize , _iCurrentRotation );
    }

    /// <summary>
    /// Size codes as these handlers map them: -1 fit width, -2 fit height, -3 fit image, 0 actual
    /// size. The rotate and deskew handlers pass -4 instead.
    /// </summary>
    private void FitWidth_Click( object sender , EventArgs e ) {
      _currentViewer.ViewPage( -1 , -1 , _iCurrentRotation );
    }

    private void FitHeight_Click( object sender , EventArgs e ) {
      _currentViewer.ViewPage( -1 , -2 , _iCurrentRotation );
    }

    private void FitImage_Click( object sender , EventArgs e ) {
      _currentViewer.ViewPage( -1 , -3 , _iCurrentRotation );
    }

    private void FullSize_Click( object sender , EventArgs e ) {
      _currentViewer.ViewPage( -1 , 0 , _iCurrentRotation );
    }

    /// <summary>
    /// Writes the pending rotation into the image file through VictorView, then clears it and
    /// disables the button. With no current image nothing happens and the rotation stays pending.
    /// </summary>
    private void SaveImage_Click( object sender , EventArgs e ) {
      VictorView vwV = new VictorView();
      string strFileName = "";
      icImageInfo imInfo;

      imInfo = _currentViewer.GetCurrentImage();
      if( imInfo != null ) {
        strFileName = imInfo.GetImageFile();
        vwV.SaveImage( imInfo.GetFormat() , ref strFileName , _iCurrentRotation );
        _iCurrentRotation = 0;
        SaveImage.Enabled = false;
      }
    }

    /// <summary>
    /// Each click subtracts 90. Four clicks go -90, -180, -270, then -360, which wraps to 0 and
    /// disables SaveImage again because there is nothing left to save.
    /// </summary>
    private void RotateRight_Click( object sender , EventArgs e ) {
      _iCurrentRotation -= 90;
      if( _iCurrentRotation == 360 || _iCurrentRotation == -360 ) {
        _iCurrentRotation = 0;
      }
      if( _iCurrentRotation == 0 ) {
        SaveImage.Enabled = false;
      } else {
        SaveImage.Enabled = true;
      }
      _currentViewer.ViewPage( -1 , -4 , _iCurrentRotation );
    }

    /// <summary>
    /// Mirror of RotateRight_Click, adding 90. One right click followed by one left click returns
    /// to 0 and disables saving.
    /// </summary>
    private void RotateLeft_Click( object sender , EventArgs e ) {
      _iCurrentRotation += 90;
      if( _iCurrentRotation == 360 || _iCurrentRotation == -360 ) {
        _iCurrentRotation = 0;
      }
      if( _iCurrentRotation == 0 ) {
        SaveImage.Enabled = false;
      } else {
        SaveImage.Enabled = true;
      }
      _currentViewer.ViewPage( -1 , -4 , _iCurrentRotation );
    }

    /// <summary>
    /// The page is first redrawn in fit-image mode (-3). DisplayCroppedImage passes the same mode,
    /// so the mouse coordinates are read at the scale the crop assumes.
    /// </summary>
    private void CutImage_Click( object sender , EventArgs e ) {
      // User wants to cut a part of the image and create a new one
      _currentViewer.ViewPage( -1 , -3 , _iCurrentRotation );
      _bAllowCut = true;
    }
    /// <summary>
    /// The deskew is queued on the viewer and only applied when the page is redrawn by the ViewPage
    /// call that follows.
    /// </summary>
    private void Deskew_Click( object sender , EventArgs e ) {
      _currentViewer.DeskewNextImage();
      _currentViewer.ViewPage( -1 , -4 , _iCurrentRotation );
    }

    /// <summary>
    /// The index panel is dropped and the Scan tab shown first. A dirty batch is saved or marked
    /// clean while the tree still shows it, since SaveBatchChanges reads the tree. Then the
    /// selected row, or the focused one, gives the new batch. No row gives ID 0 and a null batch.
    /// The tree is rebuilt only for a different ID, but the indexer is always recreated.
    /// </summary>
    private void BatchListView_SelectedIndexChanged( object sender , EventArgs e ) {
      // Before the index changes, check whether existing data has to be saved
      ResetBatchIndexer();
      iCaptureTabs.SelectedIndex = 0;
      if( _currentBatch != null && _currentBatch.IsDirty() ) {
        if( System.Windows.Forms.MessageBox.Show( "The batch " + _currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?" , "Save Changes?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.Yes ) {
          SaveBatchChanges();
        } else {
          _currentBatch.MarkClean();
        }
      }

      BatchListView.Focus();
      ListViewItem liMain = null;
      if( BatchListView.SelectedItems.Count > 0 ) {
        liMain = BatchListView.SelectedItems[ 0 ];
      }
      if( liMain == null ) 
        liMain = BatchListView.FocusedItem;
      String _strBatchId = "0";
      icBatch _curBatch = null;
      if( liMain != null ) {
        _strBatchId = liMain.Text;
        String _strDate = liMain.SubItems[ 3 ].Text;
        _curBatch = (icBatch) liMain.Tag;
      }
      _currentBatch = _curBatch;
      // The row text is the batch ID from the database's first column. With no row it is "0",
      // which clears _selectedBatch and empties the tree through FillDocumentTree(null).
      int _slctdBatch = Int32.Parse( _strBatchId );
      if( _slctdBatch != _selectedBatch ) {
        // New batch is selected
        _selectedBatch = _slctdBatch;
        FillDocumentTree( _curBatch );
      }
      CreateBatchIndexer();
    }

    #region "Mouse Events"
    /// <summary>
    /// Only in crop mode. The press point becomes the fixed corner. ptLast is set to -1 so the
    /// first MouseMove knows no rectangle needs erasing.
    /// </summary>
    private void ImagePB_MouseDown( object sender , MouseEventArgs e ) {
      if( !_bAllowCut ) return;
      bHaveMouse = true;
      ptOriginal.X = e.X;
      ptOriginal.Y = e.Y;
      ptLast.X = -1; ptLast.Y = -1;
    }

    /// <summary>
    /// If a rectangle was drawn, drawing it again erases it. The corners are then replaced by the
    /// _Left, _Top, _Right and _Bottom of an icZone built from them. A crop is shown only if all
    /// are non-negative and left is strictly above and left of right and bottom. A click without a
    /// drag keeps ptLast at -1 and fails the check. Crop mode stays on afterwards.
    /// </summary>
    private void ImagePB_MouseUp( object sender , MouseEventArgs e ) {
      if( !_bAllowCut ) return;
      bHaveMouse = false;
      Point ptCorrectedLast;
      if( ptLast.X != -1 ) {
        // check up the new coordinates
        ptCorrectedLast = new Point( e.X , e.Y );
        if( ptCorrectedLast.X > ( ImagePB.Right - 1 ) ) {
          ptCorrectedLast.X = ImagePB.Width - 1;
        }
        if( ptCorrectedLast.Y > ( ImagePB.Height - 1 ) ) {
          ptCorrectedLast.Y = ImagePB.Height - 1;
        }
        if( ptCorrectedLast.X < 1 ) {
          ptCorrectedLast.X = 1;
        }
        if( ptCorrectedLast.Y < 1 ) {
          ptCorrectedLast.Y = 1;
        }
        DrawReversibleRectangle( ptOriginal , ptLast );
      }
      icZone zt = new icZone( ptOriginal.X , ptOriginal.Y , ptLast.X , ptLast.Y );
      ptOriginal.X = zt._Left;
      ptOriginal.Y = zt._Top;
      ptLast.X = zt._Right;
      ptLast.Y = zt._Bottom;

      if( ptOriginal.X >= 0 && ptOriginal.Y >= 0 && ptLast.X >= 0 && ptLast.Y >= 0 && ptOriginal.X < ptLast.X && ptOriginal.Y < ptLast.Y ) {
        // Displayed cropped image
        DisplayCroppedImage( ptOriginal , ptLast );
      }
      ptLast.X = -1; ptLast.Y = -1;
      ptOriginal.X = -1; ptOriginal.Y = -1;
    }

    /// <summary>
    /// The cursor is clamped into the picture box, between 1 and Width-1 and between 1 and
    /// Height-1. For a 665-pixel-wide box, X 700 becomes 664 and X -5 becomes 1. While the button
    /// is held, the old frame is drawn again to erase it, then the new one is drawn.
    /// </summary>
    private void ImagePB_MouseMove( object sender , MouseEventArgs e ) {
      if( !_bAllowCut ) return;
      Point ptCorrectedLast = new Point( e.X , e.Y );
      if( ptCorrectedLast.X > ( ImagePB.Width - 1 ) ) {
        ptCorrectedLast.X = ImagePB.Width - 1;
      }
      if( ptCorrectedLast.Y > ( ImagePB.Height - 1 ) ) {
        ptCorrectedLast.Y = ImagePB.Height - 1;
      }
      if( ptCorrectedLast.X < 1 ) {
        ptCorrectedLast.X = 1;
      }
      if( ptCorrectedLast.Y < 1 ) {
        ptCorrectedLast.Y = 1;
      }
      if( bHaveMouse ) {
        if( ptLast.X != -1 ) {
          DrawReversibleRectangle( ptOriginal , ptLast );
        }
        ptLast = ptCorrectedLast;
        DrawReversibleRectangle( ptOriginal , ptCorrectedLast );
      }
    }

    /// <summary>
    /// Adds the panel and picture-box offsets to move picture-box points into form client
    /// coordinates, then converts them to screen coordinates. When the panel is scrolled,
    /// ImagePB.Left and Top carry the scroll offset. Corners are sorted so width and height stay
    /// non-negative: (50,80) and (20,30) give X 20, Y 30, width 30, height 50. DrawReversibleFrame
    /// inverts the screen, so a second identical call erases the frame.
    /// </summary>
    private void DrawReversibleRectangle( Point p1 , Point p2 ) {
      // Convert the points to screen coordinates.
      Rectangle rc = new Rectangle();
      p1.X += PicturePanel.Left + ImagePB.Left;
      p1.Y += PicturePanel.Top + ImagePB.Top;
      p2.X += PicturePanel.Left + ImagePB.Left;
      p2.Y += PicturePanel.Top + ImagePB.Top;
      p1 = PointToScreen( p1 );
      p2 = PointToScreen( p2 );

      // Normalize the rectangle.
      if( p1.X < p2.X ) {
        rc.X = p1.X;
        rc.Width = p2.X - p1.X;
      } else {
        rc.X = p2.X;
        rc.Width = p1.X - p2.X;
      }
      if( p1.Y < p2.Y ) {
        rc.Y = p1.Y;
        rc.Height = p2.Y - p1.Y;
      } else {
        rc.Y = p2.Y;
        rc.Height = p1.Y - p2.Y;
      }

      // Draw the reversible frame.
      ControlPaint.DrawReversibleFrame( rc , Color.Red , FrameStyle.Thick );
    }
    #endregion

    /// <summary>
    /// Clears the list, index panel and tree, then loads batches by status: Scanner gets "A",
    /// Indexer gets "M" and "I", Desktop gets all three, and other roles get "M". Columns take 18,
    /// 27, 27 and 25 percent of the width minus a scrollbar height; with 411 usable pixels that is
    /// 73, 110, 110 and 102. Selecting a row raises SelectedIndexChanged, which sets the current
    /// batch, tree and indexer. An empty list disables batch commands and resets the viewer.
    /// </summary>
    private void FillBatchList( int selRow ) {
      logManager.Info( "FillBatchList" );
      logManager.Debug( "Selected Row - " + selRow );
      BatchListView.Items.Clear();
      ResetBatchIndexer();
      FillDocumentTree( null );
      DataTable dt = null;
      logManager.Debug( "User Type - " + _userType );
      if( _userType.Equals( "Scanner" ) ) {
        dt = dbManager.SelectBatchesByStatus( "A" );
      } else if( _userType.Equals( "Indexer" ) ) {
        dt = dbManager.SelectBatchesByStatuses( new String[] { "M" , "I" } );
      } else if( _userType.Equals( "Desktop" ) ) {
        dt = dbManager.SelectBatchesByStatuses( new String[] { "M" , "I" , "A" } );
      } else {
        dt = dbManager.SelectBatchesByStatus( "M" );
      }

      DataRowCollection drc = dt.Rows;

      int _listWidth = BatchListView.Width - SystemInformation.HorizontalScrollBarHeight;

      BatchListView.Columns[ 0 ].Width = (int) ( _listWidth * 0.18 );
      BatchListView.Columns[ 1 ].Width = (int) ( _listWidth * 0.27 );
      BatchListView.Columns[ 2 ].Width = (int) ( _listWidth * 0.27 );
      BatchListView.Columns[ 3 ].Width = (int) ( _listWidth * 0.25 );

      // Row columns: 0 is the ID, 1 the name, 2 a value passed to icBatch, 3 the creation text
      // shown in the last column, and 4 the batch type. The icBatch is kept in the item's Tag for
      // later handlers.
      foreach( DataRow dr in drc ) {
        ListViewItem lvi = new ListViewItem();
        String strId = dr[ 0 ].ToString();
        Int32 nBatchId = ICUtil.StringToInteger( strId );
        lvi.Text = strId;
        strId = dr[ 4 ].ToString();
        Int32 nBatchType = ICUtil.StringToInteger( strId );
        icBatch newBatch = new icBatch( nBatchId , dr[ 1 ].ToString() , nBatchType , dr[ 2 ].ToString() );
        lvi.SubItems.Add( newBatch.GetBatchName() );
        lvi.SubItems.Add( newBatch.GetBatchTypeName() );
        lvi.SubItems.Add( dr[ 3 ].ToString() );
        lvi.Tag = newBatch;

        BatchListView.Items.Add( lvi );
      }
      iCaptureTabs.SelectedIndex = 0;
      if( BatchListView.Items.Count > 0 ) {
        BatchListView.Focus();
        ScanTB.Enabled = true;
        ImportTB.Enabled = true;
        EditBatchTB.Enabled = true;
        DeleteBatchTB.Enabled = true;
        DocSepTB.Enabled = true;
        IndexTB.Enabled = true;
        CompleteTB.Enabled = true;

        DocToolStripMenuItem.Enabled = true;
        scanDocumentsToolStripMenuItem.Enabled = true;
        importDocumentsToolStripMenuItem.Enabled = true;
        deleteBatchToolStripMenuItem.Enabled = true;
        separateDocumentsToolStripMenuItem.Enabled = true;
        indexDocumentsToolStripMenuItem.Enabled = true;
        completeProcessingToolStripMenuItem.Enabled = true;

        // An in-range selRow is selected. Anything else, such as the -1 CreateNewBatch passes,
        // selects the last row.
        if( selRow >= 0 && selRow < BatchListView.Items.Count ) {
          BatchListView.Items[ selRow ].Selected = true;
        } else {
          BatchListView.Items[ BatchListView.Items.Count - 1 ].Selected = true;
        }
      } else {
        ScanTB.Enabled = false;
        ImportTB.Enabled = false;
        EditBatchTB.Enabled = false;
        DeleteBatchTB.Enabled = false;
        DocSepTB.Enabled = false;
        IndexTB.Enabled = false;
        CompleteTB.Enabled = false;

        DocToolStripMenuItem.Enabled = false;
        scanDocumentsToolStripMenuItem.Enabled = false;
        importDocumentsToolStripMenuItem.Enabled = false;
        deleteBatchToolStripMenuItem.Enabled = false;
        separateDocumentsToolStripMenuItem.Enabled = false;
        indexDocumentsToolStripMenuItem.Enabled = false;
        completeProcessingToolStripMenuItem.Enabled = false;

        PageDelete.Enabled = false;
        MovePage.Enabled = false;
        AddDoc.Enabled = false;
        EnableImageButtons( false );
        _currentViewer.Reset();
      }
    }

    /// <summary>
    /// Copies every profile field into its control. Combo texts and numbers are written as strings
    /// and read back by AssignProfile.
    /// </summary>
    private void LoadProfile( ScanProfile sp ) {
      logManager.Info( "Load Profile" );
      logManager.Debug( "Profile - " + sp.GetProfileName() );
      ProfileNameBox.Text = sp.GetProfileName();
      ScannerBox.Text = sp.GetProfileScanner();
      FormatList.Text = sp.GetProfileFormat();
      ColorList.Text = sp.GetProfileColor();
      SizeList.Text = sp.GetProfilePaperSize();
      ResolutionList.Text = sp.GetProfileResolution().ToString();
      BrightnessBox.Text = sp.GetProfileBrightness().ToString();
      ContrastBox.Text = sp.GetProfileContrast().ToString();
      BlankThreshold.Text = sp.GetProfileBPThreshold().ToString();
      BPRemoveCheck.Checked = sp.GetProfileBPRemove();
      UseADFCheck.Checked = sp.GetProfileUseADF();
      ScannerUICheck.Checked = sp.GetProfileShowUI();
    }

    /// <summary>
    /// Reverse of LoadProfile. Numeric boxes are converted with ICUtil.StringToInteger, and all
    /// twelve values are passed to Construct on the given profile object.
    /// </summary>
    private void AssignProfile( ref ScanProfile sp ) {
      logManager.Info( "Assign Profile" );
      String _strProfileName = ProfileNameBox.Text;
      String _strScanner = ScannerBox.Text;
      String _strFormat = FormatList.Text;
      String _strColor = ColorList.Text;
      String _strPaperSize = SizeList.Text;
      Int32 _iResolution = ICUtil.StringToInteger( ResolutionList.Text );
      Int32 _iBrightness = ICUtil.StringToInteger( BrightnessBox.Text );
      Int32 _iContrast = ICUtil.StringToInteger( ContrastBox.Text );
      Int32 _iBPThreshold = ICUtil.StringToInteger( BlankThreshold.Text );
      Boolean _bBPRemove = BPRemoveCheck.Checked;
      Boolean _bUseADF = UseADFCheck.Checked;
      Boolean _bShowUI = ScannerUICheck.Checked;
      sp.Construct( _strProfileName , _strScanner , _strFormat , _strColor , _strPaperSize , _iResolution , _iBrightness , _iContrast , _bBPRemove, _iBPThreshold, _bUseADF , _bShowUI );
    }

    /// <summary>
    /// A dirty batch is saved or marked clean first. When the window is suppressed, the name is the
    /// prefix plus one more than the highest batch number, so prefix "Batch" with maximum 41 gives
    /// "Batch42". The type is the default unless exactly one batch type exists. With the dialog,
    /// index data is saved after FillBatchList(-1) has selected the last row and set
    /// _selectedBatch.
    /// </summary>
    private void CreateNewBatch() {
      logManager.Info( "Create New Batch" );
      if( _currentBatch != null && _currentBatch.IsDirty() ) {
        if( System.Windows.Forms.MessageBox.Show( "The batch " + _currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?" , "Save Changes?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.Yes ) {
          SaveBatchChanges();
        } else {
          _currentBatch.MarkClean();
        }
      }
      String strBatchName = "Batch_0";
      int iBatchType = 0;
      bool bIndex = false;
      using( NewBatchWindow nBF = new NewBatchWindow() ) {
        if( _bDoNotShowWindow ) {
          // If window is not supposed to be shown, create a batch with default values
          int nLastNumber = dbManager.GetMaxBatchNumber();
          nLastNumber++;
          strBatchName = _strDefaultBatchPrefix + nLastNumber;
          iBatchType = _iDefaultBatchType;
          // Check whether there is only one batch type
          DataTable dt = dbManager.SelectObjectTypesByType( "B" );
          if( dt.Rows.Count == 1 ) {
            foreach( DataRow dr in dt.Rows ) {
              // The cast needs the Id column to come back as a boxed Int32. The loop reads only
              // the single row.
              iBatchType = (int) dr[ "Id" ];
              break;
            }
          }
        } else {
          if( nBF.ShowDialog( this ) == DialogResult.OK ) {
            strBatchName = nBF.strBatchName;
            iBatchType = nBF.iBatchType;
            _bDoNotShowWindow = nBF.bNotShow;
            bIndex = true;
          } else {
            return;
          }
        }

        dbManager.AddBatch( strBatchName , iBatchType );
        FillBatchList( -1 );
        if( bIndex ) {
          nBF.SaveIndexData(_selectedBatch );
        }
      }
    }

    /// <summary>
    /// Opens EditBatch for the selected row. Changing the type of a batch that already has a
    /// positive type asks first, and Yes deletes all of its documents in the database before the
    /// update. Untyped batches change without a prompt. The list item, batch object and database
    /// row are then updated, and the tree and indexer rebuilt.
    /// </summary>
    private void EditSelectedBatch() {
      logManager.Info( "Edit Selected Batch" );
      ListViewItem lvi = GetSelectedBatchItem();
      if( lvi == null ) 
        return;  // Nothing to edit
      icBatch _batch = (icBatch) lvi.Tag;
      logManager.Debug( "Batch - " + _batch );
      if( _batch == null ) return;
      int iBatchID = _batch.GetBatchID();
      int iCurrentBatchType = _batch.GetBatchType();
      string strBatchName = _batch.GetBatchName();
      using( EditBatch eb = new EditBatch( iBatchID , iCurrentBatchType , strBatchName ) ) {
        if( eb.ShowDialog( this ) == DialogResult.OK ) {
          int iBatchType = eb._iBatchType;
          if( iCurrentBatchType > 0 && iBatchType != iCurrentBatchType ) {
            if( System.Windows.Forms.MessageBox.Show( "Do you want to change the batch type from " + _batch.GetBatchTypeName() + " to " + eb._strBatchType + "?\nThis will change the document structure" , "Are You Sure?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.No ) {
              return;
            } else {
              // Remove all documents
              dbManager.DeleteAllBatchDocuments( iBatchID );
            }
          }
          lvi.SubItems[ 1 ].Text = eb._strBatchName;
          lvi.SubItems[ 2 ].Text = eb._strBatchType;
          _batch.SetBatchType( eb._iBatchType , eb._strBatchType );
          _batch.SetBatchName( eb._strBatchName );
          dbManager.UpdateBatch( iBatchID , eb._strBatchName , iBatchType , "" );
          FillDocumentTree( _batch );
          CreateBatchIndexer();
        }
      }
    }

    private void ScanDocumentsToBatch() {
      logManager.Info( "Send Documents To Batch" );

      // The current on-screen settings are copied into the profile before scanning, so a scan uses
      // edits that were never saved as a profile.
      AssignProfile( ref _curScanProfile );
      VictorScan vs = new VictorScan();
      vs.OpenSession( this , _strBatchRootFolder , _curScanProfile );
      vs.SelectProfileScanner();
      vs.ScanImages( _selectedBatch );
      vs.CloseSession();
      logManager.Debug( "Selected Batch - " + _selectedBatch );
      FillDocumentTree( _currentBatch );
    }

    /// <summary>
    /// Each chosen file is imported into the selected batch's folder with its own progress window,
    /// which is disposed after that file. The tree is rebuilt once at the end so the new pages
    /// appear under Uncategorized or their documents.
    /// </summary>
    private void ImportDocumentsToBatch() {
      logManager.Info( "Import Documents To Batch" );
      OpenFileDialog openFileDialog1 = new OpenFileDialog();
      openFileDialog1.Title = "Please select the image file to import";
      openFileDialog1.Filter = "Image files|*.tif;*.tiff;*.bmp;*.jpg;*.jpeg;*.png";
      openFileDialog1.Multiselect = true;
      if( openFileDialog1.ShowDialog() != DialogResult.OK )
        return;
      foreach( string strSourceFile in openFileDialog1.FileNames ) {
        string strFile = String.Copy( strSourceFile );
        using( ProgressBarForm progressBarForm1 = new ProgressBarForm() ) {

          progressBarForm1.Show( this );
          VictorView vwV = new VictorView();
          vwV.ImportImage( ref strFile , _strBatchRootFolder , _selectedBatch , progressBarForm1.GetProgressBar() );
        }
      }
      logManager.Debug( "Selected Batch - " + _selectedBatch );
      FillDocumentTree( _currentBatch );
    }

    /// <summary>
    /// Once confirmed, the batch is marked clean so that refilling the list does not ask to save the
    /// batch being deleted. No leaves the batch, its tree and its unsaved changes as they are.
    /// </summary>
    private void DeleteBatch() {
      logManager.Info( "Delete Batch" );
      logManager.Debug( "Selected Batch - " + _selectedBatch );
      if( System.Windows.Forms.MessageBox.Show( "Do you want to delete the selected batch?" , "Are You Sure?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.Yes ) {
        _currentBatch.MarkClean();
        dbManager.DeleteBatch( _selectedBatch , _strBatchRootFolder );
        // Row 0 is selected afterwards, so the first remaining batch becomes current.
        FillBatchList( 0 );
      }
    }

    /// <summary>
    /// Only reports success. Preferences are read once in ScanMainForm_Load, so the running window
    /// keeps its old settings.
    /// </summary>
    private void ApplicationConfiguration() {
      using( frmConfiguration cF = new frmConfiguration() ) {
        if( cF.ShowDialog( this ) == DialogResult.OK ) {
          System.Windows.Forms.MessageBox.Show( "Configuration is sucessfully updated. Please restart the application for the changes to be effective." );
        }
      }
    }

    private void ApplicationHelp() {
      ICUtil.ApplicationHelp( _strAppFolder );
    }

    private void AboutInstaCapture() {
      using( About abF = new About() ) {
        abF.ShowDialog( this );
      }
    }

    /// <summary>
    /// Crops the viewer's current image with the panel size, fit-image mode (-3) and pending
    /// rotation, matching how CutImage_Click displayed it. A non-zero result or a missing output
    /// file ends here. The CroppedImage dialog then decides: Yes adds the crop to the batch and/or
    /// prints it, No moves it to a chosen file, and any other result deletes the temporary file.
    /// </summary>
    private void DisplayCroppedImage( Point TopLeft , Point BottomRight ) {

      string strFile = "";
      VictorView vwV = new VictorView();
      Rectangle rcArea = new Rectangle();
      icImageInfo imgInfo = _currentViewer.GetCurrentImage();
      string strTmpFile = imgInfo.GetImageFile();
      string strFormat = imgInfo.GetFormat();
      int nWidth = PicturePanel.Width;
      int vHeight = PicturePanel.Height;
      if( vwV.CropImageFile( strFormat , ref strTmpFile , 0 , nWidth , vHeight , -3 , _iCurrentRotation , TopLeft , BottomRight , _strTempFolder , ref strFile , ref rcArea ) != 0 ) {
        return;
      }
      FileInfo fi = new FileInfo( strFile );
      if( !fi.Exists ) {
        return;
      }
      using( CroppedImage cFrm = new CroppedImage() ) {
        cFrm._strFormat = strFormat;
        cFrm._strImageFile = strFile;
        DialogResult diaR = cFrm.ShowDialog( this );
        if( diaR == DialogResult.Yes ) {
          if( cFrm._bSave ) {
            // Should update the list to save the new image
            // Copy the image to the document image folder
            // Copy currently viewed file to the selected document folder
            string strImgName = strFile.Replace( _strTempFolder , "" );
            string strFolder = _strBatchRootFolder + _selectedBatch + Path.DirectorySeparatorChar;
            string strFileName = strFolder + strImgName;
            if( !Directory.Exists( strFolder ) )
              Directory.CreateDirectory( strFolder );
            fi.MoveTo( strFileName );
            strFile = strFileName;
            dbManager.AddNewBatchDetail( _selectedBatch , strFormat , strImgName );
          }
          // Save or Print
          if( cFrm._bPrint ) {
            using( PrintImage pFrm = new PrintImage() ) {
              // Format is compared upper-cased, so "tif", "TIF" and "tiff" all take the multi-page
              // TIFF step before printing.
              if( strFormat.ToUpper() == "TIF" || strFormat.ToUpper() == "TIFF" ) {
                vwV.AddtoMultiPageTIFF( ref strFile , strFormat , ref imgInfo._strFile , 0 );
              }
              pFrm._strFormat = strFormat;
              pFrm._strImageFile = strFile;
              pFrm.ShowDialog( this );
            }
          }
          // Rebuilding the tree shows a saved crop as a new page of the batch.
          FillDocumentTree( _currentBatch );
        } else if( diaR == DialogResult.No ) {
          // Allow the user to save the image
          SaveFileDialog saveFileDialog1 = new SaveFileDialog();
          saveFileDialog1.Title = "Please select the destination file";
          saveFileDialog1.Filter = "Image files|*.tif;*.tiff;*.bmp;*.jpg;*.jpeg;*.png";
          if( saveFileDialog1.ShowDialog() != DialogResult.OK )
            return;
          string strDestFile = String.Copy( saveFileDialog1.FileName );
          fi.MoveTo( strDestFile );
        } else {
          // Delete the temp file
          fi.Delete();
        }
      }
    }

    /// <summary>
    /// In index mode, rotate and crop stay disabled whatever is asked. The requested state is also
    /// kept in each Tag, including SaveImage's, so ReEnableSomeImageButtons can restore it when the
    /// Scan tab returns.
    /// </summary>
    private void EnableImageButtons( bool bEnable ) {
      RotateRight.Enabled = bEnable && !_bInIndexMode;
      RotateLeft.Enabled = bEnable && !_bInIndexMode;
      CutImage.Enabled = bEnable && !_bInIndexMode;
      if( !bEnable )
        SliderValue.Text = "";
      RotateRight.Tag = bEnable;
      RotateLeft.Tag = bEnable;
      SaveImage.Tag = bEnable;
      CutImage.Tag = bEnable;
    }

    /// <summary>
    /// Called with !_bInIndexMode on every tab change. Entering index mode (false) saves each
    /// button's Enabled into its Tag and disables it. Returning to Scan (true) restores from the
    /// Tags. FillDocumentTree calls EnableImageButtons during load, so the Tags already hold
    /// booleans before any restore.
    /// </summary>
    private void ReEnableSomeImageButtons( bool bRestore ) {
      if( !bRestore ) {
        RotateRight.Tag = RotateRight.Enabled;
        RotateRight.Enabled = !_bInIndexMode;
        RotateLeft.Tag = RotateLeft.Enabled;
        RotateLeft.Enabled = !_bInIndexMode;
        SaveImage.Tag = SaveImage.Enabled;
        SaveImage.Enabled = !_bInIndexMode;
        CutImage.Tag = CutImage.Enabled;
        CutImage.Enabled = !_bInIndexMode;
      } else {
        RotateRight.Enabled = (bool) RotateRight.Tag;
        RotateLeft.Enabled = (bool) RotateLeft.Tag;
        SaveImage.Enabled = (bool) SaveImage.Tag;
        CutImage.Enabled = (bool) CutImage.Tag;
      }
    }

    #region "ToolBar Handlers"
    private void BatchListView_DoubleClick( object sender , EventArgs e ) {
      EditSelectedBatch();
    }

    private void NewBatchTB_Click( object sender , EventArgs e ) {
      CreateNewBatch();
    }

    private void EditBatchTB_Click( object sender , EventArgs e ) {
      EditSelectedBatch();
    }

    private void DeleteBatchTB_Click( object sender , EventArgs e ) {
      DeleteBatch();
    }

    private void ScanTB_Click( object sender , EventArgs e ) {
      ScanDocumentsToBatch();
    }

    private void ImportTB_Click( object sender , EventArgs e ) {
      ImportDocumentsToBatch();
    }
    #endregion
    /// <summary>
    /// Clears tree, viewer and buttons, and stops with an empty tree for a null batch. Otherwise
    /// the root node holds the icBatch, with one unsaved node per document type of the batch type
    /// and Uncategorized last. FillDocumentDetailList then hangs pages under them, and
    /// UpdateExistingDocumentsInTree adds saved documents not yet shown.
    /// UpdateExistingDocumentsInTree reads _currentBatch rather than the parameter.
    /// </summary>
    private void FillDocumentTree( icBatch currentBatch ) {
      logManager.Info( "Fill Document Tree" );
      DocTreeView.Nodes.Clear();
      _currentViewer.Reset();
      EnableImageButtons( false );
      AddDoc.Enabled = false;
      if( currentBatch == null ) return;
      logManager.Debug( "Batch - " + currentBatch.GetBatchName() );
      Int32 iBatchID = currentBatch.GetBatchID();
      Int32 iBatchType = currentBatch.GetBatchType();
      TreeNode batchNode = new TreeNode( currentBatch.GetBatchName() , (int) imageIndx.BatchDefinition , (int) imageIndx.BatchDefinition );
      batchNode.Tag = currentBatch;
      DocTreeView.Nodes.Add( batchNode );
      DataTable dt = dbManager.SelectDocumentObjectsByBatchType( iBatchType );
      DataRowCollection drc = dt.Rows;
      foreach( DataRow dr in drc ) {
        string strId = dr[ "Id" ].ToString();
        string strName = dr[ "Name" ].ToString();
        Int32 iDocType = ICUtil.StringToInteger( strId );
        icDocument docT = new icDocument( 0 , "" , iBatchID , iDocType , strName , false );
        TreeNode docTag = new TreeNode( strName , (int) imageIndx.DocumentDefinition , (int) imageIndx.DocumentDefinition );
        docTag.Tag = docT;
        batchNode.Nodes.Add( docTag );
        docTag.Expand();
      }
      // Create Uncategorized Document Node
      icDocument docO = new icDocument( 0 , "Uncategorized" , iBatchID , 0 , "<Uncategorized>" , false );
      TreeNode docNode = new TreeNode( "Uncategorized" , (int) imageIndx.Uncategorized , (int) imageIndx.Uncategorized );
      docNode.Tag = docO;
      batchNode.Nodes.Add( docNode );
      FillDocumentDetailList( batchNode );
      UpdateExistingDocumentsInTree( batchNode );

      batchNode.ExpandAll();

      _nodeBackColor = batchNode.BackColor;
      _nodeForeColor = batchNode.ForeColor;
      // A batch of type 0 has no document types, so new documents cannot be added until a type is
      // set.
      if( iBatchType > 0 ) {
        AddDoc.Enabled = true;
      }
      DisablePageButtons();
    }

    /// <summary>
    /// For each page row, "D" pages go to Uncategorized as discarded. Pages with no document also
    /// go there; others go to the node GetDocumentNode finds or creates. An unsaved node takes the
    /// page's document ID. A saved name different from the node's is appended once as " (name)"
    /// with the saved icon, so a document's second page does not repeat it.
    /// </summary>
    private void FillDocumentDetailList( TreeNode batchNode ) {
      logManager.Info( "Fill Document Tree" );
      icBatch currentBatch = (icBatch) batchNode.Tag;
      logManager.Debug( "Batch - " + currentBatch.GetBatchName() );
      Int32 iBatchID = currentBatch.GetBatchID();
      // Create Uncategorized Document Node if not available
      TreeNode docNode = GetDocumentNode( batchNode , 0 , 0 );
      if( docNode == null ) {
        icDocument docO = new icDocument( 0 , "Uncategorized" , iBatchID , 0 , "<Uncategorized>" , false );
        docNode = new TreeNode( "Uncategorized" , (int) imageIndx.Uncategorized , (int) imageIndx.Uncategorized );
        docNode.Tag = docO;
        batchNode.Nodes.Add( docNode );
      }
      DataTable dt = dbManager.SelectBatchDetailWithDocTypeForBatch( iBatchID );
      foreach( DataRow dr in dt.Rows ) {
        string strId = dr[ "Id" ].ToString();
        Int32 nPageId = Int32.Parse( strId );
        strId = dr[ "PageNo" ].ToString();
        Int32 nPageNo = Int32.Parse( strId );
        string strFormat = dr[ "Format" ].ToString();
        string strFile = dr[ "FileName" ].ToString();
        strId = dr[ "DocumentId" ].ToString();
        Int32 nDocId = Int32.Parse( strId );
        strId = dr[ "DocPage" ].ToString();
        Int32 iDocPage = Int32.Parse( strId );
        string strPageType = dr[ "Status" ].ToString();
        Int32 nDocType = 0;
        strId = dr[ "DocTypeId" ].ToString();
        // An empty DocTypeId leaves type 0, which only Uncategorized and untyped nodes carry.
        if( strId.Length > 0 )
          nDocType = Int32.Parse( strId );
        string strDocName = dr[ "DocName" ].ToString();
        icPage pg = new icPage( nPageId , iBatchID , nDocId , nPageNo , iDocPage , strFile , strFormat );
        pg.SetPageType( strPageType );
        if( strPageType == "D" ) {
          // Mark the page for discarding. Do not attach to document. When batch is processed, this page will be deleted.
          pg.SetDiscard( true );
          pg.SetDocument( 0 );
          nDocId = 0;
          strDocName = "";
        }
        TreeNode docTes;
        if( nDocId <= 0 ) {
          docTes = docNode;
        } else {
          docTes = GetDocumentNode( batchNode , nDocId , nDocType );
        }
        if( docTes == null ) {
          docTes = docNode;
        }
        icDocument docT = (icDocument) docTes.Tag;
        if( docT.GetDocID() <= 0 ) {
          docT.SetDocID( nDocId );
        }
        if( strDocName.Length > 0 && docT.GetDocName() != strDocName ) {
          docTes.Text += " (" + strDocName + ")";
          docT.SetDocName( strDocName );
          docTes.ImageIndex = (int) imageIndx.SavedDocument;
          docTes.SelectedImageIndex = (int) imageIndx.SavedDocument;
        }
        // Pages inside a document show their document page number, while Uncategorized pages show
        // the batch page number. Page ID 57 with PageNo 12 and DocPage 2 shows "ID 57, Page 2" in
        // a document and "ID 57, Page 12" in Uncategorized.
        Int32 nDisplayPage = iDocPage;
        if( nDocId <= 0 ) {
          nDisplayPage = nPageNo;
        }
        TreeNode pgRoot = new TreeNode( "ID " + nPageId + ", Page " + nDisplayPage , (int) imageIndx.Page , (int) imageIndx.Page );
        pgRoot.Tag = pg;
        docTes.Nodes.Add( pgRoot );
        docT.SetPageCount( docTes.Nodes.Count );
      }
    }

    /// <summary>
    /// For each saved document with a positive ID and type, looks for a top-level node of that type
    /// already carrying that ID. If none exists, one is inserted before Uncategorized with the
    /// saved icon, the ID and " (name)". Documents without pages therefore still appear.
    /// </summary>
    private void UpdateExistingDocumentsInTree( TreeNode batchNode ) {
      DataTable dt = dbManager.GetDocumentsForBatch( _currentBatch.GetBatchID() );
      foreach( DataRow dr in dt.Rows ) {
        string strId = dr[ "ID" ].ToString();
        Int32 nDocID = ICUtil.StringToInteger( strId );
        if( nDocID <= 0 ) continue;
        strId = dr[ "DocTypeId" ].ToString();
        Int32 iDocType = ICUtil.StringToInteger( strId );
        if( iDocType <= 0 ) continue;
        string strName = dr[ "DocName" ].ToString();
        bool bFound = false;
        int nNodes = batchNode.Nodes.Count;
        for( int iIndex = 0 ; iIndex < nNodes ; iIndex++ ) {
          TreeNode tnNode = batchNode.Nodes[ iIndex ];
          icDocument docT = (icDocument) tnNode.Tag;
          if( iDocType == docT.GetDocType() ) {
            if( docT.GetDocID() > 0 && docT.GetDocID() == nDocID ) {
              bFound = true;
              break;
            }
          }
        }
        if( !bFound ) {
          // Create a node for the matching document
          TreeNode tnNew = this.InsertDocNode( batchNode , nDocID , _currentBatch.GetBatchID() , iDocType );
          if( tnNew != null ) {
            tnNew.ImageIndex = (int) imageIndx.SavedDocument;
            tnNew.SelectedImageIndex = (int) imageIndx.SavedDocument;
            icDocument docT = (icDocument) tnNew.Tag;
            docT.SetDocID( nDocID );
            tnNew.Text += " (" + strName + ")";
          }
        }
      }
    }

    /// <summary>
    /// A non-positive ID searches from the end for the node titled "Uncategorized" and returns null
    /// if none exists. A positive ID returns the first node of the same type that is still unsaved
    /// (ID 0) or has that ID. So the first document of a type claims the type's template node, and
    /// later ones get a new node from InsertDocNode. A positive ID never returns null.
    /// </summary>
    private TreeNode GetDocumentNode( TreeNode batchNode , Int32 nDocID , Int32 nDocType ) {
      logManager.Info( "Get Document Node" );
      logManager.Debug( "Doc Id - " + nDocID );
      logManager.Debug( "Doc Type Id - " + nDocType );
      if( nDocID <= 0 ) {
        // Look for uncategorized document
        int nNodes = batchNode.Nodes.Count;
        for( int iIndex = nNodes - 1 ; iIndex >= 0 ; iIndex-- ) {
          TreeNode tnNode = batchNode.Nodes[ iIndex ];
          if( tnNode.Text == "Uncategorized" ) {
            return tnNode;
          }
        }
        // Not found, return null
        return null;
      }
      int nCount = batchNode.Nodes.Count;
      for( int iIndex = 0 ; iIndex < nCount ; iIndex++ ) {
        TreeNode tn = batchNode.Nodes[ iIndex ];
        icDocument docT = ( icDocument) tn.Tag;
        if( nDocType == docT.GetDocType() ) {
          if( docT.GetDocID() <= 0 ) return tn;
          if( docT.GetDocID() == nDocID ) return tn;
        }
      }
      // Node not found, create one
      return InsertDocNode( batchNode , nDocID , _currentBatch.GetBatchID() , nDocType );
    }

    /// <summary>
    /// The node gets the type's name and document ID 0; callers set the ID. It is inserted at
    /// Uncategorized's index so it lands just before it. With [Invoice, Receipt, Uncategorized] the
    /// search stops at 2, giving [Invoice, Receipt, new, Uncategorized]. Without Uncategorized the
    /// node goes first.
    /// </summary>
    private TreeNode InsertDocNode( TreeNode batchTn , Int32 nDocID , Int32 nBatchID , Int32 iDocType ) {
      logManager.Info( "Insert Document Node" );
      logManager.Debug( "Doc Id - " + nDocID );
      logManager.Debug( "Batch Id - " + nBatchID );
      logManager.Debug( "Doc Type Id - " + iDocType );
      string strDocName = dbManager.GetObjectTypeNameFromID( iDocType );
      // Insert the new node before Uncategorized node
      icDocument docNew = new icDocument( 0 , "" , nBatchID , iDocType , strDocName , false );
      TreeNode tnNew = new TreeNode( strDocName , (int) imageIndx.DocumentDefinition , (int) imageIndx.DocumentDefinition );
      tnNew.Tag = docNew;
      int iLimit = batchTn.Nodes.Count;
      int nIndex = iLimit - 1;
      for( nIndex = iLimit - 1 ; nIndex >= 0 ; nIndex-- ) {
        TreeNode tnNode = batchTn.Nodes[ nIndex ];
        if( tnNode.Text == "Uncategorized" ) {
          break;
        }
      }
      if( nIndex < 0 ) nIndex = 0;
      batchTn.Nodes.Insert( nIndex , tnNew );
      tnNew.Expand();
      return tnNew;
    }

    /// <summary>
    /// Saves what the tree shows, passing each top-level document node and the root batch's ID to
    /// SaveBatchDocument. The progress bar counts one step per document node. Afterwards the batch
    /// is marked clean, SaveBatch is disabled and the indexer rebuilt from the saved state.
    /// </summary>
    private void SaveBatchChanges() {
      logManager.Info( "Save Batch Changes" );
      TreeNode tn = DocTreeView.Nodes[ 0 ];
      if( tn != null ) {
        using( ProgressBarForm pForm = new ProgressBarForm() ) {
          pForm.Show( this );
          ProgressBar progBar = pForm.GetProgressBar();
          icBatch bRoot = (icBatch) tn.Tag;
          logManager.Debug( "Batch - " + bRoot.GetBatchName() );
          Int32 iDocs = tn.Nodes.Count;
          progBar.Maximum = iDocs;
          for( int iIndex = 0 ; iIndex < iDocs ; iIndex++ ) {
            TreeNode tnDocNode = tn.Nodes[ iIndex ];
            logManager.Debug( "Batch Document - " + tnDocNode.Text );
            SaveBatchDocument( tnDocNode , bRoot.GetBatchID() );
            progBar.PerformStep();
          }
        }
      }
      if( _currentBatch != null )
        _currentBatch.MarkClean();
      SaveBatch.Enabled = false;
      CreateBatchIndexer();
    }

    /// <summary>
    /// Clean documents are skipped. An unsaved one with no pages is just marked clean.
    /// Uncategorized (unsaved, type 0) detaches its pages from any document and stores their batch
    /// page numbers. Another unsaved one gets a new document row and its pages are assigned to it.
    /// A saved one without pages is deleted and its ID reset to 0. A saved one with pages has them
    /// reassigned with their document page numbers.
    /// </summary>
    private void SaveBatchDocument( TreeNode docTn , Int32 iBatchID ) {
      logManager.Info( "Save Batch Document" );
      logManager.Debug( "Batch Id - " + iBatchID );
      icDocument docObject = (icDocument) docTn.Tag;
      logManager.Debug( "Document - " + docObject.GetDocName() );
      if( !docObject.IsDirty() ) return;
      Int32 iDocID = docObject.GetDocID();
      Int32 iDocType = docObject.GetDocType();
      Int32 iPageCount = docTn.Nodes.Count;

      if( iDocID == 0 ) {
        // Create a new document
        if( iPageCount <= 0 ) {
          docObject.MarkClean();  // Do not save if no pages exist
          return;
        }
        if( iDocType == 0 ) {
          // Nothing can be done about batch directly under batch node (uncategorized).. Just update positions
          for( int iIndex = 0 ; iIndex < iPageCount ; iIndex++ ) {
            TreeNode pgNode = docTn.Nodes[ iIndex ];
            icPage pgObj = (icPage) pgNode.Tag;
            if( pgObj.GetDocID() > 0 ) {
              dbManager.UpdateDocumentDetail( pgObj.GetPageID() , 0 , 0 );
              pgObj.SetDocument( 0 );
            }
            dbManager.UpdateBatchDetail( pgObj.GetPageID() , 0 , pgObj.GetPageNo() , "" , "" );
          }
        } else {
          iDocID = dbManager.CreateNewDocument( iBatchID , iDocType );
          for( int iIndex = 0 ; iIndex < iPageCount ; iIndex++ ) {
            TreeNode pgNode = docTn.Nodes[ iIndex ];
            icPage pgObj = (icPage) pgNode.Tag;
            dbManager.UpdateDocumentDetail( pgObj.GetPageID() , iDocID , pgObj.GetDocPageNo() );
            pgObj.SetDocument( iDocID );
          }
          docObject.SetDocID( iDocID );
        }
        docObject.MarkClean();
        return;
      }
      if( iPageCount <= 0 ) {
        // Delete document since there are no pages
        dbManager.DeleteDocument( iDocID , false );
        docObject.SetDocID( 0 );
      } else {
        for( int iIndex = 0 ; iIndex < iPageCount ; iIndex++ ) {
          TreeNode pgNode = docTn.Nodes[ iIndex ];
          icPage pgObj = (icPage) pgNode.Tag;
          dbManager.UpdateDocumentDetail( pgObj.GetPageID() , iDocID , pgObj.GetDocPageNo() );
          pgObj.SetDocument( iDocID );
        }
      }
      docObject.MarkClean();
    }

    /// <summary>
    /// After saving, the tree is rebuilt from the database so every node carries the IDs and
    /// numbers that were stored.
    /// </summary>
    private void SaveBatch_Click( object sender , EventArgs e ) {
      SaveBatchChanges();
      FillDocumentTree( _currentBatch );
      CreateBatchIndexer();
    }

    /// <summary>
    /// For each document of the batch with a positive ID, a subfolder named by the ID divided by
    /// 100 is used: document 1234 goes in subfolder 12, documents 1 to 99 in 0. The file is named
    /// with a new GUID and ".tif". Only that bare name is stored on the document row when the build
    /// reports success.
    /// </summary>
    private void CreateMultiPageDocuments( Int32 inBatchID ) {
      logManager.Info( "Create MultPageDocuments" );
      logManager.Debug( "Batch - " + inBatchID );
      if( inBatchID <= 0 ) return;
      string tmpFormat = ".tif";
      DataTable dt = dbManager.GetDocumentsForBatch( inBatchID );
      foreach( DataRow dr in dt.Rows ) {
        string strId = dr[ 0 ].ToString();
        int nDocId = int.Parse( strId );
        // Create the image file for the MultiPage document
        if( nDocId > 0 ) {
          int nDia = nDocId / 100;
          string strTmpFile = _strDocumentFolder + nDia + Path.DirectorySeparatorChar;
          if( !Directory.Exists( strTmpFile ) )
            Directory.CreateDirectory( strTmpFile );
          Guid tmpGuid = Guid.NewGuid();
          string strFile = strTmpFile + tmpGuid + tmpFormat;
          string strDocFile = tmpGuid + tmpFormat;
          if( CreateDocumentMultiPageFile( inBatchID , nDocId , strFile ) ) {
            dbManager.UpdateDocumentFile( nDocId , strDocFile );
          }
        }
      }
    }

    /// <summary>
    /// Appends each page with status "A" of the document, in the order the query returns them, to
    /// the target file at index 0, 1, 2 and so on. strSrcFile holds the target path and each page's
    /// batch-folder path is the other argument. Any positive ID returns true after the loop, even
    /// when no rows came back.
    /// </summary>
    private bool CreateDocumentMultiPageFile( Int32 nBatchID , Int32 nDocID , string strFilePath ) {
      logManager.Info( "Create MultiPage File" );
      logManager.Debug( "Batch - " + nBatchID );
      logManager.Debug( "Doc - " + nDocID );
      logManager.Debug( "File - " + strFilePath );
      if( nDocID <= 0 ) {
        return false;
      }
      string strImgName = "";
      string strFormat = "";
      string strSrcFile = "";
      strSrcFile += strFilePath;
      DataTable dt = dbManager.SelectBatchDetailsByDocumentAndStatus( nDocID , "A" );
      int nIndex = 0;

      foreach( DataRow dr in dt.Rows ) {
        strImgName = dr[ "FileName" ].ToString();
        strFormat = dr[ "Format" ].ToString();
        string strDestFile = _strBatchRootFolder + nBatchID + Path.DirectorySeparatorChar + strImgName;
        VictorView vwV = new VictorView();
        vwV.AddtoMultiPageTIFF( ref strSrcFile , strFormat , ref strDestFile , nIndex );
        nIndex++;
      }
      return true;
    }

    #region "Utilities"
    /// <summary>
    /// Falls back to the focused item when nothing is selected.
    /// </summary>
    private ListViewItem GetSelectedBatchItem() {
      logManager.Info( "Get Selected Batch Item" );
      ListViewItem liMain = null;
      if( BatchListView.SelectedItems.Count > 0 ) {
        liMain = BatchListView.SelectedItems[ 0 ];
      }
      if( liMain == null ) liMain = BatchListView.FocusedItem;
      logManager.Debug( "Batch Item - " + liMain.Text );
      return liMain;
    }

    /// <summary>
    /// The viewer gets one image per page node, in node order, so a page's node index is its viewer
    /// index. Each path is the batch root, the page's batch ID and the file name. PageCombo.Tag
    /// records which document node is loaded; UpdateViewerPages compares against it.
    /// </summary>
    private void ReloadDocument( TreeNode docNode ) {
      logManager.Info( "Reload Document" );
      _currentViewer.ClearImages();
      _currentViewer.SetDocument( -1 );
      icDocument docObject = (icDocument) docNode.Tag;
      logManager.Debug( "Doc - " + docObject.GetDocName() );
      Int32 iDocumentID = docObject.GetDocID();
      int nPages = docNode.Nodes.Count;
      for( int iIndex = 0 ; iIndex < nPages ; iIndex++ ) {
        TreeNode pgNode = docNode.Nodes[ iIndex ];
        icPage pgObj = (icPage) pgNode.Tag;
        String strImageFile = pgObj.GetFileName();
        String strFile = _strBatchRootFolder + pgObj.GetBatchID() + Path.DirectorySeparatorChar + strImageFile;
        _currentViewer.AddSingleImage( strFile , pgObj.GetFormat() );
        _currentViewer.SetDocument( iDocumentID );
      }
      PageCombo.Tag = docNode;
    }

    #endregion"


    private void DocTreeView_AfterSelect( object sender , TreeViewEventArgs e ) {
      UpdateViewerPages();
    }

    /// <summary>
    /// A page's index within its document node is its viewer page index. The document is reloaded
    /// when its ID differs from the one the viewer holds, or when the viewer holds another node's
    /// pages (unsaved documents and Uncategorized all have ID 0). A new selection drops a rotation
    /// that was not saved.
    /// </summary>
    private void UpdateViewerPages() {
      logManager.Info( "Update View Pages" );
      TreeNode curSelectedNode = DocTreeView.SelectedNode;
      logManager.Debug( "Selected Node - " + curSelectedNode.Text );
      icObject icO = (icObject) curSelectedNode.Tag;
      _iCurrentRotation = 0;
      SaveImage.Enabled = false;
      // Only page nodes ("P") are shown. Selecting a batch or document node clears the viewer and
      // disables page actions.
      if( icO.GetObjType() == "P" ) {
        int iPageIndex = curSelectedNode.Index;
        icPage pgO = (icPage) icO;
        int nCurDocID = pgO.GetDocID();
        if( nCurDocID != _currentViewer.GetDocumentID() || PageCombo.Tag != curSelectedNode.Parent ) {
          // ReLoad the entire document
          TreeNode docNode = curSelectedNode.Parent;
          ReloadDocument( docNode );
        }
        // Fit width (-1) and no rotation, because the pending rotation was just cleared above.
        _currentViewer.ViewPage( iPageIndex , -1 , 0 );
        // Delete and move write to the database and rebuild the tree from it, which would drop
        // unsaved drags. They are only offered while the batch is clean.
        PageDelete.Enabled = !_currentBatch.IsDirty();
        MovePage.Enabled = !_currentBatch.IsDirty();
        SaveToDisk.Enabled = true;
        EnableImageButtons( true );
      } else {
        _currentViewer.Reset();
        PageDelete.Enabled = false;
        MovePage.Enabled = false;
        SaveToDisk.Enabled = false;
        EnableImageButtons( false );
      }
    }

    /// <summary>
    /// Only page nodes can be dragged. The text payload just lets DragEnter accept the drag, and
    /// the node itself is kept in _sourceNode. DoDragDrop returns only after the drop or cancel has
    /// been handled.
    /// </summary>
    private void DocTreeView_ItemDrag( object sender , ItemDragEventArgs e ) {
      TreeNode draggedNode = (TreeNode) e.Item;
      icObject icO = (icObject) draggedNode.Tag;
      if( icO.GetObjType() == "P" ) {
        // Set the drag node and initiate DragDrop
        _sourceNode = draggedNode;
        DocTreeView.DoDragDrop( draggedNode.Text , DragDropEffects.Move );
      } else {
        // Do not allow dragging
        _sourceNode = null;
      }
    }

    /// <summary>
    /// Only text data is accepted, which is what ItemDrag sends.
    /// </summary>
    private void DocTreeView_DragEnter( object sender , DragEventArgs e ) {
      if( e.Data.GetDataPresent( DataFormats.Text ) ) {
        // Allow the drag and indicate that the page is being moved
        e.Effect = DragDropEffects.Move;
      } else {
        e.Effect = DragDropEffects.None;
      }
    }

    /// <summary>
    /// The previous highlight is removed before the node under the cursor is highlighted. The
    /// effect stays Move everywhere, including over empty space.
    /// </summary>
    private void DocTreeView_DragOver( object sender , DragEventArgs e ) {
      // Unhighlight the previous node
      if( _prevNode != null ) {
        _prevNode.ForeColor = _nodeForeColor;
        _prevNode.BackColor = _nodeBackColor;
      }

      e.Effect = DragDropEffects.Move;

      Point ndPoint = DocTreeView.PointToClient( new Point( e.X , e.Y ) );
      TreeNode targetNode = DocTreeView.GetNodeAt( ndPoint );
      if( targetNode != null ) {
        _prevNode = targetNode;
        _prevNode.BackColor = Color.DarkBlue;
        _prevNode.ForeColor = Color.White;
      }
    }

    /// <summary>
    /// The highlight is cleared first, and the drop is ignored unless ItemDrag set a source. A copy
    /// node sharing the same icPage Tag is inserted and the original removed. A drop on the batch
    /// node does nothing. A drop on a page inserts before it. A drop on a document node appends,
    /// but only when bDocRecalc holds, so a drop onto a node the page counts as its own document
    /// changes nothing.
    /// </summary>
    private void DocTreeView_DragDrop( object sender , DragEventArgs e ) {
      // Release highlight from _prevnode
      Point ndPoint = DocTreeView.PointToClient( new Point( e.X , e.Y ) );
      TreeNode targetNode = DocTreeView.GetNodeAt( ndPoint );
      if( _prevNode != null ) {
        _prevNode.ForeColor = _nodeForeColor;
        _prevNode.BackColor = _nodeBackColor;
        _prevNode = null;
      }
      if( _sourceNode == null ) return;

      if( targetNode != null ) {
        TreeNode sourceNode;
        sourceNode = new TreeNode( _sourceNode.Text , _sourceNode.ImageIndex , _sourceNode.SelectedImageIndex );
        sourceNode.Tag = _sourceNode.Tag;
        icObject icOD = (icObject) targetNode.Tag;
        if( icOD.GetObjType() == "B" ) {
          // Cannot add to batch - Reset
          _sourceNode = null;
          return;
        } else if( icOD.GetObjType() == "P" ) {
          // Dragged on to a page
          TreeNode srcParTn = _sourceNode.Parent;
          icDocument srcParIc = (icDocument) srcParTn.Tag;
          // The dragged page takes the target page's index. Moving index 3 onto index 1 in the
          // same document inserts the copy at 1, shifting the original to 4 before it is removed.
          int nDir = targetNode.Index;
          TreeNode trDocTn = targetNode.Parent;
          icDocument trDocIc = (icDocument) trDocTn.Tag;
          trDocTn.Nodes.Insert( nDir , sourceNode );
          _sourceNode.Remove();
          RecalculatePageNumbers( trDocTn );
          srcParIc.MarkDirty();
          trDocIc.MarkDirty();
          bool bDocRecalc = false;
          // The source must also be renumbered when the page changes documents. That is the case
          // when the IDs differ, when an unsaved typed target differs in type, or when a typed
          // page drops into Uncategorized.
          if( srcParIc.GetDocID() != trDocIc.GetDocID() ) {
            bDocRecalc = true;
          }
          // What if only one of them has document id
          if( trDocIc.GetDocID() == 0 ) {
            if( trDocIc.GetDocType() == 0 ) {
              if( srcParIc.GetDocType() != 0 )
                bDocRecalc = true;
            } else if( srcParIc.GetDocType() != trDocIc.GetDocType() ) {
              bDocRecalc = true;
            }
          }
          if( bDocRecalc ) {
            // We are moving to a different type of document.. Recalculate Source Document pages
            RecalculatePageNumbers( srcParTn );
          }
          if( _currentBatch != null )
            _currentBatch.MarkDirty();  // This is to activate save button
          // The viewer is reloaded with the target document so its page indexes match the new node
          // order.
          ReloadDocument( trDocTn );
        } else if( icOD.GetObjType() == "D" ) {
          // Dragged on to a document node.. Insert as last node
          TreeNode srcParTn = _sourceNode.Parent;
          icDocument srcParIc = (icDocument) srcParTn.Tag;
          icDocument trDocIc = (icDocument) icOD;
          bool bDocRecalc = false;
          if( srcParIc.GetDocID() != trDocIc.GetDocID() ) {
            bDocRecalc = true;
          }
          if( trDocIc.GetDocID() == 0 ) {
            if( trDocIc.GetDocType() == 0 ) {
              if( srcParIc.GetDocType() != 0 )
                bDocRecalc = true;
            } else if( srcParIc.GetDocType() != trDocIc.GetDocType() ) {
              bDocRecalc = true;
            }
          }
          if( bDocRecalc ) {
            targetNode.Nodes.Add( sourceNode );
            _sourceNode.Remove();
            RecalculatePageNumbers( srcParTn );
            RecalculatePageNumbers( targetNode );
            srcParIc.MarkDirty();
            trDocIc.MarkDirty();
            if( _currentBatch != null )
              _currentBatch.MarkDirty();  // This is to activate save button
            // Load the new document in the viewer
            ReloadDocument( targetNode );
          }
        } 
        DocTreeView.Invalidate();
      }

      _sourceNode = null;
      // A dirty batch enables SaveBatch and disables delete and move, matching the rule in
      // UpdateViewerPages.
      if( _currentBatch != null && _currentBatch.IsDirty() ) {
        SaveBatch.Enabled = true;
        PageDelete.Enabled = false;
        MovePage.Enabled = false;
      }
    }

    /// <summary>
    /// Only document nodes are renumbered. Positions become 1-based numbers: Uncategorized sets the
    /// batch page number and other documents set the document page number. Node text is rewritten,
    /// so a page ID 57 moved to the second position reads "ID 57, Page 2".
    /// </summary>
    private void RecalculatePageNumbers( TreeNode docTn ) {
      logManager.Info( "Recalculate Page Numbers" );
      icObject icO = (icObject) docTn.Tag;
      logManager.Debug( "Node - " + docTn.Text );
      if( icO.GetObjType() != "D" ) return;  // Only for document nodes
      Boolean bUnCategorized = false;
      if( docTn.Text == "Uncategorized" )
        bUnCategorized = true;  // For un categorized nodedocpage is pageno
      int nNodes = docTn.Nodes.Count;
      for( int iIndex = 0 ; iIndex < nNodes ; iIndex++ ) {
        TreeNode pgN = docTn.Nodes[ iIndex ];
        icPage pgO = (icPage) pgN.Tag;
        if( bUnCategorized ) {
          pgO.SetPageNo( iIndex + 1 );
        } else {
          pgO.SetDocPageNo( iIndex + 1 );
        }
        pgN.Text = "ID " + pgO.GetPageID() + ", Page " + ( iIndex + 1 );
      }
    }

    /// <summary>
    /// Deletes the page row, renumbers the batch's remaining pages in the database, then rebuilds
    /// the tree. This discards any unsaved drags, which is why the button is only enabled while the
    /// batch is clean.
    /// </summary>
    private void PageDelete_Click( object sender , EventArgs e ) {
      TreeNode curSelectedNode = DocTreeView.SelectedNode;
      icObject icO = (icObject) curSelectedNode.Tag;
      if( icO.GetObjType() != "P" ) return;
      if( System.Windows.Forms.MessageBox.Show( "Do you want to delete the selected page?" , "Are You Sure?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.No ) {
        return;
      }
      icPage pgO = (icPage) icO;
      TreeNode docNode = curSelectedNode.Parent;
      dbManager.DeleteBatchDetail( pgO.GetPageID() );
      dbManager.UpdateBatchDetailPageNumbers( pgO.GetBatchID() );
      FillDocumentTree( _currentBatch );
      PageDelete.Enabled = false;
    }

    /// <summary>
    /// The chosen batch must have a positive ID. The page is appended after the target's highest
    /// page number (maximum 7 gives 8), and the source batch is renumbered. The image file is moved
    /// only if it exists and ICUtil.ValidateFolder accepts the target folder.
    /// </summary>
    private void MovePage_Click( object sender , EventArgs e ) {
      TreeNode curSelectedNode = DocTreeView.SelectedNode;
      icObject icO = (icObject) curSelectedNode.Tag;
      if( icO.GetObjType() != "P" ) return;
      icPage pgO = (icPage) icO;
      Int32 _nBatch = 0;
      using( MoveToBatch frm = new MoveToBatch( _userType ) ) {
        frm._currentBatch = _selectedBatch;
        if( frm.ShowDialog( this ) == DialogResult.OK ) {
          _nBatch = frm._selectedBatch;
        } else {
          return;
        }
      }
      if( _nBatch <= 0 ) {
        MessageBox.Show( "Invalid batch selection. Cannot move page" );
        return;
      }
      int pgMax = dbManager.GetMaxPageNumberForBatch( _nBatch );
      pgMax++;
      dbManager.UpdateBatchDetail( pgO.GetPageID() , _nBatch , pgMax , "" , "" );
      // Now need to re-assign the page numbers
      dbManager.UpdateBatchDetailPageNumbers( _selectedBatch );
      // Move the image file to other batch
      string strFile = _strBatchRootFolder + _selectedBatch + Path.DirectorySeparatorChar + pgO.GetFileName();
      string strDestFile = _strBatchRootFolder + _nBatch + Path.DirectorySeparatorChar + pgO.GetFileName();
      string strFolder = _strBatchRootFolder + _nBatch;
      FileInfo fi = new FileInfo( strFile );
      if( fi.Exists && ICUtil.ValidateFolder( strFolder ) ) {
        fi.MoveTo( strDestFile );
      }
      FillDocumentTree( _currentBatch );
    }

    /// <summary>
    /// An untyped batch is first identified and given the type found. If a type results, the list
    /// row is updated, documents are identified in the database and the tree is rebuilt.
    /// _currentBatch is set first because UpdateExistingDocumentsInTree reads it.
    /// </summary>
    private void DocSepTB_Click( object sender , EventArgs e ) {
      // Identify imported pages
      ListViewItem lvi = GetSelectedBatchItem();
      if( lvi == null )
        return;  // Nothing to edit
      icBatch _batch = (icBatch) lvi.Tag;
      int nBatchType = _batch.GetBatchType();
      if( nBatchType == 0 ) {
        nBatchType = dbManager.IdentifyBatch( _batch.GetBatchID() , _mObjTypeList , _mIDDefList , _strBatchRootFolder, _strTempFolder );
        _batch.SetBatchType( nBatchType , _mObjTypeList.GetBatchTypeName( nBatchType ) );
      }
      if( _batch.GetBatchType() != 0 ) {
        lvi.SubItems[ 2 ].Text = _batch.GetBatchTypeName();
        // Need to Identify the documents and create a document structure
        dbManager.IdentifyDocumentsInBatch( _batch.GetBatchID() , _batch.GetBatchType() , _mIDDefList , _strBatchRootFolder, _strTempFolder );
        _currentBatch = _batch;
        FillDocumentTree( _currentBatch );
        CreateBatchIndexer();
      }
    }

    #region "Process Button Handler"
    private void IndexTB_Click( object sender , EventArgs e ) {
      // Switching tabs runs iCaptureTabs_SelectedIndexChanged, which performs the save and
      // document checks.
      iCaptureTabs.SelectedIndex = 1;
    }

    private void CompleteTB_Click( object sender , EventArgs e ) {
      SendBatchToNextStep();
    }

    /// <summary>
    /// Unsaved changes are saved without asking, then the batch is validated and confirmed. Scanner
    /// sets status "R". Manual builds multi-page document files and sets "I". Desktop builds them
    /// and sets "F", and other roles set "F" directly. Reloading the list can drop the batch, since
    /// Scanner lists only status "A".
    /// </summary>
    private void SendBatchToNextStep() {
      logManager.Info( "Send Batch To Next Step" );
      logManager.Debug( "Batch - " + _selectedBatch );
      if( _currentBatch != null && _currentBatch.IsDirty() ) {
        SaveBatchChanges();
      }
      if( !ValidateBatch() ) {
        return; // Batch structure is not yet valid
      }
      if( System.Windows.Forms.MessageBox.Show( "Do you want to complete processing this batch?" , "Are You Sure?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.No ) {
        return;
      }
      if( _userType.Equals( "Scanner" ) ) {
        dbManager.UpdateBatch( _selectedBatch , "" , -1 , "R" );
      } else if( _userType.Equals( "Manual" ) ) {
        CreateMultiPageDocuments( _selectedBatch ); // Should create the document MultiPageTIFF
        dbManager.UpdateBatch( _selectedBatch , "" , -1 , "I" );
      } else if( _userType.Equals( "Desktop" ) ) {
        CreateMultiPageDocuments( _selectedBatch ); // Should create the document MultiPageTIFF
        dbManager.UpdateBatch( _selectedBatch , "" , -1 , "F" );
      } else {
        dbManager.UpdateBatch( _selectedBatch , "" , -1 , "F" );
      }
      MessageBox.Show( "Processing of the batch is now complete." );
      FillBatchList( 0 );
    }
    #endregion

    /// <summary>
    /// A dirty batch must be saved to enter index mode. No refuses the switch and keeps the
    /// changes. Indexing also needs at least one document stored for the batch.
    /// </summary>
    private bool IndexClicked() {
      logManager.Info( "Index Clicked" );
      if( _currentBatch != null && _currentBatch.IsDirty() ) {
        if( System.Windows.Forms.MessageBox.Show( "The batch " + _currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?" , "Save Changes?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.Yes ) {
          SaveBatchChanges();
          FillDocumentTree( _currentBatch );
        } else {
          return false;
        }
      }
      bool bDocExist = dbManager.IsDocumentExistForBatch( _selectedBatch );
      if( !bDocExist ) {
        System.Windows.Forms.MessageBox.Show( "The documents are not separated. Cannot index the batch before documents are separated!" );
        return false;
      }
      return true;
    }

    /// <summary>
    /// A new indexer is built on every call for the selected batch and its type, with its controls
    /// placed in IndexerPanel and the shared viewer. Nothing happens without a current batch.
    /// </summary>
    private void CreateBatchIndexer() {
      logManager.Info( "Create Batch Indexer" );
      if( _currentBatch != null ) {
        logManager.Debug( "Batch - " + _currentBatch.GetBatchName() );
        BatchIndexer _curBI = new BatchIndexer( _selectedBatch , _currentBatch.GetBatchType(), _strDocumentFolder , _strBatchRootFolder , false , false);
        _curBI.CreateControls( IndexerPanel , SaveIndex );
        _curBI.SetImageViewer( _currentViewer );
        SaveIndex.Enabled = true;
        _currentBI = _curBI;
      }
    }

    /// <summary>
    /// Resets the indexer and forgets it, so ValidateBatch builds a fresh one when needed.
    /// </summary>
    private void ResetBatchIndexer() {
      logManager.Info( "Reset Batch Indexer" );
      if( _currentBI != null ) {
        _currentBI.Reset();
        SaveIndex.Enabled = false;
        _currentBI = null;
      }
    }

    /// <summary>
    /// Returns the first top-level document whose ID equals nDocID, or null. An ID of 0 matches the
    /// first unsaved node.
    /// </summary>
    private icDocument GetDocumentObject( Int32 nDocID ) {
      logManager.Info( "Get Document Object" );
      logManager.Debug( "Doc Id - " + nDocID );
      TreeNode root = DocTreeView.Nodes[ 0 ];
      if( root != null ) {
        int nDocs = root.Nodes.Count;
        for( int nIndx = 0 ; nIndx < nDocs ; nIndx++ ) {
          TreeNode tnDoc = root.Nodes[ nIndx ];
          icDocument dO = (icDocument) tnDoc.Tag;
          if( dO.GetDocID() == nDocID ) {
            return dO;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Index values are saved only after a Yes and only when an indexer exists.
    /// </summary>
    private void SaveIndex_Click( object sender , EventArgs e ) {
      if( _currentBI != null ) {
        if( System.Windows.Forms.MessageBox.Show( "Do you want save index values?" , "Are You Sure?" , System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2 ) == System.Windows.Forms.DialogResult.No ) {
          return;
        }
        _currentBI.SaveIndexData();
      }
    }

    /// <summary>
    /// In Scan mode the combo index picks the matching page node of the selected or parent document
    /// and selects it. The viewer is then updated through AfterSelect. In index mode, or with
    /// nothing selected, the viewer is asked for the page directly. Other node types are ignored.
    /// </summary>
    private void PageCombo_SelectedIndexChanged( object sender , EventArgs e ) {
      int iIndexPage = PageCombo.SelectedIndex;
      TreeNode selNode = DocTreeView.SelectedNode;
      if( selNode != null && !_bInIndexMode ) {
        icObject icO = (icObject) selNode.Tag;
        TreeNode curDocNode;
        if( icO.GetObjType() == "P" ) {
          curDocNode = selNode.Parent;
        } else if( icO.GetObjType() == "D" ) {
          curDocNode = selNode;
        } else {
          return;
        }
        selNode = curDocNode.Nodes[ iIndexPage ];
        DocTreeView.SelectedNode = selNode;
      } else {
        _currentViewer.ViewPage( iIndexPage , -1 , 0 );
      }
    }

    private void PrevPage_Click( object sender , EventArgs e ) {
      _currentViewer.ViewPreviousPage();
    }

    private void NextPage_Click( object sender , EventArgs e ) {
      _currentViewer.ViewNextPage();
    }


    /// <summary>
    /// Index mode runs IndexClicked, and crop mode is always dropped. When index mode is refused,
    /// setting the Scan tab re-enters this handler, which clears the mode and restores the buttons
    /// saved a moment before.
    /// </summary>
    private void iCaptureTabs_SelectedIndexChanged( object sender , EventArgs e ) {
      int nPage = iCaptureTabs.SelectedIndex;
      bool bIndexAllowed = true;
      if( nPage == 1 ) {
        // Index tab selected
        _bInIndexMode = true;
        bIndexAllowed = IndexClicked();
      } else {
        // Scan tab selected
        _bInIndexMode = false;
      }
      _bAllowCut = false;
      // When switching between modes enable/disable some buttons based on mode
      ReEnableSomeImageButtons( !_bInIndexMode );
      // Index mode refused (unsaved changes kept, or no documents): back to the Scan tab.
      if( !bIndexAllowed )
        iCaptureTabs.SelectedIndex = 0;
    }

    private bool ValidateBatch() {
      logManager.Info( "Validate Batch" );
      if( _userType.Equals( "Scanner" ) ) {
        // Pages hang under the batch's document nodes (Uncategorized last), so any node below
        // those is a page.
        TreeNode batchNode = DocTreeView.Nodes.Count > 0 ? DocTreeView.Nodes[ 0 ] : null;
        // GetNodeCount(true) counts every descendant, so it equals the child count only when no
        // document node holds a page. Three document nodes and no pages give 3 and 3 and fail; two
        // pages give 5 and 3.
        if( batchNode == null || batchNode.GetNodeCount( true ) == batchNode.Nodes.Count ) {
          MessageBox.Show( "There are no pages added to this batch!" );
          return false;
        }
      } else {
        // Other roles need an indexer, which is built on demand. It must report at least one
        // document and report the batch as indexed.
        if( _currentBI == null )
          this.CreateBatchIndexer();
        if( _currentBI == null ) {
          MessageBox.Show( "Critical Error! Cannot proceed with the operation" );
          return false;
        }
        if( _currentBI.GetDocumentCount() <= 0 ) {
          MessageBox.Show( "The batch has no documents! Please separate the documents first" );
          return false;
        }
        if( !_currentBI.IsIndexed() ) {
          MessageBox.Show( "The batch is not indexed! Please index the batch first" );
          return false;
        }
      }
      return true;
    }

    private void licenseInformationToolStripMenuItem_Click( object sender , EventArgs e ) {
      ShowLicenseDialog();
    }

    private void PicturePanel_Resize( object sender , EventArgs e ) {
      // Resize can fire during InitializeComponent, before Load creates the viewer.
      if( _currentViewer != null ) {
        _currentViewer.SetPanelDimensions( PicturePanel.Width , PicturePanel.Height );
      }
    }

    private void separateDocumentsToolStripMenuItem_Click( object sender , EventArgs e ) {
      DocSepTB_Click( sender , e );
    }

    private void indexDocumentsToolStripMenuItem_Click( object sender , EventArgs e ) {
      IndexTB_Click( sender , e );
    }

    private void completeProcessingToolStripMenuItem_Click( object sender , EventArgs e ) {
      CompleteTB_Click( sender , e );
    }

    /// <summary>
    /// Adds the document in the database and reads its ID back by batch, type and name. A saved
    /// node labelled "Type (Name)" is then inserted just before Uncategorized, the same way as in
    /// InsertDocNode.
    /// </summary>
    private void AddDoc_Click( object sender , EventArgs e ) {
      using( NewDocument newDoc = new NewDocument( _currentBatch.GetBatchType() ) ) {
        if( newDoc.ShowDialog( this ) == DialogResult.OK ) {
          string strDocName = newDoc._strDocName;
          int iDocType = newDoc._iDocType;
          string strDocType = newDoc._strDocType;
          dbManager.AddDocument( _currentBatch.GetBatchID() , strDocName , iDocType );
          int nDocId = dbManager.GetDocumentOfTypeAndNameForBatch( _currentBatch.GetBatchID() , iDocType , strDocName );
          TreeNode batchNode = DocTreeView.Nodes[ 0 ];
          if( batchNode != null ) {
            // Create a node for the matching document
            icDocument docT = new icDocument( nDocId , strDocName , _currentBatch.GetBatchID() , iDocType , strDocType , false );
            TreeNode tnNew = new TreeNode( strDocType + " (" + strDocName + ")" , (int) imageIndx.SavedDocument , (int) imageIndx.SavedDocument );
            tnNew.Tag = docT;
            int iLimit = batchNode.Nodes.Count;
            int nIndex = iLimit - 1;
            for( nIndex = iLimit - 1 ; nIndex >= 0 ; nIndex-- ) {
              TreeNode tnNode = batchNode.Nodes[ nIndex ];
              if( tnNode.Text == "Uncategorized" ) {
                break;
              }
            }
            if( nIndex < 0 ) nIndex = 0;
            batchNode.Nodes.Insert( nIndex , tnNew );
            tnNew.Expand();
          }
        }
      }
    }

    /// <summary>
    /// Copies the viewer's current image file, overwriting any existing file. The default name is
    /// batch ID, page ID and format, so batch 12, page 57, TIF gives "12.57.tif". A chosen name
    /// whose extension differs from the lower-cased format has it appended, so "scan.png" becomes
    /// "scan.png.tif".
    /// </summary>
    private void SaveToDisk_Click( object sender , EventArgs e ) {
      TreeNode curSelectedNode = DocTreeView.SelectedNode;
      icObject icO = (icObject) curSelectedNode.Tag;
      if( icO.GetObjType() != "P" ) return;
      icImageInfo imInfo = _currentViewer.GetCurrentImage();
      string strFile = imInfo.GetImageFile();
      FileInfo fi = new FileInfo( strFile );
      if( !fi.Exists ) return;
      icPage pgO = (icPage) icO;
      string strDocName = pgO.GetFileName();
      string strFormat = pgO.GetFormat();
      SaveFileDialog saveFileDialog1 = new SaveFileDialog();
      saveFileDialog1.FileName = pgO.GetBatchID() + "." + pgO.GetPageID() + "." + strFormat.ToLower();
      saveFileDialog1.Title = "Please select the destination file";
      saveFileDialog1.Filter = "Image files|*." + strFormat.ToLower();
      if( saveFileDialog1.ShowDialog() != DialogResult.OK )
        return;
      string strDestFile = String.Copy( saveFileDialog1.FileName );
      string strDestExt = ICUtil.GetFileExtension( strDestFile );
      if( strDestExt != strFormat.ToLower() ) {
        strDestFile = strDestFile + "." + strFormat.ToLower();
      }
      fi.CopyTo( strDestFile , true );
    }

    private void DocTreeView_Leave( object sender , EventArgs e ) {
      DisablePageButtons();
    }

    private void DisablePageButtons() {
      PageDelete.Enabled = false;
      MovePage.Enabled = false;
      SaveToDisk.Enabled = false;
    }

    /// <summary>
    /// Returns true whenever the dialog leaves a non-empty key, whether or not the key changed. The
    /// new key is only kept in memory here.
    /// </summary>
    private bool ShowLicenseDialog() {
      using( icLicenseInfo li = new icLicenseInfo( 1 , _strLicenseKey ) ) {
        li.ShowDialog( this );
        string _newLicenseInfo = li.GetLicenseKey();
        if( _newLicenseInfo != _strLicenseKey ) {
          _strLicenseKey = _newLicenseInfo;
        }
      }
      if( _strLicenseKey.Length > 0 ) return true; else return false;
    }
  }
}
