/*
 * Loads one page of a TIF, JPG, BMP or PNG file into a single shared image descriptor, transforms
 * it, and then shows it in a PictureBox or writes it to a file. The public operations follow one
 * sequence: check that the file exists, pick a loader by the upper-case format string, stop unless
 * _imageloaded is true, optionally deskew, rotate or convert, then display or save and free
 * _imagedesc. The loaders fill _imagedesc, _bitcount, _ixRes, _iyRes and _loadedImageRect, and
 * every later step reads those fields, so calls on one instance must not overlap.
 */
#region

using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using viclib;
using static viclib.vicwin;

#endregion

namespace ICClasses
{
    public class VictorView
    {
        /// <summary>
        /// Copy of the path given to the last loader; the vicwin calls take the name by ref, so the
        /// loaders pass this field rather than the caller's string.
        /// </summary>
        protected string _imagefilename;
        /// <summary>
        /// Each loader sets this to false on entry and to true only after the pixel load succeeds;
        /// the public operations test it before touching _imagedesc.
        /// </summary>
        protected bool _imageloaded;
        /// <summary>
        /// The one descriptor that all loaders fill and all transforms replace; each operation that
        /// loads an image frees it before returning, so it holds pixel memory only between a
        /// successful load and that free.
        /// </summary>
        protected imgdes _imagedesc = new imgdes();
        /// <summary>
        /// Bits per pixel of the image in _imagedesc. ConvertToGray raises 1 to 8, and the savers
        /// choose the TIFF compression argument from it (1 for 8 or 24 bits, otherwise 4).
        /// </summary>
        protected int _bitcount = 1;
        /// <summary>
        /// Filled only by FillImageRect after a successful load; rotation, deskew and grayscale
        /// conversion do not update it, so it describes the page as loaded.
        /// </summary>
        protected Rectangle _loadedImageRect = new Rectangle(0, 0, 0, 0);
        protected ControlManager controlManager;
        protected DataAccess dbManager;
        /// <summary>
        /// Resolution written back by the savers; the TIFF and PNG loaders reset both values to 300
        /// when reading the resolution fails.
        /// </summary>
        protected int _ixRes = 300;
        protected int _iyRes = 300;

        /// <summary>
        /// Takes the ControlManager singleton and its database manager; of the methods here, only
        /// ImportImage uses dbManager.
        /// </summary>
        public VictorView()
        {
            controlManager = ControlManager.Instance;
            dbManager = controlManager.GetDBManager();
        }

        /// <summary>
        /// Rectangle is a struct, so the caller receives a copy and cannot change the stored area
        /// through it.
        /// </summary>
        public Rectangle GetLoadedRect()
        {
            return _loadedImageRect;
        }

        /// <summary>
        /// Static and independent of the shared descriptor, so it can run before any load. The
        /// count is whatever tiffgetpageinfo writes into ret, which starts at 0.
        /// </summary>
        public static int GetTiffPageCount(ref string imagefile)
        {
            logManager.Info("Get Tiff Page Count");
            logManager.Debug("File - " + imagefile);
            int ret = 0;
            int[] tagarray = new int[100];
            vicwin.tiffgetpageinfo(ref imagefile, ref ret, ref tagarray[0], 50);
            logManager.Debug("Page Count - " + ret );
            return ret;
        }

        /// <summary>
        /// Width and height are the plain differences right-left and bottom-top; for example left 0
        /// and right 2550 give Width 2550.
        /// </summary>
        protected void FillImageRect()
        {
            RECT smallrect = new RECT();
            vicwin.imageareatorect(ref _imagedesc, ref smallrect);
            _loadedImageRect.X = smallrect.left;
            _loadedImageRect.Width = smallrect.right - smallrect.left;
            _loadedImageRect.Y = smallrect.top;
            _loadedImageRect.Height = smallrect.bottom - smallrect.top;
        }

        /// <summary>
        /// pageno is a zero-based index, as ImportImage's loop from 0 shows. Page info supplies the
        /// size and bit depth for the allocation, and the resolution is read separately, so a
        /// resolution failure does not stop the load. Each failure step shows a MessageBox and
        /// leaves _imageloaded false.
        /// </summary>
        protected void LoadTiffPage(ref string imagefile, int pageno)
        {
            logManager.Info("Load Tiff Page");
            logManager.Debug("File - " + imagefile);
            logManager.Debug("Page - " + pageno);
            _imageloaded = false;
            _imagefilename = String.Copy(imagefile);
            int rcode;
            int res = 2;
            var datarec = new TiffData();
            rcode = vicwin.tiffinfopagebyindex(ref _imagefilename, ref datarec, pageno);
            // A failure here resets both resolutions to 300, even if one of them was already
            // written.
            int derr = vicwin.tiffgetxyresolution(ref _imagefilename, ref _ixRes, ref _iyRes, ref res);
            if (derr != 0)
            {
                _ixRes = 300;
                _iyRes = 300;
            }
            if (rcode == 0)
            {
                rcode = vicwin.allocimage(ref _imagedesc, datarec.width, datarec.length, datarec.vbitcount);
                if (rcode == 0)
                {
                    _bitcount = datarec.vbitcount;
                    rcode = vicwin.loadtifpage(ref _imagefilename, ref _imagedesc, pageno);
                    if (rcode == 0)
                    {
                        _imageloaded = true;
                        FillImageRect();
                    }
                    else
                    {
                        // The allocation succeeded, so its memory is released here; _imageloaded
                        // stays false, and callers return without touching the descriptor.
                        vicwin.freeimage(ref _imagedesc);
                        MessageBox.Show("Load Tiff Page Failed" + _imagefilename + " Rcode: " + rcode);
                    }
                }
                else
                {
                    MessageBox.Show("Alloc Image Failed" + _imagefilename + " Rcode: " + rcode);
                }
            }
            else
            {
                MessageBox.Show("Tiff Info Page By Index Failed" + _imagefilename + "> Rcode: " + rcode);
            }
        }

