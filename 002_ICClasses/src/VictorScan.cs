using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

using ICClasses;
using viclib;

namespace ICClasses
{
	/// <summary>
	/// Summary description for VictorScan.
	/// </summary>
	public class VictorScan : VictorView
	{
		private bool _btwopened = false;
		private int _hContainer = 0;	// handle to the form
		private int _icurPageNo = 0;
		private int _icurBatchID = 0;
		private string _strBatchRootFolder = "C:\\ICBatches\\";
		private string _strBatchCurFolder = "";
		private string _strLatestImage = "";
		private ScanProfile _curScanProfile;

		public string GetLatestImage()
		{
			return this._strLatestImage;
		}

		public void OpenSession(System.Windows.Forms.Form containerForm, string strRoot, ScanProfile sp)
		{
			// While a session is open, a new root folder or profile passed here is ignored.
			if (this._btwopened)
				return;

			// Set the application name
			string strAppName = "iCapture";
			vicwin.TWsetproductname(ref strAppName);

			this._strBatchRootFolder = strRoot;
			this._hContainer = (int)containerForm.Handle;
			_curScanProfile = sp;
		}

		public void CloseSession()
		{
			// Closing is skipped unless a scan opened the scanner.
			if (!this._btwopened)
				return;
			vicwin.TWclose();
			this._btwopened = false;
		}

		// open the scanner source
		public void SelectScanner()
		{
			vicwin.TWselectsource (this._hContainer);	//(int hwnd)
		}

		
		public bool SelectScannerByName(string strScanner)
		{
			// An empty name returns false without calling the library. A result of 0 from the
			// library means the source was selected.
			if (strScanner.Length <= 0)
				return false; 

			string strScannerName = strScanner;

			int iResult = vicwin.TWselectsourcebyname (this._hContainer, ref strScannerName);	//(int hwnd)
			if (iResult == 0) {
				return true;
			}
			else {
				return false;
			}
		}

		public void SelectProfileScanner()
		{
			
			bool bSuccess = false;
			string strModel = this._curScanProfile.GetProfileScanner();

			// Falls back to the selection dialog when the profile names no scanner, names "SELECT"
			// in any case, or the name is not accepted.
			if (strModel.Length > 0 && strModel.ToUpper() != "SELECT")
				bSuccess = this.SelectScannerByName(strModel);

			if (!bSuccess)
				this.SelectScanner();
		}

