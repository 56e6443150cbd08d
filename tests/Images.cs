/*
 * Builds image files for the tests: a fresh temp folder, 24-bit pages drawn with GDI+, multi-page
 * 1-bit TIFs written with LibTiff, and an 8-bit greyscale PNG encoded by hand. GreyPng collects
 * the pixel rows, deflates them inside a zlib wrapper with its own Adler-32 trailer, and then
 * writes the IHDR, IDAT and IEND chunks through Chunk. Chunk frames each chunk with its length and
 * a CRC-32, and both use BigEndian for every 32-bit field. IsDark is the brightness test that the
 * pixel assertions in the other test files use.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using BitMiracle.LibTiff.Classic;

namespace Tests
{
    /// <summary>Test pages: white with a black block at the top left, or a line of given skew.</summary>
    public static class Images
    {
        public static string Folder()
        {
            // Each call makes a new GUID-named folder, so tests never see each other's files, and
            // the trailing slash lets callers add file names by plain concatenation.
            string folder = Path.Combine(Path.GetTempPath(), "ictest-" + System.Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The black block is a quarter of the width by a fifth of the height, from the origin. A
        /// 200 by 300 page gets a 50 by 60 block, so tests probe points such as (5,5) inside it and
        /// (90,90) outside it.
        /// </summary>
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
            // Save takes the bitmap over and disposes it after writing, so callers pass a fresh
            // Page(...) inline and must not use the bitmap again.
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
                    // Each page is 10 pixels wider than the one before: three pages are 200, 210
                    // and 220 wide.
                    int w = width + 10 * p;
                    tif.SetField(TiffTag.IMAGEWIDTH, w);
                    tif.SetField(TiffTag.IMAGELENGTH, height);
                    tif.SetField(TiffTag.BITSPERSAMPLE, 1);
                    tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                    // With MINISWHITE a set bit is black, so the 0xFF bytes written below draw the
                    // black block.
                    tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                    tif.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                    tif.SetField(TiffTag.ROWSPERSTRIP, height);
                    tif.SetField(TiffTag.XRESOLUTION, 200f);
                    tif.SetField(TiffTag.YRESOLUTION, 200f);
                    tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                    tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                    tif.SetField(TiffTag.PAGENUMBER, p, pages);
                    // One bit per pixel, rounded up to whole bytes: a width of 210 gives (210 + 7)
                    // / 8 = 27 bytes per row.
                    byte[] row = new byte[(w + 7) / 8];
                    for (int y = 0; y < height; y++)
                    {
                        // The block test compares a byte index with w / 32, so the block is w / 32
                        // bytes wide. For w = 200 that is 6 bytes or 48 pixels, in the top fifth
                        // of the rows.
                        for (int x = 0; x < row.Length; x++)
                            row[x] = (byte)(y < height / 5 && x < w / 32 ? 0xFF : 0);
                        tif.WriteScanline(row, y);
                    }
                    // WriteDirectory ends the current page's directory, so the next loop pass's
                    // SetField calls describe a new page.
                    tif.WriteDirectory();
                }
            }
            return file;
        }

        /// <summary>A greyscale PNG (colour type 0, 8 bits) of the picture, as ImageMagick writes one.</summary>
        public static string GreyPng(string file, Bitmap bmp)
        {
            // Each row starts with filter byte 0 (no filter), followed by one byte per pixel. Only
            // the red channel is read and used as the grey level.
            MemoryStream raw = new MemoryStream();
            for (int y = 0; y < bmp.Height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < bmp.Width; x++)
                    raw.WriteByte(bmp.GetPixel(x, y).R);
            }
            byte[] pixels = raw.ToArray();
            MemoryStream zlib = new MemoryStream();
            // DeflateStream writes raw deflate data only, so the two zlib header bytes go first
            // and the Adler-32 sum goes after, which makes IDAT a zlib stream as PNG requires.
            zlib.Write(new byte[] { 0x78, 0x9C }, 0, 2);
            // leaveOpen keeps zlib usable after the deflate stream is disposed, and disposing
            // flushes the last block before the checksum is appended.
            using (DeflateStream deflate = new DeflateStream(zlib, CompressionMode.Compress, true))
                deflate.Write(pixels, 0, pixels.Length);
            // Adler-32 over the uncompressed bytes: both sums run modulo 65521, and b goes in the
            // high 16 bits with a in the low 16.
            uint a = 1, b = 0;
            foreach (byte v in pixels) { a = (a + v) % 65521; b = (b + a) % 65521; }
            BigEndian(zlib, b << 16 | a);
            MemoryStream header = new MemoryStream();
            BigEndian(header, (uint)bmp.Width);
            BigEndian(header, (uint)bmp.Height);
            // These follow width and height in IHDR: bit depth 8, colour type 0, then compression,
            // filter and interlace all 0.
            header.Write(new byte[] { 8, 0, 0, 0, 0 }, 0, 5);
            using (FileStream png = File.Create(file))
            {
                // The signature is followed by the chunks in the order PNG requires; IEND carries
                // no data.
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                Chunk(png, "IHDR", header.ToArray());
                Chunk(png, "IDAT", zlib.ToArray());
                Chunk(png, "IEND", new byte[0]);
            }
            return file;
        }

        /// <summary>
        /// The length field counts only the data, but the CRC covers the type and the data, so both
        /// are put in body for one pass.
        /// </summary>
        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            BigEndian(png, (uint)data.Length);
            png.Write(body, 0, body.Length);
            // Bitwise reflected CRC-32: the register starts with all bits set, and the result is
            // inverted before it is written.
            uint crc = 0xFFFFFFFF;
            foreach (byte v in body)
            {
                crc ^= v;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(png, ~crc);
        }

        private static void BigEndian(Stream stream, uint value)
        {
            // Most significant byte first.
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        public static bool IsDark(Bitmap bmp, int x, int y)
        {
            Color c = bmp.GetPixel(x, y);
            // Dark means an average channel value below 128: black sums to 0 and white to 765.
            return c.R + c.G + c.B < 384;
        }
    }
}
