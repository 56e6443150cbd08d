/*
 * Dialog for creating a new batch, whose chosen values are read by the caller from public fields.
 * Load proposes a default name from the database prefix and the next batch number. It fills the
 * type list with a placeholder followed by the committed batch types, keeping their IDs in an
 * ArrayList in the combo's Tag, in the same order as the items. Each type selection rebuilds the
 * panel of index fields for that type. After the batch exists, the caller passes its ID to
 * SaveIndexData, which stores the entered index values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace DocScan 
{
    public class NewBatchWindow : Form
    {
        /// <summary>
        /// Holds a default until Create is clicked, which replaces it with the text box contents.
        /// </summary>
        public string strBatchName = "Batch ";
        public NewBatchWindow()
        {
            InitializeComponent();
            controlManager = ICClasses.ControlManager.Instance;
            dbManager = controlManager.GetDBManager();
        }

        private void NewBatch_Load(object sender, EventArgs e)
        {
            _currentBI = null;
            // Example: if the highest batch number is 41, the proposed name is the prefix followed
            // by 42.
            int iNextDefaultBatch = dbManager.GetMaxBatchNumber();
            iNextDefaultBatch++;
            
            string strDefaultBatchName = dbManager.GetDefaultBatchPrefix();
            strDefaultBatchName += iNextDefaultBatch.ToString();
            BatchName.Text = strDefaultBatchName;

            // Entry i of array1 is the type ID for combo item i; item 0 is the placeholder with ID
            // 0.
            ArrayList array1 = new ArrayList();
            DataTable objTypeTable = dbManager.SelectCommittedObjectTypesByType("B");            
            string sdx = "<Unknown>";
            BatchType.Items.Add(sdx);
            array1.Add(0);
            if (objTypeTable.Rows.Count > 0)
            {
                foreach (DataRow objTypeRow in objTypeTable.Rows)
                {
                    sdx = objTypeRow["Id"].ToString();
                    int idx = ICClasses.ICUtil.StringToInteger(sdx);
                    sdx = objTypeRow["Name"].ToString();
                    BatchType.Items.Add(sdx);
                    array1.Add(idx);
                }
            }
            // The Tag must be set before SelectedIndex is changed below, because the change
            // handler reads it.
            BatchType.Tag = array1;

            // With exactly one committed type, that type (item 1, after the placeholder) is
            // preselected; otherwise the placeholder is. Either assignment raises the change
            // handler, which builds the index panel.
            if (objTypeTable.Rows.Count == 1)
            {
                BatchType.SelectedIndex = 1;
            }
            else
            {
                BatchType.SelectedIndex = 0;
            }
        }
        
        private void BatchCreate_Click(object sender, EventArgs e)
        {
            strBatchName = BatchName.Text;
            // The selected index maps directly into the Tag list because both were filled in the
            // same order.
            int idx = BatchType.SelectedIndex;
            ArrayList arr = (ArrayList)BatchType.Tag;
            iBatchType = (int)arr[idx];
            bNotShow = ShowBatchWindow.Checked;
        }

        private void BatchCancel_Click(object sender, EventArgs e)
        {
        }

        //
        // CreateBatchIndexer
        //
        private void CreateBatchIndexer(int selBatchType)
        {
            logManager.Info("Create Batch Indexer");
            // The old type's fields are disposed from the last one down and then cleared, before
            // the new type's fields are built.
            for (int i = IndexerPanel.Controls.Count - 1; i >= 0; i--) IndexerPanel.Controls[i].Dispose();
            IndexerPanel.Controls.Clear();
            IndexerPanel.Height = 10;
            IndexerPanel.Width = 385;
            // The form and panel go back to their base size; the auto-sized panel then grows with
            // the new controls.
            this.Width = 454;
            this.Height = 191;
            // Batch ID 0 is used because the batch does not exist yet; SaveIndexData supplies the
            // real ID.
            ICClasses.BatchIndexer bi = new ICClasses.BatchIndexer(0, selBatchType, "", "", true, false);
            bi.CreateControls(IndexerPanel, null);
            this.Height += 5; 
            _currentBI = bi;
        }

        //
        // BatchType_SelectedIndexChanged
        //
        private void BatchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            int idx = BatchType.SelectedIndex;
            ArrayList arr = (ArrayList)BatchType.Tag;
            // iBatchType is updated on every selection, so it already holds the current choice
            // before Create is clicked.
            iBatchType = (int)arr[idx];
            CreateBatchIndexer(iBatchType);

        }

        //
        // SaveIndexData
        //
        public void SaveIndexData(int inBatchID)
        {
            logManager.Info("Save Index Data");
            logManager.Debug("Batch - " + inBatchID);
            // _currentBI stays null until a type has been selected; in that case there is nothing
            // to save.
            if (_currentBI != null)
            {
                // The real ID must be set before saving, because the indexer was created with ID
                // 0.
                _currentBI.SetBatchID(inBatchID);
                _currentBI.SaveIndexData();
            }
        }

        private IContainer components;
        private TextBox BatchName;
        private Label BNLabel;
        private ComboBox BatchType;
        private Label BTLabel;
        private Button BatchCreate;
        private Button BatchCancel;
        private CheckBox ShowBatchWindow;
        private Panel IndexerPanel;

        public  int iBatchType;
        public  bool bNotShow;
        private ICClasses.BatchIndexer _currentBI;
        private ICClasses.ControlManager controlManager;
        private ICClasses.DataAccess dbManager;


        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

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
            this.BatchName = new System.Windows.Forms.TextBox();
            this.BNLabel = new System.Windows.Forms.Label();
            this.BatchType = new System.Windows.Forms.ComboBox();
            this.BTLabel = new System.Windows.Forms.Label();
            this.BatchCreate = new System.Windows.Forms.Button();
            this.BatchCancel = new System.Windows.Forms.Button();
            this.ShowBatchWindow = new System.Windows.Forms.CheckBox();
            this.IndexerPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // BatchName
            // 
            this.BatchName.Location = new System.Drawing.Point(155, 30);
            this.BatchName.MaxLength = 30;
            this.BatchName.Name = "BatchName";
            this.BatchName.Size = new System.Drawing.Size(163, 20);
            this.BatchName.TabIndex = 0;
            // 
            // BNLabel
            // 
            this.BNLabel.AutoSize = true;
            this.BNLabel.Location = new System.Drawing.Point(34, 33);
            this.BNLabel.Name = "BNLabel";
            this.BNLabel.Size = new System.Drawing.Size(66, 13);
            this.BNLabel.TabIndex = 11;
            this.BNLabel.Text = "Batch Name";
            // 
            // BatchType
            // 
            this.BatchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BatchType.FormattingEnabled = true;
            this.BatchType.Location = new System.Drawing.Point(155, 66);
            this.BatchType.Name = "BatchType";
            this.BatchType.Size = new System.Drawing.Size(163, 21);
            this.BatchType.TabIndex = 1;
            this.BatchType.SelectedIndexChanged += new System.EventHandler(this.BatchType_SelectedIndexChanged);
            // 
            // BTLabel
            // 
            this.BTLabel.AutoSize = true;
            this.BTLabel.Location = new System.Drawing.Point(34, 69);
            this.BTLabel.Name = "BTLabel";
            this.BTLabel.Size = new System.Drawing.Size(62, 13);
            this.BTLabel.TabIndex = 10;
            this.BTLabel.Text = "Batch Type";
            // 
            // BatchCreate
            // 
            this.BatchCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BatchCreate.Location = new System.Drawing.Point(336, 30);
            this.BatchCreate.Name = "BatchCreate";
            this.BatchCreate.Size = new System.Drawing.Size(86, 29);
            this.BatchCreate.TabIndex = 3;
            this.BatchCreate.Text = "Create Batch";
            this.BatchCreate.UseVisualStyleBackColor = true;
            this.BatchCreate.Click += new System.EventHandler(this.BatchCreate_Click);
            // 
            // BatchCancel
            // 
            this.BatchCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BatchCancel.Location = new System.Drawing.Point(336, 65);
            this.BatchCancel.Name = "BatchCancel";
            this.BatchCancel.Size = new System.Drawing.Size(86, 29);
            this.BatchCancel.TabIndex = 4;
            this.BatchCancel.Text = "Cancel";
            this.BatchCancel.UseVisualStyleBackColor = true;
            this.BatchCancel.Click += new System.EventHandler(this.BatchCancel_Click);
            // 
            // ShowBatchWindow
            // 
            this.ShowBatchWindow.AutoSize = true;
            this.ShowBatchWindow.Location = new System.Drawing.Point(37, 102);
            this.ShowBatchWindow.Name = "ShowBatchWindow";
            this.ShowBatchWindow.Size = new System.Drawing.Size(189, 17);
            this.ShowBatchWindow.TabIndex = 2;
            this.ShowBatchWindow.Text = "Do not show this window next time";
            this.ShowBatchWindow.UseVisualStyleBackColor = true;
            // 
            // IndexerPanel
            // 
            this.IndexerPanel.AutoSize = true;
            this.IndexerPanel.Location = new System.Drawing.Point(37, 130);
            this.IndexerPanel.Name = "IndexerPanel";
            this.IndexerPanel.Size = new System.Drawing.Size(385, 10);
            this.IndexerPanel.TabIndex = 12;            
            // 
            // NewBatchWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(446, 157);
            this.Controls.Add(this.IndexerPanel);
            this.Controls.Add(this.ShowBatchWindow);                                 
            this.Controls.Add(this.BatchCancel);
            this.Controls.Add(this.BatchCreate);
            this.Controls.Add(this.BTLabel);
            this.Controls.Add(this.BatchType);
            this.Controls.Add(this.BNLabel);
            this.Controls.Add(this.BatchName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewBatchWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Create A New Batch";
            this.Load += new System.EventHandler(this.NewBatch_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