        /// <summary>
        /// Unlike the TIFF and PNG loaders, resolution comes straight from the JPEG info record,
        /// with no fallback to 300.
        /// </summary>
        protected void LoadJpegFile(ref string imagefile)
        {
            logManager.Info("Load Jpeg File");
            logManager.Debug("File - " + imagefile);
            _imageloaded = false;
            _imagefilename = String.Copy(imagefile);
            int rcode;
            var datarec = new JpegDataEx();
            rcode = vicwin.jpeginfoex(ref _imagefilename, ref datarec);
            if (rcode == 0)
            {
                _ixRes = datarec.xres;
                _iyRes = datarec.yres;
                rcode = vicwin.allocimage(ref _imagedesc, datarec.width, datarec.length, datarec.vbitcount);
                if (rcode == 0)
                {
                    _bitcount = datarec.vbitcount;
                    rcode = vicwin.loadjpg(ref _imagefilename, ref _imagedesc);
                    if (rcode == 0)
                    {
                        _imageloaded = true;
                        FillImageRect();
                    }
                    else
                    {
                        vicwin.freeimage(ref _imagedesc);
                        MessageBox.Show("Load JPG Failed" + _imagefilename + " Rcode: " + rcode);
                    }
                }
                else
                {
                    MessageBox.Show("Alloc Image Failed" + _imagefilename + " Rcode: " + rcode);
                }
            }
            else
            {
                MessageBox.Show("JPG Info Failed" + _imagefilename + "> Rcode: " + rcode);
            }
        }

        protected void LoadBMPFile(ref string imagefile)
        {
            logManager.Info("Load BMP File");
            logManager.Debug("File - " + imagefile);
            _imageloaded = false;
            _imagefilename = String.Copy(imagefile);
            int rcode;
            var datarec = new BITMAPINFOHEADER();
            rcode = vicwin.bmpinfo(ref _imagefilename, ref datarec);
            if (rcode == 0)
            {
                // Pixels per meter divided by 39.3700787 inches per meter gives dots per inch, and
                // the cast truncates: 11811 gives 299.999, so 299; 11812 gives 300.
                _ixRes = (int) (datarec.biXPelsPerMeter/39.3700787);
                _iyRes = (int) (datarec.biYPelsPerMeter/39.3700787);
                rcode = vicwin.allocimage(ref _imagedesc, datarec.biWidth, datarec.biHeight, (int) datarec.biBitCount);
                if (rcode == 0)
                {
                    _bitcount = datarec.biBitCount;
                    rcode = vicwin.loadbmp(ref _imagefilename, ref _imagedesc);
                    if (rcode == 0)
                    {
                        _imageloaded = true;
                        FillImageRect();
                    }
                    else
                    {
                        vicwin.freeimage(ref _imagedesc);
                        MessageBox.Show("Load BMP Failed" + _imagefilename + " Rcode: " + rcode);
                    }
                }
                else
                {
                    MessageBox.Show("Alloc Image Failed" + _imagefilename + " Rcode: " + rcode);
                }
            }
            else
            {
                MessageBox.Show("BMP Info Failed" + _imagefilename + "> Rcode: " + rcode);
            }
        }

        /// <summary>
        /// Same sequence as LoadTiffPage, using the PNG info and resolution calls and no page
        /// index.
        /// </summary>
        protected void LoadPNGFile(ref string imagefile)
        {
            logManager.Info("Load Tiff File");
            logManager.Debug("File - " + imagefile);
            _imageloaded = false;
            _imagefilename = String.Copy(imagefile);
            int rcode;
            int res = 2;
            var datarec = new PngData();
            rcode = vicwin.pnginfo(ref _imagefilename, ref datarec);
            int derr = vicwin.pnggetxyresolution(ref _imagefilename, ref _ixRes, ref _iyRes, ref res);
            if (derr != 0)
            {
                _ixRes = 300;
                _iyRes = 300;
            }
            if (rcode == 0)
            {
                rcode = vicwin.allocimage(ref _imagedesc, datarec.width, datarec.length, datarec.vbitcount);
                if (rcode == 0)
                {
                    _bitcount = datarec.vbitcount;
                    rcode = vicwin.loadpng(ref _imagefilename, ref _imagedesc);
                    if (rcode == 0)
                    {
                        _imageloaded = true;
                        FillImageRect();
                    }
                    else
                    {
                        vicwin.freeimage(ref _imagedesc);
                        MessageBox.Show("Load PNG Failed" + _imagefilename + " Rcode: " + rcode);
                    }
                }
                else
                {
                    MessageBox.Show("Alloc Image Failed" + _imagefilename + " Rcode: " + rcode);
                }
            }
            else
            {
                MessageBox.Show("PNG Info Failed" + _imagefilename + "> Rcode: " + rcode);
            }
        }

