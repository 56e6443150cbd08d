/*
 * Tests the scan main window's document tree against a test database, acting through the UI the
 * way a user would. Batch resets the database, adds a batch type with two document types and two
 * batches, imports four page images into the first batch and fills the tree. The tests then drag
 * pages with Drop, click buttons and answer dialogs through Ui.Answering. They check the results
 * in BatchDetails rows (read through Pages), in Documents, in image files and in node texts. Batch
 * sets the ids in _batch, _letter and _form, so each test calls it first.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DocScan;
using ICClasses;
using Xunit;

namespace Tests
{
    public class TreeTests
    {
        /// <summary>
        /// Ids of the imported batch and of the Letter and Form document types, read back in the
        /// tests' queries.
        /// </summary>
        private int _batch, _letter, _form;

        /// <summary>A typed batch of four imported pages; document types Letter and Form.</summary>
        private ScanMainForm Batch()
        {
            TestDb.Reset();
            // The 'B' row is the batch type, and the two 'D' rows are linked to it through
            // ParentId.
            int type = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type) VALUES ('Mail', 'B')");
            _letter = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type, ParentId) VALUES ('Letter', 'D', " + type + ")");
            _form = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type, ParentId) VALUES ('Form', 'D', " + type + ")");
            _batch = TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('Mail1', " + type + ", 'A', NOW())");
            // A second batch of the same type; the moved-page test takes its id to be _batch + 1.
            TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('Other', " + type + ", 'A', NOW())");
            TestDb.Exec("CREATE TABLE BATCHTABLE_" + type + " (BatchID INT PRIMARY KEY)");
            TestDb.Exec("CREATE TABLE DOCTABLE_" + _letter + " (DocID INT PRIMARY KEY)");
            TestDb.Exec("CREATE TABLE DOCTABLE_" + _form + " (DocID INT PRIMARY KEY)");
            // The window is loaded before any page is imported, which is why the tree is filled
            // again below.
            ScanMainForm form = Ui.MainForm();
            string source = Images.Folder();
            for (int i = 0; i < 4; i++)
            {
                // Each page is saved as its own PNG in the source folder, then imported into
                // _batch under the window's batch root folder.
                string file = Images.Save(source + i + ".png", Images.Page(100 + i, 100), ImageFormat.Png);
                new VictorView().ImportImage(ref file, Ui.Get<string>(form, "_strBatchRootFolder"), _batch, new ProgressBar());
            }
            TestDb.Call(form, "FillDocumentTree", Ui.Get<icBatch>(form, "_currentBatch"));
            return form;
        }

        private static TreeNode Root(ScanMainForm form)
        {
            return Ui.Find<TreeView>(form, "DocTreeView").Nodes[0];
        }

        /// <summary>
        /// Matches by prefix because the document nodes carry a suffix after the type name, such as
        /// " (Form 9)". Returns the first match among the root's children, or null.
        /// </summary>
        private static TreeNode Node(ScanMainForm form, string text)
        {
            foreach (TreeNode node in Root(form).Nodes)
                if (node.Text.StartsWith(text)) return node;
            return null;
        }

        private static void Drop(ScanMainForm form, TreeNode page, TreeNode target)
        {
            TreeView tree = Ui.Find<TreeView>(form, "DocTreeView");
            // Sets the private _sourceNode field to the dragged page before the drop handler is
            // called.
            form.GetType().GetField("_sourceNode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(form, page);
            // Drops 2 pixels into the target's bounds at its vertical middle, in screen
            // coordinates as DragEventArgs carries them. For example, bounds X=20, Y=32, Height=16
            // give client point (22, 40).
            Point point = tree.PointToScreen(new Point(target.Bounds.X + 2, target.Bounds.Y + target.Bounds.Height / 2));
            TestDb.Call(form, "DocTreeView_DragDrop", tree, new DragEventArgs(null, 0, point.X, point.Y, DragDropEffects.Move, DragDropEffects.Move));
        }

        private static string Pages(string where)
        {
            // Each row reads PageNo:flag:DocPage in ID order, joined by commas, where the flag is
            // 1 when DocumentId > 0. So "1:1:1" is page 1, in a document, as that document's page
            // 1.
            return TestDb.Scalar("SELECT GROUP_CONCAT(CONCAT(PageNo, ':', DocumentId > 0, ':', DocPage) ORDER BY ID) FROM BatchDetails WHERE " + where).ToString();
        }

        [Fact]
        public void PagesDraggedIntoDocumentsAreSavedAndShownAgainAfterARestart()
        {
            using (ScanMainForm form = Batch())
            {
                Assert.Equal(new[] { "Letter", "Form", "Uncategorized" }, new[] { Root(form).Nodes[0].Text, Root(form).Nodes[1].Text, Root(form).Nodes[2].Text });
                // A page dropped on the root node leaves the batch unchanged, so it is not dirty.
                Drop(form, Node(form, "Uncategorized").Nodes[0], Root(form));
                Assert.False(Ui.Get<icBatch>(form, "_currentBatch").IsDirty());
                Drop(form, Node(form, "Uncategorized").Nodes[0], Node(form, "Letter"));
                // Dropping on Letter's page node rather than on Letter itself; after the restart
                // this page shows as Letter's "Page 2".
                Drop(form, Node(form, "Uncategorized").Nodes[0], Node(form, "Letter").Nodes[0]);
                Drop(form, Node(form, "Uncategorized").Nodes[0], Node(form, "Form"));
                Ui.Find<TreeView>(form, "DocTreeView").SelectedNode = Node(form, "Uncategorized").Nodes[0];
                Assert.Equal(((icPage)Node(form, "Uncategorized").Nodes[0].Tag).GetFileName(), Path.GetFileName(Ui.Get<icImageViewer>(form, "_currentViewer").GetCurrentImage().GetImageFile().Replace('\\', '/')));
                Assert.True(Ui.Find<Button>(form, "SaveBatch").Enabled);
                Ui.Find<Button>(form, "SaveBatch").PerformClick();
                Assert.Equal(2L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM Documents WHERE BatchId = " + _batch)));
            }
            // A new window reads everything back from the database, as after a restart.
            using (ScanMainForm form = Ui.MainForm())
            {
                Assert.Equal(2, Node(form, "Letter (").Nodes.Count);
                Assert.EndsWith(", Page 2", Node(form, "Letter (").Nodes[1].Text);
                Assert.Single(Node(form, "Form (").Nodes.Cast<TreeNode>());
                Assert.Single(Node(form, "Uncategorized").Nodes.Cast<TreeNode>());
            }
        }

        [Fact]
        public void ADocumentAddedThroughTheDialogKeepsItsPagesOnceSaved()
        {
            using (ScanMainForm form = Batch())
            {
                Ui.Answering(() => Ui.Find<Button>(form, "AddDoc").PerformClick(), dialog =>
                {
                    // Index 1 picks Form, the second document type. The "[Type Name]" part of the
                    // name becomes the type's name, giving "Form 9".
                    Ui.Find<ComboBox>(dialog, "DocType").SelectedIndex = 1;
                    Ui.Find<TextBox>(dialog, "DocName").Text = "[Type Name] 9";
                    Ui.Find<Button>(dialog, "DocCreate").PerformClick();
                });
                Assert.Equal(_form, Convert.ToInt32(TestDb.Scalar("SELECT DocTypeId FROM Documents WHERE Name = 'Form 9'")));
                Drop(form, Node(form, "Uncategorized").Nodes[0], Node(form, "Form (Form 9)"));
                Ui.Find<Button>(form, "SaveBatch").PerformClick();
                Assert.Equal("1:1:1", Pages("DocumentId = (SELECT ID FROM Documents WHERE Name = 'Form 9')"));
                Assert.Single(Node(form, "Form (Form 9)").Nodes.Cast<TreeNode>());
                // With no document type linked to the batch type, the second Create adds no row,
                // so the count stays 1.
                TestDb.Exec("UPDATE ObjectTypes SET ParentId = 0 WHERE Type = 'D'");
                Ui.Answering(() => Ui.Find<Button>(form, "AddDoc").PerformClick(), Ui.Click("DocCreate"));
                Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM Documents")));
            }
        }

        [Fact]
        public void ADeletedPageIsGoneAndTheOthersRenumbered()
        {
            using (ScanMainForm form = Batch())
            {
                // Page images live in a folder named by the batch id under the root folder.
                string folder = Ui.Get<string>(form, "_strBatchRootFolder").Replace('\\', '/') + _batch + "/";
                string file = (string)TestDb.Scalar("SELECT FileName FROM BatchDetails WHERE BatchId = " + _batch + " AND PageNo = 2");
                Ui.Find<TreeView>(form, "DocTreeView").SelectedNode = Node(form, "Uncategorized").Nodes[1];
                // Press moves the focus from the tree to the button before clicking, and the
                // confirmation box is answered Yes.
                Ui.Answering(() => Ui.Press(Ui.Find<TreeView>(form, "DocTreeView"), Ui.Find<Button>(form, "PageDelete")), Ui.Reply(DialogResult.Yes));
                // The three pages left are renumbered 1 to 3, and none of them is in a document.
                Assert.Equal("1:0:0,2:0:0,3:0:0", Pages("BatchId = " + _batch));
                Assert.Equal(3, Node(form, "Uncategorized").Nodes.Count);
                Assert.False(File.Exists(folder + file));
                Assert.Equal(3, Directory.GetFiles(folder).Length);
            }
        }

        [Fact]
        public void AMovedPageGoesToTheOtherBatchWithItsImage()
        {
            using (ScanMainForm form = Batch())
            {
                string root = Ui.Get<string>(form, "_strBatchRootFolder").Replace('\\', '/');
                int other = _batch + 1;
                // Gives the other batch a page 1, so the moved page is appended as page 2.
                TestDb.Exec("INSERT INTO BatchDetails (BatchId, PageNo, Format, FileName) VALUES (" + other + ", 1, 'PNG', 'x.png')");
                Ui.Find<TreeView>(form, "DocTreeView").SelectedNode = Node(form, "Uncategorized").Nodes[0];
                string file = (string)TestDb.Scalar("SELECT FileName FROM BatchDetails WHERE BatchId = " + _batch + " AND PageNo = 1");
                Ui.Answering(() => Ui.Press(Ui.Find<TreeView>(form, "DocTreeView"), Ui.Find<Button>(form, "MovePage")), Ui.Click("AddToBatch"));
                // The moved page keeps its earlier, lower-ID row, so in ID order it reads 2 before
                // the inserted row's 1.
                Assert.Equal("2:0:0,1:0:0", Pages("BatchId = " + other));
                Assert.Equal("1:0:0,2:0:0,3:0:0", Pages("BatchId = " + _batch));
                // The image moves from the old batch folder to the new one.
                Assert.True(File.Exists(root + other + "/" + file));
                Assert.False(File.Exists(root + _batch + "/" + file));
            }
        }
    }
}
