using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace DocScan 
{
    public class EditBatch : Form
    {
        public string _strBatchName = "";
        public string _strBatchType = "<Unknown>";

        public EditBatch(int iBatch, int iBatchType, string strBatchName)
        {

            _iBatchID = iBatch;
            _iBatchType = iBatchType;
            _strBatchName = strBatchName;
            InitializeComponent();
            controlManager = ICClasses.ControlManager.Instance;
            dbManager = controlManager.GetDBManager();
        }

        private void EditBatch_Load(object sender, EventArgs e)
        {            
            _currentBI = null;
            BatchName.Text = _strBatchName;
            InitializeBatchTypes();           
        }

        private void InitializeBatchTypes()
        {            
            DataTable objTypeTable = dbManager.SelectObjectTypesByType("B");
            string sdx = "<Unknown>";
            BatchType.Items.Add(sdx);
            _iBatchTypeCount = 1;
            _BatchTypeIDs[_iBatchTypeCount] = 0;
            int nSelIdx = 0;
            if (objTypeTable.Rows.Count > 0)
            {
                int idx;
                foreach (DataRow objTypeRow in objTypeTable.Rows)
                {
                    sdx = objTypeRow["Id"].ToString();
                    idx = ICClasses.ICUtil.StringToInteger(sdx);
                    sdx = objTypeRow["Name"].ToString();
                    if (idx == _iBatchType)
                    {
                        nSelIdx = _iBatchTypeCount;
                        _strBatchType = sdx;
                    }
                    BatchType.Items.Add(sdx);
                    _BatchTypeIDs[_iBatchTypeCount] = idx;
                    _iBatchTypeCount++;
                    if (_iBatchTypeCount >= 100)
                    {
                        break;
                    }
                }
            }
            
            BatchType.SelectedIndex = nSelIdx;
        }

        //
        // CreateBatchIndexer
        //
        private void CreateBatchIndexer(int selBatchType)
        {
            for (int i = IndexerPanel.Controls.Count - 1; i >= 0; i--) IndexerPanel.Controls[i].Dispose();
            IndexerPanel.Controls.Clear();
            IndexerPanel.Height = 10;
            IndexerPanel.Width = 385;
            this.Width = 454;
            this.Height = 191;
            ICClasses.BatchIndexer bi = new ICClasses.BatchIndexer(_iBatchID, selBatchType, "", "", true, false);
            bi.CreateControls(IndexerPanel, null);
            this.Height += 5; 
            _currentBI = bi;
        }

        //
        // BatchSave_Click
        //
        private void BatchSave_Click(object sender, EventArgs e)
        {
            if (_currentBI != null)
            {
                _currentBI.SaveIndexData();
            }
            _strBatchName = BatchName.Text;
            _strBatchType = BatchType.Text;
            dbManager.UpdateBatch(_iBatchID, _strBatchName, _iBatchType, "");
        }

        //
        // BatchType_SelectedIndexChanged
        //
        private void BatchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            int idx = BatchType.SelectedIndex;
            int selBatchType = 0;
            if ((idx >= 0) && (idx < _iBatchTypeCount))
            {
                selBatchType = _BatchTypeIDs[idx];
            }           
            CreateBatchIndexer(selBatchType);
            _iBatchType = selBatchType;
        }     
        
        public int _iBatchType;

        private int _iBatchTypeCount;

        private ICClasses.BatchIndexer _currentBI;
        private int _iBatchID;

        private int[] _BatchTypeIDs = new int[100];
        private ICClasses.ControlManager controlManager;
        private ICClasses.DataAccess dbManager;
        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        private IContainer components;
        private Panel IndexerPanel;
        private Button BatchCancel;
        private Button BatchSave;
        private Label BTLabel;
        private ComboBox BatchType;
        private Label BNLabel;
        private TextBox BatchName;
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.IndexerPanel = new System.Windows.Forms.Panel();
            this.BatchCancel = new System.Windows.Forms.Button();
            this.BatchSave = new System.Windows.Forms.Button();
            this.BTLabel = new System.Windows.Forms.Label();
            this.BatchType = new System.Windows.Forms.ComboBox();
            this.BNLabel = new System.Windows.Forms.Label();
            this.BatchName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // IndexerPanel
            // 
            this.IndexerPanel.AutoSize = true;
            this.IndexerPanel.Location = new System.Drawing.Point(32, 102);
            this.IndexerPanel.Name = "IndexerPanel";
            this.IndexerPanel.Size = new System.Drawing.Size(385, 10);
            this.IndexerPanel.TabIndex = 20;
            // 
            // BatchCancel
            // 
            this.BatchCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BatchCancel.Location = new System.Drawing.Point(331, 58);
            this.BatchCancel.Name = "BatchCancel";
            this.BatchCancel.Size = new System.Drawing.Size(86, 29);
            this.BatchCancel.TabIndex = 17;
            this.BatchCancel.Text = "Cancel";
            this.BatchCancel.UseVisualStyleBackColor = true;
            // 
            // BatchSave
            // 
            this.BatchSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BatchSave.Location = new System.Drawing.Point(331, 23);
            this.BatchSave.Name = "BatchSave";
            this.BatchSave.Size = new System.Drawing.Size(86, 29);
            this.BatchSave.TabIndex = 16;
            this.BatchSave.Text = "Save BatchDefinition";
            this.BatchSave.UseVisualStyleBackColor = true;
            this.BatchSave.Click += new System.EventHandler(this.BatchSave_Click);
            // 
            // BTLabel
            // 
            this.BTLabel.AutoSize = true;
            this.BTLabel.Location = new System.Drawing.Point(29, 62);
            this.BTLabel.Name = "BTLabel";
            this.BTLabel.Size = new System.Drawing.Size(62, 13);
            this.BTLabel.TabIndex = 18;
            this.BTLabel.Text = "Batch Type";
            // 
            // BatchType
            // 
            this.BatchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BatchType.FormattingEnabled = true;
            this.BatchType.Location = new System.Drawing.Point(110, 59);
            this.BatchType.Name = "BatchType";
            this.BatchType.Size = new System.Drawing.Size(163, 21);
            this.BatchType.TabIndex = 14;
            this.BatchType.SelectedIndexChanged += new System.EventHandler(this.BatchType_SelectedIndexChanged);
            // 
            // BNLabel
            // 
            this.BNLabel.AutoSize = true;
            this.BNLabel.Location = new System.Drawing.Point(29, 26);
            this.BNLabel.Name = "BNLabel";
            this.BNLabel.Size = new System.Drawing.Size(66, 13);
            this.BNLabel.TabIndex = 19;
            this.BNLabel.Text = "Batch Name";
            // 
            // BatchName
            // 
            this.BatchName.Location = new System.Drawing.Point(110, 23);
            this.BatchName.MaxLength = 30;
            this.BatchName.Name = "BatchName";
            this.BatchName.Size = new System.Drawing.Size(163, 20);
            this.BatchName.TabIndex = 13;
            // 
            // EditBatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(446, 132);
            this.Controls.Add(this.IndexerPanel);
            this.Controls.Add(this.BatchCancel);
            this.Controls.Add(this.BatchSave);
            this.Controls.Add(this.BTLabel);
            this.Controls.Add(this.BatchType);
            this.Controls.Add(this.BNLabel);
            this.Controls.Add(this.BatchName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditBatch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Batch";
            this.Load += new System.EventHandler(this.EditBatch_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
