/*
 * Dialog for renaming a batch and changing its type. On load it fills the type list from the
 * database and selects the batch's current type, which raises the selection handler. That handler
 * maps the list index to a type ID and rebuilds the index fields for that type in IndexerPanel.
 * Save writes the index data, then writes the name and the selected type ID to the database.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace ICClasses
{
    public partial class EditBatch : Form
    {
        public string _strBatchName = "";
        public string _strBatchType = "<Unknown>";
        public int _iBatchType;
        private int _iBatchTypeCount;
        /// <summary>
        /// Maps a list index to a type ID. Index 0 is "&lt;Unknown&gt;" and keeps the default 0,
        /// and index n holds the ID of the nth database row.
        /// </summary>
        private int[] _BatchTypeIDs = new int[100];
        private BatchIndexer _currentBI;

        private int _iBatchID;

        public EditBatch(int iBatch, int iBatchType, string strBatchName)
        {
            _iBatchID = iBatch;
            _iBatchType = iBatchType;
            _strBatchName = strBatchName;

            InitializeComponent();
        }

        private void EditBatch_Load(object sender, EventArgs e)
        {
            _currentBI = null;
            this.BatchName.Text = this._strBatchName;
            InitializeBatchTypes();
        }

        private void InitializeBatchTypes()
        {
            DataAccess dbManager = new DataAccess();
            DataTable dbTable = dbManager.SelectObjectTypesByType("B");

            int nSelected = 0;
            string strName = "<Unknown>";
            this.BatchType.Items.Add(strName);
            _iBatchTypeCount = 1;
            _BatchTypeIDs[_iBatchTypeCount] = 0;

            if (dbTable.Rows.Count > 0)
            {
                foreach (DataRow nRow in dbTable.Rows)
                {
                    strName = (string)nRow["Id"].ToString();
                    int nVal = ICUtil.StringToInteger(strName);
                    strName = nRow["Name"].ToString();
                    // With rows 5 "Invoice" and 8 "Receipt" and a current type of 8, the items are
                    // <Unknown>, Invoice, Receipt, the IDs are 0, 5, 8, and index 2 is selected.
                    if (nVal == this._iBatchType)
                    {
                        nSelected = _iBatchTypeCount;
                        this._strBatchType = strName;
                    }

                    this.BatchType.Items.Add(strName);
                    _BatchTypeIDs[_iBatchTypeCount] = nVal;
                    _iBatchTypeCount += 1;
                    // The array has 100 slots, so at most 99 types from the database are listed.
                    if (_iBatchTypeCount >= 100) 
                        break;
                }
            }
            // This stays 0 (<Unknown>) when no row matches. Setting it triggers
            // BatchType_SelectedIndexChanged.
            this.BatchType.SelectedIndex = nSelected;
        }

        private void CreateBatchIndexer(int selBatchType)
        {
            // Goes in reverse order because disposing a control removes it from the collection.
            for (int i = this.IndexerPanel.Controls.Count - 1; i >= 0; i--) this.IndexerPanel.Controls[i].Dispose();
            this.IndexerPanel.Controls.Clear();
            this.IndexerPanel.Height = 10;
            this.IndexerPanel.Width = 385;
            this.Width = 454;
            this.Height = 191;

            BatchIndexer bi = new BatchIndexer(this._iBatchID, selBatchType, "", "", true, false);
            bi.CreateControls(this.IndexerPanel, null);

            this.Height = this.Height + 5;

            _currentBI = bi;
        }

        private void BatchSave_Click(object sender, EventArgs e)
        {
            if(_currentBI != null)
                _currentBI.SaveIndexData();

            _strBatchName = BatchName.Text;
            _strBatchType = BatchType.Text;

            DataAccess dbManager = new DataAccess();
            // _iBatchType comes from the last selection change, not from the combo box text.
            dbManager.UpdateBatch(this._iBatchID, this._strBatchName, this._iBatchType, "");
        }

        private void BatchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selected = BatchType.SelectedIndex;
            int btype = 0;
            if (selected >= 0 && selected < _iBatchTypeCount)
            {
                btype = _BatchTypeIDs[selected];
            }

            CreateBatchIndexer(btype);
            this._iBatchType = btype;
        }
    }
}