        /// <summary>
        /// strFormat must be one of the four upper-case codes, matched case-sensitively. Returns -1
        /// when the file is missing or the load fails, and 0 otherwise, including when the scaled
        /// copy cannot be made and the unscaled image is shown instead. Deskew runs before
        /// rotation, and grayscale conversion runs after both, so 1-bit pages are displayed as
        /// smoothed 8-bit images.
        /// </summary>
        public int ViewImageFile(PictureBox pb, string strFormat, ref string imagefile, int pageno, int pbWidth,
                                 int pbHeight, int zoompct, int rotation, bool bDeskew)
        {
            var fil = new FileInfo(imagefile);
            if (!fil.Exists)
            {
                return -1;
            }
            switch (strFormat)
            {
                case "TIF":
                    LoadTiffPage(ref imagefile, pageno);
                    break;
                case "JPG":
                    LoadJpegFile(ref imagefile);
                    break;
                case "BMP":
                    LoadBMPFile(ref imagefile);
                    break;
                case "PNG":
                    LoadPNGFile(ref imagefile);
                    break;
            }
            if (!_imageloaded)
            {
                return -1;
            }
            if(bDeskew)
                DeskewImage(ref _imagedesc);

            if (rotation != 0)
            {
                RotateImage(rotation);
            }
            ConvertToGray();
            int newwidth = 0;
            int newheight = 0;
            var smallrect = new RECT();
            // The area is read again instead of using _loadedImageRect because deskew and rotation
            // can change the dimensions; a 90-degree turn swaps them.
            vicwin.imageareatorect(ref _imagedesc, ref smallrect);
            CalculateImageRect(zoompct, pbWidth, pbHeight, smallrect.right - smallrect.left, smallrect.bottom - smallrect.top,
                               ref newwidth, ref newheight);
            var dstimg = new imgdes();
            // Uses the current _bitcount, which ConvertToGray has already raised to 8 for 1-bit
            // sources.
            int rcode = vicwin.allocimage(ref dstimg, newwidth, newheight, _bitcount);
            if (rcode == 0)
            {
                rcode = vicwin.resizeex(ref _imagedesc, ref dstimg, 1);
                if (rcode == 0)
                {
                    // Image.FromHbitmap makes a GDI+ copy of the bitmap, which is why dstimg can
                    // be freed right after display.
                    vicimagetoPicturebox(dstimg, pb);
                }
                else
                {
                    vicimagetoPicturebox(_imagedesc, pb);
                }
                vicwin.freeimage(ref dstimg);
            }
            else
            {
                vicimagetoPicturebox(_imagedesc, pb);
            }
            vicwin.freeimage(ref _imagedesc);
            return 0;
        }

        /// <summary>
        /// Wraps the descriptor's hBitmap handle in an IntPtr and assigns the resulting Bitmap to
        /// pb.Image, replacing what was shown.
        /// </summary>
        static void vicimagetoPicturebox(imgdes srcimg, PictureBox pb)
        {
            IntPtr myImagePtr = new IntPtr(srcimg.hBitmap);
            pb.Image = Image.FromHbitmap(myImagePtr);
        }

        /// <summary>
        /// zoompct 1..150 scales by percent, 0 keeps the image size, -1 fits the box width, -2 fits
        /// the box height and -3 fits whichever side is tighter; any other value becomes 0.
        /// Example: a 2550x3300 image at 50 gives 1275x1650. At -1 in an 800x600 box the ratio is
        /// 0.7727, so the height is 1035, more than 600; with a 17-pixel scroll bar the width
        /// becomes 774 and the height 1001.
        /// </summary>
        static void CalculateImageRect(int zoompct, int bwidth, int bheight, int cwidth, int cheight, ref int newwidth,
                                       ref int newheight)
        {
            if (zoompct < -3 || zoompct > 150)
            {
                zoompct = 0;
            }
            newwidth = cwidth;
            newheight = cheight;
            if (zoompct == 0)
                return;

            if (zoompct <= 150 && zoompct > 0)
            {
                newwidth = (int) ((double) cwidth*zoompct/100.0);
                // cheight is cast to double before the multiply, so dividing by the integer 100
                // still divides in floating point; both results are truncated.
                newheight = (int) ((double) cheight*zoompct/100);
                return;
            }
            double imgar = 0;
            // A zero image height leaves imgar at 0, so the fit modes set only the box-side
            // dimension and keep the other at the image's own value.
            if (cheight > 0)
                imgar = cwidth*1.0/cheight;
            if (zoompct == -1)
            {
                newwidth = bwidth;
                if (imgar > 0)
                    newheight = (int) (bwidth/imgar);
                if (newheight > bheight)
                {
                    // When the fitted height exceeds the box, width is reduced by the vertical
                    // scroll bar width plus 9 pixels, and the height follows the reduced width.
                    newwidth = bwidth - SystemInformation.VerticalScrollBarWidth - 9;
                    if (imgar > 0)
                        newheight = (int) (newwidth/imgar) ;
                }
            }
            else if (zoompct == -2)
            {
                // Mirrors the -1 case with the axes swapped, subtracting the horizontal scroll bar
                // height plus 9 when the fitted width overflows the box.
                newheight = bheight;
                if (imgar > 0)
                    newwidth = (int) (bheight*imgar);
                if (newwidth > bwidth)
                {
                    newheight = bheight - SystemInformation.HorizontalScrollBarHeight - 9;
                    if (imgar > 0)
                        newwidth = (int) (newheight*imgar) ;
                }
            }
            else if (zoompct == -3)
            {
                // The image is fitted by width when it is relatively wider than the box, and by
                // height otherwise. Example: an 800x600 box (1.333) and a 2550x3300 image (0.7727)
                // take the height branch, giving 600 high by 463 wide, which fits. A zero box
                // height leaves bndspect at 0, so any positive image ratio chooses the width
                // branch.
                double bndspect = 0;
                if (bheight > 0)
                    bndspect = bwidth*1.0/bheight;
                if (bndspect < imgar)
                {
                    newwidth = bwidth;
                    if (imgar > 0)
                        newheight = (int) (bwidth/imgar);
                    if (newheight > bheight)
                    {
                        newwidth = bwidth - SystemInformation.VerticalScrollBarWidth - 9;
                        if (imgar > 0)
                            newheight = (int) (newwidth/imgar) ;
                    }
                }
                else
                {
                    newheight = bheight;
                    if (imgar > 0)
                        newwidth = (int) (bheight*imgar);
                    if (newwidth > bwidth)
                    {
                        newheight = bheight - SystemInformation.HorizontalScrollBarHeight - 9;
                        if (imgar > 0)
                            newwidth = (int) (newheight*imgar);
                    }
                }
            }
        }

