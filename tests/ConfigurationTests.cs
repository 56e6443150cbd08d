/*
 * Tests the configuration and licence dialogs, the licence key helpers, the help and About
 * actions, and the installer step that writes the connection string. Settings are kept in the
 * database's Configuration table. Ui.Restart is used to check that saved values are read back by
 * the next start. Two helpers work below the form layer: ManualName takes the manual's file name
 * out of the method body of ICUtil.ApplicationHelp, and Viewers polls /proc to find the process
 * that opened the manual.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using DocScan;
using ICClasses;
using Xunit;

namespace Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void TheConfigurationDialogShowsTheSettingsAndSavesThemForTheNextStart()
        {
            TestDb.Reset();
            TestDb.Exec("INSERT INTO Configuration (ConfigName, ConfigValue) VALUES ('BatchDefinition Prefix', 'Inv_')");
            // Images.Folder is used as a prefix with names appended directly, so it must end in a
            // separator.
            string folder = Images.Folder() + "batches";
            using (frmConfiguration dialog = new frmConfiguration())
            {
                dialog.Show();
                // Text boxes are addressed by their position among the dialog's text boxes. The
                // asserts after the restart show that 0 is the batch folder, 3 the batch prefix
                // and 5 the default profile.
                Assert.Equal("Inv_", FieldText(dialog, 3));
                SetField(dialog, 0, folder);
                SetField(dialog, 3, "Order_");
                SetField(dialog, 5, "7");
                // OK is found by its caption and clicked to save the values.
                foreach (Control control in dialog.Controls)
                    if (control is Button && control.Text == "OK") ((Button)control).PerformClick();
            }
            // Values are checked first in the database, then after Ui.Restart in the configuration
            // object built at start-up.
            DataAccess db = ControlManager.Instance.GetDBManager();
            Assert.Equal("Order_", db.GetConfiguration("BatchDefinition Prefix"));
            Assert.Equal("7", db.GetConfiguration("Current Profile"));
            Ui.Restart();
            Assert.Equal("Order_", ControlManager.Instance.GetBaseConfigurationObj.BatchPrefix);
            // The saved folder comes back with a trailing backslash appended.
            Assert.Equal(folder + "\\", ControlManager.Instance.GetBaseConfigurationObj.BatchFolder);
            Assert.Equal(7, ControlManager.Instance.GetBaseConfigurationObj.DefaultProfile);
        }

        private static string FieldText(Form dialog, int index)
        {
            return Fields(dialog)[index].Text;
        }

        private static void SetField(Form dialog, int index, string text)
        {
            Fields(dialog)[index].Text = text;
        }

        /// <summary>
        /// Collects text boxes in Controls order, from the dialog's top level only, so boxes nested
        /// in containers are neither counted nor indexed.
        /// </summary>
        private static System.Collections.Generic.List<TextBox> Fields(Form dialog)
        {
            System.Collections.Generic.List<TextBox> boxes = new System.Collections.Generic.List<TextBox>();
            foreach (Control control in dialog.Controls)
                if (control is TextBox) boxes.Add((TextBox)control);
            return boxes;
        }

        [Fact]
        public void TheLicenceDialogShowsTheEvaluationKeyAndRefusesAMistypedOne()
        {
            TestDb.Reset();
            // Opening and closing the main form once leaves a licence key in Configuration, which
            // the test then reads back.
            using (ScanMainForm form = Ui.MainForm()) { }
            string key = ControlManager.Instance.GetDBManager().GetConfiguration("License Key");
            // Controls[0] holds the licence summary, Controls[1] the key entry and Controls[2] the
            // button that submits it.
            using (icLicenseInfo dialog = new icLicenseInfo(1, key))
            {
                dialog.Show();
                Assert.Contains("License Type: Evaluation", dialog.Controls[0].Text);
                Assert.Contains("Days Left: ", dialog.Controls[0].Text);
                // Swapping digits gives a mistyped key. Once the error message is acknowledged,
                // both the dialog and the stored configuration still hold the original key.
                dialog.Controls[1].Text = key.Replace('0', '1');
                Ui.Answering(() => ((Button)dialog.Controls[2]).PerformClick(), Ui.Reply(DialogResult.OK));
                Assert.Equal(key, dialog.GetLicenseKey());
                Assert.Equal(key, ControlManager.Instance.GetDBManager().GetConfiguration("License Key"));
            }
            // A dialog constructed with the mistyped key reports an empty key.
            using (icLicenseInfo dialog = new icLicenseInfo(1, key.Replace('0', '1')))
                Assert.Equal("", dialog.GetLicenseKey());
        }

        [Fact]
        public void AMistypedStoredKeyEndsInTheErrorAndTheDialogAndCancelClosesTheProgram()
        {
            TestDb.Reset();
            TestDb.Exec("INSERT INTO Configuration (ConfigName, ConfigValue) VALUES ('First Time', 'NO'), ('License Key', '0010F-40202-10102-00001-0050C-00D0E-0C02X')");
            Ui.Restart();
            using (ScanMainForm form = new ScanMainForm())
            {
                // The first reply acknowledges the licence error and the second cancels the
                // licence dialog, after which the form must be disposed.
                Ui.Answering(() => form.Show(), Ui.Reply(DialogResult.OK), Ui.Reply(DialogResult.Cancel));
                Assert.StartsWith("iCapture has not detected a valid license", Ui.Messages[Ui.Messages.Count - 1]);
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void LicenceKeysAreFormattedAndCheckedForProductAndType()
        {
            string key = icLicense.CreateFormattedLicenseKey(1, 4, 1, 15, "iCapture");
            string plain = icLicense.GetUnFormattedLicenseKey(key);
            // The plain key is 35 characters long, and formatting it again must give back the
            // formatted key.
            Assert.Equal(35, plain.Length);
            Assert.Equal(key, icLicense.GetFormattedLicenseKey(plain));
            string message = "";
            string other = key;
            // Checked against product code 2, the key gives -40 and a message naming the other
            // product. An empty key gives -11, and a changed last character gives some negative
            // code.
            Assert.Equal(-40, icLicense.EvaluateLicense(2, ref other, ref message));
            Assert.Equal("Invalid iSearch license key", message);
            string empty = "";
            Assert.Equal(-11, icLicense.EvaluateLicense(1, ref empty, ref message));
            string mistyped = key.Substring(0, key.Length - 1) + "X";
            Assert.True(icLicense.EvaluateLicense(1, ref mistyped, ref message) < 0);
        }

        [Fact]
        public void HelpOpensTheManualOrSaysItIsMissingAndAboutCloses()
        {
            Assert.EndsWith("/", ICUtil.GetApplicationDirectory());
            // The folder has no Help manual yet, so ApplicationHelp reports it missing in a
            // message box, answered with OK.
            Ui.Answering(() => ICUtil.ApplicationHelp(Images.Folder()), Ui.Reply(DialogResult.OK));
            Assert.Equal("Cannot find the Ihelp file in the application directory", Ui.Messages[Ui.Messages.Count - 1]);
            string folder = Images.Folder();
            // The manual's name is taken from ApplicationHelp itself, keeping only its file-name
            // part, so the test never repeats the literal.
            string manual = folder + "Help/" + Path.GetFileName(ManualName().Replace('\\', '/'));
            Directory.CreateDirectory(folder + "Help");
            // A minimal one-page PDF, just enough for a viewer to open.
            File.WriteAllText(manual, "%PDF-1.1\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj 2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj " +
                "3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 300 200]>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n");
            ICUtil.ApplicationHelp(folder);
            // Waits up to ten seconds, 100 tenths, for a process whose command line names both the
            // manual and the viewer. Every match is killed so no window outlives the test.
            System.Collections.Generic.List<int> viewers = Viewers(manual, "mupdf", 100);
            Assert.True(viewers.Count > 0, "no viewer shows " + manual);
            foreach (int pid in viewers)
                System.Diagnostics.Process.GetProcessById(pid).Kill();
            using (About about = new About())
            {
                Assert.Equal(Application.ProductName + "\nVersion 1.0.0", about.Controls[0].Text);
                Assert.Equal("iCapture", Application.ProductName);
                // The About dialog is closed from inside ShowDialog by clicking its AcceptButton.
                Ui.Answering(() => about.ShowDialog(), form => ((Button)form.AcceptButton).PerformClick());
            }
        }

        /// <summary>The manual's file name, as ICUtil.ApplicationHelp holds it.</summary>
        private static string ManualName()
        {
            System.Reflection.MethodInfo help = typeof(ICUtil).GetMethod("ApplicationHelp");
            byte[] il = help.GetMethodBody().GetILAsByteArray();
            // Walks the IL for byte 0x72, the ldstr opcode, followed by a four-byte token whose
            // top byte 0x70 marks the user-string heap. Each such token is resolved to its
            // literal, and the first one ending in .pdf is returned, or null if none does. The
            // bound i + 4 < il.Length keeps the token read inside the array.
            for (int i = 0; i + 4 < il.Length; i++)
            {
                string text = il[i] == 0x72 && il[i + 4] == 0x70 ? help.Module.ResolveString(BitConverter.ToInt32(il, i + 1)) : "";
                if (text.EndsWith(".pdf")) return text;
            }
            return null;
        }

        /// <summary>The processes whose command line names the file and the program, looked for up to the given tenths of a second.</summary>
        private static System.Collections.Generic.List<int> Viewers(string file, string program, int tenths)
        {
            System.Collections.Generic.List<int> found = new System.Collections.Generic.List<int>();
            // Each pass reads the cmdline of every numeric /proc entry and passes stop once one
            // finds a match, sleeping 100 ms after each pass. A process that vanishes mid-scan
            // raises IOException and is skipped.
            for (int t = 0; t < tenths && found.Count == 0; t++, System.Threading.Thread.Sleep(100))
                foreach (string dir in Directory.GetDirectories("/proc"))
                {
                    int pid;
                    string command;
                    if (!int.TryParse(Path.GetFileName(dir), out pid)) continue;
                    try { command = File.ReadAllText(dir + "/cmdline"); }
                    catch (IOException) { continue; }
                    if (command.Contains(file) && command.Contains(program)) found.Add(pid);
                }
            return found;
        }

        [Fact]
        public void TheInstallerWritesTheConnectionStringIntoTheProgramsConfig()
        {
            string folder = Images.Folder();
            // The installer is pointed at this folder through targetdir, so the program and its
            // config are copied there under the installed file name.
            File.Copy(typeof(ScanMainForm).Assembly.Location + ".config", folder + "iCapture.Desktop.exe.config");
            File.Copy(typeof(ScanMainForm).Assembly.Location, folder + "iCapture.Desktop.exe");
            MyInstaller installer = new MyInstaller();
            installer.Context = new InstallContext();
            installer.Context.Parameters["targetdir"] = folder;
            // Param1 carries the connection string, which must end up as a value attribute in the
            // copied config.
            installer.Context.Parameters["Param1"] = "Driver={X};Server=localhost;";
            Ui.Answering(() => installer.Install(new Hashtable()), Ui.Reply(DialogResult.OK));
            Assert.Contains("value=\"Driver={X};Server=localhost;\"", File.ReadAllText(folder + "iCapture.Desktop.exe.config"));
        }
    }
}
