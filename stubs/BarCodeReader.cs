// Stand-in for Bytescout.BarCodeReader, which can't be had here: Reader.ReadFrom hands the page
// image to ZXing.Net and returns every barcode found on it (each page of a TIF).
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZXing;

namespace Bytescout.BarCodeReader
{
    public class FoundBarcode
    {
        public string Value;
    }

    public class Reader
    {
        public FoundBarcode[] ReadFrom(string strFileName)
        {
            List<FoundBarcode> found = new List<FoundBarcode>();
            BarcodeReader reader = new BarcodeReader();
            reader.Options.TryHarder = true;
            string strPath = Path.DirectorySeparatorChar == '/' ? strFileName.Replace('\\', '/') : strFileName;
            using (FileStream stream = File.OpenRead(strPath))
            using (Bitmap image = new Bitmap(stream))
            {
                int pages = image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
                for (int page = 0; page < pages; page++)
                {
                    image.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, page);
                    using (Bitmap frame = new Bitmap(image))
                    {
                        Result[] results = reader.DecodeMultiple(frame);
                        if (results != null)
                            foreach (Result result in results)
                                found.Add(new FoundBarcode { Value = result.Text });
                    }
                }
            }
            return found.ToArray();
        }
    }
}