        /// <summary>
        /// rtq is odd for odd multiples of 90, and then the destination size swaps width and
        /// height: 270 gives 3%2=1, -90 gives -1 because C# keeps the sign, and 180 gives 0.
        /// Integer division means 45 yields 0 and keeps the original size. If rotate fails,
        /// _imagedesc is left unchanged; on success the result is copied into a freshly allocated
        /// _imagedesc of the new size.
        /// </summary>
        void RotateImage(int rotation)
        {
            int rtq = (rotation/90)%2;
            int bcad = 0;
            int bcod = 0;
            var smallrect = new RECT();
            vicwin.imageareatorect(ref _imagedesc, ref smallrect);
            if (rtq == 1 || rtq == -1)
            {
                bcod = smallrect.right - smallrect.left;
                bcad = smallrect.bottom - smallrect.top;
            }
            else
            {
                bcad = smallrect.right - smallrect.left;
                bcod = smallrect.bottom - smallrect.top;
            }
            var dstimg = new imgdes();
            int rcode = vicwin.allocimage(ref dstimg, bcad, bcod, _bitcount);
            if (rcode == 0)
            {
                rcode = vicwin.rotate(rotation, ref _imagedesc, ref dstimg);
                if (rcode == 0)
                {
                    vicwin.freeimage(ref _imagedesc);
                    rcode = vicwin.allocimage(ref _imagedesc, bcad, bcod, _bitcount);
                    if (rcode == 0)
                    {
                        vicwin.copyimage(ref dstimg, ref _imagedesc);
                    }
                }
                // The temporary destination is freed on every path that allocated it, after its
                // pixels have been copied.
                vicwin.freeimage(ref dstimg);
            }
        }

        /// <summary>
        /// Acts only on 1-bit images and returns for any other depth. _bitcount is set to 8 before
        /// reallocating, so the new _imagedesc is 8-bit. Within this class only ViewImageFile calls
        /// it, so saved and cropped files keep their loaded depth.
        /// </summary>
        void ConvertToGray()
        {
            if (_bitcount > 1)
            {
                return;
            }
            var smallrect = new RECT();
            vicwin.imageareatorect(ref _imagedesc, ref smallrect);
            int bcad = smallrect.right - smallrect.left;
            int bcod = smallrect.bottom - smallrect.top;
            var dstimg = new imgdes();
            int rcode = vicwin.allocimage(ref dstimg, bcad, bcod, 8);
            if (rcode == 0)
            {
                rcode = vicwin.convert1bitto8bitsmooth(ref _imagedesc, ref dstimg);
                if (rcode == 0)
                {
                    _bitcount = 8;
                    vicwin.freeimage(ref _imagedesc);
                    rcode = vicwin.allocimage(ref _imagedesc, bcad, bcod, _bitcount);
                    if (rcode == 0)
                    {
                        vicwin.copyimage(ref dstimg, ref _imagedesc);
                    }
                }
                vicwin.freeimage(ref dstimg);
            }
        }

        /// <summary>
        /// Overwrites the source file with the rotated image. For TIF, page 0 is always loaded,
        /// whatever page is being viewed. Returns silently when the file is missing, the load fails
        /// or the write fails.
        /// </summary>
        public void SaveImage(string strFormat, ref string imagefile, int rotation)
        {
            logManager.Info("Save Image");
            logManager.Debug("File - " + imagefile);
            logManager.Debug("Format - " + strFormat);
            logManager.Debug("Rotation - " + rotation);
            var fil = new FileInfo(imagefile);
            if (!fil.Exists)
            {
                return;
            }
            switch (strFormat)
            {
                case "TIF":
                    LoadTiffPage(ref imagefile, 0);
                    break;
                case "JPG":
                    LoadJpegFile(ref imagefile);
                    break;
                case "BMP":
                    LoadBMPFile(ref imagefile);
                    break;
                case "PNG":
                    LoadPNGFile(ref imagefile);
                    break;
            }
            if (!_imageloaded)
            {
                return;
            }
            if (rotation != 0)
            {
                RotateImage(rotation);
            }
            int comp = 4;
            if (_bitcount == 8 || _bitcount == 24)
                comp = 1;
            // The page is written beside the source file, which is replaced only once the write has
            // succeeded, so a failed save leaves the source as it was. For TIF only page 0 was
            // loaded, so any other pages are not written back.
            string strSaved = imagefile + ".new";
            // Starting at -1 means a format with no save case is treated as a failed write, so the
            // .new file is deleted and the source is left alone.
            int rcode = -1;
            switch (strFormat)
            {
                case "TIF":
                    vicwin.tiffsetxyresolution(_ixRes, _iyRes, 2);
                    rcode = vicwin.savetifpage(ref strSaved, ref _imagedesc, comp, 0);
                    break;
                case "JPG":
                    vicwin.jpegsetxyresolution(_ixRes, _iyRes, 2);
                    rcode = vicwin.savejpg(ref strSaved, ref _imagedesc, 100);
                    break;
                case "BMP":
                    rcode = vicwin.savebmp(ref strSaved, ref _imagedesc, 0);
                    break;
                case "PNG":
                    vicwin.pngsetxyresolution(_ixRes, _iyRes, 2);
                    rcode = vicwin.savepng(ref strSaved, ref _imagedesc, 0);
                    break;
            }
            // The descriptor is freed before the file replacement, so it is released whether or
            // not the write succeeded.
            vicwin.freeimage(ref _imagedesc);
            if (rcode != 0)
            {
                File.Delete(strSaved);
                return;
            }
            if (fil.Exists)
            {
                fil.Delete();
            }
            // Renames the temporary .new file to the original name once the old file has been
            // removed.
            File.Move(strSaved, imagefile);
        }

