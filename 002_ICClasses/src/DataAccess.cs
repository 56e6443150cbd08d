using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.IO;
using LanneRa.Database;
using ICClasses.Configuration;

namespace ICClasses
{
    /// <summary>
    /// All database work of both programs, on LanneRa's DatabaseHelper. Values go in as parameters;
    /// the helper clears them after every call.
    /// </summary>
    public class DataAccess
    {
        private static string _strProviderName = "";
        private DatabaseHelper _dbHelper;
        private int _iColumnCount = 0;

        public DataAccess()
        {
            IConfigurationHandler config = (IConfigurationHandler)ConfigurationManager.GetSection("IConfiguration");
            _strProviderName = config.DatabaseProviderName;
            _dbHelper = new DatabaseHelper(config.DatabaseConnectionString, GetProvider(_strProviderName));
        }

        private static Providers GetProvider(string strProviderName)
        {
            switch (strProviderName)
            {
                case "System.Data.SqlClient": return Providers.SqlServer;
                case "System.Data.OleDb": return Providers.OleDb;
                case "System.Data.OracleClient": return Providers.Oracle;
                case "System.Data.Odbc": return Providers.ODBC;
            }
            return Providers.ConfigDefined;
        }

        /// <summary>
        /// "SQL" for the servers that take quoted dates and 1/0 booleans; "ACCESS" for OleDb.
        /// </summary>
        public static string GetDatabaseType()
        {
            return _strProviderName == "System.Data.OleDb" ? "ACCESS" : "SQL";
        }

        private DataTable Select(string strSQL, params object[] values)
        {
            foreach (object value in values)
                _dbHelper.AddParameter("?", value);
            return _dbHelper.ExecuteDataTable(strSQL);
        }

        private int Execute(string strSQL, params object[] values)
        {
            foreach (object value in values)
                _dbHelper.AddParameter("?", value);
            return _dbHelper.ExecuteNonQuery(strSQL);
        }

        private int Scalar(string strSQL, params object[] values)
        {
            foreach (object value in values)
                _dbHelper.AddParameter("?", value);
            object result = _dbHelper.ExecuteScalar(strSQL);
            return (result == null || result == DBNull.Value) ? 0 : Convert.ToInt32(result);
        }

        public DataRowCollection FillList(string strTable, string strSQL)
        {
            DataTable table = _dbHelper.ExecuteDataTable(strSQL);
            table.TableName = strTable;
            _iColumnCount = table.Columns.Count;
            return table.Rows;
        }

        /// <summary>
        /// The column count of the last FillList.
        /// </summary>
        public int GetCount()
        {
            return _iColumnCount;
        }

        #region Configuration
        public string GetConfiguration(string strName)
        {
            DataTable table = Select("SELECT ConfigValue FROM Configuration WHERE ConfigName = ? ORDER BY ID DESC", strName);
            if (table.Rows.Count <= 0)
                return "<EMPTY>";
            return table.Rows[0][0].ToString();
        }

        public void AddConfiguration(string strName, string strValue)
        {
            Execute("INSERT INTO Configuration (ConfigName, ConfigValue) VALUES (?, ?)", strName, strValue);
        }

        public void UpdateConfiguration(string strName, string strValue)
        {
            if (Execute("UPDATE Configuration SET ConfigValue = ? WHERE ConfigName = ?", strValue, strName) <= 0
                && GetConfiguration(strName) == "<EMPTY>")
                AddConfiguration(strName, strValue);
        }

        /// <summary>
        /// Stores each value under the name IConfigurator.LoadDBConfig reads back.
        /// </summary>
        public void UpdateAllConfiguration(string strBatchFolder, int iDefaultProfile, string strBatchPrefix, string strTempFolder,
                                           bool bDoNotShowWindow, int iDefaultBatchType, string strDocFolder)
        {
            UpdateConfiguration("BatchDefinition Folder", strBatchFolder);
            UpdateConfiguration("Current Profile", iDefaultProfile.ToString());
            UpdateConfiguration("BatchDefinition Prefix", strBatchPrefix);
            UpdateConfiguration("Temp Folder", strTempFolder);
            UpdateConfiguration("Show BatchDefinition Window", bDoNotShowWindow ? "NO" : "YES");
            UpdateConfiguration("BatchDefinition Type", iDefaultBatchType.ToString());
            UpdateConfiguration("Document Folder", strDocFolder);
        }
        #endregion

