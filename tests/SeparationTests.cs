/*
 * Checks document separation: barcode and position rules in ObjectIdentifications type a batch,
 * group its pages into documents and mark separator pages. Batch builds the fixture on a reset
 * database (a Mail batch type with Letter and Form document types below it, their index tables and
 * three rules), imports one PNG page per argument into a new untyped batch, and leaves the type
 * IDs in static fields for the assertions. The last test calls IDDefinitionList directly.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DocScan;
using ICClasses;
using Xunit;
using ZXing;

namespace Tests
{
    public class SeparationTests
    {
        /// <summary>A white page, with a Code 128 barcode of the text when one is given.</summary>
        private static Bitmap Page(string barcode)
        {
            Bitmap page = new Bitmap(600, 400, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                if (barcode != null)
                {
                    BarcodeWriter writer = new BarcodeWriter { Format = BarcodeFormat.CODE_128 };
                    // The code is drawn 400 by 120 at (50, 50), inside the 600 by 400 page.
                    writer.Options.Width = 400;
                    writer.Options.Height = 120;
                    using (Bitmap code = writer.Write(barcode))
                        g.DrawImage(code, 50, 50);
                }
            }
            return page;
        }

        private static int _mail, _letter, _form;

        private static int Batch(params string[] barcodes)
        {
            TestDb.Reset();
            _mail = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type) VALUES ('Mail', 'B')");
            _letter = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type, ParentId) VALUES ('Letter', 'D', " + _mail + ")");
            _form = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type, ParentId) VALUES ('Form', 'D', " + _mail + ")");
            foreach (string table in new[] { "BATCHTABLE_" + _mail + " (BatchID INT)", "DOCTABLE_" + _letter + " (DocID INT)", "DOCTABLE_" + _form + " (DocID INT)" })
                TestDb.Exec("CREATE TABLE " + table);
            // A batch barcode containing MAILBATCH types the batch as Mail.
            TestDb.Exec("INSERT INTO ObjectIdentifications (Type, Method, Value, BatchTypeId) VALUES ('B', 'Barcode', 'MAILBATCH', " + _mail + ")");
            // A Letter barcode starts a Letter document on the next page, and Discard 1 marks the
            // barcode page itself as discarded.
            TestDb.Exec("INSERT INTO ObjectIdentifications (Type, Method, Value, DocTypeId, Discard, ParentObject) VALUES ('D', 'Barcode', 'Letter', " + _letter + ", 1, " + _mail + ")");
            // Position 4 starts a Form document at the batch's fourth page.
            TestDb.Exec("INSERT INTO ObjectIdentifications (Type, Method, Value, DocTypeId, ParentObject) VALUES ('D', 'Position', '4', " + _form + ", " + _mail + ")");
            int batch = TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('B1', 0, 'A', NOW())");
            string source = Images.Folder();
            // The batch root folder is read from a short-lived main form's private field, so the
            // imports land where the forms look.
            string root = new Func<string>(() => { using (ScanMainForm form = Ui.MainForm()) return Ui.Get<string>(form, "_strBatchRootFolder"); })();
            for (int i = 0; i < barcodes.Length; i++)
            {
                string file = Images.Save(source + i + ".png", Page(barcodes[i]), ImageFormat.Png);
                new VictorView().ImportImage(ref file, root, batch, new ProgressBar());
            }
            return batch;
        }

        [Fact]
        public void SeparationTypesTheBatchBuildsItsDocumentsAndSetsSeparatorsApart()
        {
            // Pages: batch barcode, Letter barcode, then three blank pages.
            int batch = Batch("MAILBATCH-7", "LETTER", null, null, null);
            using (ScanMainForm form = Ui.MainForm())
            {
                Ui.Find<ToolStrip>(form, "MainToolBar").Items["DocSepTB"].PerformClick();
                Assert.Equal(_mail, Convert.ToInt32(TestDb.Scalar("SELECT BatchTypeId FROM Batches WHERE ID = " + batch)));
                // Each entry is page:type:status:page-in-document. Page 1 holds the batch barcode
                // and gets no document; page 2 is the discarded Letter separator (status D); page
                // 3 starts the Letter; rule 4 starts the Form at page 4, which page 5 continues.
                Assert.Equal("1:0:A:0,2:0:D:0,3:" + _letter + ":A:1,4:" + _form + ":A:1,5:" + _form + ":A:2", TestDb.Scalar(
                    "SELECT GROUP_CONCAT(CONCAT(P.PageNo, ':', COALESCE(D.DocTypeId, 0), ':', P.Status, ':', P.DocPage) ORDER BY P.PageNo) FROM BatchDetails P LEFT JOIN Documents D ON D.ID = P.DocumentId"));
                // The third column of the batch list shows the new type name.
                Assert.Equal("Mail", Ui.Find<ListView>(form, "BatchListView").Items[0].SubItems[2].Text);
                TreeNode root = Ui.Find<TreeView>(form, "DocTreeView").Nodes[0];
                Assert.Equal(2, root.Nodes[root.Nodes.Count - 1].Nodes.Count);
                // A second run must not add documents or renumber pages: still one Letter and one
                // Form, with page 5 still the Form's second page.
                Ui.Find<ToolStrip>(form, "MainToolBar").Items["DocSepTB"].PerformClick();
                Assert.Equal(_letter + "," + _form, TestDb.Scalar("SELECT GROUP_CONCAT(DocTypeId ORDER BY ID) FROM Documents").ToString());
                Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM BatchDetails P JOIN Documents D ON D.ID = P.DocumentId WHERE P.PageNo = 5 AND P.DocPage = 2")));
                root = Ui.Find<TreeView>(form, "DocTreeView").Nodes[0];
                Assert.Equal(3, root.Nodes.Count);
            }
        }

        [Fact]
        public void ABatchWithoutBarcodesStaysUntypedAndUnchanged()
        {
            // Two blank pages give no barcode to read, and position rule 4 needs a fourth page.
            int batch = Batch(null, null);
            using (ScanMainForm form = Ui.MainForm())
            {
                Ui.Find<ToolStrip>(form, "MainToolBar").Items["DocSepTB"].PerformClick();
                Assert.Equal(0, Convert.ToInt32(TestDb.Scalar("SELECT BatchTypeId FROM Batches WHERE ID = " + batch)));
                Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM Documents")));
            }
        }

        [Fact]
        public void RulesMatchSubstringsCarryTheDiscardFlagAndSumPositionRules()
        {
            TestDb.Reset();
            IDDefinitionList list = new IDDefinitionList();
            list.AddDefinition(1, "B", "Position", "1", 5, false, 0, 0, true);
            list.AddDefinition(2, "B", "Position", "2", 6, false, 0, 0, true);
            bool discard = true;
            // With only batch Position rules, identification returns -2 and clears the discard
            // flag.
            Assert.Equal(-2, list.IdentifyBatch("none.png", "PNG", "", ref discard));
            Assert.False(discard);
            list.AddDefinition(3, "D", "Position", "3", 8, false, 4, 0, false);
            // The first argument must match the rule's 4 and the second its value 3: (4, 3) gives
            // type 8, (9, 3) gives 0.
            Assert.Equal(8, list.IdentifyDocumentByPosition(4, 3));
            Assert.Equal(0, list.IdentifyDocumentByPosition(9, 3));
            string file = Images.Save(Images.Folder() + "code.png", Page("XSEP123"), ImageFormat.Png);
            list.AddDefinition(4, "D", "Barcode", "SEP", 7, true, 4, 0, false);
            // The rule value SEP is found inside the page's XSEP123 barcode, so the match returns
            // type 7 and sets discard from the rule's true flag.
            Assert.Equal(7, list.IdentifyDocument(file, "PNG", "", 4, ref discard));
            Assert.True(discard);
            // The same barcode with 9 in place of 4 matches nothing.
            Assert.Equal(0, list.IdentifyDocument(file, "PNG", "", 9, ref discard));
        }
    }
}