        /// <summary>
        /// Writes the requested page, unrotated, to strDestFile in the same format; a TIF page goes
        /// to page index 0 of the destination. Save return codes are not examined, and the method
        /// returns nothing.
        /// </summary>
        public void CopyImageFile(string strFormat, ref string imagefile, int pageNo, ref string strDestFile)
        {
            logManager.Info("Copy Image File");
            logManager.Debug("File - " + imagefile);
            logManager.Debug("Format - " + strFormat);
            logManager.Debug("Page - " + pageNo);
            var fil = new FileInfo(imagefile);
            if (!fil.Exists)
            {
                return;
            }
            switch (strFormat)
            {
                case "TIF":
                    LoadTiffPage(ref imagefile, pageNo);
                    break;
                case "JPG":
                    LoadJpegFile(ref imagefile);
                    break;
                case "BMP":
                    LoadBMPFile(ref imagefile);
                    break;
                case "PNG":
                    LoadPNGFile(ref imagefile);
                    break;
            }
            if (!_imageloaded)
            {
                return;
            }
            int comp = 4;
            if (_bitcount == 8 || _bitcount == 24)
                comp = 1;
            switch (strFormat)
            {
                case "TIF":
                    vicwin.tiffsetxyresolution(_ixRes, _iyRes, 2);
                    vicwin.savetifpage(ref strDestFile, ref _imagedesc, comp, 0);
                    break;
                case "JPG":
                    vicwin.jpegsetxyresolution(_ixRes, _iyRes, 2);
                    vicwin.savejpg(ref strDestFile, ref _imagedesc, 100);
                    break;
                case "BMP":
                    vicwin.savebmp(ref strDestFile, ref _imagedesc, 0);
                    break;
                case "PNG":
                    vicwin.pngsetxyresolution(_ixRes, _iyRes, 2);
                    vicwin.savepng(ref strDestFile, ref _imagedesc, 0);
                    break;
            }
            logManager.Debug("Destination File - " + strDestFile);

            vicwin.freeimage(ref _imagedesc);
        }

        /// <summary>
        /// TopLeft and BottomRight are picture-box coordinates for an image displayed at the same
        /// zoompct and rotation, and are mapped back to image pixels. croppedRect is cleared first,
        /// so every early return leaves it empty. The crop file name is strCropFolder plus a new
        /// GUID plus the extension, concatenated directly, so the folder string must end with a
        /// path separator. Returns -1 on early failure, otherwise the save's return code, which is
        /// -1 for a format with no save case.
        /// </summary>
        public int CropImageFile(string strFormat, ref string imagefile, int pageno, int pbWidth, int pbHeight,
                                 int zoompct,
                                 int rotation, Point TopLeft, Point BottomRight, string strCropFolder,
                                 ref string strCropFile, ref Rectangle croppedRect)
        {
            croppedRect.X = 0;
            croppedRect.Y = 0;
            croppedRect.Width = 0;
            croppedRect.Height = 0;
            var fil = new FileInfo(imagefile);
            if (!fil.Exists)
            {
                return -1;
            }
            switch (strFormat)
            {
                case "TIF":
                    LoadTiffPage(ref imagefile, pageno);
                    break;
                case "JPG":
                    LoadJpegFile(ref imagefile);
                    break;
                case "BMP":
                    LoadBMPFile(ref imagefile);
                    break;
                case "PNG":
                    LoadPNGFile(ref imagefile);
                    break;
            }
            if (!_imageloaded)
            {
                return -1;
            }
            if (rotation != 0)
            {
                RotateImage(rotation);
            }
            int newwidth = 0;
            int newheight = 0;
            var smallrect = new RECT();
            vicwin.imageareatorect(ref _imagedesc, ref smallrect);
            CalculateImageRect(zoompct, pbWidth, pbHeight, smallrect.right - smallrect.left, smallrect.bottom - smallrect.top,
                               ref newwidth, ref newheight);
            // Guards the scale divisions below against a zero display size.
            if (newwidth == 0 || newheight == 0)
            {
                return -1;
            }
            // The scale is image pixels per displayed pixel. Example: a 2550-wide image shown 1275
            // wide gives scalex 2.0, so TopLeft.X 100 maps to column 200.
            double scalex = (smallrect.right - smallrect.left)*1.0/(newwidth*1.0);
            double scaley = (smallrect.bottom - smallrect.top)*1.0/(newheight*1.0);
            int left = (int) (TopLeft.X*scalex);
            int top = (int) (TopLeft.Y*scaley);
            int right = (int) (BottomRight.X*scalex);
            int bottom = (int) (BottomRight.Y*scaley);
            // Narrowing the image area limits the save below to the selected rectangle;
            // croppedRect reports that rectangle in image pixels.
            vicwin.setimagearea(ref _imagedesc, left, top, right, bottom);
            croppedRect.X = left;
            croppedRect.Width = (right - left);
            croppedRect.Y = top;
            croppedRect.Height = (bottom - top);
            if (!Directory.Exists(strCropFolder))
            {
                Directory.CreateDirectory(strCropFolder);
            }
            var gid = Guid.NewGuid();
            string destfile = strCropFolder + gid;
            int rcode = -1;
            switch (strFormat)
            {
                case "TIF":
                    destfile += ".tif";
                    int comp = 4;
                    if (_bitcount == 8 || _bitcount == 24)
                        comp = 1;
                    vicwin.tiffsetxyresolution(_ixRes, _iyRes, 2);
                    rcode = vicwin.savetifpage(ref destfile, ref _imagedesc, comp, 0);
                    break;
                case "JPG":
                    destfile += ".jpg";
                    vicwin.jpegsetxyresolution(_ixRes, _iyRes, 2);
                    rcode = vicwin.savejpg(ref destfile, ref _imagedesc, 100);
                    break;
                case "BMP":
                    destfile += ".bmp";
                    rcode = vicwin.savebmp(ref destfile, ref _imagedesc, 0);
                    break;
                case "PNG":
                    destfile += ".png";
                    vicwin.pngsetxyresolution(_ixRes, _iyRes, 2);
                    rcode = vicwin.savepng(ref destfile, ref _imagedesc, 0);
                    break;
            }
            strCropFile = destfile;
            vicwin.freeimage(ref _imagedesc);
            return rcode;
        }

