/*
 * Drives the iMask main form through a zone-editing round: a sample TIFF is imported for a
 * document type, a zone is drawn on its second page for the first property, and that zone is
 * stored in Zones. A second form, started fresh by Start, must rebuild the tree and page selection
 * from the database, then delete the zone and reset the document's sample. Rectangles are drawn by
 * calling the form's private DisplayCroppedImage through TestDb.Call, and dialogs are answered
 * through Ui.Answering.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using ICClasses;
using iMask;
using Xunit;

namespace Tests
{
    public class MaskTests
    {
        private static iMaskMainForm Start()
        {
            Ui.Restart();
            iMaskMainForm form = new iMaskMainForm();
            form.Show();
            return form;
        }

        private static TreeView Tree(Form form)
        {
            return Ui.Find<TreeView>(form, "DocumentTree");
        }

        [Fact]
        public void ASampleIsImportedAZoneDrawnOnPageTwoShownAgainDeletedAndTheDocumentReset()
        {
            TestDb.Reset();
            int letter = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type) VALUES ('Letter', 'D')");
            // Name gets PropertyOrder 1, so it is expected as the first child of the type node.
            int name = TestDb.Exec("INSERT INTO Properties (ObjectTypeId, Name, PropertyOrder) VALUES (" + letter + ", 'Name', 1)");
            TestDb.Exec("INSERT INTO Properties (ObjectTypeId, Name, PropertyOrder) VALUES (" + letter + ", 'Date', 2)");
            string sample = Images.Tif(Images.Folder() + "sample.tif", 2, 400, 600);
            using (iMaskMainForm form = Start())
            {
                Assert.Equal("Letter", Tree(form).Nodes[0].Text);
                Ui.Answering(() => Ui.Find<Button>(form, "ImportFile").PerformClick(), Ui.ChooseFile(sample));
                Ui.Answering(() => Ui.Find<Button>(form, "SaveDocument").PerformClick(), Ui.Reply(DialogResult.OK));
                Assert.Equal("Imported Document Sample File", Ui.Messages[Ui.Messages.Count - 1]);
                Tree(form).SelectedNode = Tree(form).Nodes[0];
                // With the type node selected, drawing is refused and a prompt asks for a
                // property.
                Ui.Answering(() => TestDb.Call(form, "DisplayCroppedImage", new Point(5, 5), new Point(50, 50)), Ui.Reply(DialogResult.OK));
                Assert.Equal("Please select property to add zone.", Ui.Messages[Ui.Messages.Count - 1]);
                Tree(form).SelectedNode = Tree(form).Nodes[0].Nodes[0];
                Assert.Equal(2, Ui.Find<ComboBox>(form, "PageCombo").Items.Count);
                // Index 1 is the second page; the zone's stored PageNo below is 1.
                Ui.Find<ComboBox>(form, "PageCombo").SelectedIndex = 1;
                bool offered = true;
                Ui.Answering(() => TestDb.Call(form, "DisplayCroppedImage", new Point(5, 5), new Point(50, 50)), dialog =>
                {
                    // The dialog for adding a zone is expected to hide both the print and the save
                    // button.
                    offered = Ui.Find<Button>(dialog, "PrintImage").Visible || Ui.Find<Button>(dialog, "SaveToFile").Visible;
                    Ui.Find<TextBox>(dialog, "ZoneName").Text = "NameZone";
                    Ui.Find<Button>(dialog, "AddToBatch").PerformClick();
                });
                Assert.False(offered);
                // CONCAT_WS joins name, page and type with bars.
                Assert.Equal("NameZone|1|" + letter, TestDb.Scalar("SELECT CONCAT_WS('|', Name, PageNo, DocTypeId) FROM Zones WHERE PropertyId = " + name));
                Ui.Answering(() => TestDb.Call(form, "DisplayCroppedImage", new Point(5, 5), new Point(50, 50)), Ui.Reply(DialogResult.OK));
                // A second zone for the same property is refused.
                Assert.Equal("Only one zone can be added per property.", Ui.Messages[Ui.Messages.Count - 1]);
            }
            using (iMaskMainForm form = Start())
            {
                TreeNode zone = Tree(form).Nodes[0].Nodes[0].Nodes[0];
                Assert.Equal("NameZone", zone.Text);
                Tree(form).SelectedNode = zone;
                // Selecting the reloaded zone brings back its page.
                Assert.Equal(1, Ui.Find<ComboBox>(form, "PageCombo").SelectedIndex);
                Assert.Equal(name, Convert.ToInt32(TestDb.Scalar("SELECT PropertyId FROM Zones")));
                Ui.Find<Button>(form, "DeleteZone").PerformClick();
                Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM Zones")));
                Assert.Empty(Tree(form).Nodes[0].Nodes[0].Nodes.Cast<TreeNode>());
                Tree(form).SelectedNode = Tree(form).Nodes[0];
                // Yes confirms the reset, which removes the stored sample rows.
                Ui.Answering(() => Ui.Find<Button>(form, "ResetDocument").PerformClick(), Ui.Reply(DialogResult.Yes));
                Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM DocumentSamples")));
            }
        }
    }
}