        #region Scan Profiles
        public void AddScanProfile(string strName, string strScanner, string strFormat, string strColor, int iResolution, string strPaperSize,
                                   int iBrightness, int iContrast, int iBPThreshold, bool bShowUI, bool bBPRemove, bool bUseADF)
        {
            Execute("INSERT INTO ScanProfiles (Name, Scanner, Format, Color, Resolution, PaperSize, Brightness, Contrast, BPThreshold, ShowUI, RemoveBP, UseADF, Status) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, 'A')",
                strName, strScanner, strFormat, strColor, iResolution, strPaperSize, iBrightness, iContrast, iBPThreshold, bShowUI, bBPRemove, bUseADF);
        }

        public void UpdateScanProfile(int iID, string strName, string strScanner, string strFormat, string strColor, int iResolution, string strPaperSize,
                                      int iBrightness, int iContrast, int iBPThreshold, bool bShowUI, bool bBPRemove, bool bUseADF)
        {
            Execute("UPDATE ScanProfiles SET Name = ?, Scanner = ?, Format = ?, Color = ?, Resolution = ?, PaperSize = ?, Brightness = ?, Contrast = ?, BPThreshold = ?, ShowUI = ?, RemoveBP = ?, UseADF = ? WHERE ID = ?",
                strName, strScanner, strFormat, strColor, iResolution, strPaperSize, iBrightness, iContrast, iBPThreshold, bShowUI, bBPRemove, bUseADF, iID);
        }

        public int DeleteScanProfile(int iID)
        {
            return Execute("DELETE FROM ScanProfiles WHERE ID = ?", iID);
        }
        #endregion

        #region Object Types
        public DataTable SelectObjectTypesByType(string strType)
        {
            return Select("SELECT ID AS Id, Name FROM ObjectTypes WHERE Type = ? ORDER BY ID", strType);
        }

        public DataTable SelectCommittedObjectTypesByType(string strType)
        {
            return Select("SELECT ID AS Id, Name FROM ObjectTypes WHERE Type = ? AND Committed = 1 ORDER BY ID", strType);
        }

        public DataTable SelectDocumentObjectsByBatchType(int iBatchType)
        {
            return Select("SELECT ID AS Id, Name FROM ObjectTypes WHERE Type = 'D' AND ParentId = ? ORDER BY ID", iBatchType);
        }

        public string GetObjectTypeNameFromID(int iID)
        {
            DataTable table = Select("SELECT Name FROM ObjectTypes WHERE ID = ?", iID);
            return table.Rows.Count > 0 ? table.Rows[0][0].ToString() : "";
        }

        public DataTable SelectAllObjectIdentifications()
        {
            return Select("SELECT ID, Type, Method, Value, BatchTypeId, DocTypeId, Discard, ParentObject, ZoneId FROM ObjectIdentifications ORDER BY ID");
        }
        #endregion

        #region Batches
        private const string BATCH_COLUMNS = "SELECT B.ID AS Id, B.Name, COALESCE(T.Name, '<Unknown>') AS BatchTypeName, B.CreatedOn, B.BatchTypeId FROM Batches B LEFT JOIN ObjectTypes T ON T.ID = B.BatchTypeId";

        public DataTable SelectBatchesByStatus(string strStatus)
        {
            return Select(BATCH_COLUMNS + " WHERE B.Status = ? ORDER BY B.ID", strStatus);
        }

        public DataTable SelectBatchesByStatuses(string[] statuses)
        {
            string strMarks = String.Join(", ", Array.ConvertAll(statuses, s => "?"));
            return Select(BATCH_COLUMNS + " WHERE B.Status IN (" + strMarks + ") ORDER BY B.ID", (object[])statuses);
        }

        public int GetMaxBatchNumber()
        {
            return Scalar("SELECT MAX(ID) FROM Batches");
        }

        public string GetDefaultBatchPrefix()
        {
            return ControlManager.Instance.GetBaseConfigurationObj.BatchPrefix;
        }

        /// <summary>
        /// A batch starts in the status its creator's list shows: A for Scanner and Desktop users,
        /// M for the others.
        /// </summary>
        public void AddBatch(string strName, int iBatchType)
        {
            string strUserType = ControlManager.Instance.GetBaseConfigurationObj.UserType;
            string strStatus = (strUserType == "Scanner" || strUserType == "Desktop") ? "A" : "M";
            Execute("INSERT INTO Batches (Name, BatchTypeId, Status, CreatedOn) VALUES (?, ?, ?, ?)", strName, iBatchType, strStatus, DateTime.Now);
        }

