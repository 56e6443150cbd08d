/*
 * Tests of document indexing and the controls it uses. Batch builds the fixture: a batch type, a
 * Letter document type with four typed properties, lookup items, a zone, a DOCTABLE_ table with
 * one COLUMN_ per property id, two imported PNG pages and, optionally, one document holding both
 * pages. The tests then open the index tab, fill fields found by property id in IndexerPanel, and
 * check what is written to the database, the messages shown and the batch status after completion.
 * The last two tests check NumericTextBox input rules and icLookupList ordering without a form.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DocScan;
using ICClasses;
using ICControls;
using Xunit;

namespace Tests
{
    public class IndexTests
    {
        /// <summary>
        /// Ids set by Batch and read by the tests and Fill. _ref is the batch-level property whose
        /// column lives in BATCHTABLE_ of the batch type.
        /// </summary>
        private int _batch, _type, _letter, _doc, _ref, _name, _amount, _due, _kind;

        /// <summary>A separated batch: one Letter document of two pages, with typed properties and a lookup.</summary>
        private void Batch(bool separated = true)
        {
            TestDb.Reset();
            _type = TestDb.BatchType("Mail", out _ref);
            _letter = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type, ParentId) VALUES ('Letter', 'D', " + _type + ")");
            // Required is 1 or 0, only Kind gets lookup 3, and PropertyOrder is the name's length:
            // Due 3, Name and Kind 4, Amount 6.
            Func<string, string, int, int> prop = (name, type, required) => TestDb.Exec("INSERT INTO Properties (ObjectTypeId, Name, PropertyDesc, PropertyType, IsRequired, LookupId, PropertyOrder) VALUES ("
                + _letter + ", '" + name + "', '" + name + "', '" + type + "', " + required + ", " + (name == "Kind" ? 3 : 0) + ", " + name.Length + ")");
            _name = prop("Name", "STRING", 1);
            _amount = prop("Amount", "INTEGER", 0);
            _due = prop("Due", "DATE", 0);
            _kind = prop("Kind", "STRING", 0);
            // The items are inserted out of order; the index form is expected to list Advice
            // (order 1) before Bill (order 2).
            TestDb.Exec("INSERT INTO LookupItems (LookupId, ItemOrder, ItemValue) VALUES (3, 2, 'Bill'), (3, 1, 'Advice')");
            TestDb.Exec("INSERT INTO Zones (PropertyId, Name, DocTypeId, PageNo, LeftX, TopY, RightX, BottomY) VALUES (" + _name + ", 'NameZone', " + _letter + ", 1, 10, 10, 60, 40)");
            // Column names are built from the property ids, so the table matches the property rows
            // inserted above.
            TestDb.Exec("CREATE TABLE DOCTABLE_" + _letter + " (DocID INT PRIMARY KEY, COLUMN_" + _name + " NVARCHAR(50), COLUMN_" + _amount + " INT, COLUMN_" + _due + " DATETIME, COLUMN_" + _kind + " NVARCHAR(50))");
            _batch = TestDb.Exec("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES ('B1', " + _type + ", 'A', NOW())");
            string source = Images.Folder();
            string root;
            using (ScanMainForm form = Ui.MainForm()) root = Ui.Get<string>(form, "_strBatchRootFolder");
            for (int i = 0; i < 2; i++)
            {
                // The pages are 200 and 201 pixels wide and are imported in order as PageNo 1 and
                // 2.
                string file = Images.Save(source + i + ".png", Images.Page(200 + i, 300), ImageFormat.Png);
                new VictorView().ImportImage(ref file, root, _batch, new ProgressBar());
            }
            if (separated)
            {
                _doc = TestDb.Exec("INSERT INTO Documents (BatchId, Name, DocTypeId) VALUES (" + _batch + ", 'Letter1', " + _letter + ")");
                // The update has no WHERE, so every BatchDetails row joins the one document with
                // DocPage equal to PageNo, making a two-page Letter.
                TestDb.Exec("UPDATE BatchDetails SET DocumentId = " + _doc + ", DocPage = PageNo");
            }
        }

        private static Control Field(ScanMainForm form, int property)
        {
            // A control belongs to a property when its Tag is an IndexProperty with that id. Null
            // is returned when none matches, and the callers use the result unchecked.
            foreach (Control control in Ui.Find<Panel>(form, "IndexerPanel").Controls)
                if (control.Tag is IndexProperty && ((IndexProperty)control.Tag).GetPropertyID() == property)
                    return control;
            return null;
        }

        private void Fill(ScanMainForm form, string name, string amount)
        {
            // Sets the batch-level reference and all four document fields; "Bill" must be one of
            // the combo's lookup items for the selection to take.
            Field(form, _ref).Text = "R-1";
            Field(form, _name).Text = name;
            Field(form, _amount).Text = amount;
            ((DateTimePicker)Field(form, _due)).Value = new DateTime(2026, 3, 4);
            ((ComboBox)Field(form, _kind)).SelectedItem = "Bill";
        }

        [Fact]
        public void ABatchIsIndexedSavedShownAgainAndCompletedIntoMultiPageDocuments()
        {
            Batch();
            using (ScanMainForm form = Ui.MainForm())
            {
                Ui.Find<ToolStrip>(form, "MainToolBar").Items["IndexTB"].PerformClick();
                Assert.Equal(new object[] { "Advice", "Bill" }, new System.Collections.ArrayList(((ComboBox)Field(form, _kind)).Items).ToArray());
                // The label at the left of the Name field reads "Name*" because Name is required.
                Assert.Equal("Name*", Ui.Find<Panel>(form, "IndexerPanel").GetChildAtPoint(new System.Drawing.Point(12, Field(form, _name).Top + 2)).Text);
                Fill(form, "Acme", "12");
                Field(form, _name).Focus();
                // Name's zone is on page 1, so focusing the field is expected to leave the viewer
                // on page index 0.
                Assert.Equal(0, Ui.Get<icImageViewer>(form, "_currentViewer").GetCurrentImage().GetPageNo());
                Ui.Answering(() => Ui.Find<Button>(form, "SaveIndex").PerformClick(), Ui.Reply(DialogResult.Yes));
                // DATE drops the time part so the stored date compares as text; CONCAT_WS joins
                // the four columns with "|".
                Assert.Equal("Acme|12|2026-03-04|Bill", TestDb.Scalar("SELECT CONCAT_WS('|', COLUMN_" + _name + ", COLUMN_" + _amount + ", DATE(COLUMN_" + _due + "), COLUMN_" + _kind + ") FROM DOCTABLE_" + _letter + " WHERE DocID = " + _doc));
                Assert.Equal("R-1", TestDb.Scalar("SELECT COLUMN_" + _ref + " FROM BATCHTABLE_" + _type + " WHERE BatchID = " + _batch));
            }
            using (ScanMainForm form = Ui.MainForm())
            {
                // A new form must reload the saved values into the fields.
                Ui.Find<ToolStrip>(form, "MainToolBar").Items["IndexTB"].PerformClick();
                Assert.Equal("Acme", Field(form, _name).Text);
                Assert.Equal("12", Field(form, _amount).Text);
                string documents = Ui.Get<string>(form, "_strDocumentFolder");
                Ui.Answering(() => Ui.Find<ToolStrip>(form, "MainToolBar").Items["CompleteTB"].PerformClick(), Ui.Reply(DialogResult.Yes), Ui.Reply(DialogResult.OK));
                Assert.Equal("F", TestDb.Scalar("SELECT Status FROM Batches WHERE ID = " + _batch));
                // Completion answered Yes then OK sets status F and writes the document under a
                // subfolder numbered _doc / 100 (id 7 goes to folder 0) as a two-page TIF.
                string file = (documents + (_doc / 100) + "/" + TestDb.Scalar("SELECT FileName FROM Documents WHERE ID = " + _doc)).Replace('\\', '/');
                Assert.Equal(2, VictorView.GetTiffPageCount(ref file));
            }
        }

        [Fact]
        public void AnEmptyRequiredFieldOrALetterInANumberIsRefusedAndAnUnindexedBatchIsNotCompleted()
        {
            Batch();
            using (ScanMainForm form = Ui.MainForm())
            {
                Ui.Find<ToolStrip>(form, "MainToolBar").Items["IndexTB"].PerformClick();
                // An empty required Name and a letter in Amount are both reported in one message,
                // and no DOCTABLE_ row is written.
                Fill(form, "", "1x");
                Ui.Answering(() => Ui.Find<Button>(form, "SaveIndex").PerformClick(), Ui.Reply(DialogResult.Yes), Ui.Reply(DialogResult.OK));
                Assert.Equal("Letter1: Name is empty.\nLetter1: Value entered for Amount is not a valid integer. \n", Ui.Messages[Ui.Messages.Count - 1]);
                Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM DOCTABLE_" + _letter)));
                // Completion of a batch that was never indexed is refused with a message, and the
                // status stays A.
                Ui.Answering(() => Ui.Find<ToolStrip>(form, "MainToolBar").Items["CompleteTB"].PerformClick(), Ui.Reply(DialogResult.OK));
                Assert.Equal("The batch is not indexed! Please index the batch first", Ui.Messages[Ui.Messages.Count - 1]);
                Assert.Equal("A", TestDb.Scalar("SELECT Status FROM Batches WHERE ID = " + _batch));
            }
        }

        [Fact]
        public void AnUnseparatedBatchRefusesTheIndexTabButAScannerCompletesIt()
        {
            Batch(false);
            using (ScanMainForm form = Ui.MainForm())
            {
                // Without a document for its pages, the index tab is refused with a message.
                Ui.Answering(() => Ui.Find<ToolStrip>(form, "MainToolBar").Items["IndexTB"].PerformClick(), Ui.Reply(DialogResult.OK));
                Assert.Equal("The documents are not separated. Cannot index the batch before documents are separated!", Ui.Messages[Ui.Messages.Count - 1]);
            }
            // A form opened with the "Scanner" argument can still complete the unseparated batch,
            // which then gets status R.
            using (ScanMainForm form = Ui.MainForm("Scanner"))
            {
                TestDb.Call(form, "FillDocumentTree", Ui.Get<icBatch>(form, "_currentBatch"));
                Ui.Answering(() => Ui.Find<ToolStrip>(form, "MainToolBar").Items["CompleteTB"].PerformClick(), Ui.Reply(DialogResult.Yes), Ui.Reply(DialogResult.OK));
                Assert.Equal("R", TestDb.Scalar("SELECT Status FROM Batches WHERE ID = " + _batch));
            }
        }

        [Fact]
        public void ANumericBoxTakesOnlyNumbersWithinItsLimits()
        {
            NumericTextBox box = new NumericTextBox();
            // With the defaults, signed integers pass, while letters, a decimal point and the
            // ten-digit value are refused.
            Assert.True(box.IsValidInput("-123"));
            Assert.False(box.IsValidInput("12a"));
            Assert.False(box.IsValidInput("1.5"));
            Assert.False(box.IsValidInput("1234567890"));
            box.AllowNegative = false;
            Assert.False(box.IsValidInput("-1"));
            // Two decimals allow 1.25 but not 1.255; comparison operators pass only once
            // AllowOperators is set.
            box.MaxDecimals = 2;
            Assert.True(box.IsValidInput("1.25"));
            Assert.False(box.IsValidInput("1.255"));
            Assert.False(box.IsValidInput(">=5"));
            box.AllowOperators = true;
            Assert.True(box.IsValidInput(">=5"));
        }

        [Fact]
        public void TheLookupListKeepsEachLookupsValuesInOrder()
        {
            TestDb.Reset();
            // Rows for two lookups are mixed and out of order; Load must group them by LookupId in
            // ItemOrder, and an unknown id gives null.
            TestDb.Exec("INSERT INTO LookupItems (LookupId, ItemOrder, ItemValue) VALUES (2, 2, 'B'), (5, 1, 'X'), (2, 1, 'A')");
            icLookupList list = new icLookupList();
            list.Load();
            Assert.Equal(new object[] { "A", "B" }, list.GetLookup(2).GetItemList().ToArray());
            Assert.Null(list.GetLookup(9));
        }
    }
}
