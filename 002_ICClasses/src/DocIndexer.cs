/*
 * Keeps the index state of one document: its id, type, name, page images and the property list for
 * its type. The constructor registers LoadDocument as the viewer load callback, loads lookups and
 * zones, builds the property list from the type's property rows and, unless in search mode, reads
 * stored values from the per-type table "DOCTABLE_" plus the type id. Pages are added one file at
 * a time or by expanding a multi-page TIFF into one entry per page. LoadCurrentDocument passes
 * that list to the image viewer. SaveIndexData updates or inserts depending on whether a row for
 * this DocID exists.
 */
using System;
using System.Collections;
using System.Data;

namespace ICClasses
{
	/// <summary>
	/// Summary description for DocIndexer.
	/// </summary>
    public class DocIndexer:  icIndexer
    {
        /// <summary>
        /// A value of zero or less means no document type, and the property, index-data and save
        /// methods then return early.
        /// </summary>
        protected int _DocTypeID = 0;
        private int _DocID = 0;
        private string _DocName = "";
        /// <summary>
        /// Holds one icImageInfo per page, so its Count is the page count reported by GetPageCount.
        /// </summary>
        private ArrayList _mImageList = new ArrayList();

        public ArrayList GetImageList() {
            return _mImageList;
        }
        
        /// <summary>
        /// Lookups and zones are loaded before the property list because ReadDocTypePropertyList
        /// resolves each row's zone and lookup ids against them. In search mode no stored values
        /// are read.
        /// </summary>
        public DocIndexer(int inDocID, int inDocTypeID, string strDocName, bool bSearch) {
            _DocID = inDocID;
            _DocTypeID = inDocTypeID;
            _DocName = strDocName;
            _bSearch = bSearch;
            _bBatchIndexer = false;
            this.LoadFunction = new LoadDocumentInViewer(LoadDocument);
            // Trigger loading of Zones and Lookups (if needed);
            icIndexer.LoadLookups();
            icIndexer.LoadZones();
            // Read Doc Type Property List
            ReadDocTypePropertyList();
            if(!_bSearch) {
                ReadDocIndexData();
            }
        }
        public int GetDocumentID() {
            return _DocID;
        }
        public int GetDocumentType() {
            return _DocTypeID;
        }
        public string GetDocumentName() {
            return _DocName;
        }
        public int GetPageCount() {
            return _mImageList.Count;
        }
        public ArrayList GetDocTypePropertyList() {
            return _mPropertyList;
        }
        public string GetDocTypeName() {
            return dbManager.GetObjectTypeNameFromID(_DocTypeID);
        }
        /// <summary>
        /// Only the id and name change; the type, property list and images stay as they were.
        /// </summary>
        public void SetDocumentInfo(int inDocID, string strDocName) {
            _DocID = inDocID;
            _DocName = strDocName;
        }
        public void ClearImageList() {
            _mImageList.Clear();
        }
        public void AddSinglePageFile(string strDocFile, string strFormat) {
            icImageInfo mImageInfo;
            // A single-page file is always added as page index 0, and the existing pages are kept.
            mImageInfo = new icImageInfo(strDocFile, strFormat, 0);
            _mImageList.Add(mImageInfo);
        }
        public void AddMultiPageDocumentFile(string strDocFile, string strDocFolder) {
            string strFullDocFileName;
            int nPageCount = 0;
            int jj = 0;
            icImageInfo mImageInfo;

            _mImageList.Clear();
            // Integer division puts 100 documents in each folder, so DocID 1234 gives bin 12 and
            // the path strDocFolder + "12\" + strDocFile. strDocFolder must already end with a
            // separator, because nothing is inserted before the bin number.
            int nDocBinCode = _DocID / 100; // set binning with 100 documents per image directory;
            strFullDocFileName = strDocFolder + nDocBinCode + "\\" + strDocFile;
            if (strFullDocFileName.Length > 0) {
                // If the page count is zero, the list stays empty because it was cleared above.
                nPageCount = VictorView.GetTiffPageCount(ref strFullDocFileName);
            };
            for (jj = 0; jj < nPageCount; jj++) {
                // Every entry points at the same file and differs only by the zero-based page
                // index jj.
                mImageInfo = new icImageInfo(strFullDocFileName, "TIF", jj);
                _mImageList.Add(mImageInfo);
            };
        }
        /// <summary>
        /// Appends one IndexProperty per row, in the order the rows are returned, without clearing
        /// the list first. Refresh does the clearing.
        /// </summary>
        private void ReadDocTypePropertyList() {
            if (_DocTypeID <= 0)
                return;
            DataTable dt = dbManager.SelectDocProperties(_DocTypeID);
            
            string entry;
            int idProperty, entryID, entryOrder;
            bool entryReq = false;
            int entryZoneID;
            icZone entryZone;
            string entryType, entryDesc;
            int entryLength, entryLookupID;
            icLookup entryLookup;
            bool bBatchProp;
            string entryName;

            foreach (DataRow dr in dt.Rows) {
                entry = dr["Id"].ToString();
                idProperty = ICUtil.StringToInteger(entry);
                entry = dr["PropertyId"].ToString();
                entryID = ICUtil.StringToInteger(entry);
                entry = dr["PropertyOrder"].ToString();
                entryOrder = ICUtil.StringToInteger(entry);
                entryReq = false;				
                // The text is upper-cased before it is converted to a boolean; IsBatchProperty
                // below is handled the same way.
                entry = dr["IsRequired"].ToString().ToUpper();
                entryReq =  ICUtil.StringToBoolean(entry);
                entry = dr["ZoneId"].ToString();
                entryZoneID = ICUtil.StringToInteger(entry);
                entryZone = null;
                if (_mZoneList != null)
                {
                    // A zone that is found is tagged with this document type. If an id has no
                    // matching zone, the property gets a null zone.
                    entryZone = _mZoneList.GetZone(entryZoneID);
                    if (entryZone != null)
                    {
                        entryZone._DocType = _DocTypeID;
                    }
                }
                entryType = dr["PropertyType"].ToString().ToUpper();
                entryDesc = dr["PropertyDesc"].ToString();
                entry = dr["Length"].ToString();
                entryLength = ICUtil.StringToInteger(entry);
                entry = dr["LookupId"].ToString();
                entryLookupID = ICUtil.StringToInteger(entry);
                entryLookup = null;
                if (_mLookupList != null)
                {
                    entryLookup = _mLookupList.GetLookup(entryLookupID);
                }
                bBatchProp = false;
                entry = dr["IsBatchProperty"].ToString().ToUpper();
                bBatchProp = ICUtil.StringToBoolean(entry);
                entryName = dr["PropertyName"].ToString();
                // The fifth argument is always passed as false here.
                IndexProperty prop = new IndexProperty(this._DocTypeID, idProperty, entryID, entryOrder, false, 
                    entryReq, entryZone, entryDesc, entryType, entryLength, entryLookup, bBatchProp, entryName);
                _mPropertyList.Add(prop);
            }
        }
        /// <summary>
        /// The list must be cleared first, because ReadDocTypePropertyList appends and would
        /// otherwise duplicate every property.
        /// </summary>
        public void Refresh() {
            _mPropertyList.Clear();
            ReadDocTypePropertyList();
        }
        private void ReadDocIndexData() {
            if (_DocTypeID <= 0)
                return;
            if (_DocID <= 0)
                return;
            // For example, type 7 reads from table "DOCTABLE_7", matching rows on the DocID
            // column.
            string tableName = "DOCTABLE_" + _DocTypeID;
            this.ReadIndexData(tableName, "DocID", _DocID);
        }
        public void CleanUp() {
            this.Reset();
            this.ClearImageList();
        }
        public bool IsIndexed() {
            // if no doc type then just return
            if (this._DocTypeID <= 0)
                return false;
            // if doc id < 0, new doc then just return
            if (_DocID <= 0)
                return false;
            string tableName = "DOCTABLE_" + _DocTypeID;
            // Returns true only when the type table already holds a row with this DocID.
            DataRowCollection rows = dbManager.FillList(tableName, 
                "SELECT DocID FROM " + tableName + " WHERE DocID = " + _DocID + " ORDER BY DocID ASC");
            if (rows.Count > 0)
                return true;
            return false;
        }
        public void SaveIndexData() {
            // if no doc type then just return
            if (this._DocTypeID <= 0)
                return;
            string tableName = "DOCTABLE_" + _DocTypeID;
            DataRowCollection rows = dbManager.FillList(tableName, 
                "SELECT DocID FROM " + tableName + " WHERE DocID = " + _DocID);
            if (rows.Count > 0) {
                // The ArrayList is converted to a typed IndexProperty array. ToArray throws
                // InvalidCastException if any element is not an IndexProperty.
                dbManager.UpdateIndexData(tableName, "DocID", _DocID, (IndexProperty [])_mPropertyList.ToArray(typeof(IndexProperty)));
            }
            else {
                dbManager.InsertIndexData(tableName, "DocID", _DocID, (IndexProperty [])_mPropertyList.ToArray(typeof(IndexProperty)));
            }
        }
        public int GetSearchSQL(ref string strSelect, ref string strFrom, ref string strWhere, ref string strMessage) 
        {
            string tableName = "DOCTABLE_" + _DocTypeID;
            // Fills the four ref strings and returns whatever ConstructSearchSQL returns. The type
            // id is the filter value for the DocTypeId column.
            return ConstructSearchSQL(tableName, "DocTypeId", _DocTypeID, ref strSelect, ref strFrom, ref strWhere, ref strMessage);
        }
        private void LoadDocument(int nDocID, int nDocType) 
		{
            // Reloads this indexer's own document only when the requested id differs from _DocID.
            if (nDocID != _DocID) {
                LoadCurrentDocument();
            }
        }
        public void LoadCurrentDocument() {
            // Nothing to load, of need display
            if (_mImageViewer == null)
                return;

            // The viewer is reset before the list is added, so no pages from an earlier document
            // remain. The first page is shown only when there is at least one image.
            _mImageViewer.Reset();
            _mImageViewer.SetDocument(this._DocID);
            _mImageViewer.AddImageList(_mImageList);

            if (_mImageList.Count > 0) {
                _mImageViewer.ViewPage(0, -1, 0);
            }
        }
    }
}