		// (re)scan the batch, and return the number of images recorded
		public int ScanImages(int batchID)
		{
			int iRetVal = 0;

			// The scanner is opened on the first scan, not in OpenSession. If opening fails, 0
			// pages are returned.
			if (!this._btwopened)
			{
				iRetVal = vicwin.TWopen (this._hContainer);		//(int hwnd)
				if (iRetVal == 0)
				{
					this._btwopened = true;
				}
			}

			if (!this._btwopened)
				return 0;
			
			this._icurBatchID = batchID;

			vicwin.imgdes myimages = new vicwin.imgdes();		//(even) the batch
			vicwin.RECT myscanrect = new vicwin.RECT();			// (all pages) scan area
			vicwin.TWAIN_CAP_DATA mytcap1 = new vicwin.TWAIN_CAP_DATA();
			vicwin.TWAIN_CAP_DATA mytcap2 = new vicwin.TWAIN_CAP_DATA();
			vicwin.TWAIN_CAP_DATA mytcap3 = new vicwin.TWAIN_CAP_DATA();
			vicwin.TWAIN_CAP_DATA mytcap4 = new vicwin.TWAIN_CAP_DATA();
			vicwin.TWAIN_CAP_DATA mytcap5 = new vicwin.TWAIN_CAP_DATA();
			vicwin.SCNFCT resFN = null;

			int bfeeder = (this._curScanProfile.GetProfileUseADF())?1:0;
			int exist = 0;

			int ishowui = (this._curScanProfile.GetProfileShowUI())?1:0;	// show the user interface?
			int icount = 1000;				// max count = 1000 pages per batch

			iRetVal = 0;

			// The root must end with a separator, e.g. "C:\\ICBatches\\" and batch 42 give
			// "C:\\ICBatches\\42\\".
			this._strBatchCurFolder = this._strBatchRootFolder + this._icurBatchID + "\\";
			this._icurPageNo = 0;
 
			//Measure in pixels
			mytcap1.oneValue.val = 0;
			mytcap1.conType = (short)vicwin.TWAIN_TYPE.TWON_ONEVALUE;

			// X-Resolution
			mytcap2.oneValue.val = (short)this._curScanProfile.GetProfileResolution();
			mytcap2.conType = (short)vicwin.TWAIN_TYPE.TWON_ONEVALUE;

			// Pixel Type
			// B&W=0 GRAY=1 RGB=2
			string strColor = this._curScanProfile.GetProfileColor();
			mytcap3.oneValue.val = 0;
			// Any colour value other than "Grayscale" or "Color" scans black and white.
			if (strColor == "Grayscale") {
				mytcap3.oneValue.val = 1;
			}
			else if (strColor == "Color") {
				mytcap3.oneValue.val = 2;
			}
			mytcap3.conType = (short)vicwin.TWAIN_TYPE.TWON_ONEVALUE;

			// Scanner Brightness
			// (-9999 to 9999)
			mytcap4.oneValue.val = (short)this._curScanProfile.GetProfileBrightness();
			mytcap4.conType = (short)vicwin.TWAIN_TYPE.TWON_ONEVALUE;
		
			// Scanner Contrast
			// (-9999 to 9999)
			mytcap5.oneValue.val = (short)this._curScanProfile.GetProfileContrast();
			mytcap5.conType = (short)vicwin.TWAIN_TYPE.TWON_ONEVALUE;

			iRetVal = vicwin.TWsetmeasureunit (this._hContainer, ref mytcap1);	//(int hwnd, ref TWAIN_CAP_DATA twain_val)
			iRetVal = vicwin.TWsetxresolution (this._hContainer, ref mytcap2);	//(int hwnd, ref TWAIN_CAP_DATA twain_val)
			iRetVal = vicwin.TWsetyresolution (this._hContainer, ref mytcap2);	//(int hwnd, ref TWAIN_CAP_DATA twain_val)
			iRetVal = vicwin.TWsetbrightness (this._hContainer, ref mytcap4);	//(int hwnd, ref TWAIN_CAP_DATA twain_val)
			iRetVal = vicwin.TWsetcontrast (this._hContainer, ref mytcap5);		//(int hwnd, ref TWAIN_CAP_DATA twain_val)
			iRetVal = vicwin.TWsetpixeltype (this._hContainer, ref mytcap3);	//(int hwnd, ref TWAIN_CAP_DATA twain_val)

			// Paper dimension
			// Note Measure is in pixels (default)
			CalculateScanRect(this._curScanProfile.GetProfilePaperSize(), ref myscanrect);

			// Set the feeder mode
			iRetVal = vicwin.TWsetfeeder (this._hContainer, bfeeder);	//0(flat bed)  or  1(ADF)
			iRetVal = vicwin.TWgetfeeder (this._hContainer, ref bfeeder, ref exist);

			//Set the call back function
			resFN = new vicwin.SCNFCT(this.SaveScannedPage);

			// bfeeder now holds what the source reported back, not the profile setting. A source
			// without a feeder drops to the single-page branch. If the feeder is still reported
			// missing after setting it again, nothing is scanned and 0 is returned.
			if (bfeeder != 0) {

				iRetVal = vicwin.TWsetfeeder (this._hContainer, bfeeder);	//0(flat bed)  or  1(ADF)
				iRetVal = vicwin.TWgetfeeder (this._hContainer, ref bfeeder, ref exist);
				if (exist != 0) {

					//Load all images to imdes Array
					iRetVal = vicwin.TWscancountimages (this._hContainer, ref myimages, ref myscanrect, ishowui, icount, resFN);	//(int hwnd, ref imgdes resimg, ref RECT scanrect, int ishowui, ref int icount)

				}
			}
			else {

				//set count to 1 otherwise it will go to flat bed
				icount = 1;
				iRetVal = vicwin.TWscancountimages (this._hContainer, ref myimages, ref myscanrect, ishowui, icount, resFN);	//(int hwnd, ref imgdes resimg, ref RECT scanrect, int ishowui, ref int icount)

			}

			// Frees the batch buffer if the library left one allocated.
			if (myimages.ibuff != 0) {
				vicwin.freeimage (ref myimages);		//(ref imgdes myimage)
			}

			return this._icurPageNo;
		}

