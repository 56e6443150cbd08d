/*
 * Exercises the batch list, batch creation, batch editing and batch deletion of the scanning main
 * form against a freshly reset test database. Each test calls TestDb.Reset and seeds rows with raw
 * SQL through TestDb.Exec, whose result the tests use as the new row's ID. It then opens the form
 * with Ui.MainForm and reaches private members by name through TestDb.Call, Ui.Get or reflection.
 * Dialogs raised by those calls go to the handlers passed to Ui.Answering, and the outcome is
 * checked both in the database and in the form's controls.
 */
using System.Linq;
using System.Windows.Forms;
using DocScan;
using ICClasses;
using Xunit;

namespace Tests
{
    public class BatchTests
    {
        /// <summary>
        /// Inserts a batch row straight into Batches without going through the form. The values are
        /// concatenated into the SQL text, so name and status must not contain a single quote.
        /// </summary>
        private static void AddBatch(string name, int type, string status)
        {
            TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('" + name + "', " + type + ", '" + status + "', NOW())");
        }

        [Fact]
        public void TheBatchListShowsTheStatusesOfTheUserType()
        {
            TestDb.Reset();
            int prop;
            int type = TestDb.BatchType("Invoices", out prop);
            // M1 uses batch type 0, which has no definition, so its type column later shows
            // <Unknown>.
            AddBatch("A1", type, "A"); AddBatch("M1", 0, "M"); AddBatch("I1", type, "I"); AddBatch("F1", type, "F");
            using (ScanMainForm form = Ui.MainForm("Desktop"))
            {
                ListView list = Ui.Find<ListView>(form, "BatchListView");
                // The Desktop user type sees three of the four batches. The asserts show rows in
                // insertion order, with the batch name in sub-item 1 and the type name in sub-item
                // 2.
                Assert.Equal(3, list.Items.Count);
                Assert.Equal("A1", list.Items[0].SubItems[1].Text);
                Assert.Equal("Invoices", list.Items[0].SubItems[2].Text);
                Assert.Equal("<Unknown>", list.Items[1].SubItems[2].Text);
                // Each row's Tag holds its icBatch, so the batch type can be read back from the
                // list item itself.
                Assert.Equal(type, ((icBatch)list.Items[2].Tag).GetBatchType());
                // _userType is private and is read when the list is filled, so the test switches
                // it by reflection and refills the list instead of reopening the form.
                form.GetType().GetField("_userType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(form, "Scanner");
                TestDb.Call(form, "FillBatchList", 0);
                // Cast here is the ListViewExtensions helper below, which lets Assert.Single take
                // the non-generic item collection.
                Assert.Single(list.Items.Cast());
                Assert.Equal("A1", list.Items[0].SubItems[1].Text);
            }
        }

        [Fact]
        public void ABatchIsCreatedThroughTheDialogWithItsIndexValuesThenWithoutTheDialog()
        {
            TestDb.Reset();
            int prop;
            int type = TestDb.BatchType("Invoices", out prop);
            // Adds a required DATE batch property to the Invoices type. Its returned ID names the
            // column COLUMN_<id>, which the next statement adds to that type's BATCHTABLE_<type>
            // table.
            int date = TestDb.Exec("INSERT INTO Properties (ObjectTypeId, Name, PropertyDesc, PropertyType, IsRequired, IsBatchProperty) VALUES (" + type + ", 'Received', 'Received On', 'DATE', 1, 1)");
            TestDb.Exec("ALTER TABLE BATCHTABLE_" + type + " ADD COLUMN_" + date + " DATETIME");
            // Set inside the dialog handler so the control count can be asserted after the dialog
            // has closed; -1 would mean the handler never ran.
            int controls = -1;
            using (ScanMainForm form = Ui.MainForm())
            {
                Ui.Answering(() => TestDb.Call(form, "CreateNewBatch"), dialog =>
                {
                    Assert.Equal("Batch_1", Ui.Find<TextBox>(dialog, "BatchName").Text);
                    Assert.Equal(1, Ui.Find<ComboBox>(dialog, "BatchType").SelectedIndex);
                    controls = Ui.Find<Panel>(dialog, "IndexerPanel").Controls.Count;
                    // Only editable text boxes get the reference value. The date field is not
                    // typed into, and the query below expects it to be stored as today's date.
                    foreach (Control control in Ui.Find<Panel>(dialog, "IndexerPanel").Controls)
                        if (control is TextBox && !((TextBox)control).ReadOnly) control.Text = "REF-7";
                    Ui.Find<TextBox>(dialog, "BatchName").Text = "First";
                    // With ShowBatchWindow ticked, the new batch is expected to become the form's
                    // _selectedBatch.
                    Ui.Find<CheckBox>(dialog, "ShowBatchWindow").Checked = true;
                    Ui.Find<Button>(dialog, "BatchCreate").PerformClick();
                });
                int first = System.Convert.ToInt32(TestDb.Scalar("SELECT ID FROM Batches WHERE Name = 'First' AND Status = 'A' AND BatchTypeId = " + type));
                Assert.Equal(first, Ui.Get<int>(form, "_selectedBatch"));
                Assert.Equal(5, controls);
                // CONCAT_WS joins the text property and the date part of the DATETIME column with
                // '|', so both index values are checked by one query.
                Assert.Equal("REF-7|" + System.DateTime.Today.ToString("yyyy-MM-dd"), TestDb.Scalar("SELECT CONCAT_WS('|', COLUMN_" + prop + ", DATE(COLUMN_" + date + ")) FROM BATCHTABLE_" + type + " WHERE BatchID = " + first));
                // A second call with no dialog handler creates a batch without the dialog, reusing
                // the previous type and naming it Batch_ plus the next ID. For example, if the
                // first batch got ID 1, the second is named Batch_2.
                TestDb.Call(form, "CreateNewBatch");
                Assert.Equal(type, System.Convert.ToInt32(TestDb.Scalar("SELECT BatchTypeId FROM Batches WHERE Name = 'Batch_" + (first + 1) + "'")));
                Assert.Equal(2, Ui.Find<ListView>(form, "BatchListView").Items.Count);
            }
        }
    }

