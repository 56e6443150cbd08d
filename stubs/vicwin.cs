// Stand-in for the Victor imaging and TWAIN library (viclib.vicwin), which can't be had here.
// Written from the calls that VictorView, VictorScan and icImageViewer make. Images are kept in
// memory, one byte a pixel for 1-bit (0 black, 1 white) and 8-bit (grey), three for 24-bit
// (blue, green, red); files go through System.Drawing and BitMiracle.LibTiff.NET. The TWAIN
// scanner is a device: its stand-in "scans" the image files of the folder that the environment
// variable ICAPTURE_SCAN_FOLDER names, in name order. Calls return 0 on success, below 0 on failure.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace viclib
{
    public class vicwin
    {
        public struct RECT { public int left, top, right, bottom; }

        public struct imgdes
        {
            public int ibuff;
            public int stx, sty, endx, endy;
            public int imgtype;
            /// <summary>A GDI bitmap handle of the whole image, made on each read.</summary>
            public long hBitmap
            {
                get
                {
                    if (!_images.ContainsKey(ibuff)) return 0;
                    // 32-bit, as libgdiplus leaves a 24-bit image unpainted in a double-buffered control.
                    using (Bitmap bmp = ToBitmap(_images[ibuff], new Rectangle(0, 0, _images[ibuff].W, _images[ibuff].H)))
                    using (Bitmap shown = new Bitmap(bmp))
                        return shown.GetHbitmap().ToInt64();
                }
            }
        }

        public struct TiffData { public int width, length, vbitcount; }
        public struct JpegDataEx { public int width, length, vbitcount, xres, yres; }
        public struct PngData { public int width, length, vbitcount; }
        public struct BITMAPINFOHEADER { public int biWidth, biHeight, biXPelsPerMeter, biYPelsPerMeter; public short biBitCount; }

        public enum TWAIN_TYPE { TWON_ARRAY = 3, TWON_ENUMERATION = 4, TWON_ONEVALUE = 5, TWON_RANGE = 6 }
        public struct TWAIN_ONEVALUE { public short val; }
        public struct TWAIN_CAP_DATA { public short conType; public TWAIN_ONEVALUE oneValue; }
        public struct TW_STR32
        {
            public byte items0, items1, items2, items3, items4, items5, items6, items7, items8, items9, items10, items11,
                items12, items13, items14, items15, items16, items17, items18, items19, items20, items21, items22, items23;
        }
        public delegate int SCNFCT(ref imgdes resimg);

        private class Img { public int W, H, Bits; public byte[] Px; }
        private static Dictionary<int, Img> _images = new Dictionary<int, Img>();
        private static int _nextHandle = 1;
        private static int _tifXRes = 300, _tifYRes = 300, _jpgXRes = 300, _jpgYRes = 300, _pngXRes = 300, _pngYRes = 300;

        private const int BAD_MEM = -2, BAD_OPN = -3, BAD_RANGE = -1, BAD_CMP = -9, NO_IMG = -5;

        #region Image memory
        private static string FilePath(string strFile)
        {
            return Path.DirectorySeparatorChar == '/' ? strFile.Replace('\\', '/') : strFile;
        }

        private static int Depth(int bits)
        {
            return bits <= 1 ? 1 : (bits <= 8 ? 8 : 24);
        }

        private static int Bpp(Img img)
        {
            return img.Bits == 24 ? 3 : 1;
        }

        private static void Store(ref imgdes desc, Img img)
        {
            if (desc.ibuff != 0) _images.Remove(desc.ibuff);
            desc.ibuff = _nextHandle++;
            _images[desc.ibuff] = img;
            desc.stx = 0; desc.sty = 0; desc.endx = img.W - 1; desc.endy = img.H - 1;
            desc.imgtype = img.Bits == 8 ? 1 : 0;
        }

        private static Img Get(ref imgdes desc)
        {
            Img img;
            return _images.TryGetValue(desc.ibuff, out img) ? img : null;
        }

        /// <summary>The image area, inclusive corners clipped to the image, as a rectangle.</summary>
        private static Rectangle Area(ref imgdes desc, Img img)
        {
            int l = Math.Max(0, desc.stx), t = Math.Max(0, desc.sty);
            int r = Math.Min(img.W - 1, desc.endx), b = Math.Min(img.H - 1, desc.endy);
            return new Rectangle(l, t, Math.Max(0, r - l + 1), Math.Max(0, b - t + 1));
        }

        public static int allocimage(ref imgdes desc, int width, int length, int vbitcount)
        {
            if (width <= 0 || length <= 0) return BAD_RANGE;
            int bits = Depth(vbitcount);
            Store(ref desc, new Img { W = width, H = length, Bits = bits, Px = new byte[width * length * (bits == 24 ? 3 : 1)] });
            return 0;
        }

        public static void freeimage(ref imgdes desc)
        {
            _images.Remove(desc.ibuff);
            desc.ibuff = 0;
        }

        public static int imageareatorect(ref imgdes desc, ref RECT rect)
        {
            rect.left = desc.stx; rect.top = desc.sty; rect.right = desc.endx + 1; rect.bottom = desc.endy + 1;
            return 0;
        }

        public static int setimagearea(ref imgdes desc, int stx, int sty, int endx, int endy)
        {
            Img img = Get(ref desc);
            if (img == null) return NO_IMG;
            desc.stx = Math.Max(0, Math.Min(stx, endx));
            desc.sty = Math.Max(0, Math.Min(sty, endy));
            desc.endx = Math.Min(img.W - 1, Math.Max(stx, endx));
            desc.endy = Math.Min(img.H - 1, Math.Max(sty, endy));
            return 0;
        }

        public static void copyimgdes(ref imgdes src, ref imgdes dst)
        {
            dst = src;
        }

        public static int copyimagepalette(ref imgdes src, ref imgdes dst)
        {
            return Get(ref src) == null || Get(ref dst) == null ? NO_IMG : 0;
        }

        /// <summary>Sets every pixel of the area to the level; on a 1-bit image any level above 0 is white.</summary>
        public static int zeroimage(int level, ref imgdes desc)
        {
            Img img = Get(ref desc);
            if (img == null) return NO_IMG;
            byte value = (byte)(img.Bits == 1 ? (level > 0 ? 1 : 0) : level);
            Rectangle a = Area(ref desc, img);
            int bpp = Bpp(img);
            for (int y = a.Top; y < a.Bottom; y++)
                for (int i = (y * img.W + a.Left) * bpp; i < (y * img.W + a.Right) * bpp; i++)
                    img.Px[i] = value;
            return 0;
        }

        public static int getpixelcolor(ref imgdes desc, int x, int y)
        {
            Img img = Get(ref desc);
            if (img == null || x < 0 || y < 0 || x >= img.W || y >= img.H) return BAD_RANGE;
            int i = (y * img.W + x) * Bpp(img);
            return img.Bits == 24 ? img.Px[i] | (img.Px[i + 1] << 8) | (img.Px[i + 2] << 16) : img.Px[i];
        }
        #endregion

        #region Conversions
        private static byte Grey(byte b, byte g, byte r)
        {
            return (byte)((r * 299 + g * 587 + b * 114) / 1000);
        }

        private static Bitmap ToBitmap(Img img, Rectangle a)
        {
            Bitmap bmp = new Bitmap(Math.Max(1, a.Width), Math.Max(1, a.Height), PixelFormat.Format24bppRgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[data.Stride];
            for (int y = 0; y < a.Height; y++)
            {
                for (int x = 0; x < a.Width; x++)
                {
                    int i = ((a.Top + y) * img.W + a.Left + x) * Bpp(img);
                    if (img.Bits == 24)
                    {
                        row[x * 3] = img.Px[i]; row[x * 3 + 1] = img.Px[i + 1]; row[x * 3 + 2] = img.Px[i + 2];
                    }
                    else
                    {
                        byte v = img.Bits == 1 ? (byte)(img.Px[i] * 255) : img.Px[i];
                        row[x * 3] = row[x * 3 + 1] = row[x * 3 + 2] = v;
                    }
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, data.Stride);
            }
            bmp.UnlockBits(data);
            return bmp;
        }

        private static Img FromBitmap(Bitmap source, int bits)
        {
            using (Bitmap bmp = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.DrawImage(source, new Rectangle(0, 0, bmp.Width, bmp.Height));
                Img img = new Img { W = bmp.Width, H = bmp.Height, Bits = bits };
                img.Px = new byte[img.W * img.H * Bpp(img)];
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                byte[] row = new byte[data.Stride];
                for (int y = 0; y < img.H; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, data.Stride);
                    for (int x = 0; x < img.W; x++)
                    {
                        int i = (y * img.W + x) * Bpp(img);
                        if (bits == 24)
                        {
                            img.Px[i] = row[x * 3]; img.Px[i + 1] = row[x * 3 + 1]; img.Px[i + 2] = row[x * 3 + 2];
                        }
                        else
                        {
                            byte v = Grey(row[x * 3], row[x * 3 + 1], row[x * 3 + 2]);
                            img.Px[i] = bits == 1 ? (byte)(v >= 128 ? 1 : 0) : v;
                        }
                    }
                }
                bmp.UnlockBits(data);
                return img;
            }
        }

        /// <summary>Puts a picture into the destination's area, in the destination's depth.</summary>
        private static int PutBitmap(Bitmap bmp, ref imgdes dst)
        {
            Img d = Get(ref dst);
            if (d == null) return NO_IMG;
            Img s = FromBitmap(bmp, d.Bits);
            Rectangle a = Area(ref dst, d);
            int bpp = Bpp(d);
            for (int y = 0; y < Math.Min(a.Height, s.H); y++)
                Array.Copy(s.Px, y * s.W * bpp, d.Px, ((a.Top + y) * d.W + a.Left) * bpp, Math.Min(a.Width, s.W) * bpp);
            return 0;
        }

        public static int copyimage(ref imgdes src, ref imgdes dst)
        {
            Img s = Get(ref src);
            if (s == null) return NO_IMG;
            using (Bitmap bmp = ToBitmap(s, Area(ref src, s)))
                return PutBitmap(bmp, ref dst);
        }

        public static int convert1bitto8bitsmooth(ref imgdes src, ref imgdes dst)
        {
            Img s = Get(ref src), d = Get(ref dst);
            if (s == null || d == null) return NO_IMG;
            if (s.Bits != 1 || d.Bits != 8) return BAD_RANGE;
            return copyimage(ref src, ref dst);
        }

        public static int resizeex(ref imgdes src, ref imgdes dst, int mode)
        {
            Img s = Get(ref src), d = Get(ref dst);
            if (s == null || d == null) return NO_IMG;
            Rectangle a = Area(ref dst, d);
            using (Bitmap from = ToBitmap(s, Area(ref src, s)))
            using (Bitmap to = new Bitmap(a.Width, a.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(to))
                {
                    g.InterpolationMode = mode == 0 ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBilinear;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.DrawImage(from, new Rectangle(0, 0, a.Width, a.Height));
                }
                return PutBitmap(to, ref dst);
            }
        }

        /// <summary>
        /// Turns the source area by the angle in degrees, a positive angle to the left, about the
        /// centre of the destination area; what the turned page does not cover keeps its value.
        /// </summary>
        public static int rotate(double angle, ref imgdes src, ref imgdes dst)
        {
            Img s = Get(ref src), d = Get(ref dst);
            if (s == null || d == null) return NO_IMG;
            using (Bitmap from = ToBitmap(s, Area(ref src, s)))
            {
                if (angle % 90 == 0)
                {
                    int quarters = (((int)(angle / 90)) % 4 + 4) % 4;
                    from.RotateFlip(quarters == 1 ? RotateFlipType.Rotate270FlipNone
                        : quarters == 2 ? RotateFlipType.Rotate180FlipNone
                        : quarters == 3 ? RotateFlipType.Rotate90FlipNone : RotateFlipType.RotateNoneFlipNone);
                    return PutBitmap(from, ref dst);
                }
                using (Bitmap to = ToBitmap(d, Area(ref dst, d)))
                {
                    using (Graphics g = Graphics.FromImage(to))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        g.TranslateTransform(to.Width / 2f, to.Height / 2f);
                        g.RotateTransform((float)-angle);
                        g.DrawImage(from, -from.Width / 2f, -from.Height / 2f, from.Width, from.Height);
                    }
                    return PutBitmap(to, ref dst);
                }
            }
        }
        #endregion

        #region Files
        private static int ReadPicture(string strFile, out Img img, out int xres, out int yres)
        {
            img = null; xres = 0; yres = 0;
            try
            {
                byte[] head = new byte[26];
                using (FileStream stream = File.OpenRead(FilePath(strFile)))
                using (Bitmap bmp = new Bitmap(stream))
                {
                    int bits = Image.GetPixelFormatSize(bmp.PixelFormat);
                    int depth = Depth(bits == 8 && (bmp.PixelFormat & PixelFormat.Indexed) == 0 ? 24 : bits);
                    // A greyscale PNG (colour type 0 in its header) is a grey image, whatever depth
                    // libgdiplus loads it in.
                    stream.Position = 0;
                    if (bmp.RawFormat.Equals(ImageFormat.Png) && stream.Read(head, 0, head.Length) == head.Length && head[25] == 0)
                        depth = Depth(Math.Min((int)head[24], 8));
                    img = FromBitmap(bmp, depth);
                    xres = (int)Math.Round(bmp.HorizontalResolution);
                    yres = (int)Math.Round(bmp.VerticalResolution);
                }
                return 0;
            }
            catch (Exception)
            {
                return BAD_OPN;
            }
        }

        private static int LoadPicture(ref string strFile, ref imgdes desc)
        {
            Img img; int xres, yres;
            int rcode = ReadPicture(strFile, out img, out xres, out yres);
            if (rcode == 0)
            {
                Img old = Get(ref desc);
                if (old != null && old.Bits != img.Bits)
                    using (Bitmap bmp = ToBitmap(img, new Rectangle(0, 0, img.W, img.H)))
                        img = FromBitmap(bmp, old.Bits);
                Store(ref desc, img);
            }
            return rcode;
        }

        public static int jpeginfoex(ref string strFile, ref JpegDataEx info)
        {
            Img img; int rcode = ReadPicture(strFile, out img, out info.xres, out info.yres);
            if (rcode == 0) { info.width = img.W; info.length = img.H; info.vbitcount = img.Bits; }
            return rcode;
        }

        public static int pnginfo(ref string strFile, ref PngData info)
        {
            Img img; int xres, yres; int rcode = ReadPicture(strFile, out img, out xres, out yres);
            if (rcode == 0) { info.width = img.W; info.length = img.H; info.vbitcount = img.Bits; }
            return rcode;
        }

        public static int pnggetxyresolution(ref string strFile, ref int xres, ref int yres, ref int unit)
        {
            Img img; int rcode = ReadPicture(strFile, out img, out xres, out yres);
            unit = 2;
            return rcode == 0 && xres > 0 ? 0 : BAD_RANGE;
        }

        public static int bmpinfo(ref string strFile, ref BITMAPINFOHEADER info)
        {
            Img img; int xres, yres; int rcode = ReadPicture(strFile, out img, out xres, out yres);
            if (rcode == 0)
            {
                info.biWidth = img.W; info.biHeight = img.H; info.biBitCount = (short)img.Bits;
                info.biXPelsPerMeter = (int)Math.Round(xres * 39.3700787);
                info.biYPelsPerMeter = (int)Math.Round(yres * 39.3700787);
            }
            return rcode;
        }

        public static int loadjpg(ref string strFile, ref imgdes desc) { return LoadPicture(ref strFile, ref desc); }
        public static int loadpng(ref string strFile, ref imgdes desc) { return LoadPicture(ref strFile, ref desc); }
        public static int loadbmp(ref string strFile, ref imgdes desc) { return LoadPicture(ref strFile, ref desc); }

        public static int jpegsetxyresolution(int xres, int yres, int unit) { _jpgXRes = xres; _jpgYRes = yres; return 0; }
        public static int pngsetxyresolution(int xres, int yres, int unit) { _pngXRes = xres; _pngYRes = yres; return 0; }
        public static int tiffsetxyresolution(int xres, int yres, int unit) { _tifXRes = xres; _tifYRes = yres; return 0; }

        private static int SavePicture(string strFile, ref imgdes desc, ImageFormat format, int xres, int yres)
        {
            Img img = Get(ref desc);
            if (img == null) return NO_IMG;
            try
            {
                using (Bitmap bmp = ToBitmap(img, Area(ref desc, img)))
                using (FileStream stream = File.Create(FilePath(strFile)))
                {
                    if (xres > 0 && yres > 0) bmp.SetResolution(xres, yres); // a file may carry no resolution
                    bmp.Save(stream, format);
                }
                return 0;
            }
            catch (Exception)
            {
                return BAD_OPN;
            }
        }

        public static int savejpg(ref string strFile, ref imgdes desc, int quality) { return SavePicture(strFile, ref desc, ImageFormat.Jpeg, _jpgXRes, _jpgYRes); }
        public static int savepng(ref string strFile, ref imgdes desc, int mode) { return SavePicture(strFile, ref desc, ImageFormat.Png, _pngXRes, _pngYRes); }
        public static int savebmp(ref string strFile, ref imgdes desc, int mode) { return SavePicture(strFile, ref desc, ImageFormat.Bmp, _tifXRes, _tifYRes); }

        public static int tiffgetpageinfo(ref string strFile, ref int pages, ref int tagarray, int arraylen)
        {
            pages = 0;
            using (Tiff tif = OpenTiff(strFile, "r"))
            {
                if (tif == null) return BAD_OPN;
                pages = tif.NumberOfDirectories();
            }
            return 0;
        }

        private static Tiff OpenTiff(string strFile, string mode)
        {
            Tiff.SetErrorHandler(new QuietTiffErrors());
            try { return Tiff.Open(FilePath(strFile), mode); }
            catch (Exception) { return null; }
        }

        private class QuietTiffErrors : TiffErrorHandler
        {
            public override void ErrorHandler(Tiff tif, string method, string format, params object[] args) { }
            public override void WarningHandler(Tiff tif, string method, string format, params object[] args) { }
        }

        private static int GetTag(Tiff tif, TiffTag tag, int fallback)
        {
            FieldValue[] value = tif.GetField(tag);
            return value == null ? fallback : value[0].ToInt();
        }

        public static int tiffinfopagebyindex(ref string strFile, ref TiffData info, int page)
        {
            using (Tiff tif = OpenTiff(strFile, "r"))
            {
                if (tif == null) return BAD_OPN;
                if (page < 0 || page >= tif.NumberOfDirectories() || !tif.SetDirectory((short)page)) return BAD_RANGE;
                info.width = GetTag(tif, TiffTag.IMAGEWIDTH, 0);
                info.length = GetTag(tif, TiffTag.IMAGELENGTH, 0);
                info.vbitcount = Depth(GetTag(tif, TiffTag.BITSPERSAMPLE, 1) * GetTag(tif, TiffTag.SAMPLESPERPIXEL, 1));
            }
            return 0;
        }

        public static int tiffgetxyresolution(ref string strFile, ref int xres, ref int yres, ref int unit)
        {
            using (Tiff tif = OpenTiff(strFile, "r"))
            {
                if (tif == null) return BAD_OPN;
                FieldValue[] x = tif.GetField(TiffTag.XRESOLUTION), y = tif.GetField(TiffTag.YRESOLUTION);
                if (x == null || y == null) return BAD_RANGE;
                xres = (int)Math.Round(x[0].ToFloat());
                yres = (int)Math.Round(y[0].ToFloat());
                unit = GetTag(tif, TiffTag.RESOLUTIONUNIT, 2);
            }
            return 0;
        }

        public static int loadtifpage(ref string strFile, ref imgdes desc, int page)
        {
            using (Tiff tif = OpenTiff(strFile, "r"))
            {
                if (tif == null) return BAD_OPN;
                if (page < 0 || page >= tif.NumberOfDirectories() || !tif.SetDirectory((short)page)) return BAD_RANGE;
                int w = GetTag(tif, TiffTag.IMAGEWIDTH, 0), h = GetTag(tif, TiffTag.IMAGELENGTH, 0);
                int bits = Depth(GetTag(tif, TiffTag.BITSPERSAMPLE, 1) * GetTag(tif, TiffTag.SAMPLESPERPIXEL, 1));
                int[] raster = new int[w * h];
                if (!tif.ReadRGBAImageOriented(w, h, raster, Orientation.TOPLEFT)) return BAD_OPN;
                Img img = new Img { W = w, H = h, Bits = bits };
                img.Px = new byte[w * h * Bpp(img)];
                for (int i = 0; i < raster.Length; i++)
                {
                    byte r = (byte)Tiff.GetR(raster[i]), g = (byte)Tiff.GetG(raster[i]), b = (byte)Tiff.GetB(raster[i]);
                    if (bits == 24) { img.Px[i * 3] = b; img.Px[i * 3 + 1] = g; img.Px[i * 3 + 2] = r; }
                    else
                    {
                        byte v = Grey(b, g, r);
                        img.Px[i] = bits == 1 ? (byte)(v >= 128 ? 1 : 0) : v;
                    }
                }
                Store(ref desc, img);
            }
            return 0;
        }

        /// <summary>
        /// Writes the area as page [page] of the file: page 0 starts a new file, a higher one adds
        /// a page. Compression 4 (CCITT G4) takes only 1-bit images; 0 and 1 write uncompressed.
        /// </summary>
        public static int savetifpage(ref string strFile, ref imgdes desc, int comp, int page)
        {
            Img img = Get(ref desc);
            if (img == null) return NO_IMG;
            if (comp == 4 && img.Bits != 1) return BAD_CMP;
            Rectangle a = Area(ref desc, img);
            bool bAppend = page > 0 && File.Exists(FilePath(strFile));
            using (Tiff tif = OpenTiff(strFile, bAppend ? "a" : "w"))
            {
                if (tif == null) return BAD_OPN;
                int spp = img.Bits == 24 ? 3 : 1;
                tif.SetField(TiffTag.IMAGEWIDTH, a.Width);
                tif.SetField(TiffTag.IMAGELENGTH, a.Height);
                tif.SetField(TiffTag.BITSPERSAMPLE, img.Bits == 1 ? 1 : 8);
                tif.SetField(TiffTag.SAMPLESPERPIXEL, spp);
                tif.SetField(TiffTag.PHOTOMETRIC, img.Bits == 24 ? Photometric.RGB : (img.Bits == 1 ? Photometric.MINISWHITE : Photometric.MINISBLACK));
                tif.SetField(TiffTag.COMPRESSION, comp == 4 ? Compression.CCITTFAX4 : Compression.NONE);
                tif.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tif.SetField(TiffTag.ROWSPERSTRIP, a.Height);
                tif.SetField(TiffTag.XRESOLUTION, (float)_tifXRes);
                tif.SetField(TiffTag.YRESOLUTION, (float)_tifYRes);
                tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                if (bAppend)
                {
                    tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                    tif.SetField(TiffTag.PAGENUMBER, page, page + 1);
                }
                int bpp = Bpp(img);
                byte[] row = new byte[img.Bits == 1 ? (a.Width + 7) / 8 : a.Width * bpp];
                for (int y = 0; y < a.Height; y++)
                {
                    Array.Clear(row, 0, row.Length);
                    int start = ((a.Top + y) * img.W + a.Left) * bpp;
                    for (int x = 0; x < a.Width; x++)
                    {
                        if (img.Bits == 1)
                        {
                            if (img.Px[start + x] == 0) row[x >> 3] |= (byte)(0x80 >> (x & 7));
                        }
                        else if (img.Bits == 8)
                            row[x] = img.Px[start + x];
                        else
                        {
                            row[x * 3] = img.Px[start + x * 3 + 2]; row[x * 3 + 1] = img.Px[start + x * 3 + 1]; row[x * 3 + 2] = img.Px[start + x * 3];
                        }
                    }
                    if (!tif.WriteScanline(row, y)) return BAD_OPN;
                }
                tif.WriteDirectory();
            }
            return 0;
        }
        #endregion

        #region TWAIN scanner
        private const string SCANNER_NAME = "iCapture Folder Scanner";
        private static string _strProductName = "";
        private static int _iPixelType = 0;
        private static int _iFeeder = 1;

        public static int TWsetproductname(ref string strName) { _strProductName = strName; return 0; }

        public static int TWgetsourcencount(int hwnd, int flags, ref int count) { count = 1; return 0; }

        /// <summary>Writes each name into 34-byte slots across the structures' bytes.</summary>
        public static unsafe int TWgetsourcenames(int hwnd, ref TW_STR32 names, ref int count)
        {
            fixed (TW_STR32* first = &names)
            {
                byte* bytes = (byte*)first;
                for (int k = 0; k < 34 && k < count * sizeof(TW_STR32); k++)
                    bytes[k] = k < SCANNER_NAME.Length ? (byte)SCANNER_NAME[k] : (byte)0;
            }
            return 0;
        }

        public static int TWselectsource(int hwnd) { return 0; }
        public static int TWselectsourcebyname(int hwnd, ref string strName) { return strName == SCANNER_NAME ? 0 : BAD_RANGE; }
        public static int TWopen(int hwnd) { return 0; }
        public static int TWclose() { return 0; }
        public static int TWsetmeasureunit(int hwnd, ref TWAIN_CAP_DATA cap) { return 0; }
        public static int TWsetxresolution(int hwnd, ref TWAIN_CAP_DATA cap) { return 0; }
        public static int TWsetyresolution(int hwnd, ref TWAIN_CAP_DATA cap) { return 0; }
        public static int TWsetbrightness(int hwnd, ref TWAIN_CAP_DATA cap) { return 0; }
        public static int TWsetcontrast(int hwnd, ref TWAIN_CAP_DATA cap) { return 0; }
        public static int TWsetpixeltype(int hwnd, ref TWAIN_CAP_DATA cap) { _iPixelType = cap.oneValue.val; return 0; }
        public static int TWsetfeeder(int hwnd, int feeder) { _iFeeder = feeder; return 0; }
        public static int TWgetfeeder(int hwnd, ref int feeder, ref int exist) { feeder = _iFeeder; exist = 1; return 0; }

        /// <summary>
        /// Hands each page image of the scan folder, in name order, to the callback in the pixel
        /// type set (0 black and white, 1 grey, 2 colour), stopping after count pages or when the
        /// callback fails.
        /// </summary>
        public static int TWscancountimages(int hwnd, ref imgdes resimg, ref RECT scanrect, int showui, int count, SCNFCT callback)
        {
            string strFolder = Environment.GetEnvironmentVariable("ICAPTURE_SCAN_FOLDER");
            if (String.IsNullOrEmpty(strFolder) || !Directory.Exists(strFolder)) return 0;
            string[] files = Directory.GetFiles(strFolder);
            Array.Sort(files, StringComparer.Ordinal);
            int bits = _iPixelType == 2 ? 24 : (_iPixelType == 1 ? 8 : 1);
            int scanned = 0;
            foreach (string strFile in files)
            {
                if (scanned >= count) break;
                string strPage = strFile;
                imgdes page = new imgdes();
                int rcode = strFile.EndsWith(".tif", StringComparison.OrdinalIgnoreCase) || strFile.EndsWith(".tiff", StringComparison.OrdinalIgnoreCase)
                    ? loadtifpage(ref strPage, ref page, 0) : LoadPicture(ref strPage, ref page);
                if (rcode != 0) continue;
                imgdes scan = new imgdes();
                allocimage(ref scan, _images[page.ibuff].W, _images[page.ibuff].H, bits);
                copyimage(ref page, ref scan);
                freeimage(ref page);
                scanned++;
                rcode = callback(ref scan);
                freeimage(ref scan);
                if (rcode != 0) break;
            }
            return 0;
        }
        #endregion
    }
}