		/// <summary>
		/// Called by the library for each scanned page. Its return value is the save result, so a
		/// failed save is reported back to the scan loop.
		/// </summary>
		private int SaveScannedPage(ref vicwin.imgdes resimg)
		{
			// The folder is created on the first saved page, so a scan that yields no pages
			// creates no folder.
			bool bfolderexists = Directory.Exists(this._strBatchCurFolder);
			if (!bfolderexists) {
				Directory.CreateDirectory(this._strBatchCurFolder);
			}
			Guid newName = System.Guid.NewGuid();

			int ndpi = this._curScanProfile.GetProfileResolution();
			string strtumbnail = this._curScanProfile.GetProfileFormat(); 

			// A new GUID per page keeps file names unique within the batch folder, so rescans
			// never overwrite earlier pages.
			string strFilePath = this._strBatchCurFolder + newName;
			string strFileName = newName.ToString();
			int iresult = -1;
			int itype = 4;	// compressed
			int iimgtype = resimg.imgtype;
			// Any image type above 0 is saved uncompressed from the first attempt.
			if (iimgtype > 0) {
				itype = 1;	// 1 = uncompressed
			}

			switch (strtumbnail) {
				case "TIF":
					strFilePath += ".tif";
					strFileName += ".tif";
					vicwin.tiffsetxyresolution (ndpi, ndpi, 2);
					iresult = vicwin.savetifpage (ref strFilePath, ref resimg, itype, 0);
					// -9 from the compressed save triggers a retry with type 1, and then one with
					// type 0.
					if (iresult == -9) {
						itype = 1;
						iresult = vicwin.savetifpage (ref strFilePath, ref resimg, itype, 0);
					}
					if (iresult == -9) {
						itype = 0;
						iresult = vicwin.savetifpage (ref strFilePath, ref resimg, itype, 0);
					}
					break;
				case "JPG":
					strFilePath += ".jpg";
					strFileName += ".jpg";
					vicwin.jpegsetxyresolution (ndpi, ndpi, 2);
					iresult = vicwin.savejpg (ref strFilePath, ref resimg, 100);
					break;
				case "BMP":
					strFilePath += ".bmp";
					strFileName += ".bmp";
					iresult = vicwin.savebmp (ref strFilePath, ref resimg, 0);
					break;
				case "PNG":
					strFilePath += ".png";
					strFileName += ".png";
					vicwin.pngsetxyresolution (ndpi, ndpi, 2);
					iresult = vicwin.savepng (ref strFilePath, ref resimg, 0);
					break;
				// Unknown formats are saved as TIF, but without the -9 retries.
				default:
					strFilePath += ".tif";
					strFileName += ".tif";
					vicwin.tiffsetxyresolution (ndpi, ndpi, 2);
					iresult = vicwin.savetifpage (ref strFilePath, ref resimg, itype, 0);
					break;
			}
			// Free the scanned image, whether or not it is kept
			vicwin.freeimage (ref resimg);	//(ref imgdes myimage)

			// check BP option
			// truncate smaller images than the BP threshold
			bool bRemoveBP = this._curScanProfile.GetProfileBPRemove();
			if (bRemoveBP)
			{
				FileInfo fi = new FileInfo(strFilePath);
				if (!fi.Exists)
					return iresult;
				int iFileLen = (int)fi.Length;
				// For example, a threshold of 5 gives 5120 bytes, and a saved file of 5120 bytes
				// or less is deleted. A deleted page is neither counted nor recorded.
				int iBPThreshold = this._curScanProfile.GetProfileBPThreshold() * 1024;	// convert KB to bytes
				if (iFileLen <= iBPThreshold)
				{
					// remove it
					fi.Delete();
					return iresult;
				}
			}

			// A page counts only when the save returned 0 and it was not dropped as blank. Only
			// then do the page number, the latest image and the database change.
			if (iresult == 0) {
				this._icurPageNo++;

				this._strLatestImage = strFilePath;

				// record new detail in database
				dbManager.AddNewBatchDetail(this._icurBatchID, strtumbnail, strFileName);
			}

			return iresult;
		}

