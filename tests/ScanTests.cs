/*
 * Scans through the DocScan main form with the folder scanner, then saves, selects and deletes
 * scan profiles through the profile dialog. The scan test points the scanner at a prepared folder
 * through ICAPTURE_SCAN_FOLDER before the form opens and counts the BatchDetails rows of the
 * batch, so each count includes the pages of earlier calls. The profile test opens a second form
 * to check that a profile recorded as current in Configuration is loaded at start.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DocScan;
using ICClasses;
using Xunit;

namespace Tests
{
    public class ScanTests
    {
        /// <summary>A scan folder of two full pages with a blank page between them.</summary>
        private static string ScanFolder()
        {
            string folder = Images.Folder();
            // A fixed seed makes the noise, and so the blank-page measure, the same on every run.
            Random random = new Random(7);
            for (int i = 1; i <= 3; i++)
            {
                Bitmap page = new Bitmap(800, 800, PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    // Page 2 stays white; pages 1 and 3 get 20000 scattered 2x2 black squares.
                    if (i != 2)
                        for (int k = 0; k < 20000; k++)
                            g.FillRectangle(Brushes.Black, random.Next(800), random.Next(800), 2, 2);
                }
                Images.Save(folder + "page" + i + ".png", page, ImageFormat.Png);
            }
            return folder;
        }

        private static long Pages(int batch)
        {
            return Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM BatchDetails WHERE BatchId = " + batch));
        }

        [Fact]
        public void AScanBringsTheFeedersPagesDropsBlankOnesOrScansOnePageWithoutTheFeeder()
        {
            TestDb.Reset();
            Environment.SetEnvironmentVariable("ICAPTURE_SCAN_FOLDER", ScanFolder());
            int batch = TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('B1', 0, 'A', NOW())");
            using (ScanMainForm form = Ui.MainForm())
            {
                Assert.Contains("iCapture Folder Scanner", Ui.Find<ComboBox>(form, "ScannerBox").Items.Cast<object>().Select(o => o.ToString()));
                Ui.Find<ComboBox>(form, "ScannerBox").Text = "iCapture Folder Scanner";
                // With the feeder on, all three pages are scanned; blank removal then decides what
                // is kept.
                Ui.Find<CheckBox>(form, "UseADFCheck").Checked = true;
                Ui.Find<CheckBox>(form, "BPRemoveCheck").Checked = true;
                // With blank removal on and threshold 5, the blank page 2 is dropped, leaving 2
                // pages.
                Ui.Find<TextBox>(form, "BlankThreshold").Text = "5";
                TestDb.Call(form, "ScanDocumentsToBatch");
                Assert.Equal(2L, Pages(batch));
                TreeNode root = Ui.Find<TreeView>(form, "DocTreeView").Nodes[0];
                // The last node under the root holds the two kept pages.
                Assert.Equal(2, root.Nodes[root.Nodes.Count - 1].Nodes.Count);
                Ui.Find<CheckBox>(form, "BPRemoveCheck").Checked = false;
                TestDb.Call(form, "ScanDocumentsToBatch");
                // With blank removal off all three pages are added: 2 + 3 = 5.
                Assert.Equal(5L, Pages(batch));
                Ui.Find<CheckBox>(form, "UseADFCheck").Checked = false;
                TestDb.Call(form, "ScanDocumentsToBatch");
                // Without the feeder a single page is scanned: 5 + 1 = 6.
                Assert.Equal(6L, Pages(batch));
                // The highest stored format value is TIF.
                Assert.Equal("TIF", TestDb.Scalar("SELECT MAX(Format) FROM BatchDetails"));
            }
            Environment.SetEnvironmentVariable("ICAPTURE_SCAN_FOLDER", null);
        }

        private static Action<Form> Choose(string name, string button)
        {
            // Selects only the row whose second column shows the profile name, then clicks the
            // named dialog button.
            return dialog =>
            {
                ListView list = Ui.Find<ListView>(dialog, "ProfileListView");
                foreach (ListViewItem item in list.Items)
                    item.Selected = item.SubItems[1].Text == name;
                Ui.Find<Button>(dialog, button).PerformClick();
            };
        }

        [Fact]
        public void ProfilesAreSavedAsNewSelectedSavedAndDeletedButNotTheDefault()
        {
            TestDb.Reset();
            using (ScanMainForm form = Ui.MainForm())
            {
                Ui.Find<TextBox>(form, "ProfileNameBox").Text = "Colour";
                Ui.Find<ComboBox>(form, "ColorList").Text = "Color";
                Ui.Answering(() => Ui.Find<Button>(form, "SaveNewProfile").PerformClick(), Ui.Reply(DialogResult.OK));
                Ui.Answering(() => Ui.Find<Button>(form, "SaveNewProfile").PerformClick(), Ui.Reply(DialogResult.OK));
                // Saving the same name again is refused, and the table keeps one Colour row.
                Assert.Equal("Another profile with the same name exists. Please change the name and save again!", Ui.Messages[Ui.Messages.Count - 1]);
                Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM ScanProfiles WHERE Name = 'Colour'")));
                int id = Convert.ToInt32(TestDb.Scalar("SELECT ID FROM ScanProfiles WHERE Name = 'Colour'"));

                Ui.Find<TextBox>(form, "ProfileNameBox").Text = "Other";
                // Selecting Colour overwrites the typed name and restores its saved colour
                // setting.
                Ui.Answering(() => Ui.Find<Button>(form, "SelectProfile").PerformClick(), Choose("Colour", "Select"));
                Assert.Equal("Colour", Ui.Find<TextBox>(form, "ProfileNameBox").Text);
                Assert.Equal("Color", Ui.Find<ComboBox>(form, "ColorList").Text);

                Ui.Find<ComboBox>(form, "ResolutionList").Text = "300";
                // Yes answers the question SaveProfile asks and OK the message after it; the new
                // resolution then reaches the stored row.
                Ui.Answering(() => Ui.Find<Button>(form, "SaveProfile").PerformClick(), Ui.Reply(DialogResult.Yes), Ui.Reply(DialogResult.OK));
                Assert.Equal(300, Convert.ToInt32(TestDb.Scalar("SELECT Resolution FROM ScanProfiles WHERE ID = " + id)));

                // Marking the profile as current makes the next form open with it.
                TestDb.Exec("INSERT INTO Configuration (ConfigName, ConfigValue) VALUES ('Current Profile', '" + id + "')");
            }
            using (ScanMainForm form = Ui.MainForm())
            {
                Assert.Equal("Colour", Ui.Find<TextBox>(form, "ProfileNameBox").Text);
                // The Default profile from TestDb.Reset stays while Colour is deleted, leaving one
                // row; the two OK replies answer the messages those deletes raise.
                Ui.Answering(() => Ui.Find<Button>(form, "SelectProfile").PerformClick(),
                    dialog => { Choose("Default", "Delete")(dialog); Choose("Colour", "Delete")(dialog); dialog.DialogResult = DialogResult.Cancel; },
                    Ui.Reply(DialogResult.OK), Ui.Reply(DialogResult.OK));
                Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM ScanProfiles")));
                Assert.Equal("Profile successfully deleted", Ui.Messages[Ui.Messages.Count - 1]);
            }
        }
    }
}