        /// <summary>
        /// Always reads page 0 of the source (a TIF source) and always writes TIFF, whatever
        /// strFormat is; iPageNo is only the page argument given to savetifpage for strDestFile.
        /// Save results are not checked.
        /// </summary>
        public void AddtoMultiPageTIFF(ref string strDestFile, string strFormat, ref string imagefile, int iPageNo)
        {
            logManager.Info("Add To Multi Page TIFF");
            logManager.Debug("File - " + imagefile);
            logManager.Debug("Format - " + strFormat);
            logManager.Debug("Page - " + iPageNo);
            var fil = new FileInfo(imagefile);
            if (!fil.Exists)
            {
                return;
            }
            switch (strFormat)
            {
                case "TIF":
                    LoadTiffPage(ref imagefile, 0);
                    break;
                case "JPG":
                    LoadJpegFile(ref imagefile);
                    break;
                case "BMP":
                    LoadBMPFile(ref imagefile);
                    break;
                case "PNG":
                    LoadPNGFile(ref imagefile);
                    break;
            }
            if (!_imageloaded)
            {
                return;
            }
            int comp = 4;
            if (_bitcount == 8 || _bitcount == 24)
                comp = 1;
                vicwin.tiffsetxyresolution(_ixRes, _iyRes, 2);
                vicwin.savetifpage(ref strDestFile, ref _imagedesc, comp, iPageNo);
            logManager.Debug("Destination File - " + strDestFile);

            vicwin.freeimage(ref _imagedesc);
        }

