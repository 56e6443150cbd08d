using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BitMiracle.LibTiff.Classic;

namespace Tests
{
    /// <summary>Test pages: white with a black block at the top left, or a line of given skew.</summary>
    public static class Images
    {
        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ictest-" + System.Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static Bitmap Page(int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 0, 0, width / 4, height / 5);
            }
            return bmp;
        }

        public static string Save(string file, Bitmap bmp, ImageFormat format)
        {
            using (bmp) bmp.Save(file, format);
            return file;
        }

        /// <summary>A black and white TIF of the given pages, each page's width growing by 10.</summary>
        public static string Tif(string file, int pages, int width = 200, int height = 300)
        {
            using (Tiff tif = Tiff.Open(file, "w"))
            {
                for (int p = 0; p < pages; p++)
                {
                    int w = width + 10 * p;
                    tif.SetField(TiffTag.IMAGEWIDTH, w);
                    tif.SetField(TiffTag.IMAGELENGTH, height);
                    tif.SetField(TiffTag.BITSPERSAMPLE, 1);
                    tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                    tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                    tif.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                    tif.SetField(TiffTag.ROWSPERSTRIP, height);
                    tif.SetField(TiffTag.XRESOLUTION, 200f);
                    tif.SetField(TiffTag.YRESOLUTION, 200f);
                    tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                    tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                    tif.SetField(TiffTag.PAGENUMBER, p, pages);
                    byte[] row = new byte[(w + 7) / 8];
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < row.Length; x++)
                            row[x] = (byte)(y < height / 5 && x < w / 32 ? 0xFF : 0);
                        tif.WriteScanline(row, y);
                    }
                    tif.WriteDirectory();
                }
            }
            return file;
        }

        public static bool IsDark(Bitmap bmp, int x, int y)
        {
            Color c = bmp.GetPixel(x, y);
            return c.R + c.G + c.B < 384;
        }
    }
}