        /// <summary>
        /// "" for the name or status and -1 for the type leave that column as it is.
        /// </summary>
        public void UpdateBatch(int iBatchID, string strName, int iBatchType, string strStatus)
        {
            if (strName.Length > 0)
                Execute("UPDATE Batches SET Name = ? WHERE ID = ?", strName, iBatchID);
            if (iBatchType >= 0)
                Execute("UPDATE Batches SET BatchTypeId = ? WHERE ID = ?", iBatchType, iBatchID);
            if (strStatus.Length > 0)
                Execute("UPDATE Batches SET Status = ? WHERE ID = ?", strStatus, iBatchID);
        }

        public void DeleteBatch(int iBatchID, string strBatchRootFolder)
        {
            DeleteAllBatchDocuments(iBatchID);
            Execute("DELETE FROM BatchDetails WHERE BatchId = ?", iBatchID);
            Execute("DELETE FROM Batches WHERE ID = ?", iBatchID);
            string strFolder = strBatchRootFolder + iBatchID;
            if (Directory.Exists(strFolder))
                Directory.Delete(strFolder, true);
        }

        public void DeleteAllBatchDocuments(int iBatchID)
        {
            Execute("UPDATE BatchDetails SET DocumentId = 0, DocPage = 0 WHERE BatchId = ?", iBatchID);
            Execute("DELETE FROM Documents WHERE BatchId = ?", iBatchID);
        }
        #endregion

        #region Pages
        public void AddNewBatchDetail(int iBatchID, string strFormat, string strFileName)
        {
            int iPageNo = GetMaxPageNumberForBatch(iBatchID) + 1;
            Execute("INSERT INTO BatchDetails (BatchId, PageNo, Format, FileName, DocumentId, DocPage, Status) VALUES (?, ?, ?, ?, 0, 0, 'A')",
                iBatchID, iPageNo, strFormat, strFileName);
        }

        public int GetMaxPageNumberForBatch(int iBatchID)
        {
            return Scalar("SELECT MAX(PageNo) FROM BatchDetails WHERE BatchId = ?", iBatchID);
        }

        public DataTable SelectBatchDetailWithDocTypeForBatch(int iBatchID)
        {
            return Select("SELECT P.ID AS Id, P.PageNo, P.Format, P.FileName, P.DocumentId, P.DocPage, P.Status, D.DocTypeId, D.Name AS DocName " +
                "FROM BatchDetails P LEFT JOIN Documents D ON D.ID = P.DocumentId WHERE P.BatchId = ? ORDER BY P.DocPage, P.PageNo, P.ID", iBatchID);
        }

        public DataTable SelectBatchDetailsByDocumentAndStatus(int iDocID, string strStatus)
        {
            return Select("SELECT FileName, Format FROM BatchDetails WHERE DocumentId = ? AND Status = ? ORDER BY DocPage", iDocID, strStatus);
        }

        /// <summary>
        /// Batch 0 keeps the page's batch. The two strings are not stored.
        /// </summary>
        public void UpdateBatchDetail(int iPageID, int iBatchID, int iPageNo, string strFormat, string strFileName)
        {
            if (iBatchID > 0)
                Execute("UPDATE BatchDetails SET BatchId = ? WHERE ID = ?", iBatchID, iPageID);
            Execute("UPDATE BatchDetails SET PageNo = ? WHERE ID = ?", iPageNo, iPageID);
        }

        public void UpdateDocumentDetail(int iPageID, int iDocID, int iDocPage)
        {
            Execute("UPDATE BatchDetails SET DocumentId = ?, DocPage = ? WHERE ID = ?", iDocID, iDocPage, iPageID);
        }

        /// <summary>
        /// The page's row goes, and its file in the batch folder with it.
        /// </summary>
        public void DeleteBatchDetail(int iPageID)
        {
            DataTable pages = Select("SELECT BatchId, FileName FROM BatchDetails WHERE ID = ?", iPageID);
            Execute("DELETE FROM BatchDetails WHERE ID = ?", iPageID);
            foreach (DataRow page in pages.Rows)
            {
                string strFile = GetPageFile(ControlManager.Instance.GetBaseConfigurationObj.BatchFolder, Convert.ToInt32(page["BatchId"]), page);
                if (File.Exists(strFile))
                    File.Delete(strFile);
            }
        }

