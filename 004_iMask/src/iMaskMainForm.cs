/*
 * Lets the user mark rectangular zones on sample TIFF pages for each property of each document
 * type, and stores them through DataAccess. FillTreeView builds a three-level tree (document type,
 * property, zone) from the database, and selecting a node loads the document's sample page into
 * ImagePB through ViewImage. Dragging on the image draws a rubber band with XOR frames; on
 * release, DisplayCroppedImage crops that area through VictorView, confirms it in a CroppedImage
 * dialog and saves the zone. The methods share the current file, page, zoom code, rotation,
 * `_baseImage` and `_loadedImageRect`. ViewImage must run before DrawZone, because DrawZone needs
 * the clean base copy and the loaded size that ViewImage records.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using log4net;

using ICClasses;
using ICClasses.Configuration;

namespace iMask
{
    /// <summary>
    /// Main zone-definition window. Every handler funnels image display through ViewImage and every
    /// tree change through FillTreeView, so those two methods hold most of the form's state.
    /// </summary>
    public class iMaskMainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Viewport size passed to every ViewImage and CropImageFile call. It is set only in the
        /// constructor, from the panel's size.
        /// </summary>
        private int _pbHeight = 0;
        private int _pbWidth = 0;
        /// <summary>
        /// Rotation passed to the viewer and the cropper. Every page change resets it to 0.
        /// </summary>
        private int _iCurrentRotation = 0;
        /// <summary>
        /// Unmarked copy of the page as displayed. DrawZone clones it either to paint a zone
        /// overlay or to restore a clean view, so it must match the current ImagePB image.
        /// </summary>
        private Bitmap _baseImage;
        /// <summary>
        /// Full path of the sample being shown. ViewDocumentPage builds it as the samples folder
        /// plus the stored file name.
        /// </summary>
        private string _strImageFile = "";
        private string _strFormat = "TIF";

        //DECLARE WINDOWS USER CONTROLS
        private System.Windows.Forms.Panel PicturePanel;
        private System.Windows.Forms.PictureBox ImagePB;
        private System.Windows.Forms.MenuStrip MainMenu;
        private System.Windows.Forms.ToolStripMenuItem batchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.Panel controlspanel;
        private System.Windows.Forms.Button FullSize;
        private System.Windows.Forms.Button FitImage;
        private System.Windows.Forms.Button FitHeight;
        private System.Windows.Forms.Button FitWidth;
        private System.Windows.Forms.TrackBar ZoomSlider;
        private System.Windows.Forms.Label SliderValue;
        private System.ComponentModel.IContainer components;
        //END WINDOWS USER CONTROLS---------------------------------------------------------

        private int _currentZoomPct = -3;
        /// <summary>
        /// These defaults are replaced in the constructor. The temp folder is then overwritten
        /// again by LoadPreferences.
        /// </summary>
        private string _strAppFolder = ".\\";
        private string _strSamplesFolder = "C:\\iMaskSamples\\";
        private string _strTempFolder = "C:\\Temp\\";

        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gettingStartedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutInstaCaptureToolStripMenuItem;
        private System.Windows.Forms.TreeView DocumentTree;
        private System.Windows.Forms.TextBox DocNameBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox SampleFileBox;
        private System.Windows.Forms.Button ImportFile;
        private System.Windows.Forms.ImageList TreeViewImageList;
        private System.Windows.Forms.Button NextPage;
        private System.Windows.Forms.Button PrevPage;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox PageCombo;
        private System.Windows.Forms.Button SaveDocument;
        private System.Windows.Forms.Button ResetDocument;
        private System.Windows.Forms.Button DeleteZone;

        /// <summary>
        /// Drag anchor in picture-box coordinates, recorded on MouseDown.
        /// </summary>
        private Point ptOriginal = new Point();
        /// <summary>
        /// Corner of the frame currently on screen. X of -1 means no frame has been drawn yet, so
        /// there is nothing to erase.
        /// </summary>
        private Point ptLast = new Point();

        /// <summary>
        /// Page size reported by the viewer after a load. DrawZone divides the picture box size by
        /// it to scale stored zone coordinates, and ViewImage empties it before each load.
        /// </summary>
        private Rectangle _loadedImageRect = new Rectangle();

        //tree node for selected definition
        private TreeNode _selectedTreeNode = null;
        /// <summary>
        /// Zone node that is currently highlighted. AfterSelect clears it on every selection and
        /// sets it again only for level-2 nodes.
        /// </summary>
        private TreeNode _selectedZone = null;
        private IConfigurationHandler objConfiguration;
        private ControlManager controlManager;
        private DataAccess dbManager;
        /// <summary>
        /// True only between a MouseDown and the next MouseUp on the picture box, so mouse moves
        /// without a pressed button draw nothing.
        /// </summary>
        private bool bHaveMouse = false;

        //logger
        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// The order of steps matters: controls must exist before the panel size is read, and the
        /// configuration object must be set before LoadPreferences reads it.
        /// </summary>
        public iMaskMainForm()
        {
            InitializeComponent();

            // The viewport size is captured once here and used for every later view and crop.
            _pbHeight = PicturePanel.Height;
            _pbWidth = PicturePanel.Width;
            _strAppFolder = ICUtil.GetApplicationDirectory();
            _strSamplesFolder = _strAppFolder + "Samples\\";
            _strTempFolder = _strAppFolder + "Temp\\";
            // Initial path only. The first tree selection replaces it through ViewDocumentPage.
            _strImageFile = _strSamplesFolder + "Sample1.tif";

            //get the configuration handle
            controlManager = ControlManager.Instance;
            objConfiguration = controlManager.GetBaseConfigurationObj;
            //We are going to need db access through out.
            dbManager = controlManager.GetDBManager();

            // Needs objConfiguration from above, because it reads TempFolder from it.
            LoadPreferences();

        }// End Constructor

        //Form Load
        private void ScanMainForm_Load(object sender, System.EventArgs e)
        {
            // Selecting the first root node inside FillTreeView raises AfterSelect, which loads
            // that document's sample page.
            FillTreeView();
        }//End Form Load Rotuine

        //EXIT
        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DialogResult nret;
            // The default button is No, so pressing Enter does not close the form.
            nret = MessageBox.Show("Do you want to exit the application?", "Are You Sure?", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (nret == DialogResult.No) return;
            else Close(); 
        }// END EXIT

        //MENU CLICK HANDLERS

        private void editConfigurationToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ApplicationConfiguration();
        }

        private void gettingStartedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationHelp();
        }

        private void aboutInstaCaptureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutInstaCapture();
        }



        //ZOOM CONTROL 
        private void ZoomSlider_Scroll(object sender, System.EventArgs e)
        {
            // The slider runs from 20 to 150, so it always yields a positive percent code.
            int iZoomPercent = ZoomSlider.Value;
            int iCurrentPage = PageCombo.SelectedIndex;
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iCurrentPage, _pbWidth, _pbHeight, iZoomPercent, _iCurrentRotation);
        }
        //FIT WIDTH CLICKED
        private void FitWidth_Click(object sender, System.EventArgs e)
        {
            int iCurrentPage = PageCombo.SelectedIndex;
            // The code -1 makes the viewer fit the page width, and ViewImage captions it "Fit
            // Width". The next three handlers use -2, -3 and 0 in the same way.
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iCurrentPage, _pbWidth, _pbHeight, -1, _iCurrentRotation);
        }
        //FIT HEIGT CLICKED
        private void FitHeight_Click(object sender, System.EventArgs e)
        {
            int iCurrentPage = PageCombo.SelectedIndex;
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iCurrentPage, _pbWidth, _pbHeight, -2, _iCurrentRotation);
        }
        //FIT TO IMAGE
        private void FitImage_Click(object sender, System.EventArgs e)
        {
            int iCurrentPage = PageCombo.SelectedIndex;
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iCurrentPage, _pbWidth, _pbHeight, -3, _iCurrentRotation);
        }
        //FULLSIZE IS CLICKED
        private void FullSize_Click(object sender, System.EventArgs e)
        {
            int iCurrentPage = PageCombo.SelectedIndex;
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iCurrentPage, _pbWidth, _pbHeight, 0, _iCurrentRotation);
        }

        //HANDLE SLECTION OF ZONE TO BE DEFINED
        private void ImagePB_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Starts a drag. ptLast is set to -1 so that the first MouseMove draws a frame without
            // erasing one.
            bHaveMouse = true;
            ptOriginal.X = e.X;
            ptOriginal.Y = e.Y;
            ptLast.X = -1;
            ptLast.Y = -1;
        }

        private void ImagePB_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Ignores a release that did not begin with a press on the picture box.
            if (!bHaveMouse) return;
            bHaveMouse = false;
            if (ptLast.X != -1)
            {
                Point pt2 = new Point(e.X, e.Y);
                if (pt2.X >= ImagePB.Right)
                    pt2.X = ImagePB.Width - 1;
                if (pt2.Y >= ImagePB.Height)
                    pt2.Y = ImagePB.Height - 1;
                if (pt2.X <= 0)
                    pt2.X = 1;
                if (pt2.Y <= 0)
                    pt2.Y = 1;

                // Drawing the identical reversible frame a second time inverts the pixels back,
                // which removes the rubber band before the crop dialog opens.
                DrawReversibleRectangle(ptOriginal, ptLast, false);
            }

            // A plain click with no drag leaves BottomRight at (-1,-1) and crops nothing. The
            // points are then reset to the -1 sentinel for the next drag.
            if (ptLast.X != -1)
                DisplayCroppedImage(ptOriginal, ptLast);
            ptLast.X = -1;
            ptLast.Y = -1;
            ptOriginal.X = -1;
            ptOriginal.Y = -1;

            return;
        }

        private void ImagePB_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bHaveMouse)
            {
                // Clamps the pointer to one pixel inside the visible part of the image. For
                // example, with bounds from X 0 to 500, an e.X of 600 becomes 499 and an e.X of 0
                // becomes 1.
                Point ptCurrent = new Point(e.X, e.Y);
                Rectangle rBounds = GetCurrentBounds();
                if (ptCurrent.X >= rBounds.Right)
                {
                    ptCurrent.X = rBounds.Right - 1;
                }
                if (ptCurrent.Y >= rBounds.Bottom)
                {
                    ptCurrent.Y = rBounds.Bottom - 1;
                }
                if (ptCurrent.X <= rBounds.Left)
                {
                    ptCurrent.X = rBounds.Left + 1;
                }
                if (ptCurrent.Y <= rBounds.Top)
                {
                    ptCurrent.Y = rBounds.Top + 1;
                }

                // Erases the previous frame before drawing the new one, so that only one rubber
                // band is on screen at a time.
                if (ptLast.X != -1)
                {
                    DrawReversibleRectangle(ptOriginal, ptLast, false);
                }
                ptLast = ptCurrent;
                DrawReversibleRectangle(ptOriginal, ptCurrent, false);
            }
        }

        //GET CURRENT BOUNDS
        private Rectangle GetCurrentBounds()
        {
            // AutoScrollPosition is negative once the panel is scrolled, so it is negated here. A
            // scroll of 200 pixels right reads (-200, 0) and gives a left edge of 200 in
            // picture-box coordinates.
            Point pt = PicturePanel.AutoScrollPosition;
            Point ptCurrent = new Point(pt.X * -1, pt.Y * -1);
            int iWidth = PicturePanel.Width;
            int iHeight = PicturePanel.Height;
            // Visible scroll bars cover part of the panel, so their thickness is taken off the
            // usable area.
            if (PicturePanel.HorizontalScroll.Visible)
                iHeight -= SystemInformation.HorizontalScrollBarHeight;
            if (PicturePanel.VerticalScroll.Visible)
                iWidth -= SystemInformation.VerticalScrollBarWidth;
            // When the image is smaller than the viewport, the bounds shrink to the image so the
            // frame cannot leave it.
            if (ImagePB.Width < iWidth)
                iWidth = ImagePB.Width;
            if (ImagePB.Height < iHeight)
                iHeight = ImagePB.Height;

            Rectangle r = new Rectangle(ptCurrent.X, ptCurrent.Y, iWidth, iHeight);
            return r;
        }

        //DRAW REVERSIBLE RECTANGLE
        private void DrawReversibleRectangle(Point p1, Point p2,bool bFill)
        {
            Rectangle rTrack;
            rTrack = new Rectangle();

            // Adds the panel and picture-box offsets to turn picture-box coordinates into form
            // client coordinates, and PointToScreen then gives the screen coordinates that the
            // reversible-drawing calls need.
            p1.X += PicturePanel.Left + ImagePB.Left;
            p1.Y += PicturePanel.Top + ImagePB.Top;
            p2.X += PicturePanel.Left + ImagePB.Left;
            p2.Y += PicturePanel.Top + ImagePB.Top;

            p1 = this.PointToScreen(p1);
            p2 = this.PointToScreen(p2);

            // Orders the corners so width and height are never negative, whatever the drag
            // direction. For example, p1 (300,200) and p2 (100,50) give X 100, width 200, Y 50 and
            // height 150.
            if (p1.X < p2.X)
            {
                rTrack.X = p1.X;
                rTrack.Width = p2.X - p1.X;
            }
            else
            {
                rTrack.X = p2.X;
                rTrack.Width = p1.X - p2.X;
            }
            if (p1.Y < p2.Y)
            {
                rTrack.Y = p1.Y;
                rTrack.Height = p2.Y - p1.Y;
            }
            else
            {
                rTrack.Y = p2.Y;
                rTrack.Height = p1.Y - p2.Y;
            }

            // This draws straight onto the screen with inverted pixels, which is why repeating a
            // call erases it. Every call in this form passes false for bFill.
            ControlPaint.DrawReversibleFrame(rTrack, Color.Red, FrameStyle.Thick);
            if (bFill)
                ControlPaint.FillReversibleRectangle(rTrack, Color.Red);
        }


        //ApplicationConfiguration clicked
        private void ApplicationConfiguration()
        {
            using (frmConfiguration formConfiguration = new frmConfiguration())
            {
                // The new settings are not applied to the running form; the user is only told to
                // restart.
                if (formConfiguration.ShowDialog(this) == DialogResult.OK)
                {
                    MessageBox.Show("Configuration is sucessfully updated. Please restart the application for the changes to be effective.");
                }
            }
        }

        //ApplicationHelp clicked
        private void ApplicationHelp()
        {
            ICUtil.ApplicationHelp(_strAppFolder);
        }//End ApplicationHelp handler

        //AboutInstaCapture
        private void AboutInstaCapture()
        {
            using (About formabout = new About())
            {
                formabout.ShowDialog(this);
            }
        }

        //FillPageCombo based on the selected Document
        private void FillPageCombo(ref string imagefile)
        {
            // The page count comes from VictorView. The combo shows 1-based labels, while
            // SelectedIndex is the 0-based page number used everywhere else.
            int iPages = VictorView.GetTiffPageCount(ref imagefile);
            PageCombo.Items.Clear();
            for (int i = 0; i < iPages; i++)
            {
                PageCombo.Items.Add(Convert.ToString(i + 1));
            }
            // Moving SelectedIndex from -1 to 0 raises PageCombo_SelectedIndexChanged, which loads
            // that page.
            if (PageCombo.Items.Count > 0) PageCombo.SelectedIndex = 0;
        }

        //Manage Nav buttons
        private void ManagePageNavigation()
        {
            // For example, with 3 pages, index 0 disables Prev and enables Next, and index 2
            // disables Next. With 0 or 1 pages, both buttons are disabled.
            int iPages = PageCombo.Items.Count;
            int iCurrentPage = PageCombo.SelectedIndex;

            if (iPages <= 1)
            {
                PrevPage.Enabled = false;
                NextPage.Enabled = false;
                return;
            }
            if (iCurrentPage >= (iPages - 1))
            {
                NextPage.Enabled = false;
            }
            else
            {
                NextPage.Enabled = true;
            }
            if (iCurrentPage <= 0)
            {
                PrevPage.Enabled = false;
            }
            else
            {
                PrevPage.Enabled = true;
            }
        }

        //ViewImage allows the user to view the image at fixed controlled sizes only
        private void ViewImage(PictureBox pb, string format, ref string imagefile, int pageno, int pbWidth, int pbHeight, int zoompct, int rotation)
        {
            int ret;
            string strCaption;
            // Clear the state from any earlier page first, freeing its bitmaps. If loading fails,
            // DrawZone then finds a null _baseImage and an empty _loadedImageRect and draws nothing.
            if (_baseImage != null) _baseImage.Dispose();
            _baseImage = null;
            _loadedImageRect.Height = 0;
            _loadedImageRect.Width = 0;
            if (ImagePB.Image != null) ImagePB.Image.Dispose();
            ImagePB.Image = null;

            // An empty path or a missing file leaves the view blank and disables the zoom
            // controls.
            if (imagefile.Length <= 0)
            {
                EnableImageButtons(false);
                return;
            }

            //first check if the file can be read
            FileInfo finfo = new FileInfo(imagefile);
            if (!finfo.Exists)
            {
                EnableImageButtons(false);
                return;
            }

            //every time picture size changes, this resource needs to be created
            //since it stores the scaled picture created
            VictorView vv = new VictorView();
            // A negative return means the viewer could not show the page. The state cleared above
            // then stays empty.
            ret = vv.ViewImageFile(pb, format, ref imagefile, pageno, pbWidth, pbHeight, zoompct, rotation,false);
            if (ret < 0)
            {
                EnableImageButtons(false);
                return;
            }

            // The viewer reports the loaded page size, which DrawZone later uses as the
            // denominator of its scale factors.
            _loadedImageRect = vv.GetLoadedRect();
            // Builds the caption. For example, 75 gives "75%", while 0 or anything over 150 gives
            // "Actual Size".
            strCaption = Convert.ToString(zoompct) + "%";
            if ((zoompct == 0) || (zoompct > 150))
                strCaption = "Actual Size";
            if (zoompct == -1) strCaption = "Fit Width";
            if (zoompct == -2) strCaption = "Fit Height";
            if (zoompct == -3) strCaption = "Fit Image";
            SliderValue.Text = strCaption;
            EnableImageButtons(true);
            // Clones the freshly shown page as the clean base for DrawZone. The zoom code is
            // recorded only at this point, so later crops and page changes reuse the last zoom
            // that loaded.
            _baseImage = new Bitmap(ImagePB.Image);
            _currentZoomPct = zoompct;
            // Each load starts scrolled to the top-left corner.
            PicturePanel.AutoScrollPosition = new Point(0, 0);
        }

        //DISPLAY CROPPED ZONE
        private void DisplayCroppedImage(Point TopLeft, Point BottomRight)
        {
            // A zone can only be added while a property node (level 1) is selected.
            // _selectedTreeNode is the property node that AfterSelect stored, and its parent's Tag
            // holds the document definition.
            if (DocumentTree.SelectedNode != null && DocumentTree.SelectedNode.Level == 1)
            {
                // One zone per property: a property node that already has a child zone is refused.
                if (_selectedTreeNode.Nodes.Count < 1)
                {
            
                    string strTempFile = "";
                    PropertyDefinition pDef = (PropertyDefinition)_selectedTreeNode.Tag;
                    DocumentDefinition dDef = (DocumentDefinition)_selectedTreeNode.Parent.Tag;

                    VictorView vv = new VictorView();
                    //calculated based on the zoom percent
                    Rectangle rTargetZone;
                    //returns relative right bottom coordinates
                    rTargetZone = new Rectangle();
                    int iPageNo = PageCombo.SelectedIndex;
                    // Crops with the same page, viewport, zoom and rotation used for display, so
                    // the dragged screen points match what the user saw. A return of 0 is success,
                    // with the crop written to a temp file and its rectangle in rTargetZone. That
                    // rectangle is stored as is and later scaled by DrawZone.
                    int ret = vv.CropImageFile(_strFormat, ref _strImageFile, iPageNo, _pbWidth, _pbHeight, _currentZoomPct, _iCurrentRotation, TopLeft, BottomRight, _strTempFolder, ref strTempFile, ref rTargetZone);
                    if (ret == 0)
                    {

                        icZone iZone = new icZone(rTargetZone.Left, rTargetZone.Top, rTargetZone.Right, rTargetZone.Bottom);
                        FileInfo finfo = new FileInfo(strTempFile);
                        if (!finfo.Exists) return;
                        DialogResult dresult;
                        iZone._Name = dDef._strName + "_" + pDef._strName + " - " + iZone._Left + "." + iZone._Top + "." + iZone._Right + "." + iZone._Bottom;
                        using (CroppedImage formCropZone = new CroppedImage())
                        {
                            formCropZone._strFormat = _strFormat;
                            formCropZone._strImageFile = strTempFile;
                            formCropZone._strZoneName = iZone._Name;
                            dresult = formCropZone.ShowDialog(this);
                            // Only a Yes result saves. A name the user edited in the dialog
                            // replaces the default, unless it was left empty.
                            if (dresult == DialogResult.Yes) //Button1
                            {
                                //sure to save
                                iZone._DocType = dDef._iID;   //doc definition selected
                                if (formCropZone._strZoneName.Length > 0) iZone._Name = formCropZone._strZoneName;
                                iZone._PageNo = iPageNo;
                                // Writes the zone to the database and then adds it under the
                                // property node directly, with image index 1 for the zone icon,
                                // without rebuilding the tree.
                                dbManager.AddZone(pDef._iID, iZone._Name,
                                    iZone._DocType, iZone._PageNo, iZone._Left, iZone._Top, iZone._Right, iZone._Bottom);
                                TreeNode tn = new TreeNode(iZone._Name, 1, 1);
                                tn.Tag = iZone;
                                _selectedTreeNode.Nodes.Add(tn);
                            }
                        }//using block
                        //delete zone image file
                        finfo.Delete();

                    }
                    else
                    {
                        MessageBox.Show(@"Something is wrong somewhere!!");
                    }
                }
                else
                {
                    MessageBox.Show(@"Only one zone can be added per property.");
                }
            }
            else
            {
                MessageBox.Show(@"Please select property to add zone.");
            }
        }//end DisplayCroppedImage

        //ActivateButtons
        private void EnableImageButtons(bool bEnable)
        {
            // Toggles only the zoom controls. The page buttons are handled separately by
            // ManagePageNavigation.
            ZoomSlider.Enabled = bEnable;
            SliderValue.Enabled = bEnable;
            FitWidth.Enabled = bEnable;
            FitHeight.Enabled = bEnable;
            FitImage.Enabled = bEnable;
            FullSize.Enabled = bEnable;
            if (!bEnable) SliderValue.Text = "";
        }//End ActivateButtons

        //LoadPreferences
        private void LoadPreferences()
        {
            _strTempFolder = objConfiguration.TempFolder;
        }

        //FILL TREE VIEW
        private void FillTreeView()
        {

            // Rebuilds the whole tree from the database, which also removes the designer's
            // placeholder "Documents" node. Document rows are read as id, name and sample file;
            // property rows as id and name. The levels 0, 1 and 2 it creates are what AfterSelect,
            // DisplayCroppedImage and ResetDocument_Click rely on.
            DataRowCollection doctypes = dbManager.SelectDocTypeSamples().Rows;
            DocumentTree.Nodes.Clear();
            foreach (DataRow dr in doctypes)
            {
                string sid = dr[0].ToString();
                // Parses the id column. int.Parse throws on a value that is not numeric.
                int iDocClassID = int.Parse(sid);
                string strDocClass = dr[1].ToString();
                string strSampleFile = dr[2].ToString();
                TreeNode tnDocClass = new TreeNode(strDocClass, 0, 0);
                DataRowCollection props = dbManager.SelectDocumentPropertyNames(iDocClassID).Rows;
                // The array is sized to the row count and filled in row order, matching the child
                // nodes added below.
                PropertyDefinition[] ppDefs = new PropertyDefinition[props.Count];
                int i = 0;
                foreach (DataRow pr in props)
                {
                    ppDefs[i] = new PropertyDefinition(Convert.ToInt32(pr[0].ToString()), pr[1].ToString());
                    TreeNode tnProp = new TreeNode(pr[1].ToString(), 0, 0);
                    tnProp.Tag = ppDefs[i];
                    tnDocClass.Nodes.Add(tnProp);
                    i++;
                    // Passes the property's id, so each zone row loaded below belongs to this
                    // property.
                    FillZones(Convert.ToInt32(pr[0].ToString()), tnProp);
                }
                DocumentDefinition ddef = new DocumentDefinition(iDocClassID, strDocClass, strSampleFile, ppDefs);
                tnDocClass.Tag = ddef;
                DocumentTree.Nodes.Add(tnDocClass);
            }
            if (DocumentTree.Nodes.Count > 0)
            {
                // Selecting the first node raises AfterSelect, which loads that document's sample.
                // An empty result leaves the tree empty and nothing selected.
                DocumentTree.SelectedNode = DocumentTree.Nodes[0];
                DocumentTree.SelectedNode.Expand();
            }
        }//End FillTreeView

        //FILL ZONES FOR A PROPERTY
        private void FillZones(int docClassId,TreeNode tn)
        {
            // Adds nothing for an id of 0 or less, or for a null node.
            if (docClassId <= 0) return;
            if (tn == null) return;
            // Zone columns are read by position: id, name, left, top, right, bottom, document
            // type, page. A DBNull value converts to an empty string, which int.Parse rejects with
            // an exception.
            DataRowCollection zones = dbManager.SelectDocumentPropertyZones(docClassId).Rows;
            foreach (DataRow zone in zones)
            {
                string strZoneId = zone[0].ToString();
                int iZoneId = int.Parse(strZoneId);
                string strZoneName = zone[1].ToString();
                string strLeft = zone[2].ToString();
                int iLeft = int.Parse(strLeft);
                string strTop = zone[3].ToString();
                int iTop = int.Parse(strTop);
                string strRight = zone[4].ToString();
                int iRight = int.Parse(strRight);
                string strBottom = zone[5].ToString();
                int iBottom = int.Parse(strBottom);
                string strDocType = zone[6].ToString();
                int iDocType = int.Parse(strDocType);
                string strPageNo = zone[7].ToString();
                int iPageNo = int.Parse(strPageNo);

                icZone iZone = new icZone(iLeft, iTop, iRight, iBottom);
                iZone._DocType = iDocType;
                iZone._Name = strZoneName;
                iZone._PageNo = iPageNo;
                iZone._ZoneID = iZoneId;

                TreeNode tnZone = new TreeNode(strZoneName, 1, 1);
                tnZone.Tag = iZone;
                tn.Nodes.Add(tnZone);
            }
        }//End FillZones

        //TREE VIEW AFTER SELECT
        private void DocumentTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode selectedNode = DocumentTree.SelectedNode;
            if (selectedNode == null) return;

            // When a zone is selected, the code moves up below so that tn is the property node and
            // tnRoot is the document node.
            TreeNode tn = selectedNode;
            TreeNode tnRoot = tn.Parent;

            //Handle the delete zone button
            if (tn.Level == 2) DeleteZone.Enabled = true;
            else DeleteZone.Enabled = false;

            if (tn.Level == 2)
            {//zone is selected
                tn = tn.Parent;
                tnRoot = tn.Parent;
            }

            //propery
            if (tn.Level >= 1)
            {
                DocumentDefinition dDef = (DocumentDefinition)tnRoot.Tag;
                PropertyDefinition pDef = (PropertyDefinition)tn.Tag;
                // _selectedTreeNode stores the property or document node, never the zone.
                // Selecting a zone therefore always reloads the first page of its document before
                // DrawZone runs.
                if (selectedNode != _selectedTreeNode)
                {
                    _selectedTreeNode = tn;
                    UpdateDefinitionControls(dDef);
                    ViewDocumentPage(dDef._strSampleFile,0);//Always go to first page of the sample doc
                }
                else
                {
                    // Reselecting the same node on a later page returns to page 1. On page 1 it
                    // only wipes any zone overlay.
                    int iSelectedPage = PageCombo.SelectedIndex;
                    if (iSelectedPage != 0)
                    {//not on the first page - reload
                        ViewDocumentPage(dDef._strSampleFile,0);//Always go to first page of the sample doc
                    }
                    else
                    {
                        //we are on same node and first page - clear any drawn zone
                        DrawZone(selectedNode, true);//clear
                    }
                }
            }
            else
            {//documentclassname is selected
                // A document node's Tag is its DocumentDefinition. Reselecting the same document
                // does nothing.
                DocumentDefinition dDef = (DocumentDefinition)tn.Tag;
                if (selectedNode != _selectedTreeNode)
                {
                    _selectedTreeNode = tn;
                    UpdateDefinitionControls(dDef);
                    ViewDocumentPage(dDef._strSampleFile, 0);
                }
            }

            //Last reset the selection to null
            _selectedZone = null;
            //Highlight Zone in image
            if (selectedNode.Level == 2)//zone selected - so draw it
            {
                //ensure the selected zone is on same page
                DrawZone(selectedNode, false);
                _selectedZone = selectedNode;
            }
        }//End DocumentTree After select handler

        //Update the right panel based on the definition selected in the treevew
        private void UpdateDefinitionControls(DocumentDefinition ddef)
        {
            // The Save path reads DocNameBox.Tag to know which document type to update.
            DocNameBox.ReadOnly = true;
            DocNameBox.Tag = ddef;
            DocNameBox.Text = ddef._strName;
            SampleFileBox.ReadOnly = false;
            SampleFileBox.Text = ddef._strSampleFile;
            // Without a sample only Select is enabled; with a sample only Reset is enabled. Save
            // stays disabled until a file is picked.
            if (ddef._strSampleFile == "")
            {
                EnableDocumentButtons(false, true, false);
            }
            else
            {
                EnableDocumentButtons(true, false, false);
            }
        }//end Update definition controls

        //Handle buttons
        private void EnableDocumentButtons(bool reset, bool import, bool save)
        {
            ImportFile.Enabled = import;
            ResetDocument.Enabled = reset;
            SaveDocument.Enabled = save;
        }
        //ViewDoc
        private void ViewDocumentPage(string strSampleFile, int iPageNo)
        {
            // The stored sample is a file name under the samples folder. The combo is filled first
            // so that the page index set last points at a real item.
            _strImageFile = _strSamplesFolder + strSampleFile;
            FillPageCombo(ref _strImageFile);
            _iCurrentRotation = 0;
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iPageNo, _pbWidth, _pbHeight, _currentZoomPct, _iCurrentRotation);
            // If this changes the index, the combo's change handler loads the page again.
            if (PageCombo.Items.Count > 0) PageCombo.SelectedIndex = iPageNo;
        }

        //DrawZone
        private void DrawZone(TreeNode tn,bool bClear)
        {
            // Clear mode puts back a fresh copy of the unmarked page and scrolls to the top.
            if (bClear)
            {
                if (_baseImage == null) return;
                Bitmap bmpSource = new Bitmap(_baseImage);
                ImagePB.Image.Dispose();
                ImagePB.Image = bmpSource;
                PicturePanel.AutoScrollPosition = new Point(0, 0);
                return;
            }

            //Get zone points in image displayed coordinates
            //get current image size
            //get points
            if (tn == null) return;
            icZone iZone = (icZone)tn.Tag;

            double dx = 0;
            double dy = 0;
            //First Select the correct page
            int iPageNo = PageCombo.SelectedIndex;
            int iZonePage=iZone._PageNo;
            
            // If the zone is on another page, walks up to the root node to find its document, and
            // reloads that page. The reload also replaces _baseImage and _loadedImageRect.
            if (iPageNo != iZonePage)
            {
                TreeNode tnRoot=tn.Parent;
                TreeNode tnPrev=tn;
                while (tnRoot != null)
                {
                    tnPrev = tnRoot;
                    tnRoot = tnPrev.Parent;
                }
                if (tnPrev != null)
                {
                    DocumentDefinition dDef = (DocumentDefinition)tnPrev.Tag;
                    string imageFile=dDef._strSampleFile;
                    ViewDocumentPage(imageFile, iZonePage);
                }
            }

            if(_baseImage == null) return;
            Bitmap bmpDisplay = new Bitmap(_baseImage);
            // Scale factors between the stored zone and the picture box. For example, an
            // 800-pixel-wide box over a 1600-wide loaded page gives dx 0.5, so a zone left of 400
            // is drawn at 200. An empty loaded size leaves the factor at 0.
            if (_loadedImageRect.Width > 0) dx = (double)ImagePB.Width / _loadedImageRect.Width;
            if (_loadedImageRect.Height > 0) dy = (double)ImagePB.Height / _loadedImageRect.Height;
            Point pt1 = new Point((int)(iZone._Left * dx), (int)(iZone._Top * dy));
            Point pt2 = new Point((int)(iZone._Right * dx), (int)(iZone._Bottom * dy));
            
            Graphics g = Graphics.FromImage(bmpDisplay);
            Rectangle r = new Rectangle(pt1.X, pt1.Y, pt2.X - pt1.X, pt2.Y - pt1.Y);
            Pen p = new Pen(Color.Red);
            g.DrawRectangle(p,r);
            // Alpha 128 gives a half-transparent aqua fill over the red outline, so the page stays
            // readable under the zone.
            SolidBrush sb = new SolidBrush(Color.FromArgb(128, Color.Aqua));
            g.FillRectangle(sb, r);

            // The previous image is disposed before the marked copy replaces it.
            ImagePB.Image.Dispose();
            ImagePB.Image = bmpDisplay;

            g.Dispose();
            p.Dispose();
            sb.Dispose();
            // Scrolls so that the zone's top-left corner is in view.
            PicturePanel.AutoScrollPosition = new Point(pt1.X, pt1.Y);

        }//End DrawZone

        //Page button handlers
        private void PrevPage_Click(object sender, EventArgs e)
        {
            int iCurrentPage = PageCombo.SelectedIndex;
            // Already at the first page, so nothing happens.
            if (iCurrentPage <= 0) return;
            iCurrentPage--;

            // The index is set before ManagePageNavigation runs, so the buttons reflect the new
            // page.
            PageCombo.SelectedIndex = iCurrentPage;
            _iCurrentRotation = 0;
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iCurrentPage, _pbWidth, _pbHeight, _currentZoomPct, _iCurrentRotation);
            ManagePageNavigation();
        }
        private void NextPage_Click(object sender, EventArgs e)
        {
            int iCurrentPage = PageCombo.SelectedIndex;
            // Already at the last page, so nothing happens.
            if (iCurrentPage >= (PageCombo.Items.Count - 1)) return;
            iCurrentPage++;
            
            PageCombo.SelectedIndex = iCurrentPage;
            
            _iCurrentRotation = 0;
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iCurrentPage, _pbWidth, _pbHeight, _currentZoomPct, _iCurrentRotation);
            ManagePageNavigation();
        }

        //PageCombo Change 
        private void PageCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs for user picks and also whenever code sets SelectedIndex. Each run reloads the
            // page at the current zoom with rotation 0.
            int iCurrentPage = PageCombo.SelectedIndex;
            _iCurrentRotation = 0;
            ViewImage(ImagePB, _strFormat, ref _strImageFile, iCurrentPage, _pbWidth, _pbHeight, _currentZoomPct, _iCurrentRotation);
            ManagePageNavigation();
        }

        //ImportFile
        private void ImportFile_Click(object sender, EventArgs e)
        {
            // Only records the chosen path and enables Save. Nothing is copied until Save Document
            // is clicked.
            OpenFileDialog fd = new OpenFileDialog();
            fd.Title = "Please select the image file to import";
            fd.Filter="Image files|*.tif;*.tiff";
            if (fd.ShowDialog() == DialogResult.OK)
            {
                SampleFileBox.Text = fd.FileName;
                EnableDocumentButtons(false,true,true);//allow save
            }
        }//End ImportFile_Click

        //AppendBackSlash
        private void AppendBackSlash(ref string strPath)
        {
            // For example, "C:\Temp" becomes "C:\Temp\". A path that already ends in a backslash,
            // or an empty path, is left unchanged.
            int len=strPath.Length;
            if (len > 0)
            {
                if (strPath[len - 1] != '\\')
                {
                    strPath += "\\";
                }
            }
        }//end AppendBackSlash

        private void CreateDocumentDefinition(int iDocTypeId, string strImageFile)
        {
            // If the document type already has a sample, the user must confirm replacing it.
            // Answering No stops before anything is copied.
            bool bExists = dbManager.DocTypeSampleExists(iDocTypeId);
            if (bExists)
            {
                if (MessageBox.Show("A sample file already exists for the selected document type. Do you want to replace it?", "Are you sure", MessageBoxButtons.YesNo) == DialogResult.No) return;
            }

            FileInfo finfo = new FileInfo(strImageFile);
            if (!finfo.Exists) return;
            string strExt = finfo.Extension;
            string strTemp = strExt.ToUpper();
            strTemp = strTemp.Remove(0, 1);
            if (!Directory.Exists(_strSamplesFolder)) Directory.CreateDirectory(_strSamplesFolder);
            // The source is copied under a new GUID name with its original extension. Only that
            // file name is stored, and ViewDocumentPage later prefixes it with the samples folder.
            Guid guid = Guid.NewGuid();
            string strTargetFile = _strSamplesFolder + guid + strExt;
            string strDocumentSample = guid + strExt;
            // CopyTo without the overwrite flag throws if the target file already exists.
            finfo.CopyTo(strTargetFile);
            if (bExists)
            {
                int ires = dbManager.UpdateDocumentSample(iDocTypeId, strDocumentSample);
                if (ires > 0) MessageBox.Show("Updated Document Sample File");
            }
            else
            {
                int ires = dbManager.AddDocumentSample(iDocTypeId, strDocumentSample);
                if (ires > 0) MessageBox.Show("Imported Document Sample File");
            }
            // Rebuilds the tree so the new sample is shown. Selecting the first document in the
            // rebuild raises AfterSelect.
            FillTreeView();
        }//End CreateDocumentDefinition

        //Save Document Sample
        private void SaveDocument_Click(object sender, EventArgs e)
        {
            string strImageFile = SampleFileBox.Text;
            DocumentDefinition ddef = (DocumentDefinition)DocNameBox.Tag;
            // An empty text box saves nothing.
            if (strImageFile != "")
            {
                CreateDocumentDefinition(ddef._iID, strImageFile);
                ddef._strSampleFile = strImageFile;
                EnableDocumentButtons(true,false,false);
            }
        }

        //Delete zone
        private void DeleteZone_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = DocumentTree.SelectedNode;
            // Returns without action when no node is selected or when the node is a root document
            // node.
            if (selectedNode == null) return;
            //Sanity
            if (selectedNode.Parent == null) return;
            icZone zon = (icZone)selectedNode.Tag;
            // Deletes by the zone's name, then rebuilds the tree, which reselects the first
            // document.
            dbManager.DeleteZoneByName(zon._Name);
            FillTreeView();
        }

        //Reset Zones
        private void ResetDocument_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("This will delete all the zones for the document. Are you sure?",
                                    "Reset Zones Confirmation", MessageBoxButtons.YesNo);
            if (result.Equals(DialogResult.Yes))
            {
                TreeNode selectedNode = DocumentTree.SelectedNode;
                DocumentDefinition ddef=null;
                // Finds the document definition from a property node (level 1), a zone node (level
                // 2), or a document node itself.
                if (selectedNode.Level >= 1)
                {
                    TreeNode tnParent = selectedNode.Parent;
                    if (selectedNode.Level == 2) tnParent = tnParent.Parent;
                    ddef = (DocumentDefinition)tnParent.Tag;
                }
                else
                {
                    ddef = (DocumentDefinition)selectedNode.Tag;
                }
                // Rebuilding the tree raises AfterSelect, which re-enables buttons through
                // UpdateDefinitionControls. The call that follows runs after that and leaves all
                // three document buttons disabled.
                dbManager.DeleteDocumentSample(ddef._iID,true);
                FillTreeView();
                EnableDocumentButtons(false, false, false);
                
            }
        }

        //Clean up any resources being used
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which owns the tree's image list, and
            // then the form itself.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Windows Form generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(iMaskMainForm));
            System.Windows.Forms.TreeNode tnDocumentList = new System.Windows.Forms.TreeNode("Documents");
            this.PicturePanel = new System.Windows.Forms.Panel();
            this.ImagePB = new System.Windows.Forms.PictureBox();
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.batchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gettingStartedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutInstaCaptureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controlspanel = new System.Windows.Forms.Panel();
            this.PageCombo = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.NextPage = new System.Windows.Forms.Button();
            this.PrevPage = new System.Windows.Forms.Button();
            this.FullSize = new System.Windows.Forms.Button();
            this.FitImage = new System.Windows.Forms.Button();
            this.FitHeight = new System.Windows.Forms.Button();
            this.FitWidth = new System.Windows.Forms.Button();
            this.ZoomSlider = new System.Windows.Forms.TrackBar();
            this.SliderValue = new System.Windows.Forms.Label();
            this.DocumentTree = new System.Windows.Forms.TreeView();
            this.TreeViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.DocNameBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SampleFileBox = new System.Windows.Forms.TextBox();
            this.ImportFile = new System.Windows.Forms.Button();
            this.SaveDocument = new System.Windows.Forms.Button();
            this.ResetDocument = new System.Windows.Forms.Button();
            this.DeleteZone = new System.Windows.Forms.Button();
            this.PicturePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImagePB)).BeginInit();
            this.MainMenu.SuspendLayout();
            this.controlspanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ZoomSlider)).BeginInit();
            this.SuspendLayout();
            // 
            // PicturePanel
            // 
            this.PicturePanel.AutoScroll = true;
            this.PicturePanel.BackColor = System.Drawing.SystemColors.Control;
            this.PicturePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PicturePanel.Controls.Add(this.ImagePB);
            this.PicturePanel.Location = new System.Drawing.Point(334, 27);
            this.PicturePanel.Name = "PicturePanel";
            this.PicturePanel.Size = new System.Drawing.Size(787, 714);
            this.PicturePanel.TabIndex = 0;
            // 
            // ImagePB
            // 
            this.ImagePB.Location = new System.Drawing.Point(1, 1);
            this.ImagePB.Name = "ImagePB";
            this.ImagePB.Size = new System.Drawing.Size(764, 690);
            this.ImagePB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.ImagePB.TabIndex = 0;
            this.ImagePB.TabStop = false;
            this.ImagePB.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ImagePB_MouseMove);
            this.ImagePB.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImagePB_MouseDown);
            this.ImagePB.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ImagePB_MouseUp);
            // 
            // MainMenu
            // 
            this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.batchToolStripMenuItem,
            this.configureToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.MainMenu.Location = new System.Drawing.Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(1188, 24);
            this.MainMenu.TabIndex = 7;
            this.MainMenu.Text = "menuStrip1";
            // 
            // batchToolStripMenuItem
            // 
            this.batchToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.batchToolStripMenuItem.Name = "batchToolStripMenuItem";
            this.batchToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.batchToolStripMenuItem.Text = "ZoneDef";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(92, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // configureToolStripMenuItem
            // 
            this.configureToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editConfigurationToolStripMenuItem});
            this.configureToolStripMenuItem.Name = "configureToolStripMenuItem";
            this.configureToolStripMenuItem.Size = new System.Drawing.Size(66, 20);
            this.configureToolStripMenuItem.Text = "Configure";
            // 
            // editConfigurationToolStripMenuItem
            // 
            this.editConfigurationToolStripMenuItem.Name = "editConfigurationToolStripMenuItem";
            this.editConfigurationToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.editConfigurationToolStripMenuItem.Text = "Application Configuration";
            this.editConfigurationToolStripMenuItem.Click += new System.EventHandler(this.editConfigurationToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gettingStartedToolStripMenuItem,
            this.aboutInstaCaptureToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // gettingStartedToolStripMenuItem
            // 
            this.gettingStartedToolStripMenuItem.Name = "gettingStartedToolStripMenuItem";
            this.gettingStartedToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.gettingStartedToolStripMenuItem.Text = "Getting Started";
            this.gettingStartedToolStripMenuItem.Click += new System.EventHandler(this.gettingStartedToolStripMenuItem_Click);
            // 
            // aboutInstaCaptureToolStripMenuItem
            // 
            this.aboutInstaCaptureToolStripMenuItem.Name = "aboutInstaCaptureToolStripMenuItem";
            this.aboutInstaCaptureToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.aboutInstaCaptureToolStripMenuItem.Text = "About iCapture";
            this.aboutInstaCaptureToolStripMenuItem.Click += new System.EventHandler(this.aboutInstaCaptureToolStripMenuItem_Click);
            // 
            // controlspanel
            // 
            this.controlspanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.controlspanel.Controls.Add(this.PageCombo);
            this.controlspanel.Controls.Add(this.label5);
            this.controlspanel.Controls.Add(this.NextPage);
            this.controlspanel.Controls.Add(this.PrevPage);
            this.controlspanel.Controls.Add(this.FullSize);
            this.controlspanel.Controls.Add(this.FitImage);
            this.controlspanel.Controls.Add(this.FitHeight);
            this.controlspanel.Controls.Add(this.FitWidth);
            this.controlspanel.Controls.Add(this.ZoomSlider);
            this.controlspanel.Controls.Add(this.SliderValue);
            this.controlspanel.Location = new System.Drawing.Point(1125, 27);
            this.controlspanel.Name = "controlspanel";
            this.controlspanel.Size = new System.Drawing.Size(55, 714);
            this.controlspanel.TabIndex = 100;
            // 
            // PageCombo
            // 
            this.PageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PageCombo.FormattingEnabled = true;
            this.PageCombo.Location = new System.Drawing.Point(3, 76);
            this.PageCombo.Name = "PageCombo";
            this.PageCombo.Size = new System.Drawing.Size(47, 21);
            this.PageCombo.TabIndex = 1;
            this.PageCombo.SelectedIndexChanged += new System.EventHandler(this.PageCombo_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(8, 58);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(36, 13);
            this.label5.TabIndex = 33;
            this.label5.Text = "Page";
            // 
            // NextPage
            // 
            this.NextPage.Enabled = false;
            this.NextPage.Image = ((System.Drawing.Image)(resources.GetObject("NextPage.Image")));
            this.NextPage.Location = new System.Drawing.Point(3, 110);
            this.NextPage.Name = "NextPage";
            this.NextPage.Size = new System.Drawing.Size(48, 48);
            this.NextPage.TabIndex = 3;
            this.NextPage.UseVisualStyleBackColor = true;
            this.NextPage.Click += new System.EventHandler(this.NextPage_Click);
            // 
            // PrevPage
            // 
            this.PrevPage.Enabled = false;
            this.PrevPage.Image = ((System.Drawing.Image)(resources.GetObject("PrevPage.Image")));
            this.PrevPage.Location = new System.Drawing.Point(3, 3);
            this.PrevPage.Name = "PrevPage";
            this.PrevPage.Size = new System.Drawing.Size(48, 48);
            this.PrevPage.TabIndex = 2;
            this.PrevPage.UseVisualStyleBackColor = true;
            this.PrevPage.Click += new System.EventHandler(this.PrevPage_Click);
            // 
            // FullSize
            // 
            this.FullSize.Enabled = false;
            this.FullSize.Image = ((System.Drawing.Image)(resources.GetObject("FullSize.Image")));
            this.FullSize.Location = new System.Drawing.Point(2, 567);
            this.FullSize.Name = "FullSize";
            this.FullSize.Size = new System.Drawing.Size(48, 48);
            this.FullSize.TabIndex = 30;
            this.FullSize.UseVisualStyleBackColor = true;
            this.FullSize.Click += new System.EventHandler(this.FullSize_Click);
            // 
            // FitImage
            // 
            this.FitImage.Enabled = false;
            this.FitImage.Image = ((System.Drawing.Image)(resources.GetObject("FitImage.Image")));
            this.FitImage.Location = new System.Drawing.Point(2, 516);
            this.FitImage.Name = "FitImage";
            this.FitImage.Size = new System.Drawing.Size(48, 48);
            this.FitImage.TabIndex = 29;
            this.FitImage.UseVisualStyleBackColor = true;
            this.FitImage.Click += new System.EventHandler(this.FitImage_Click);
            // 
            // FitHeight
            // 
            this.FitHeight.Enabled = false;
            this.FitHeight.Image = ((System.Drawing.Image)(resources.GetObject("FitHeight.Image")));
            this.FitHeight.Location = new System.Drawing.Point(2, 465);
            this.FitHeight.Name = "FitHeight";
            this.FitHeight.Size = new System.Drawing.Size(48, 48);
            this.FitHeight.TabIndex = 28;
            this.FitHeight.UseVisualStyleBackColor = true;
            this.FitHeight.Click += new System.EventHandler(this.FitHeight_Click);
            // 
            // FitWidth
            // 
            this.FitWidth.Enabled = false;
            this.FitWidth.Image = ((System.Drawing.Image)(resources.GetObject("FitWidth.Image")));
            this.FitWidth.Location = new System.Drawing.Point(2, 414);
            this.FitWidth.Name = "FitWidth";
            this.FitWidth.Size = new System.Drawing.Size(48, 48);
            this.FitWidth.TabIndex = 27;
            this.FitWidth.UseVisualStyleBackColor = true;
            this.FitWidth.Click += new System.EventHandler(this.FitWidth_Click);
            // 
            // ZoomSlider
            // 
            this.ZoomSlider.Enabled = false;
            this.ZoomSlider.LargeChange = 10;
            this.ZoomSlider.Location = new System.Drawing.Point(3, 180);
            this.ZoomSlider.Maximum = 150;
            this.ZoomSlider.Minimum = 20;
            this.ZoomSlider.Name = "ZoomSlider";
            this.ZoomSlider.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.ZoomSlider.Size = new System.Drawing.Size(45, 211);
            this.ZoomSlider.TabIndex = 4;
            this.ZoomSlider.TickFrequency = 5;
            this.ZoomSlider.Value = 20;
            this.ZoomSlider.Scroll += new System.EventHandler(this.ZoomSlider_Scroll);
            // 
            // SliderValue
            // 
            this.SliderValue.AutoSize = true;
            this.SliderValue.Location = new System.Drawing.Point(2, 395);
            this.SliderValue.Name = "SliderValue";
            this.SliderValue.Size = new System.Drawing.Size(49, 13);
            this.SliderValue.TabIndex = 27;
            this.SliderValue.Text = "Fit Width";
            this.SliderValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DocumentTree
            // 
            this.DocumentTree.ImageIndex = 0;
            this.DocumentTree.ImageList = this.TreeViewImageList;
            this.DocumentTree.Location = new System.Drawing.Point(6, 27);
            this.DocumentTree.Name = "DocumentTree";
            tnDocumentList.Name = "DocumentList";
            tnDocumentList.Text = "Documents";
            this.DocumentTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            tnDocumentList});
            this.DocumentTree.SelectedImageIndex = 0;
            this.DocumentTree.Size = new System.Drawing.Size(322, 537);
            this.DocumentTree.TabIndex = 101;
            this.DocumentTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.DocumentTree_AfterSelect);
            // 
            // TreeViewImageList
            // 
            this.TreeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TreeViewImageList.ImageStream")));
            this.TreeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.TreeViewImageList.Images.SetKeyName(0, "DocDef16.jpg");
            this.TreeViewImageList.Images.SetKeyName(1, "Zone16.jpg");
            // 
            // DocNameBox
            // 
            this.DocNameBox.Location = new System.Drawing.Point(107, 622);
            this.DocNameBox.Name = "DocNameBox";
            this.DocNameBox.ReadOnly = true;
            this.DocNameBox.Size = new System.Drawing.Size(221, 20);
            this.DocNameBox.TabIndex = 104;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 626);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 105;
            this.label1.Text = "Document Name";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 652);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 13);
            this.label2.TabIndex = 107;
            this.label2.Text = "Sample File";
            // 
            // SampleFileBox
            // 
            this.SampleFileBox.Location = new System.Drawing.Point(107, 648);
            this.SampleFileBox.Name = "SampleFileBox";
            this.SampleFileBox.ReadOnly = true;
            this.SampleFileBox.Size = new System.Drawing.Size(161, 20);
            this.SampleFileBox.TabIndex = 106;
            // 
            // ImportFile
            // 
            this.ImportFile.Enabled = false;
            this.ImportFile.Location = new System.Drawing.Point(270, 646);
            this.ImportFile.Name = "ImportFile";
            this.ImportFile.Size = new System.Drawing.Size(58, 23);
            this.ImportFile.TabIndex = 108;
            this.ImportFile.Text = "Select";
            this.ImportFile.UseVisualStyleBackColor = true;
            this.ImportFile.Click += new System.EventHandler(this.ImportFile_Click);
            // 
            // SaveDocument
            // 
            this.SaveDocument.Enabled = false;
            this.SaveDocument.Location = new System.Drawing.Point(90, 694);
            this.SaveDocument.Name = "SaveDocument";
            this.SaveDocument.Size = new System.Drawing.Size(92, 33);
            this.SaveDocument.TabIndex = 116;
            this.SaveDocument.Text = "Save Document";
            this.SaveDocument.UseVisualStyleBackColor = true;
            this.SaveDocument.Click += new System.EventHandler(this.SaveDocument_Click);
            // 
            // ResetDocument
            // 
            this.ResetDocument.Enabled = false;
            this.ResetDocument.Location = new System.Drawing.Point(188, 694);
            this.ResetDocument.Name = "ResetDocument";
            this.ResetDocument.Size = new System.Drawing.Size(92, 33);
            this.ResetDocument.TabIndex = 117;
            this.ResetDocument.Text = "Reset";
            this.ResetDocument.UseVisualStyleBackColor = true;
            this.ResetDocument.Click += new System.EventHandler(this.ResetDocument_Click);
            // 
            // DeleteZone
            // 
            this.DeleteZone.Location = new System.Drawing.Point(107, 570);
            this.DeleteZone.Name = "DeleteZone";
            this.DeleteZone.Size = new System.Drawing.Size(84, 23);
            this.DeleteZone.TabIndex = 118;
            this.DeleteZone.Text = "Delete Zone";
            this.DeleteZone.UseVisualStyleBackColor = true;
            this.DeleteZone.Click += new System.EventHandler(this.DeleteZone_Click);
            // 
            // iMaskMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1188, 746);
            this.Controls.Add(this.DeleteZone);
            this.Controls.Add(this.ResetDocument);
            this.Controls.Add(this.SaveDocument);
            this.Controls.Add(this.ImportFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.SampleFileBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.DocNameBox);
            this.Controls.Add(this.DocumentTree);
            this.Controls.Add(this.controlspanel);
            this.Controls.Add(this.PicturePanel);
            this.Controls.Add(this.MainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.MainMenu;
            this.Name = "iMaskMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "iCapture: Zone Definition";
            this.Load += new System.EventHandler(this.ScanMainForm_Load);
            this.PicturePanel.ResumeLayout(false);
            this.PicturePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImagePB)).EndInit();
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.controlspanel.ResumeLayout(false);
            this.controlspanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ZoomSlider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