		// return an array list
		public ArrayList GetScannerNames()
		{
			//Allocate memory to the test item, then call get source name
			ArrayList alScanners = new ArrayList();

			int iSourceCount = 0;
			vicwin.TWgetsourcencount(this._hContainer, 0, ref iSourceCount);
			int iByteAllocation = (iSourceCount * 2);
			vicwin.TW_STR32[] twSource = new vicwin.TW_STR32[iByteAllocation]; // (Max 32 char per source and 9 bytes allocated)
			if (iSourceCount > 0)
			{
				vicwin.TWgetsourcenames(this._hContainer, ref twSource[0], ref iByteAllocation);
				int iStrLength = (iByteAllocation * 24);
				byte[] bArrSrcNames = new byte[iStrLength];			//34 * 9
				int iLocation = 0;
				for (int i = 0; i < iByteAllocation; i++)
				{
					bArrSrcNames[iLocation++] = twSource[i].items0;
					bArrSrcNames[iLocation++] += twSource[i].items1;
					bArrSrcNames[iLocation++] += twSource[i].items2;
					bArrSrcNames[iLocation++] += twSource[i].items3;
					bArrSrcNames[iLocation++] += twSource[i].items4;
					bArrSrcNames[iLocation++] += twSource[i].items5;
					bArrSrcNames[iLocation++] += twSource[i].items6;
					bArrSrcNames[iLocation++] += twSource[i].items7;
					bArrSrcNames[iLocation++] += twSource[i].items8;
					bArrSrcNames[iLocation++] += twSource[i].items9;
					bArrSrcNames[iLocation++] += twSource[i].items10;
					bArrSrcNames[iLocation++] += twSource[i].items11;
					bArrSrcNames[iLocation++] += twSource[i].items12;
					bArrSrcNames[iLocation++] += twSource[i].items13;
					bArrSrcNames[iLocation++] += twSource[i].items14;
					bArrSrcNames[iLocation++] += twSource[i].items15;
					bArrSrcNames[iLocation++] += twSource[i].items16;
					bArrSrcNames[iLocation++] += twSource[i].items17;
					bArrSrcNames[iLocation++] += twSource[i].items18;
					bArrSrcNames[iLocation++] += twSource[i].items19;
					bArrSrcNames[iLocation++] += twSource[i].items20;
					bArrSrcNames[iLocation++] += twSource[i].items21;
					bArrSrcNames[iLocation++] += twSource[i].items22;
					bArrSrcNames[iLocation++] += twSource[i].items23;
					if (iLocation >= iStrLength)
						break;
				}

				for (int i = 0; i < iSourceCount; i++)
				{
					string strScanner = "";
					int idxStart = i * 34;
					for (int k = 0; k < 34; k++)
					{
						// Zero bytes are skipped rather than ending the name, so the padding in
						// each 34-byte slot is left out.
						if (bArrSrcNames[idxStart+k] != 0)
							strScanner += (char)bArrSrcNames[idxStart+k];
					}
					alScanners.Add(strScanner);
				}
			}

			return alScanners;
		}

		/// <summary>
		/// Computes the scan rect based on the profile's paper size
		/// </summary>
		/// <param name="strPageSize"></param>
		/// <param name="srect"></param>
		public static void CalculateScanRect(string strPageSize, ref vicwin.RECT srect)
		{
			//Paper size	
			srect.left = 0;		
			srect.top = 0;
			//A4 paper
			srect.right = srect.left + 8270;	//297; //(45898+297)*300
			srect.bottom = srect.top + 11690; 	//210; //(64354+210)*300

			if (strPageSize == "A4") {
				return;
			}
			else if (strPageSize == "Legal") {
				// 8.5" x 14"
				srect.right = srect.left + 8500;		// 8.5" = 2,550,000 bytes = 2.4 MB
				srect.bottom = srect.top + 14000;
			}
			else if (strPageSize == "A3") {
				//297:420
				srect.right = srect.left + 11690;	//(64354+420)*300
				srect.bottom = srect.top + 16540; 	//(91292+297)*300
			}
			else if (strPageSize == "Letter") {
				//8.5:11
				srect.right = srect.left + 8500;
				srect.bottom = srect.top + (1000 * 11);
			}
			else if (strPageSize == "Photo") {
				//6":4"
				srect.right = srect.left + (6 * 1000);
				srect.bottom = srect.top + (4 * 1000);
			}
			else if (strPageSize == "Envelope") {
				//9.2:3.875
				srect.right = srect.left + 9020;
				srect.bottom = srect.top + 4510;
			}
			return;
		}
	}
}