        /// <summary>
        /// Numbers the batch's pages 1..n in their present order.
        /// </summary>
        public void UpdateBatchDetailPageNumbers(int iBatchID)
        {
            DataTable pages = Select("SELECT ID FROM BatchDetails WHERE BatchId = ? ORDER BY PageNo, ID", iBatchID);
            int iPageNo = 1;
            foreach (DataRow row in pages.Rows)
                Execute("UPDATE BatchDetails SET PageNo = ? WHERE ID = ?", iPageNo++, Convert.ToInt32(row[0]));
        }
        #endregion

        #region Documents
        public int GetMaxDocumentNumber()
        {
            return Scalar("SELECT MAX(ID) FROM Documents");
        }

        public void AddDocument(int iBatchID, string strName, int iDocType)
        {
            Execute("INSERT INTO Documents (BatchId, Name, DocTypeId) VALUES (?, ?, ?)", iBatchID, strName, iDocType);
        }

        /// <summary>
        /// Named as the New Document dialog names one: the type's name and the next number.
        /// </summary>
        public int CreateNewDocument(int iBatchID, int iDocType)
        {
            AddDocument(iBatchID, GetObjectTypeNameFromID(iDocType) + (GetMaxDocumentNumber() + 1), iDocType);
            return Scalar("SELECT MAX(ID) FROM Documents WHERE BatchId = ? AND DocTypeId = ?", iBatchID, iDocType);
        }

        public int GetDocumentOfTypeAndNameForBatch(int iBatchID, int iDocType, string strName)
        {
            return Scalar("SELECT MAX(ID) FROM Documents WHERE BatchId = ? AND DocTypeId = ? AND Name = ?", iBatchID, iDocType, strName);
        }

        public DataTable GetDocumentsForBatch(int iBatchID)
        {
            return Select("SELECT ID, DocTypeId, Name AS DocName, FileName FROM Documents WHERE BatchId = ? ORDER BY ID", iBatchID);
        }

        public bool IsDocumentExistForBatch(int iBatchID)
        {
            return Scalar("SELECT COUNT(*) FROM Documents WHERE BatchId = ?", iBatchID) > 0;
        }

        /// <summary>
        /// The pages leave the document; with bDeletePages they are deleted too.
        /// </summary>
        public void DeleteDocument(int iDocID, bool bDeletePages)
        {
            if (bDeletePages)
                Execute("DELETE FROM BatchDetails WHERE DocumentId = ?", iDocID);
            else
                Execute("UPDATE BatchDetails SET DocumentId = 0, DocPage = 0 WHERE DocumentId = ?", iDocID);
            Execute("DELETE FROM Documents WHERE ID = ?", iDocID);
        }

        public void UpdateDocumentFile(int iDocID, string strFileName)
        {
            Execute("UPDATE Documents SET FileName = ? WHERE ID = ?", strFileName, iDocID);
        }
        #endregion

        #region Index Data
        public DataTable SelectDocProperties(int iObjectType)
        {
            return Select("SELECT P.ID AS Id, P.ID AS PropertyId, P.PropertyOrder, P.IsRequired, " +
                "COALESCE((SELECT MIN(Z.ID) FROM Zones Z WHERE Z.PropertyId = P.ID), 0) AS ZoneId, P.PropertyType, P.PropertyDesc, P.Length, P.LookupId, " +
                "P.IsBatchProperty, P.Name AS PropertyName FROM Properties P WHERE P.ObjectTypeId = ? ORDER BY P.PropertyOrder, P.ID", iObjectType);
        }

        /// <summary>
        /// The values come as the indexer's controls show them: dates as dd-MMM-yyyy, booleans as
        /// TRUE or FALSE.
        /// </summary>
        public DataTable SelectColumnsFromTableByKey(string strTable, string strKeyColumn, int iKey)
        {
            DataTable table = Select("SELECT * FROM " + strTable + " WHERE " + strKeyColumn + " = ?", iKey);
            DataTable text = new DataTable(strTable);
            foreach (DataColumn column in table.Columns)
                text.Columns.Add(column.ColumnName, typeof(string));
            foreach (DataRow row in table.Rows)
            {
                DataRow textRow = text.NewRow();
                for (int i = 0; i < table.Columns.Count; i++)
                    textRow[i] = row[i] is DateTime ? ((DateTime)row[i]).ToString("dd-MMM-yyyy")
                        : row[i] is bool ? row[i].ToString().ToUpper() : row[i].ToString();
                text.Rows.Add(textRow);
            }
            return text;
        }

