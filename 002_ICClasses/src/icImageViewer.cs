using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace ICClasses
{
	/// <summary>
	/// Summary description for icImageViewer.
	/// </summary>
	public class icImageViewer
	{
		/// <summary>
		/// Stays -1 until SetDocument is called, and Reset returns it to -1.
		/// </summary>
		private int _iDocumentID = -1; // docid of image being viewed.
		private int _pbWidth;
		private int _pbHeight;
		/// <summary>
		/// -1 Fit Width, -2 Fit Height, -3 Fit Image, 0 or above 150 shows as Full Size, anything
		/// else is a percentage.
		/// </summary>
		private int _curZoomPct = -1;
		private int _iCurPage;
		private int _curRotation;
		
		private Control _PrevPage;
		private Control _NextPage;
		private ComboBox _PageCombo;

		private PictureBox _PictureBox;
		private Panel _PicturePanel;
		private Control _FitWidth;
		private Control _FitHeight;
		private Control _FitSize;
		private Control _ActualSize;
		private Control _ZoomSlider;
		private Control _ZoomLabel;
		private Bitmap _baseImage;
		private System.Collections.ArrayList _mImageList = new System.Collections.ArrayList();
		/// <summary>
		/// Size of the loaded page as ViewImageFile reports it. DrawZone scales zone coordinates
		/// against this.
		/// </summary>
		private Rectangle _loadedImageRect = new Rectangle();
		private bool _bViewerInit = false;
		/// <summary>
		/// One-shot flag. Only a successful ViewPage clears it, so a failed load keeps the deskew
		/// pending.
		/// </summary>
		private bool _bDeskewNext = false;
		
		public void DeskewNextImage()
		{
			_bDeskewNext = true;
		}

		/// <summary>
		/// Clearing the Image List, so that
		/// new images can be added.
		/// </summary>
		public void ClearImages()
		{
			_mImageList.Clear();
			if(_PageCombo != null)
				_PageCombo.Items.Clear();
		}

		/// <summary>
		/// Function to Add images from a single Image FIle to 
		/// the image List.
		/// </summary>
		/// <param name="strImageFile">Complete Path of the Image File</param>
		/// <param name="strFormat"> Format of the Image (PDF/TIF)</param>
		public void AddSingleImage(string strImageFile, string strFormat)
		{
			icImageInfo imageInfo = new icImageInfo(strImageFile, strFormat, 0);
			// Appends without clearing, so pages from several files can be collected. Combo items
			// are 1-based page labels.
			_mImageList.Add(imageInfo);

			if(_PageCombo != null)
				_PageCombo.Items.Add(_mImageList.Count.ToString());
		}

		/// <summary>
		/// Function to add a Multi-Page TIFF to the Image
		/// List.
		/// </summary>
		/// <param name="strImageFile">Complete Path of the Multi-Page TIFF</param>
		public void AddMultiPageTiff(string strImageFile)
		{
			//Clear Image List before adding
			_mImageList.Clear();
			if(_PageCombo != null)
				_PageCombo.Items.Clear();

			string imgFile = strImageFile;
			// Passes a copy by ref, so each page entry keeps the path exactly as given. A count of
			// zero leaves the list empty.
			int _iPages = VictorView.GetTiffPageCount(ref imgFile);
				
			for(int iPg = 0; iPg < _iPages; iPg++)
			{
				icImageInfo imageInfo = new icImageInfo(strImageFile, "TIF", iPg);
				_mImageList.Add(imageInfo);

				if(_PageCombo != null)
					_PageCombo.Items.Add(_mImageList.Count.ToString());
			}
		}

		/// <summary>
		/// Function to add a whole List of images to the
		/// Internal Image List. This is used when the 
		/// form viewing the image already has an Image List.
		/// </summary>
		/// <param name="imageList">ArrayList of Image Info Objects</param>
		public void AddImageList(System.Collections.ArrayList imageList)
		{
			//Clear existing List
			_mImageList.Clear();
			if(_PageCombo != null)
				_PageCombo.Items.Clear();

			int _iCount = imageList.Count;
			for(int iImg=0; iImg<_iCount;iImg++)
			{
				icImageInfo imageInfo = (icImageInfo)imageList[iImg];
				_mImageList.Add(imageInfo);
				
				// add to combobox if available
				if(_PageCombo != null)
					_PageCombo.Items.Add(_mImageList.Count.ToString());
			}
		}

		/// <summary>
		/// Function to set the Document ID
		/// </summary>
		/// <param name="iDoc">Document ID (docid)</param>
		public void SetDocument(int iDoc)
		{
			_iDocumentID = iDoc;
		}

		/// <summary>
		/// Function to Get the Document ID
		/// </summary>
		/// <returns>docid of the document</returns>
		public int GetDocumentID()
		{
			return _iDocumentID;
		}

		/// <summary>
		/// Constructor for Image Viewer
		/// </summary>
		/// <param name="pb">Picture Box Control</param>
		/// <param name="pPanel">Panel containing the picture box</param>
		/// <param name="ZoomSlider">Slider Control for Image Zooming</param>
		/// <param name="ZoomLabel">Zoom Label to display zoom percentage</param>
		/// <param name="FitWidth">Fit image to width button control</param>
		/// <param name="FitHeight">Fit image to height button control</param>
		/// <param name="FitSize">Fit image to window button control</param>
		/// <param name="ActualSize">Display image at 100% button control</param>
		public icImageViewer(PictureBox pb, Panel pPanel, Control ZoomSlider, Control ZoomLabel, Control FitWidth, Control FitHeight, Control FitSize, Control ActualSize)
		{
			_PictureBox = pb;
			_PicturePanel = pPanel;
			_ZoomSlider = ZoomSlider;
			_ZoomLabel = ZoomLabel;
			_FitWidth = FitWidth;
			_FitHeight = FitHeight;
			_FitSize = FitSize;
			_ActualSize = ActualSize;
			// The panel's size is the viewing area used for the fit modes. SetPanelDimensions
			// replaces it, for example after a resize.
			_pbWidth = pPanel.Width;
			_pbHeight = pPanel.Height;

			//Disable all functions
			EnableImageViewerButtons(false, -1);

			// Set last. ViewPage does nothing until construction has finished.
			_bViewerInit = true;
		}

		/// <summary>
		/// Function to set Up navigation controls
		/// </summary>
		/// <param name="prevPage">Previous Page Image Button Control</param>
		/// <param name="nextPage">Next Page Image Button Control</param>
		/// <param name="pageCombo">Combo Box for User to Navigate pages</param>
		public void SetNavigationControls(Control prevPage, Control nextPage, ComboBox pageCombo)
		{
			_PrevPage = prevPage;
			_NextPage = nextPage;

			_PageCombo = pageCombo;
			
			//Disable all to begin with
			_PrevPage.Enabled = false;
			_NextPage.Enabled = false;
		}

		/// <summary>
		/// Function to get File Name and Format of the Current Page
		/// </summary>
		/// <param name="strFileName">File Nmae (Ref Para)</param>
		/// <param name="strFormat">Format (Ref Para)</param>
		/// <returns>Current Page Number (0-based)</returns>
		public int GetCurrentPageInfo(ref string strFileName, ref string strFormat)
		{
			// Cleared first, so a caller that gets -1 also gets empty strings.
			strFileName = "";
			strFormat = "";

			// ArrayList throws when the index is out of range. The null check only catches null
			// entries.
			icImageInfo imageInfo = (icImageInfo)_mImageList[_iCurPage];
			if(imageInfo == null)
				return -1;

			strFileName = imageInfo.GetImageFile();
			strFormat = imageInfo.GetFormat();

			return _iCurPage;
		}

		/// <summary>
		/// Function to view Next Image Page
		/// </summary>
		public void ViewNextPage()
		{
			_iCurPage++;
			
			EnableNavigationButtons();
			
			// EnableNavigationButtons has already clamped _iCurPage. Each page turn shows at Fit
			// Width with no rotation.
			ViewPage(_iCurPage, -1, 0);
		}

		/// <summary>
		/// Function to View the Previous Image Page
		/// </summary>
		public void ViewPreviousPage()
		{
			_iCurPage--;
			
			EnableNavigationButtons();
			
			ViewPage(_iCurPage, -1, 0);
		}

		/// <summary>
		/// Function to reset the given image
		/// </summary>
		/// <param name="bmpImage">Passed image by reference</param>
		private static void ResetImage(ref Bitmap bmpImage)
		{
			if(bmpImage != null)
			{
				bmpImage.Dispose();
				bmpImage = null;
			}
		}

		/// <summary>
		/// Function to get ImageInfo of the Current Image
		/// </summary>
		/// <returns>Current Image Info Object</returns>
		public icImageInfo GetCurrentImage()
		{
			icImageInfo imageInfo = (icImageInfo)_mImageList[_iCurPage];
			return imageInfo;
		}

		/// <summary>
		/// Function to view a specified image page
		/// </summary>
		/// <param name="iPagePos">Image Page Number to View (0-based)</param>
		/// <param name="zoomPct">zoom percentage</param>
		/// <param name="rotation">rotation degrees</param>
		/// <returns>true on success, false otherwise</returns>
		public bool ViewPage(int iPagePos, int zoomPct, int rotation)
		{
			//Return if not yet init'd
			if(_bViewerInit == false)
				return false;

			//Reset the image
			ResetImage(ref _baseImage);
			// Dispose the previous image first, so a failed load leaves the box empty instead of
			// showing a stale page.
			if(_PictureBox.Image != null)
			{
				_PictureBox.Image.Dispose();
				_PictureBox.Image = null;
			}

			// A zero size keeps the DrawZone scale factors at 0 until a page has loaded.
			_loadedImageRect.Height = 0;
			_loadedImageRect.Width = 0;

			//Disable all image Viewer buttons
			EnableImageViewerButtons(false, 0);

			//Return if No images present
			int iCount = _mImageList.Count;
			if(iCount <= 0)
				return false;

			//Check to see if passed Image Page position
			//is valid
			if(iPagePos < 0)
				iPagePos = _iCurPage;

			//Get the Image Info Object for the Passed Page No
			icImageInfo imageInfo = (icImageInfo)_mImageList[iPagePos];
			if(imageInfo == null)
				return false;

			//Check to see if file exists
			string imageFile = imageInfo.GetImageFile();
			string format = imageInfo.GetFormat();
			int pageNo = imageInfo.GetPageNo();

			if(imageFile.Length <= 0)
				return false;

			FileInfo fInfo = new FileInfo(imageFile);
			if(fInfo.Exists == false)
				return false;

			//Check to see if zoom level was passed
			if(zoomPct == -4)
				zoomPct = _curZoomPct;

			//Check to see if rotation was passed
			if(rotation == -1)
				rotation = _curRotation;

			VictorView _vView = new VictorView();
			if(_vView.ViewImageFile(_PictureBox, format, ref imageFile, 
				pageNo, 
				_pbWidth, _pbHeight, 
				zoomPct, 
				rotation, 
				_bDeskewNext) < 0)
			{
				return false;
			}

			_bDeskewNext = false;

			//Get image information
			_loadedImageRect = _vView.GetLoadedRect();

			//if Viewing was successful,
			//set the cur page
			_iCurPage = iPagePos;

			//Enable the Image Viewer button
			EnableImageViewerButtons(true, zoomPct);

			//Enable/Disable Navigation Buttons
			EnableNavigationButtons();

			//Update the Page Combo Box to the Current Page Index
			if(_PageCombo != null)
				_PageCombo.SelectedIndex = iPagePos;

			//Keep a copy of the 'Base Image'
			_baseImage = new Bitmap(_PictureBox.Image);

			//Reset the Scroll Bar to 0,0 on the Image Panel
			_PicturePanel.AutoScrollPosition = new Point(0,0);

			//Set Cur Zoom
			_curZoomPct = zoomPct;
			_curRotation = rotation;

			return true;
		}

		/// <summary>
		/// Function to Enable/Disable the Image
		/// Viewer Control Buttons
		/// </summary>
		/// <param name="bEnable">true to enable, false to disable</param>
		/// <param name="zoompct">zoom percentage value</param>
		private void EnableImageViewerButtons(bool bEnable, int zoompct)
		{
			_ZoomSlider.Enabled = bEnable;
			_ZoomLabel.Enabled = bEnable;
			_FitWidth.Enabled = bEnable;
			_FitHeight.Enabled = bEnable;
			_FitSize.Enabled = bEnable;
			_ActualSize.Enabled = bEnable;

			if(bEnable == false)
			{
				_ZoomLabel.Text = "";
				return;
			}

			string zoompctstr = zoompct + "%";
			// The order matters: 0 or above 150 gives Full Size, then the negative modes replace
			// the text. For example, 75 shows "75%" and 200 shows "Full Size".
			if((zoompct == 0) || (zoompct > 150))
				zoompctstr = "Full Size";
			if(zoompct == -1)
				zoompctstr = "Fit Width";
			if(zoompct == -2)
				zoompctstr = "Fit Height";
			if(zoompct == -3)
				zoompctstr = "Fit Image";

			_ZoomLabel.Text = zoompctstr;
		}

        public void DrawZone(icZone imzone, bool bClear)
        {
            Bitmap baseImage;

            //Check to see if bClear is true
            if(bClear)
            {
                //Remove any zone drawn over the image
                //Check to see if Base image exists
                if(_baseImage == null)
                    return;

                // The copy replaces the zone overlay. _baseImage itself is never drawn on.
                baseImage = new Bitmap(_baseImage);
                			
                _PictureBox.Image.Dispose();
                _PictureBox.Image = baseImage;

                //Reset the Scroll Bar to 0,0 on the Image Panel
                _PicturePanel.AutoScrollPosition = new Point(0,0);

                return;
            }
            				
            if(imzone == null)
                return;

            double lengthFactor = 0;
            double heightFactor = 0;

            //Check to see if the zone that was passed is
            //for a different page. If so, change the displayed
            //image to that page.
            int pgCurSel = _PageCombo != null ? _PageCombo.SelectedIndex : _iCurPage;
            int pgZone   = imzone._PageNo;

            // A zone on a page this document does not have is not drawn.
            if(pgZone >= _mImageList.Count)
                return;

            if(pgCurSel != pgZone)
            {
                // Shows the zone's page with the same zoom and rotation, which also rebuilds
                // _baseImage.
                ViewPage(pgZone, _curZoomPct, _curRotation);
                if(_PageCombo != null && pgZone < _PageCombo.Items.Count)
                    _PageCombo.SelectedIndex = pgZone;
            }

            //Check to see if Base image exists
            if(_baseImage == null)
                return;

            baseImage = new Bitmap(_baseImage);

            // Zone coordinates are in loaded-image pixels. For example, a 1000-wide box on a
            // 2000-wide page gives 0.5, so _Left 400 draws at 200. With a zero size the factor
            // stays 0 and the rectangle collapses to the origin.
            if (_loadedImageRect.Width > 0) 
                lengthFactor = (double)_PictureBox.Width/(double)_loadedImageRect.Width;
            
            if (_loadedImageRect.Height > 0) 
                heightFactor = (double)_PictureBox.Height/(double)_loadedImageRect.Height;

            //First, adjust for zoom factors
            Point topLeft     = new Point((int) (imzone._Left * lengthFactor), (int) (imzone._Top * heightFactor));
            Point bottomRight = new Point((int) (imzone._Right * lengthFactor), (int) (imzone._Bottom * heightFactor));
            
            //Now draw the rectangle
            Graphics graph = Graphics.FromImage(baseImage);

            Rectangle rzone = new Rectangle(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
            Pen penzone = new Pen(Color.Red);
            graph.DrawRectangle(penzone, rzone);
            // Alpha 128 lets the page text show through the highlight.
            SolidBrush brush = new SolidBrush(Color.FromArgb(128, Color.Aqua));
            graph.FillRectangle(brush, rzone);

            // Dispose the previous overlay before swapping in the new one.
            _PictureBox.Image.Dispose();
            _PictureBox.Image = baseImage;
            graph.Dispose();
            penzone.Dispose();
            brush.Dispose();

            //Scroll to the appropriate place
            _PicturePanel.AutoScrollPosition = new Point(topLeft.X, topLeft.Y);
        }

		/// <summary>
		/// Function to Enable/Disable the Navigation Buttons
		/// depending on if we are already on the first or last page
		/// </summary>
		private void EnableNavigationButtons()
		{
			int _iTotalPages = _mImageList.Count;

			//Enable/Disable Prev Page Button
			if(_iCurPage <= 0)
			{
				// Clamps the page into range. With an empty list the next clamp leaves _iCurPage
				// at -1.
				_iCurPage = 0;
				if(_PrevPage != null)
					_PrevPage.Enabled = false;
			}
			else
				if(_PrevPage != null)
					_PrevPage.Enabled = true;

			//Enable/Disable Next Page Button
			if(_iCurPage >= (_iTotalPages - 1))
			{
				_iCurPage = _iTotalPages - 1;
				if(_NextPage != null)
					_NextPage.Enabled = false;
			}
			else
				if(_NextPage != null)
					_NextPage.Enabled = true;
		}

		/// <summary>
		/// Function to Reset the Image Viewer Object with
		/// no images loaded
		/// </summary>
		public void Reset()
		{
			if(_baseImage != null)
			{
				_baseImage.Dispose();
				_baseImage = null;
			}

			_mImageList.Clear();
			if(_PictureBox.Image != null)
				_PictureBox.Image.Dispose();
			_PictureBox.Image = null;
			if(_PageCombo != null)
				_PageCombo.Items.Clear();
			_iDocumentID      = -1;
			// Zoom and rotation are kept, so the next ViewPage can reuse them through -4 and -1.
			_iCurPage         = 0;
			
			//Disable the Image Viewer button
			EnableImageViewerButtons(false, -1);
		}

		/// <summary>
		/// Function to set the dimensions of the viewing area
		/// </summary>
		/// <param name="pbWidth">Width of the viewing area</param>
		/// <param name="pbHeight">Height of the viewing area</param>
		public void SetPanelDimensions(int pbWidth, int pbHeight)
		{
			_pbWidth = pbWidth;
			_pbHeight = pbHeight;
		}
	}
}
