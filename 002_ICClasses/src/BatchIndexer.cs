using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ICClasses
{
    /// <summary>
    /// Index fields of one batch: the batch type's own properties, stored in BATCHTABLE_[type]
    /// keyed by BatchID, and, unless batch-only, a DocIndexer for each document of the batch.
    /// </summary>
    public class BatchIndexer : icIndexer
    {
        private int _BatchID;
        private int _BatchTypeID;
        private ArrayList _mDocIndexers = new ArrayList();

        public BatchIndexer(int inBatchID, int inBatchTypeID, string strDocumentFolder, string strBatchRootFolder, bool bBatchOnly, bool bSearch)
        {
            _BatchID = inBatchID;
            _BatchTypeID = inBatchTypeID;
            _bSearch = bSearch;
            _bBatchIndexer = true;
            LoadLookups();
            LoadZones();
            ReadBatchTypePropertyList();
            if (!_bSearch && _BatchID > 0 && _BatchTypeID > 0)
                ReadIndexData(GetTableName(), "BatchID", _BatchID);
            if (bBatchOnly)
                return;
            foreach (DataRow row in dbManager.GetDocumentsForBatch(_BatchID).Rows)
            {
                DocIndexer docIndexer = new DocIndexer(ICUtil.StringToInteger(row["ID"].ToString()),
                    ICUtil.StringToInteger(row["DocTypeId"].ToString()), row["DocName"].ToString(), bSearch);
                string strDocFile = row["FileName"].ToString();
                if (strDocFile.Length > 0)
                    docIndexer.AddMultiPageDocumentFile(strDocFile, strDocumentFolder);
                else
                    foreach (DataRow page in dbManager.SelectBatchDetailsByDocumentAndStatus(docIndexer.GetDocumentID(), "A").Rows)
                        docIndexer.AddSinglePageFile(strBatchRootFolder + _BatchID + "\\" + page["FileName"], page["Format"].ToString());
                _mDocIndexers.Add(docIndexer);
            }
        }

        private string GetTableName()
        {
            return "BATCHTABLE_" + _BatchTypeID;
        }

        private void ReadBatchTypePropertyList()
        {
            if (_BatchTypeID <= 0)
                return;
            foreach (DataRow dr in dbManager.SelectDocProperties(_BatchTypeID).Rows)
            {
                icZone zone = _mZoneList.GetZone(ICUtil.StringToInteger(dr["ZoneId"].ToString()));
                icLookup lookup = _mLookupList.GetLookup(ICUtil.StringToInteger(dr["LookupId"].ToString()));
                _mPropertyList.Add(new IndexProperty(_BatchTypeID, ICUtil.StringToInteger(dr["Id"].ToString()),
                    ICUtil.StringToInteger(dr["PropertyId"].ToString()), ICUtil.StringToInteger(dr["PropertyOrder"].ToString()), false,
                    ICUtil.StringToBoolean(dr["IsRequired"].ToString()), zone, dr["PropertyDesc"].ToString(),
                    dr["PropertyType"].ToString().ToUpper(), ICUtil.StringToInteger(dr["Length"].ToString()), lookup, true,
                    dr["PropertyName"].ToString()));
            }
        }

        public void SetBatchID(int inBatchID)
        {
            _BatchID = inBatchID;
        }

        public int GetDocumentCount()
        {
            return _mDocIndexers.Count;
        }

        public override void SetImageViewer(icImageViewer icViewer)
        {
            base.SetImageViewer(icViewer);
            foreach (DocIndexer docIndexer in _mDocIndexers)
                docIndexer.SetImageViewer(icViewer);
        }

        /// <summary>
        /// The batch fields, then each document's under its header, then the save button.
        /// </summary>
        public void CreateControls(Panel indexPanel, Button saveButton)
        {
            int tabIndex = CreateControls(indexPanel, 0, true, "Batch");
            int yPos = _mPropertyList.Count > 0 ? _yEndPos : _yMargin;
            foreach (DocIndexer docIndexer in _mDocIndexers)
            {
                docIndexer.SetTopMargin(yPos + _ySpacing);
                int lastTab = tabIndex;
                tabIndex = docIndexer.CreateControls(indexPanel, tabIndex, false, docIndexer.GetDocumentName());
                if (tabIndex > lastTab || docIndexer.GetPropertyList().Count > 0)
                    yPos = docIndexer.GetBottomPosition();
            }
            _yEndPos = yPos;
            if (indexPanel.Height < yPos + _yMargin)
                indexPanel.Height = yPos + _yMargin;
            if (saveButton != null)
            {
                saveButton.Location = new Point(_xControlMargin + _ControlWidth - saveButton.Width, yPos + _ySpacing);
                saveButton.TabIndex = tabIndex + 1;
                indexPanel.Controls.Add(saveButton);
            }
        }

        /// <summary>
        /// Saves nothing while any value is missing or invalid; the messages are shown instead.
        /// </summary>
        public bool SaveIndexData()
        {
            string strMessages = "";
            string strMessage = "";
            int errorCount = ValidateIndexData(ref strMessage, "Batch");
            strMessages += strMessage;
            foreach (DocIndexer docIndexer in _mDocIndexers)
            {
                errorCount += docIndexer.ValidateIndexData(ref strMessage, docIndexer.GetDocumentName());
                strMessages += strMessage;
            }
            if (errorCount > 0)
            {
                MessageBox.Show(strMessages, "Index Data");
                return false;
            }
            if (_BatchID > 0 && _BatchTypeID > 0 && _mPropertyList.Count > 0)
            {
                IndexProperty[] properties = (IndexProperty[])_mPropertyList.ToArray(typeof(IndexProperty));
                if (dbManager.FillList(GetTableName(), "SELECT BatchID FROM " + GetTableName() + " WHERE BatchID = " + _BatchID).Count > 0)
                    dbManager.UpdateIndexData(GetTableName(), "BatchID", _BatchID, properties);
                else
                    dbManager.InsertIndexData(GetTableName(), "BatchID", _BatchID, properties);
            }
            foreach (DocIndexer docIndexer in _mDocIndexers)
                docIndexer.SaveIndexData();
            return true;
        }

        public bool IsIndexed()
        {
            foreach (DocIndexer docIndexer in _mDocIndexers)
            {
                if (!docIndexer.IsIndexed())
                    return false;
            }
            return true;
        }
    }
}