        /// <summary>
        /// Reads the names from an empty result, since the ODBC schema calls fail under Mono.
        /// </summary>
        public ArrayList GetColumnList(string strTable)
        {
            ArrayList columns = new ArrayList();
            foreach (DataColumn column in _dbHelper.ExecuteDataTable("SELECT * FROM " + strTable + " WHERE 1 = 0").Columns)
                columns.Add(column.ColumnName);
            return columns;
        }

        private static object GetTypedValue(IndexProperty property)
        {
            string strValue = property.GetIndexValue().Trim();
            if (strValue.Length <= 0)
                return DBNull.Value;
            switch (property.GetDataType().ToUpper())
            {
                case "INTEGER": return int.Parse(strValue);
                case "DOUBLE": return double.Parse(strValue);
                case "DATE": return DateTime.Parse(strValue);
                case "BOOLEAN": return ICUtil.StringToBoolean(strValue);
            }
            return strValue;
        }

        private void AddIndexParameters(IndexProperty[] properties)
        {
            foreach (IndexProperty property in properties)
                _dbHelper.AddParameter("?", GetTypedValue(property));
        }

        public void InsertIndexData(string strTable, string strKeyColumn, int iKey, IndexProperty[] properties)
        {
            string strColumns = strKeyColumn;
            string strMarks = "?";
            foreach (IndexProperty property in properties)
            {
                strColumns += ", COLUMN_" + property.GetPropertyID();
                strMarks += ", ?";
            }
            _dbHelper.AddParameter("?", iKey);
            AddIndexParameters(properties);
            _dbHelper.ExecuteNonQuery("INSERT INTO " + strTable + " (" + strColumns + ") VALUES (" + strMarks + ")");
        }

        public void UpdateIndexData(string strTable, string strKeyColumn, int iKey, IndexProperty[] properties)
        {
            if (properties.Length <= 0)
                return;
            string strSet = "";
            foreach (IndexProperty property in properties)
                strSet += (strSet.Length > 0 ? ", " : "") + "COLUMN_" + property.GetPropertyID() + " = ?";
            AddIndexParameters(properties);
            _dbHelper.AddParameter("?", iKey);
            _dbHelper.ExecuteNonQuery("UPDATE " + strTable + " SET " + strSet + " WHERE " + strKeyColumn + " = ?");
        }
        #endregion

        #region Zones
        public DataTable SelectAllZones()
        {
            return Select("SELECT ID AS Id, Name, LeftX, TopY, RightX, BottomY, DocTypeId, PageNo FROM Zones ORDER BY ID");
        }

        public DataTable SelectAllCharacterZones(int iZoneID)
        {
            return Select("SELECT ID AS Id, ZoneID, CharacterOrder, LeftX, TopY, RightX, BottomY, OCRType, DataType FROM CharacterZones WHERE ZoneID = ? ORDER BY CharacterOrder", iZoneID);
        }

        public DataTable SelectDocTypeSamples()
        {
            return Select("SELECT T.ID, T.Name, COALESCE(S.SampleFile, '') AS SampleFile FROM ObjectTypes T LEFT JOIN DocumentSamples S ON S.DocTypeId = T.ID WHERE T.Type = 'D' ORDER BY T.ID");
        }

        public DataTable SelectDocumentPropertyNames(int iDocType)
        {
            return Select("SELECT ID, Name FROM Properties WHERE ObjectTypeId = ? ORDER BY PropertyOrder, ID", iDocType);
        }

        public DataTable SelectDocumentPropertyZones(int iPropertyID)
        {
            return Select("SELECT ID, Name, LeftX, TopY, RightX, BottomY, DocTypeId, PageNo FROM Zones WHERE PropertyId = ? ORDER BY ID", iPropertyID);
        }

        public bool DocTypeSampleExists(int iDocType)
        {
            return Scalar("SELECT COUNT(*) FROM DocumentSamples WHERE DocTypeId = ?", iDocType) > 0;
        }

