/*
 * UI-level tests of the scanning program's image handling: importing a mixed batch, showing,
 * zooming and browsing pages, rotating and saving, cropping into the batch, to print or to
 * nothing, saving a page to disk, and deskewing. They also cover the lower-level VictorView and
 * icImageViewer calls. Most tests start from ImportedBatch, which inserts a batch row, imports
 * files through VictorView.ImportImage and refills the document tree. Pages are then picked by
 * position under the last root child through Uncategorized and Select. Private form members and
 * handlers are reached by name, and dialogs are answered with scripted replies. Pixel results are
 * checked with Images.IsDark, OnScreen and Tilt.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DocScan;
using ICClasses;
using Xunit;

namespace Tests
{
    public class ImagingTests
    {
        private static string Local(string path)
        {
            // Lets folder paths taken from the program be joined with the tests' slash-separated
            // names.
            return path.Replace('\\', '/');
        }

        /// <summary>A batch holding a 3-page TIF, a JPG and a PNG, imported as the program imports them.</summary>
        private static ScanMainForm ImportedBatch(out int batch, out string folder)
        {
            TestDb.Reset();
            // The value returned by this insert is used as the batch id in later queries and in
            // the batch folder path.
            batch = TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('B1', 0, 'A', NOW())");
            string source = Images.Folder();
            ScanMainForm form = Ui.MainForm();
            string root = Ui.Get<string>(form, "_strBatchRootFolder");
            // Four sources: a three-page TIF, a JPG, a PNG, and a path to a file that is never
            // written. The tests expect five pages, so the TIF gives three, the JPG and PNG one
            // each, and the absent file none.
            foreach (string file in new[] { Images.Tif(source + "three.tif", 3), Images.Save(source + "a.jpg", Images.Page(200, 300), ImageFormat.Jpeg),
                Images.Save(source + "b.png", Images.Page(200, 300), ImageFormat.Png), source + "missing.png" })
            {
                // A foreach variable cannot be passed by ref, so the path is copied first.
                string path = file;
                new VictorView().ImportImage(ref path, root, batch, new ProgressBar());
            }
            // Imported page files are expected in a subfolder of the batch root named by the batch
            // id.
            folder = Local(root + batch + "/");
            TestDb.Call(form, "FillDocumentTree", Ui.Get<icBatch>(form, "_currentBatch"));
            return form;
        }

        private static TreeNode Uncategorized(ScanMainForm form)
        {
            TreeNode root = Ui.Find<TreeView>(form, "DocTreeView").Nodes[0];
            // The imported pages are expected under the last child of the tree's first root node.
            return root.Nodes[root.Nodes.Count - 1];
        }

        private static void Select(ScanMainForm form, int page)
        {
            // The index follows import order: 0 to 2 are the TIF pages, 3 is the JPG and 4 is the
            // PNG (PageNo 5).
            Ui.Find<TreeView>(form, "DocTreeView").SelectedNode = Uncategorized(form).Nodes[page];
        }

        [Fact]
        public void ImportAddsEachPageOfAMultiPageTifAndEachImageUnderUncategorized()
        {
            int batch; string folder;
            using (ScanMainForm form = ImportedBatch(out batch, out folder))
            {
                // 5 is three TIF pages plus the JPG and the PNG; MAX(PageNo) of 5 shows the pages
                // are numbered from 1 without gaps.
                Assert.Equal(5L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM BatchDetails WHERE BatchId = " + batch)));
                Assert.Equal(5, Directory.GetFiles(folder).Length);
                Assert.Equal("5", TestDb.Scalar("SELECT MAX(PageNo) FROM BatchDetails").ToString());
                Assert.Equal(5, Uncategorized(form).Nodes.Count);
                // PageNo 3 is the TIF's third page, and it must be stored as a single-page file of
                // its own.
                string file = folder + TestDb.Scalar("SELECT FileName FROM BatchDetails WHERE PageNo = 3");
                Assert.Equal(1, VictorView.GetTiffPageCount(ref file));
            }
        }

        /// <summary>The colour the screen shows at a point of the control, once it has painted.</summary>
        private static Color OnScreen(Control control, Point point)
        {
            // Pumps messages for about half a second (10 × 50 ms) so the control can paint before
            // one screen pixel is copied. This only works while the control is on screen and not
            // covered.
            for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            using (Bitmap shot = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(shot))
                    g.CopyFromScreen(control.PointToScreen(point), Point.Empty, new Size(1, 1));
                return shot.GetPixel(0, 0);
            }
        }

        [Fact]
        public void APageIsShownFittedAndThePagesAreBrowsed()
        {
            int batch; string folder;
            using (ScanMainForm form = ImportedBatch(out batch, out folder))
            {
                // Page 0 is the TIF's first page, whose black block at the top left should show
                // black at (5,5) when fitted.
                Select(form, 0);
                PictureBox box = Ui.Find<PictureBox>(form, "ImagePB");
                Panel panel = Ui.Find<Panel>(form, "PicturePanel");
                // Fit width may fill the whole panel or leave room for a scroll bar and a 9-pixel
                // margin; the zoom-mode test expects the same expression for mode -1.
                Assert.Contains(box.Image.Width, new[] { panel.Width, panel.Width - SystemInformation.VerticalScrollBarWidth - 9 });
                Assert.Equal(Color.Black.ToArgb(), OnScreen(box, new Point(5, 5)).ToArgb());
                Ui.Find<Button>(form, "FitHeight").PerformClick();
                Assert.Contains(box.Image.Height, new[] { panel.Height, panel.Height - SystemInformation.HorizontalScrollBarHeight - 9 });
                Ui.Find<Button>(form, "FullSize").PerformClick();
                // Full size is the first TIF page's own 200 by 300.
                Assert.Equal(new Size(200, 300), box.Image.Size);
                TrackBar slider = Ui.Find<TrackBar>(form, "ZoomSlider");
                // A slider value of 50 halves the page, to 100 by 150.
                slider.Value = 50;
                TestDb.Call(form, "ZoomSlider_Scroll", slider, EventArgs.Empty);
                Assert.Equal(new Size(100, 150), box.Image.Size);
                Assert.Equal(5, Ui.Find<ComboBox>(form, "PageCombo").Items.Count);
                // Five pages are listed, and NextPage moves to index 1, whose file is the one
                // stored for PageNo 2.
                Ui.Find<Button>(form, "NextPage").PerformClick();
                Assert.Equal(1, Ui.Find<ComboBox>(form, "PageCombo").SelectedIndex);
                icImageViewer viewer = Ui.Get<icImageViewer>(form, "_currentViewer");
                Assert.EndsWith((string)TestDb.Scalar("SELECT FileName FROM BatchDetails WHERE PageNo = 2"), viewer.GetCurrentImage()._strFile);
            }
        }

        [Fact]
        public void RotateLeftThenSaveTurnsThePageFile()
        {
            int batch; string folder;
            using (ScanMainForm form = ImportedBatch(out batch, out folder))
            {
                Select(form, 4);
                // After a rotation, switching to another page must leave SaveImage disabled.
                Ui.Find<Button>(form, "RotateLeft").PerformClick();
                Select(form, 3);
                Assert.False(Ui.Find<Button>(form, "SaveImage").Enabled);
                Select(form, 4);
                // The saved 300 by 200 size shows a single quarter turn, so the rotation made
                // before switching pages was not kept.
                Ui.Find<Button>(form, "RotateLeft").PerformClick();
                Ui.Find<Button>(form, "SaveImage").PerformClick();
                string file = folder + TestDb.Scalar("SELECT FileName FROM BatchDetails WHERE PageNo = 5");
                // Loading from a byte copy leaves the page file unlocked. After a left turn of a
                // 200 by 300 page, a point (x, y) moves to (y, 199 - x), so the 50 by 60 block
                // ends up at x 0–59, y 150–199: (5,195) is dark and (5,5) is light.
                using (Bitmap turned = new Bitmap(new MemoryStream(File.ReadAllBytes(file))))
                {
                    Assert.Equal(new Size(300, 200), turned.Size);
                    Assert.True(Images.IsDark(turned, 5, 195));
                    Assert.False(Images.IsDark(turned, 5, 5));
                }
            }
        }

        [Fact]
        public void ACropIsAddedToTheBatchPrintedOrDroppedAndAClickWithoutADragDoesNothing()
        {
            int batch; string folder;
            using (ScanMainForm form = ImportedBatch(out batch, out folder))
            {
                Select(form, 4);
                // After crop mode is entered, the crop handler is called directly with the corners
                // (0,0) and (40,40).
                Ui.Find<Button>(form, "CutImage").PerformClick();
                string temp = Local(Ui.Get<string>(form, "_strTempFolder"));
                bool offered = false;
                Ui.Answering(() => TestDb.Call(form, "DisplayCroppedImage", new Point(0, 0), new Point(40, 40)), dialog =>
                {
                    // The dialog must offer printing and saving to a file; choosing AddToBatch
                    // must add a sixth page row and a sixth file.
                    offered = Ui.Find<Button>(dialog, "PrintImage").Visible && Ui.Find<Button>(dialog, "SaveToFile").Visible;
                    Ui.Find<Button>(dialog, "AddToBatch").PerformClick();
                });
                Assert.True(offered);
                Assert.Equal(6L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM BatchDetails WHERE BatchId = " + batch)));
                Assert.Equal(6, Directory.GetFiles(folder).Length);
                // The temp folder count is taken here so the cancelled crop can be checked to
                // leave exactly one more file.
                int inTemp = Directory.GetFiles(temp).Length;
                Select(form, 4);
                // Printing is checked by a new file in the PDF folder under HOME. The loop waits
                // up to 20 seconds (200 × 100 ms) for it to appear.
                string printed = Environment.GetEnvironmentVariable("HOME") + "/PDF";
                int pdfs = Directory.Exists(printed) ? Directory.GetFiles(printed).Length : 0;
                Ui.Answering(() => TestDb.Call(form, "DisplayCroppedImage", new Point(0, 0), new Point(40, 40)), Ui.Click("PrintImage"), Ui.Click("PrintButton"));
                for (int t = 0; t < 200 && (!Directory.Exists(printed) || Directory.GetFiles(printed).Length == pdfs); t++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal(pdfs + 1, Directory.GetFiles(printed).Length);
                Select(form, 4);
                Ui.Answering(() => TestDb.Call(form, "DisplayCroppedImage", new Point(0, 0), new Point(40, 40)), Ui.Click("Cancel"));
                // A cancelled crop leaves its image in the temp folder and does not add a page.
                Assert.Equal(inTemp + 1, Directory.GetFiles(temp).Length);
                PictureBox box = Ui.Find<PictureBox>(form, "ImagePB");
                // A press and release at the same point, with no drag, must not crop; the page
                // count stays at 6.
                Ui.Answering(() =>
                {
                    TestDb.Call(form, "ImagePB_MouseDown", box, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                    TestDb.Call(form, "ImagePB_MouseUp", box, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                });
                Assert.Equal(6L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM BatchDetails WHERE BatchId = " + batch)));
            }
        }

        [Fact]
        public void APageIsSavedToDiskWithItsExtensionAlsoOverAnExistingFile()
        {
            int batch; string folder;
            using (ScanMainForm form = ImportedBatch(out batch, out folder))
            {
                Select(form, 4);
                string target = Images.Folder() + "copy";
                // The target already exists with other content, so the first save must replace it
                // with the page file's exact bytes after the OK reply.
                File.WriteAllText(target + ".png", "old");
                Ui.Answering(() => Ui.Press(Ui.Find<TreeView>(form, "DocTreeView"), Ui.Find<Button>(form, "SaveToDisk")), Ui.ChooseFile(target + ".png"), Ui.Reply(DialogResult.OK));
                Assert.Equal(File.ReadAllBytes(folder + TestDb.Scalar("SELECT FileName FROM BatchDetails WHERE PageNo = 5")), File.ReadAllBytes(target + ".png"));
                Select(form, 4);
                // A name given without an extension gets the page's extension, .png, added.
                Ui.Answering(() => Ui.Press(Ui.Find<TreeView>(form, "DocTreeView"), Ui.Find<Button>(form, "SaveToDisk")), Ui.ChooseFile(target + "2"));
                Assert.True(File.Exists(target + "2.png"));
            }
        }

        [Fact]
        public void DeskewShowsASkewedLineStraightOnABlackAndWhiteTifAndAGreyPng()
        {
            TestDb.Reset();
            int batch = TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('B1', 0, 'A', NOW())");
            string source = Images.Folder();
            // The line falls by tan(3°) × 1199 ≈ 62 pixels across 1200 pixels, starting at y = 500
            // and 4 pixels thick.
            using (Bitmap skewed = new Bitmap(1200, 1200, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(skewed))
                {
                    g.Clear(Color.White);
                    g.DrawLine(new Pen(Color.Black, 4), 0, 500, 1199, 500 + (int)(1199 * Math.Tan(3 * Math.PI / 180)));
                }
                skewed.Save(source + "skewed.png", ImageFormat.Png);
                // The same picture is also written as an 8-bit greyscale PNG, giving a second
                // format to deskew.
                Images.GreyPng(source + "grey.png", skewed);
            }
            string bw = source + "skewed.tif";
            string png = source + "skewed.png";
            string grey = source + "grey.png";
            // The colour PNG is turned into a 1-bit TIF through the program's own image library.
            vicTif(png, bw);
            using (ScanMainForm form = Ui.MainForm())
            {
                string root = Ui.Get<string>(form, "_strBatchRootFolder");
                // Import order makes the TIF page 0 and the grey PNG page 1 under Uncategorized.
                new VictorView().ImportImage(ref bw, root, batch, new ProgressBar());
                new VictorView().ImportImage(ref grey, root, batch, new ProgressBar());
                TestDb.Call(form, "FillDocumentTree", Ui.Get<icBatch>(form, "_currentBatch"));
                PictureBox box = Ui.Find<PictureBox>(form, "ImagePB");
                Button deskew = Ui.Find<Button>(form, "Deskew");
                // The Deskew button must be visible and lie wholly inside the form's client area.
                Assert.True(deskew.Visible && form.ClientRectangle.Contains(form.RectangleToClient(deskew.RectangleToScreen(deskew.ClientRectangle))));
                for (int page = 0; page < 2; page++)
                {
                    Select(form, page);
                    Ui.Find<Button>(form, "FullSize").PerformClick();
                    // Between a quarter and three quarters of 1200 pixels the line drops about 600
                    // × 0.052 ≈ 31 rows, hence 25 to 40 before deskewing and within 3 after.
                    Assert.InRange(Tilt((Bitmap)box.Image), 25, 40);
                    deskew.PerformClick();
                    Assert.InRange(Tilt((Bitmap)box.Image), -3, 3);
                }
            }
        }

        /// <summary>Saves a picture as a black and white TIF through the program's own loader and saver.</summary>
        private static void vicTif(string png, string tif)
        {
            // The destination is given the source's endx + 1 by endy + 1 and 1 bit per pixel, and
            // copyimage fills it from the loaded PNG.
            viclib.vicwin.imgdes src = new viclib.vicwin.imgdes(), dst = new viclib.vicwin.imgdes();
            viclib.vicwin.loadpng(ref png, ref src);
            viclib.vicwin.allocimage(ref dst, src.endx + 1, src.endy + 1, 1);
            viclib.vicwin.copyimage(ref src, ref dst);
            viclib.vicwin.savetifpage(ref tif, ref dst, 4, 0);
        }

        /// <summary>How far the first dark row at three quarters of the width lies below the one at a quarter.</summary>
        private static int Tilt(Bitmap image)
        {
            // Positive when the line descends to the right. When one column has no dark pixel, the
            // -1000 result puts the tilt far outside any asserted range.
            return FirstDark(image, image.Width * 3 / 4) - FirstDark(image, image.Width / 4);
        }

        private static int FirstDark(Bitmap image, int x)
        {
            // The search starts a quarter of the way down, so any dark pixels above that row are
            // ignored.
            for (int y = image.Height / 4; y < image.Height; y++)
                if (Images.IsDark(image, x, y)) return y;
            return -1000;
        }

        [Fact]
        public void TheZoomModesScaleThePageToTheBox()
        {
            // The private static CalculateImageRect is called by reflection with zoom, box 500 by
            // 400 and image 1000 by 2000. The computed width and height come back in the last two
            // slots of the argument array.
            Func<int, int[]> rect = zoom =>
            {
                object[] args = { zoom, 500, 400, 1000, 2000, 0, 0 };
                typeof(VictorView).GetMethod("CalculateImageRect", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, args);
                return new[] { (int)args[5], (int)args[6] };
            };
            // Mode -1 fits the width less a scroll bar and 9 pixels, and doubles it for the height
            // to keep the 1:2 ratio.
            Assert.Equal(new[] { 500 - SystemInformation.VerticalScrollBarWidth - 9, 2 * (500 - SystemInformation.VerticalScrollBarWidth - 9) }, rect(-1));
            // Modes -2 and -3 both fit the 400-pixel height, so the width is 200.
            Assert.Equal(new[] { 200, 400 }, rect(-2));
            Assert.Equal(new[] { 200, 400 }, rect(-3));
            // 50 halves the image, while 151 is expected to give the image's own size.
            Assert.Equal(new[] { 500, 1000 }, rect(50));
            Assert.Equal(new[] { 1000, 2000 }, rect(151));
        }

        [Fact]
        public void ACropOnAZoomedPageIsScaledBackToImagePixels()
        {
            TestDb.Reset();
            string folder = Images.Folder();
            string file = Images.Save(folder + "p.png", Images.Page(200, 300), ImageFormat.Png);
            string crop = "";
            Rectangle area = new Rectangle();
            // At zoom 50 the screen corners (10,10) and (50,60) double to image pixels (20,20) and
            // (100,120), giving an 80 by 100 rectangle. The saved crop is 81 by 101, counting both
            // corners.
            Assert.Equal(0, new VictorView().CropImageFile("PNG", ref file, 0, 500, 500, 50, 0, new Point(10, 10), new Point(50, 60), folder, ref crop, ref area));
            Assert.Equal(new Rectangle(20, 20, 80, 100), area);
            using (Bitmap cut = new Bitmap(new MemoryStream(File.ReadAllBytes(crop))))
                Assert.Equal(new Size(81, 101), cut.Size);
            string missing = folder + "none.png";
            // A file that does not exist returns -1.
            Assert.Equal(-1, new VictorView().CropImageFile("PNG", ref missing, 0, 500, 500, 50, 0, new Point(10, 10), new Point(50, 60), folder, ref crop, ref area));
        }

        [Fact]
        public void AFailedLoadAfterAGoodOneShowsNothing()
        {
            TestDb.Reset();
            string folder = Images.Folder();
            string good = Images.Save(folder + "p.png", Images.Page(200, 300), ImageFormat.Png);
            string bad = folder + "bad.png";
            File.WriteAllText(bad, "not an image");
            VictorView view = new VictorView();
            PictureBox box = new PictureBox();
            Assert.Equal(0, view.ViewImageFile(box, "PNG", ref good, 0, 100, 100, -3, 0, false));
            int shown = 0;
            // A failed load after a good one returns -1; the dialog it raises is answered OK.
            Ui.Answering(() => shown = view.ViewImageFile(box, "PNG", ref bad, 0, 100, 100, -3, 0, false), Ui.Reply(DialogResult.OK));
            Assert.Equal(-1, shown);
        }

        [Fact]
        public void AViewerWithoutPageControlsShowsAPageSkipsAZoneOffItsPagesAndResets()
        {
            TestDb.Reset();
            string file = Images.Save(Images.Folder() + "p.png", Images.Page(200, 300), ImageFormat.Png);
            PictureBox box = new PictureBox();
            // The viewer gets only plain controls, so it has no page list to update.
            icImageViewer viewer = new icImageViewer(box, new Panel(), new TrackBar(), new Label(), new Button(), new Button(), new Button(), new Button());
            viewer.AddSingleImage(file, "PNG");
            Assert.True(viewer.ViewPage(0, -1, 0));
            // The zone is on page 3, which the single-page viewer does not have; drawing it must
            // leave the shown image in place.
            viewer.DrawZone(new icZone(10, 10, 50, 50) { _PageNo = 3 }, false);
            Assert.NotNull(box.Image);
            viewer.Reset();
            Assert.Null(box.Image);
        }

        /// <summary>
        /// A subclass is used to reach AddStampToFiles through a public method.
        /// </summary>
        private class Stamper : VictorView
        {
            public void Stamp(string file, string format, string target) { AddStampToFiles(file, format, target); }
        }

        [Fact]
        public void AStampIsDrawnIntoTheSavedCopy()
        {
            TestDb.Reset();
            string folder = Images.Folder();
            string file = Images.Save(folder + "p.png", Images.Page(100, 100), ImageFormat.Png);
            new Stamper().Stamp(file, "PNG", folder + "stamped.png");
            using (Bitmap stamped = new Bitmap(new MemoryStream(File.ReadAllBytes(folder + "stamped.png"))))
            {
                // (50,50) lies outside the page's 25 by 20 black block, so a dark pixel there
                // comes from the stamp, while (90,90) must stay light.
                Assert.True(Images.IsDark(stamped, 50, 50));
                Assert.False(Images.IsDark(stamped, 90, 90));
            }
        }
    }
}
