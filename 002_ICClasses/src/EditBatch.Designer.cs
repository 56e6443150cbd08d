namespace ICClasses
{
    partial class EditBatch
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            this.BTLabel.Text = "BatchDefinition Type";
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
            this.BNLabel.Text = "BatchDefinition Name";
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
            this.Text = "Edit BatchDefinition";
            this.Load += new System.EventHandler(this.EditBatch_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel IndexerPanel;
        private System.Windows.Forms.Button BatchCancel;
        private System.Windows.Forms.Button BatchSave;
        private System.Windows.Forms.Label BTLabel;
        private System.Windows.Forms.ComboBox BatchType;
        private System.Windows.Forms.Label BNLabel;
        private System.Windows.Forms.TextBox BatchName;
    }
}