    /// <summary>
    /// Covers editing and deleting the form's current batch, with the confirmations answered
    /// through Ui.Reply.
    /// </summary>
    public class BatchEditTests
    {
        [Fact]
        public void ABatchIsRenamedRetypedWithItsDocumentsDroppedAndItsIndexValueSaved()
        {
            TestDb.Reset();
            int prop1, prop2;
            int type1 = TestDb.BatchType("Invoices", out prop1);
            int type2 = TestDb.BatchType("Orders", out prop2);
            // B1 starts as an Invoices batch holding one document, so the retype below has a
            // document to drop.
            int batch = TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('B1', " + type1 + ", 'A', NOW())");
            TestDb.Exec("INSERT INTO Documents (BatchId, Name, DocTypeId) VALUES (" + batch + ", 'D1', 0)");
            using (ScanMainForm form = Ui.MainForm())
            {
                Ui.Answering(() => TestDb.Call(form, "EditSelectedBatch"), dialog =>
                {
                    Ui.Find<TextBox>(dialog, "BatchName").Text = "Renamed";
                    // Combo index 2 must be Orders, as the stored type is then checked against
                    // type2.
                    Ui.Find<ComboBox>(dialog, "BatchType").SelectedIndex = 2;
                    foreach (Control control in Ui.Find<Panel>(dialog, "IndexerPanel").Controls)
                        if (control is TextBox && !((TextBox)control).ReadOnly) control.Text = "ORD-1";
                    Ui.Find<Button>(dialog, "BatchSave").PerformClick();
                }, Ui.Reply(DialogResult.Yes));
                Assert.Equal("Renamed", TestDb.Scalar("SELECT Name FROM Batches WHERE ID = " + batch));
                Assert.Equal(type2, System.Convert.ToInt32(TestDb.Scalar("SELECT BatchTypeId FROM Batches WHERE ID = " + batch)));
                Assert.Equal(0L, System.Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM Documents")));
                // After the retype the index value lands in the Orders table, under that type's
                // own property column.
                Assert.Equal("ORD-1", TestDb.Scalar("SELECT COLUMN_" + prop2 + " FROM BATCHTABLE_" + type2 + " WHERE BatchID = " + batch));
                Assert.Equal("Orders", Ui.Find<ListView>(form, "BatchListView").Items[0].SubItems[2].Text);
                // Cancelling the edit dialog must leave the saved name unchanged.
                Ui.Answering(() => TestDb.Call(form, "EditSelectedBatch"), Ui.Reply(DialogResult.Cancel));
                Assert.Equal("Renamed", TestDb.Scalar("SELECT Name FROM Batches WHERE ID = " + batch));
            }
        }

        [Fact]
        public void DeletingABatchRemovesItsRowsAndItsFolder()
        {
            TestDb.Reset();
            int batch = TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('B1', 0, 'A', NOW())");
            // A page row in BatchDetails that the delete must remove together with the batch.
            TestDb.Exec("INSERT INTO BatchDetails (BatchId, PageNo, Format, FileName) VALUES (" + batch + ", 1, 'TIF', 'p.tif')");
            using (ScanMainForm form = Ui.MainForm())
            {
                // The batch folder is the root folder with the batch ID appended directly.
                // Backslashes are turned into forward slashes before each file-system call.
                string folder = Ui.Get<string>(form, "_strBatchRootFolder") + batch;
                System.IO.Directory.CreateDirectory(folder.Replace('\\', '/'));
                // The current batch is marked dirty so the test can see whether a refused delete
                // leaves its state alone.
                Ui.Get<icBatch>(form, "_currentBatch").MarkDirty();
                // Answering No keeps everything: the batch stays dirty and the document tree still
                // has its single node.
                Ui.Answering(() => TestDb.Call(form, "DeleteBatch"), Ui.Reply(DialogResult.No));
                Assert.True(Ui.Get<icBatch>(form, "_currentBatch").IsDirty());
                Assert.Single(Ui.Find<TreeView>(form, "DocTreeView").Nodes.Cast<TreeNode>());
                // Answering Yes removes the batch row, its detail rows, its folder and its list
                // entry.
                Ui.Answering(() => TestDb.Call(form, "DeleteBatch"), Ui.Reply(DialogResult.Yes));
                Assert.Equal(0L, System.Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM Batches")));
                Assert.Equal(0L, System.Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM BatchDetails")));
                Assert.False(System.IO.Directory.Exists(folder.Replace('\\', '/')));
                Assert.Empty(Ui.Find<ListView>(form, "BatchListView").Items.Cast());
            }
        }
    }

    static class ListViewExtensions
    {
        /// <summary>
        /// Yields each item as object so xUnit collection asserts can take the non-generic
        /// ListViewItemCollection. A call to Cast without a type argument binds here rather than to
        /// Enumerable.Cast&lt;T&gt;.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<object> Cast(this ListView.ListViewItemCollection items)
        {
            foreach (object item in items) yield return item;
        }
    }
}