        /// <summary>
        /// The format comes from the extension, upper-cased with its dot removed, so ".tif" becomes
        /// "TIF". ".tiff" or ".jpeg" become "TIFF" or "JPEG", which match no case, so nothing is
        /// imported. strBatchRootFolder must end with a separator because the batch ID is appended
        /// directly. Non-TIFF files are copied unchanged under a GUID name with one batch detail
        /// row. A TIFF is split into one single-page file per page, each with its own GUID and row.
        /// </summary>
        public void ImportImage(ref string strImageFile, string strBatchRootFolder, int iBatchID, ProgressBar pbar)
        {
            logManager.Info("Import Image");
            logManager.Debug("BatchFolder - " + strBatchRootFolder);
            logManager.Debug("Batch - " + iBatchID);

            var fi = new FileInfo(strImageFile);
            if(!fi.Exists)
            {
                return;
            }
            string ext = fi.Extension;
            string format = ext.ToUpper();
            format = format.Remove(0, 1);
            string strBatchFolder = strBatchRootFolder + iBatchID + @"\";
            if(!Directory.Exists(strBatchFolder))
            {
                Directory.CreateDirectory(strBatchFolder);
            }
            Guid gid = Guid.NewGuid();
            string destfile = strBatchFolder + gid + ext;
            string documentName = gid + ext;
            switch (format)
            {
                case "JPG":
                case "BMP":
                case "PNG":
                {
                    fi.CopyTo(destfile);
                    dbManager.AddNewBatchDetail(iBatchID, format, documentName);
                    break;
                }
                case "TIF":
                {
                    int tiffpages = 0;
                    int[] tagarray = new int[100];
                    int datalen = 100;
                    int rcode = vicwin.tiffgetpageinfo(ref strImageFile, ref tiffpages, ref tagarray[0], datalen);
                    if (rcode == 0)
                    {
                        // The bar's maximum is the page count, and it is stepped before each page,
                        // so it reaches the maximum even when some pages fail to load.
                        pbar.Maximum = tiffpages;
                        pbar.Step = 1;
                        for (int i = 0; i < tiffpages; i++)
                        {
                            pbar.PerformStep();
                            LoadTiffPage(ref strImageFile, i);
                            if (_imageloaded)
                            {
                                int comp = 4;
                                // This test uses any depth above 1, so for example a 4-bit page
                                // gets compression argument 1 here, while the other savers would
                                // give it 4.
                                if (_bitcount > 1)
                                    comp = 1;
                                vicwin.tiffsetxyresolution(_ixRes, _iyRes, 2);
                                rcode = vicwin.savetifpage(ref destfile, ref _imagedesc, comp, 0);
                                vicwin.freeimage(ref _imagedesc);
                                dbManager.AddNewBatchDetail(iBatchID, format, documentName);
                                // A fresh GUID names the next page's file, so each page lands in
                                // its own file and database row.
                                gid = Guid.NewGuid();
                                destfile = strBatchFolder + gid + ext;
                                documentName = gid + ext;
                                // Processes pending window messages between pages so the progress
                                // bar repaints during long imports.
                                Application.DoEvents();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Could not read the tiff file : " + destfile);
                    }
                }
                    break;
            }
            logManager.Debug("File - " + strImageFile);
        }

        /// <summary>
        /// Fills four rectangles with value 0 inside the current image area, then restores the
        /// area. The shapes are a small block, a vertical stem below it, a short bar at the stem's
        /// top extending left, and a wider base bar at the bottom. Example for a 1000x1000 area at
        /// 0..999: the block covers x 400..600, y 200..300; the stem x 400..600, y 400..799; the
        /// top bar x 350..600, y 400..450; the base x 300..700, y 749..799.
        /// </summary>
        protected static void AddStamp(ref imgdes curImage)
        {
            int left = curImage.stx;
            int top = curImage.sty;
            int right = curImage.endx;
            int bottom = curImage.endy;
            int width = right - left + 1;
            int height = bottom - top + 1;

            int tick_left = left + 2 * width / 5;
            int tick_right = left + 3 * width / 5;
            int tick_top = top + height / 5;
            // gap is the smaller of a tenth of the width and a tenth of the height; it sets both
            // the block's height and the space below it.
            int gap = width / 10;
            if (height / 10 < gap)
                gap = height / 10;
            int tick_bottom = tick_top + gap;
            curImage.stx = tick_left;
            curImage.endx = tick_right;
            curImage.sty = tick_top;
            curImage.endy = tick_bottom;
            vicwin.zeroimage(0, ref curImage);
            tick_top = tick_bottom + gap;
            tick_bottom = bottom - height / 5;
            // On short areas the stem's computed top can reach or pass its bottom; these two
            // adjustments stretch it to the area's bottom, or restart it at the area's top.
            if (tick_top >= tick_bottom)
                tick_bottom = bottom;
            if (tick_top >= bottom)
                tick_top = top;
            curImage.stx = tick_left;
            curImage.endx = tick_right;
            curImage.sty = tick_top;
            curImage.endy = tick_bottom;
            vicwin.zeroimage(0, ref curImage);
            tick_left -= width/20;
            tick_bottom = tick_top + height/20;
            curImage.stx = tick_left;
            curImage.endx = tick_right;
            curImage.sty = tick_top;
            curImage.endy = tick_bottom;
            vicwin.zeroimage(0, ref curImage);
            tick_left -= width/20;
            tick_right += width/10;
            tick_bottom = bottom - height/5;
            tick_top = tick_bottom - height/20;
            curImage.stx = tick_left;
            curImage.endx = tick_right;
            curImage.sty = tick_top;
            curImage.endy = tick_bottom;
            vicwin.zeroimage(0, ref curImage);
            // Restoring the full area ensures that the later save covers the whole image rather
            // than the last rectangle drawn.
            curImage.stx = left;
            curImage.endx = right;
            curImage.sty = top;
            curImage.endy = bottom;
        }

        /// <summary>
        /// Loads page 0, stamps it and writes the result to strFileName in the same format. Unlike
        /// the public operations, it does not check first that the source file exists, and it
        /// ignores the save results.
        /// </summary>
        protected void AddStampToFiles(string imagefile, string strFormat, string strFileName)
        {
            switch (strFormat)
            {
                case "TIF":
                    LoadTiffPage(ref imagefile, 0);
                    break;
                case "JPG":
                    LoadJpegFile(ref imagefile);
                    break;
                case "BMP":
                    LoadBMPFile(ref imagefile);
                    break;
                case "PNG":
                    LoadPNGFile(ref imagefile);
                    break;
            }
            if (!_imageloaded)
            {
                return;
            }
            AddStamp(ref _imagedesc);
            switch (strFormat)
            {
                case "JPG":
                    vicwin.jpegsetxyresolution(_ixRes, _iyRes, 2);
                    vicwin.savejpg(ref strFileName, ref _imagedesc, 100);
                    break;
                case "BMP":
                    vicwin.savebmp(ref strFileName, ref _imagedesc, 0);
                    break;
                case "PNG":
                    vicwin.pngsetxyresolution(_ixRes, _iyRes, 2);
                    vicwin.savepng(ref strFileName, ref _imagedesc, 0);
                    break;
                case "TIF":
                    int comp = 4;
                    if (_bitcount == 8 || _bitcount == 24)
                        comp = 1;
                    vicwin.tiffsetxyresolution(_ixRes, _iyRes, 2);
                    vicwin.savetifpage(ref strFileName, ref _imagedesc, comp, 0);
                    break;
            }
            vicwin.freeimage(ref _imagedesc);
        }

        /// <summary>
        /// The full area is recorded first, then narrowed to a fixed search window that Find_A_Line
        /// scans for dark pixels. When a line is found, the whole page is rotated and imagedesc is
        /// replaced by the rotated image; otherwise the full area is restored. Returns true only
        /// when both steps report 0. ViewImageFile ignores the result.
        /// </summary>
        protected bool DeskewImage(ref imgdes imagedesc)
        {
            int status;
            Point pt1;
            Point pt2;
            pt1 = new Point(0, 0);
            pt2 = new Point(0, 0);
            var icRect = new RECT();
            vicwin.imageareatorect(ref imagedesc, ref icRect);
            imagedesc.stx = 517;
            imagedesc.sty = 512;
            imagedesc.endx = 659;
            imagedesc.endy = 539;

            status = Find_A_Line(ref imagedesc, ref pt1, ref pt2);
            if (status == 0)
            {
                status = DeskewWholePage(ref imagedesc, ref pt1, ref pt2, ref icRect);
            }
            else
            {
                vicwin.setimagearea(ref imagedesc, icRect.left, icRect.top, icRect.right, icRect.bottom);
            }
            if (status != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dark means a value below 1 for 1-bit images or below 128 for 8-bit images; other depths
        /// return -26 and no deskew happens. The scan goes row by row, left to right, with strict
        /// comparisons, so on ties the topmost pixel in the extreme column wins. Example: dark
        /// pixels only at (520,530) and (650,525) give leftmost (520,530) and rightmost (650,525).
        /// Returns -1 when no dark pixel is found.
        /// </summary>
        private int Find_A_Line(ref imgdes srcimg, ref Point leftmost,
            ref Point rightmost)
        {
            int status = 0;
            int rc, cc;
            int pixthresh;
            int pixval;
            bool found;

            if (_bitcount == 1)
            {
                pixthresh = 1;
            }
            else if (_bitcount == 8)
            {
                pixthresh = 128;
            }
            else
                return (-26);

            // Each point starts at the opposite edge of the window, so the first dark pixel
            // updates both.
            leftmost.X = srcimg.endx;
            leftmost.Y = srcimg.endy;
            rightmost.X = srcimg.stx;
            rightmost.Y = srcimg.sty;
            found = false;

            for (rc = srcimg.sty; rc <= srcimg.endy; rc++)
            {
                for (cc = srcimg.stx; cc <= srcimg.endx; cc++)
                {
                    pixval = vicwin.getpixelcolor(ref srcimg, cc, rc);

                    if (pixval < pixthresh)
                    {
                        if (cc < leftmost.X)
                        {
                            leftmost.X = cc;
                            leftmost.Y = rc;
                            found = true;
                        }

                        if (cc > rightmost.X)
                        {
                            rightmost.X = cc;
                            rightmost.Y = rc;
                            found = true;
                        }
                    }
                }
            }

            if (!found)
                status = -1;

            return (status);
        }

        /// <summary>
        /// The angle is atan2 of the two points, converted to degrees by multiplying by 180 over
        /// the constant, then folded into the -45..45 range. Example: (520,530) to (650,525) gives
        /// dy -5 and dx 130, about -2.2 degrees; 50 degrees would become -40. The page is rotated
        /// by that angle into a buffer sized by calcMinRotImageArea.
        /// </summary>
        int DeskewWholePage(ref imgdes srcimg, ref Point pt1, ref Point pt2, ref RECT icRect)
        {
            int rcode;
            double dy, dx, angle;
            int rotwidth = 0;
            int rotheight = 0;
            var finalimg = new imgdes();
            double convertRadsToDegs = 3.14159265358979;
            dy = (pt2.Y - pt1.Y);
            dx = (pt2.X - pt1.X);
            angle = Math.Atan2(dy, dx);
            angle = (180.0/convertRadsToDegs)*angle;
            if (angle >= 45.0)
                angle -= 90;
            else if (angle <= -45.0)
                angle += 90;
            // The search window is replaced by the full page area before sizing and rotating, so
            // the whole page is turned.
            srcimg.stx = 0;
            srcimg.sty = 0;
            srcimg.endx = icRect.right;
            srcimg.endy = icRect.bottom; 
            calcMinRotImageArea(angle, ref srcimg, ref rotwidth, ref rotheight);
            if ((rcode = vicwin.allocimage(ref finalimg, rotwidth, rotheight, _bitcount)) != 0)
            {
                return rcode;
            }
            // The buffer is filled with 255 before rotating, so the corners that the rotated page
            // does not cover keep value 255.
            vicwin.zeroimage(255, ref finalimg);
            if ((rcode = vicwin.rotate(angle, ref srcimg, ref finalimg)) != 0)
            {
                vicwin.freeimage(ref finalimg);
                return rcode;
            }
            vicwin.copyimagepalette(ref srcimg, ref finalimg);
            // Ownership passes to the caller's descriptor: the old pixels are freed and finalimg's
            // descriptor is copied into srcimg, so finalimg must not be freed here.
            vicwin.freeimage(ref srcimg);
            vicwin.copyimgdes(ref finalimg, ref srcimg);
            return 0;
        }

        /// <summary>
        /// The four helpers below do fixed-point arithmetic with 32768 units per 1.0. MRSCALE_UPD
        /// truncates toward zero, and MRSCALE_DNL divides while rounding up: 32768 gives 1, 32769
        /// gives 2 and 0 gives 0.
        /// </summary>
        static double MRD_FACTOR()
        {
            return ((double) 32768.0);
        }

        static int MRL_FACTOR()
        {
            return 32768;
        }

        static int MRSCALE_UPD(double dval)
        {
            return (int) (dval*MRD_FACTOR());
        }

        static int MRSCALE_DNL(int lval)
        {
            return (lval + (MRL_FACTOR() - 1))/MRL_FACTOR();
        }

        /// <summary>
        /// The rotated bounding box is |cos|·w + |sin|·h by |sin|·w + |cos|·h, computed in fixed
        /// point and rounded up. Example: a 2550x3300 area at -2.2 degrees gives sin 1257 and cos
        /// 32743, so dcols is 87642750/32768 rounded up to 2675 and drows is 111257250/32768
        /// rounded up to 3396. The products are 32-bit ints, so their sums must stay below 2^31,
        /// which holds while width plus height is under about 65536.
        /// </summary>
        static void calcMinRotImageArea(double angDeg, ref imgdes image, ref int dcols, ref int drows)
        {
            while (angDeg > 360)
                angDeg -= 360;
            while (angDeg < -360)
                angDeg += 360;
            int rcols, rrows;
            int sinscale;
            int cosscale;
            double angRad;
            double convertDegsToRads = 3.141592654;
            angRad = (angDeg*convertDegsToRads)/180;
            sinscale = MRSCALE_UPD(Math.Sin(angRad));
            cosscale = MRSCALE_UPD(Math.Cos(angRad));
            if (sinscale < 0)
                sinscale = -sinscale;
            if (cosscale < 0)
                cosscale = -cosscale;
            rcols = image.endx - image.stx;
            rrows = image.endy - image.sty;
            dcols = MRSCALE_DNL(cosscale*rcols + sinscale*rrows);
            drows = MRSCALE_DNL(sinscale*rcols + cosscale*rrows);
        }

        /// <summary>
        /// Unlike CropImageFile, TopLeft and BottomRight are image pixel coordinates, and neither
        /// zoom nor rotation is applied. The result is always written as a BMP under a GUID name
        /// placed directly after strCropFolder, so the folder string needs a trailing separator.
        /// Returns -1 on early failure, otherwise savebmp's return code.
        /// </summary>
        public int CropImageToBitmapFile(string strFormat, ref string imagefile, int pageno, Point TopLeft,
                                 Point BottomRight, string strCropFolder, ref string strCropFile)
        {
            var fil = new FileInfo(imagefile);
            if (!fil.Exists)
            {
                return -1;
            }
            switch (strFormat)
            {
                case "TIF":
                    LoadTiffPage(ref imagefile, pageno);
                    break;
                case "JPG":
                    LoadJpegFile(ref imagefile);
                    break;
                case "BMP":
                    LoadBMPFile(ref imagefile);
                    break;
                case "PNG":
                    LoadPNGFile(ref imagefile);
                    break;
            }
            if (!_imageloaded)
            {
                return -1;
            }
            var icRect = new RECT();
            vicwin.imageareatorect(ref _imagedesc, ref icRect);
            vicwin.setimagearea(ref _imagedesc, TopLeft.X, TopLeft.Y, BottomRight.X, BottomRight.Y);
            if (!Directory.Exists(strCropFolder))
            {
                Directory.CreateDirectory(strCropFolder);
            }
            var gid = Guid.NewGuid();
            string destfile = strCropFolder + gid;
            int rcode = -1;
            destfile += ".bmp";
            rcode = vicwin.savebmp(ref destfile, ref _imagedesc, 0);
            strCropFile = destfile;
            vicwin.freeimage(ref _imagedesc);
            return rcode;
        }
        /// <summary>
        /// A static log4net logger named after this class; it must be static because the static
        /// GetTiffPageCount also logs through it.
        /// </summary>
        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
