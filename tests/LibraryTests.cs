/*
 * Exercises the shared library classes without the application forms: INI settings, character-zone
 * lists, TIFF copying and cropping, the multi-page viewer, the indexer's search SQL, the database
 * helper, string encryption, exception formatting and utility conversions. Tests that build rows
 * call TestDb.Reset first and feed IDs returned by TestDb.Exec into later inserts and lookups,
 * while the database-helper test empties its own tables instead.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ICClasses;
using LanneRa.Database;
using LanneRa.Exceptions;
using LanneRa.Misc;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void AnIniValueWrittenIsReadBackTruncatedAt254AndAMissingKeyReadsEmpty()
        {
            ICINIHelper ini = new ICINIHelper(Images.Folder() + "settings.ini");
            ini.IniWriteValue("Scan", "Folder", "/tmp/scans");
            // The second write to the same key replaces the first.
            ini.IniWriteValue("Scan", "Folder", "/tmp/other");
            ini.IniWriteValue("View", "Note", new string('x', 300));
            Assert.Equal("/tmp/other", ini.IniReadValue("Scan", "Folder"));
            // The 300-character value comes back cut to 254 characters.
            Assert.Equal(254, ini.IniReadValue("View", "Note").Length);
            // A key never written reads as an empty string, not null.
            Assert.Equal("", ini.IniReadValue("Scan", "Missing"));
        }

        [Fact]
        public void CharacterZonesOfAZoneAreLoadedAndFoundById()
        {
            TestDb.Reset();
            int first = TestDb.Exec("INSERT INTO CharacterZones (ZoneID, CharacterOrder, LeftX, TopY, RightX, BottomY, OCRType, DataType) VALUES (4, 2, 10, 20, 30, 40, 'ICR', 'N')");
            // This row belongs to zone 5, which loading zone 4 must leave out.
            TestDb.Exec("INSERT INTO CharacterZones (ZoneID, CharacterOrder, LeftX, TopY, RightX, BottomY) VALUES (5, 1, 1, 1, 2, 2)");
            icCharacterZoneList list = new icCharacterZoneList(4);
            list.Load();
            Assert.Single(list);
            Assert.NotNull(list.GetCharacterZone(first));
            // first + 1 is expected to be the zone-5 row's ID, so a null here shows the lookup
            // searches only the loaded list, not the table.
            Assert.Null(list.GetCharacterZone(first + 1));
        }

        [Fact]
        public void APageIsCopiedAndARectangleCutToABitmap()
        {
            TestDb.Reset();
            string folder = Images.Folder();
            string tif = Images.Tif(folder + "two.tif", 2);
            string copy = folder + "copy.tif";
            // Page argument 1 on the two-page file is expected to yield a one-page copy.
            new VictorView().CopyImageFile("TIF", ref tif, 1, ref copy);
            Assert.Equal(1, VictorView.GetTiffPageCount(ref copy));
            string png = Images.Save(folder + "p.png", Images.Page(200, 300), ImageFormat.Png);
            string cut = "";
            // Corner points are inclusive: 19 - 0 + 1 = 20 wide and 9 - 0 + 1 = 10 high, the size
            // checked below; 0 means success, and cut receives the written file's path.
            Assert.Equal(0, new VictorView().CropImageToBitmapFile("PNG", ref png, 0, new Point(0, 0), new Point(19, 9), folder, ref cut));
            // Reading from a memory copy of the bytes keeps the Bitmap from holding the file open.
            using (Bitmap bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(cut))))
            {
                Assert.Equal(new Size(20, 10), bmp.Size);
                Assert.True(Images.IsDark(bmp, 5, 5));
            }
        }

        [Fact]
        public void AViewerTakesEachPageOfAMultiPageTiffAndReportsTheCurrentOne()
        {
            TestDb.Reset();
            string tif = Images.Tif(Images.Folder() + "three.tif", 3);
            Panel panel = new Panel { Width = 300, Height = 300 };
            ComboBox pages = new ComboBox();
            icImageViewer viewer = new icImageViewer(new PictureBox(), panel, new TrackBar(), new Label(), new Button(), new Button(), new Button(), new Button());
            viewer.SetNavigationControls(new Button(), new Button(), pages);
            // Each of the three pages becomes one entry in the page combo box.
            viewer.AddMultiPageTiff(tif);
            Assert.Equal(3, pages.Items.Count);
            // ViewPage and GetCurrentPageInfo share page numbering, so viewing page 2 reports 2
            // along with the file path and its format.
            Assert.True(viewer.ViewPage(2, 0, 0));
            string file = "", format = "";
            Assert.Equal(2, viewer.GetCurrentPageInfo(ref file, ref format));
            Assert.Equal(tif, file);
            Assert.Equal("TIF", format);
        }

        [Fact]
        public void TheSearchIndexerBuildsSqlThatFindsTheMatchingDocuments()
        {
            TestDb.Reset();
            int type = TestDb.Exec("INSERT INTO ObjectTypes (Name, Type) VALUES ('Letter', 'D')");
            int name = TestDb.Exec("INSERT INTO Properties (ObjectTypeId, Name, PropertyDesc, PropertyType) VALUES (" + type + ", 'Name', 'Name', 'STRING')");
            int amount = TestDb.Exec("INSERT INTO Properties (ObjectTypeId, Name, PropertyDesc, PropertyType) VALUES (" + type + ", 'Amount', 'Amount', 'INTEGER')");
            // Index values live in a table named DOCTABLE_<type id> with one COLUMN_<property id>
            // per property, and DocTypeId defaults to the type.
            TestDb.Exec("CREATE TABLE DOCTABLE_" + type + " (DocID INT PRIMARY KEY, DocTypeId INT NOT NULL DEFAULT " + type + ", COLUMN_" + name + " NVARCHAR(50), COLUMN_" + amount + " INT)");
            string[,] documents = { { "Acme Ltd", "5" }, { "Acme Inc", "50" }, { "Other", "70" } };
            for (int doc = 1; doc <= 3; doc++)
            {
                // Index 0 is taken as Name and index 1 as Amount, the order in which the
                // properties were inserted.
                DocIndexer indexer = new DocIndexer(doc, type, "", false);
                ((IndexProperty)indexer.GetPropertyList()[0]).SetIndexValue(documents[doc - 1, 0]);
                ((IndexProperty)indexer.GetPropertyList()[1]).SetIndexValue(documents[doc - 1, 1]);
                indexer.SaveIndexData();
            }
            // Acme matches documents 1 and 2, and >=10 keeps amounts 50 and 70 but not 5, so only
            // document 2 meets both conditions.
            DocIndexer search = new DocIndexer(0, type, "", true);
            ((IndexProperty)search.GetPropertyList()[0]).SetIndexValue("Acme");
            ((IndexProperty)search.GetPropertyList()[1]).SetIndexValue(">=10");
            string select = "", from = "", where = "", message = "";
            // 0 means success; the FROM and WHERE parts filled by ref are then run as a plain
            // query.
            Assert.Equal(0, search.GetSearchSQL(ref select, ref from, ref where, ref message));
            DataTable found = new DatabaseHelper(TestDb.ConnectionString, Providers.ODBC).ExecuteDataTable("SELECT DocID FROM " + from + " WHERE " + where);
            // Cast is the extension defined at the end of this file.
            Assert.Single(found.Rows.Cast());
            Assert.Equal(2, Convert.ToInt32(found.Rows[0][0]));
            Assert.Equal(0, search.ValidateIndexData(ref message, "Letter"));
            Assert.Equal(2, search.GetSchemaTable().Rows.Count);
            ((IndexProperty)search.GetPropertyList()[1]).SetIndexValue(">ten");
            // A non-numeric comparison on the INTEGER property makes the SQL build return 1.
            Assert.Equal(1, search.GetSearchSQL(ref select, ref from, ref where, ref message));
        }

        [Fact]
        public void TheDatabaseHelperRunsEachKindOfCallAndWrapsFailures()
        {
            // No TestDb.Reset here; the test clears LookupItems and DOCTABLE_0 itself.
            DatabaseHelper db = new DatabaseHelper(TestDb.ConnectionString, Providers.ODBC);
            Assert.True(db.CheckDataBaseConnection());
            db.ExecuteNonQuery("DELETE FROM LookupItems");
            // The added value fills the ? marker of the next command run.
            db.AddParameter("?", "V1");
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO LookupItems (LookupId, ItemValue) VALUES (1, ?)"));
            Assert.Equal(1, Convert.ToInt32(db.ExecuteScalar("SELECT COUNT(*) FROM LookupItems")));
            Assert.Equal("V1", db.ExecuteDataSet("SELECT ItemValue FROM LookupItems").Tables[0].Rows[0][0]);
            db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS DOCTABLE_0 (DocID INT, COLUMN_1 NVARCHAR(9), COLUMN_2 DATETIME)");
            db.ExecuteNonQuery("DELETE FROM DOCTABLE_0");
            // A C# null and DBNull.Value are both stored as SQL NULL; the check adds two IS NULL
            // tests, each 1 when true, giving 2.
            db.AddParameter("?", null);
            db.AddParameter("?", DBNull.Value);
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO DOCTABLE_0 VALUES (1, ?, ?)"));
            Assert.Equal(2L, Convert.ToInt64(db.ExecuteScalar("SELECT (COLUMN_1 IS NULL) + (COLUMN_2 IS NULL) FROM DOCTABLE_0")));
            // KeepOpen lets the reader go on reading after ExecuteReader returns.
            using (var reader = db.ExecuteReader("SELECT ItemValue FROM LookupItems", LanneRa.Database.ConnectionState.KeepOpen))
                Assert.True(reader.Read());
            db.Dispose();
            // A fresh helper's GetSchema call fails and is wrapped in a BaseDataException with
            // this fixed message.
            BaseDataException schema = Assert.Throws<BaseDataException>(() => new DatabaseHelper(TestDb.ConnectionString, Providers.ODBC).GetSchema("Tables", new string[0]));
            Assert.Equal("Get Schema failed", schema.Message);
            // Unusable credentials make the check throw instead of returning false.
            Assert.Throws<BaseDataException>(() => new DatabaseHelper("Driver={MariaDB Unicode};Server=localhost;Uid=nobody;Pwd=x;", Providers.ODBC).CheckDataBaseConnection());
            Assert.Throws<BaseDataException>(() => new DatabaseHelper(TestDb.ConnectionString, (Providers)9));
        }

        [Fact]
        public void AnEncryptedConnectionStringIsDecryptedAndExceptionsFormatTheirChain()
        {
            // The encrypted text differs from the input, is recognised as encrypted and decrypts
            // back to it.
            string secret = Util.EncryptString(TestDb.ConnectionString);
            Assert.NotEqual(TestDb.ConnectionString, secret);
            Assert.True(Util.CheckStringEncrypted(secret));
            Assert.Equal(TestDb.ConnectionString, Util.DecryptString(secret));
            ICClasses.Configuration.IConfigurationHandler config = new ICClasses.Configuration.IConfigurationHandler();
            config.DatabaseConnectionString = secret;
            // The property takes encrypted text and reads back plain.
            Assert.Equal(TestDb.ConnectionString, config.DatabaseConnectionString);
            Assert.Equal("Pwd=Gr\u00fc\u00dfe", Util.DecryptString(Util.EncryptString("Pwd=Gr\u00fc\u00dfe")));
            byte[] damaged = Convert.FromBase64String(secret);
            // Dropping the last ciphertext byte keeps the text valid Base64 but undecryptable, so
            // the getter throws ConfiguratorException.
            config.DatabaseConnectionString = Convert.ToBase64String(damaged, 0, damaged.Length - 1);
            Assert.Throws<ICClasses.Exceptions.ConfiguratorException>(() => config.DatabaseConnectionString);
            string text = BaseException.Format(null, 3, "Top", new Exception("Outer", new Exception("Inner")));
            Assert.Contains("Top", text);
            // Chained exceptions are numbered from 1, outer to inner, one per line.
            Assert.Contains("1) Outer\n2) Inner", text);
            Assert.Contains("exception was not chained", BaseException.Format(null, 0, "Alone", null));
        }

        [Fact]
        public void TheUtilityConversionsFollowTheirRules()
        {
            string folder = Images.Folder() + "made/here";
            // A nested path under the test folder is accepted; an empty path is rejected.
            Assert.True(ICUtil.ValidateFolder(folder));
            Assert.False(ICUtil.ValidateFolder(""));
            Assert.Equal("tif", ICUtil.GetFileExtension("Scan.TIF"));
            // With no dot the whole name comes back, lowercased.
            Assert.Equal("readme", ICUtil.GetFileExtension("README"));
            Assert.Equal("C:\\A\\", ICUtil.AppendSlash("C:\\A"));
            Assert.Equal("\\", ICUtil.AppendSlash(""));
            Assert.True(ICUtil.isNumeric("-42"));
            Assert.False(ICUtil.isNumeric("3.5"));
            Assert.True(ICUtil.StringToBoolean("yes"));
            Assert.False(ICUtil.StringToBoolean("no"));
            TestDb.Reset();
            // The conversions that follow run after the control manager has built its database
            // manager on the reset database.
            ControlManager.Instance.GetDBManager();
            Assert.Equal("1", ICUtil.BooleanToString(true));
            Assert.Equal("BIT", ICUtil.GetDataTypeName("boolean"));
            // An unknown type name gives the <ERROR> marker.
            Assert.Equal("<ERROR>", ICUtil.GetDataTypeName("blob"));
            Assert.Null(ICUtil.LoadConfigurations().config);
        }
    }

    static class RowsExtensions
    {
        /// <summary>
        /// Yields each row as an object so that xUnit can count DataRowCollection rows.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<object> Cast(this DataRowCollection rows)
        {
            foreach (object row in rows) yield return row;
        }
    }
}