        public int AddDocumentSample(int iDocType, string strSampleFile)
        {
            return Execute("INSERT INTO DocumentSamples (DocTypeId, SampleFile) VALUES (?, ?)", iDocType, strSampleFile);
        }

        public int UpdateDocumentSample(int iDocType, string strSampleFile)
        {
            return Execute("UPDATE DocumentSamples SET SampleFile = ? WHERE DocTypeId = ?", strSampleFile, iDocType);
        }

        public void DeleteDocumentSample(int iDocType, bool bDeleteZones)
        {
            if (bDeleteZones)
                Execute("DELETE FROM Zones WHERE DocTypeId = ?", iDocType);
            Execute("DELETE FROM DocumentSamples WHERE DocTypeId = ?", iDocType);
        }

        public void AddZone(int iPropertyID, string strName, int iDocType, int iPageNo, int iLeft, int iTop, int iRight, int iBottom)
        {
            Execute("INSERT INTO Zones (PropertyId, Name, DocTypeId, PageNo, LeftX, TopY, RightX, BottomY) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                iPropertyID, strName, iDocType, iPageNo, iLeft, iTop, iRight, iBottom);
        }

        public void DeleteZoneByName(string strName)
        {
            Execute("DELETE FROM Zones WHERE Name = ?", strName);
        }
        #endregion

        #region Separation
        private string GetPageFile(string strBatchRoot, int iBatchID, DataRow page)
        {
            return strBatchRoot + iBatchID + "\\" + page["FileName"];
        }

        private DataTable SelectPages(int iBatchID)
        {
            return Select("SELECT ID, Format, FileName FROM BatchDetails WHERE BatchId = ? ORDER BY PageNo, ID", iBatchID);
        }

        /// <summary>
        /// The first page a batch rule identifies types the batch; 0 when none does.
        /// </summary>
        public int IdentifyBatch(int iBatchID, ObjectTypeList objectTypes, IDDefinitionList idDefinitions, string strBatchRoot, string strTempFolder)
        {
            foreach (DataRow page in SelectPages(iBatchID).Rows)
            {
                bool bDiscard = false;
                int iBatchType = idDefinitions.IdentifyBatch(GetPageFile(strBatchRoot, iBatchID, page), page["Format"].ToString(), strTempFolder, ref bDiscard);
                if (iBatchType > 0)
                {
                    UpdateBatch(iBatchID, "", iBatchType, "");
                    if (bDiscard)
                        Execute("UPDATE BatchDetails SET Status = 'D' WHERE ID = ?", Convert.ToInt32(page["ID"]));
                    return iBatchType;
                }
            }
            return 0;
        }

        /// <summary>
        /// An identified page starts a document of its type; the pages after it join that document
        /// until the next identified page. Pages before the first one stay uncategorized. The
        /// batch's earlier documents go first, so a second run gives the same documents.
        /// </summary>
        public void IdentifyDocumentsInBatch(int iBatchID, int iBatchType, IDDefinitionList idDefinitions, string strBatchRoot, string strTempFolder)
        {
            DeleteAllBatchDocuments(iBatchID);
            int iDocID = 0;
            int iDocPage = 0;
            int iPosition = 0;
            foreach (DataRow page in SelectPages(iBatchID).Rows)
            {
                iPosition++;
                int iPageID = Convert.ToInt32(page["ID"]);
                bool bDiscard = false;
                int iDocType = idDefinitions.IdentifyDocument(GetPageFile(strBatchRoot, iBatchID, page), page["Format"].ToString(), strTempFolder, iBatchType, ref bDiscard);
                if (iDocType <= 0)
                {
                    bDiscard = false;
                    iDocType = idDefinitions.IdentifyDocumentByPosition(iBatchType, iPosition);
                }
                if (iDocType > 0)
                {
                    iDocID = CreateNewDocument(iBatchID, iDocType);
                    iDocPage = 0;
                    if (bDiscard)
                    {
                        Execute("UPDATE BatchDetails SET Status = 'D', DocumentId = 0, DocPage = 0 WHERE ID = ?", iPageID);
                        continue;
                    }
                }
                if (iDocID > 0)
                    UpdateDocumentDetail(iPageID, iDocID, ++iDocPage);
            }
        }
        #endregion
    }
}
