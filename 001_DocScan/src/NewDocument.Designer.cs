using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace DocScan 
{
    public class NewDocument : Form
    {
        public string _strDocName = "[Type Name]";
        public string _strDocType = "";

        public NewDocument(int iBatchType)
        {
            _iBatchType = iBatchType;
            InitializeComponent();
            controlManager = ICClasses.ControlManager.Instance;
            dbManager = controlManager.GetDBManager();
        }

        private void NewDocument_Load(object sender, EventArgs e)
        {
            ArrayList array1 = new ArrayList();
            DataTable objTypeTable = dbManager.SelectDocumentObjectsByBatchType(_iBatchType);
            DataRowCollection objRows = objTypeTable.Rows;
            if (objRows.Count > 0)
            {
                string sdx;
                foreach (DataRow objTypeRow in objRows)
                {
                        sdx = objTypeRow["Id"].ToString();
                        int idx = ICClasses.ICUtil.StringToInteger(sdx);
                        sdx = objTypeRow["Name"].ToString();
                        DocType.Items.Add(sdx);
                        array1.Add(idx);
                }
            }
            DocType.Tag = array1;

            if (DocType.Items.Count > 0)
            {
                DocType.SelectedIndex = 0;
            }
            {
                int iNextDefaultObject = dbManager.GetMaxDocumentNumber();
                iNextDefaultObject++;

                string strDefaultObjectName = "[Type Name]";
                strDefaultObjectName += iNextDefaultObject.ToString();
                DocName.Text = strDefaultObjectName;
            }
        }

        private void DocCreate_Click(object sender, EventArgs e)
        {
            _strDocName = DocName.Text;
            _strDocType = DocType.Text;
            _strDocName = _strDocName.Replace("[Type Name]", _strDocType);
            int idx = DocType.SelectedIndex;
            // With no document type to choose, nothing can be created: the dialog ends as cancelled.
            if (idx < 0)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            ArrayList arr = (ArrayList)DocType.Tag;

            _iDocType = (int)arr[idx];          
        }

        private int _iBatchType;

        public int _iDocType;

        private ICClasses.ControlManager controlManager;
        private ICClasses.DataAccess dbManager;
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        private IContainer components;
        private Button DocCancel;
        private Button DocCreate;
        private Label BTLabel;
        private ComboBox DocType;
        private Label BNLabel;
        private TextBox DocName;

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
            this.DocCancel = new System.Windows.Forms.Button();
            this.DocCreate = new System.Windows.Forms.Button();
            this.BTLabel = new System.Windows.Forms.Label();
            this.DocType = new System.Windows.Forms.ComboBox();
            this.BNLabel = new System.Windows.Forms.Label();
            this.DocName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // DocCancel
            // 
            this.DocCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.DocCancel.Location = new System.Drawing.Point(161, 103);
            this.DocCancel.Name = "DocCancel";
            this.DocCancel.Size = new System.Drawing.Size(99, 29);
            this.DocCancel.TabIndex = 3;
            this.DocCancel.Text = "Cancel";
            this.DocCancel.UseVisualStyleBackColor = true;
            // 
            // DocCreate
            // 
            this.DocCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.DocCreate.Location = new System.Drawing.Point(56, 103);
            this.DocCreate.Name = "DocCreate";
            this.DocCreate.Size = new System.Drawing.Size(99, 29);
            this.DocCreate.TabIndex = 2;
            this.DocCreate.Text = "Create Document";
            this.DocCreate.UseVisualStyleBackColor = true;
            this.DocCreate.Click += new System.EventHandler(this.DocCreate_Click);
            // 
            // BTLabel
            // 
            this.BTLabel.AutoSize = true;
            this.BTLabel.Location = new System.Drawing.Point(27, 61);
            this.BTLabel.Name = "BTLabel";
            this.BTLabel.Size = new System.Drawing.Size(83, 13);
            this.BTLabel.TabIndex = 16;
            this.BTLabel.Text = "Document Type";
            // 
            // DocType
            // 
            this.DocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DocType.FormattingEnabled = true;
            this.DocType.Location = new System.Drawing.Point(127, 58);
            this.DocType.Name = "DocType";
            this.DocType.Size = new System.Drawing.Size(163, 21);
            this.DocType.TabIndex = 1;
            // 
            // BNLabel
            // 
            this.BNLabel.AutoSize = true;
            this.BNLabel.Location = new System.Drawing.Point(27, 25);
            this.BNLabel.Name = "BNLabel";
            this.BNLabel.Size = new System.Drawing.Size(87, 13);
            this.BNLabel.TabIndex = 17;
            this.BNLabel.Text = "Document Name";
            // 
            // DocName
            // 
            this.DocName.Location = new System.Drawing.Point(127, 22);
            this.DocName.MaxLength = 30;
            this.DocName.Name = "DocName";
            this.DocName.Size = new System.Drawing.Size(163, 20);
            this.DocName.TabIndex = 0;
            // 
            // NewDocument
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(316, 158);
            this.Controls.Add(this.DocCancel);
            this.Controls.Add(this.DocCreate);
            this.Controls.Add(this.BTLabel);
            this.Controls.Add(this.DocType);
            this.Controls.Add(this.BNLabel);
            this.Controls.Add(this.DocName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewDocument";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Document";
            this.Load += new System.EventHandler(this.NewDocument_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
