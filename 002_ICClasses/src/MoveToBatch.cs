/*
 * Dialog that lists the batches a page can be moved into and records the chosen batch id. The
 * caller sets _currentBatch before showing it. On Load the list is filled with batches whose
 * status suits the user type, leaving out the current batch. The add button stores the selection
 * in _selectedBatch and closes the dialog with DialogResult.OK, after which the caller reads
 * _selectedBatch.
 */
using System;
using log4net;
using System.Windows.Forms; 
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using System.Reflection;

namespace ICClasses
{
	public class MoveToBatch : System.Windows.Forms.Form
	{
		protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView BatchListView;
		private System.Windows.Forms.ColumnHeader ID;
		private System.Windows.Forms.ColumnHeader BatchName;
		private System.Windows.Forms.ColumnHeader BatchType;
		private System.Windows.Forms.ColumnHeader CreatedOn;
		private System.Windows.Forms.Button AddToBatch;
		private System.Windows.Forms.Button Cancel;
		/// <summary>
		/// Batch left out of the list; it must be set before the form loads, because FillBatchList
		/// reads it then.
		/// </summary>
		public int			_currentBatch;
		public int			_selectedBatch;
        private ControlManager controlManager;
        private DataAccess dbManager;
        private string _userType = "";

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BatchListView = new System.Windows.Forms.ListView();
			this.ID = new System.Windows.Forms.ColumnHeader();
			this.BatchName = new System.Windows.Forms.ColumnHeader();
			this.BatchType = new System.Windows.Forms.ColumnHeader();
			this.CreatedOn = new System.Windows.Forms.ColumnHeader();
			this.AddToBatch = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// BatchListView
			// 
			this.BatchListView.AutoArrange = false;
			this.BatchListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID,
            this.BatchName,
            this.BatchType,
            this.CreatedOn});
			this.BatchListView.FullRowSelect = true;
			this.BatchListView.GridLines = true;
			this.BatchListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.BatchListView.Location = new System.Drawing.Point(12, 21);
			this.BatchListView.MultiSelect = false;
			this.BatchListView.Name = "BatchListView";
			this.BatchListView.Size = new System.Drawing.Size(454, 231);
			this.BatchListView.TabIndex = 0;
			this.BatchListView.UseCompatibleStateImageBehavior = false;
			this.BatchListView.View = System.Windows.Forms.View.Details;
			// 
			// ID
			// 
			this.ID.Text = "    ID    ";
			// 
			// BatchName
			// 
			this.BatchName.Text = "    BatchDefinition Name    ";
			// 
			// BatchType
			// 
			this.BatchType.Text = "    BatchDefinition Type    ";
			// 
			// CreatedOn
			// 
			this.CreatedOn.Text = "    Created On    ";
			// 
			// AddToBatch
			// 
			this.AddToBatch.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.AddToBatch.Location = new System.Drawing.Point(141, 269);
			this.AddToBatch.Name = "AddToBatch";
			this.AddToBatch.Size = new System.Drawing.Size(88, 23);
			this.AddToBatch.TabIndex = 1;
			this.AddToBatch.Text = "Add To BatchDefinition";
            this.AddToBatch.UseVisualStyleBackColor = true;
			this.AddToBatch.Click += new System.EventHandler(this.AddToBatch_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(250, 269);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(88, 23);
			this.Cancel.TabIndex = 2;
			this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
			// 
			// MoveToBatch
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(478, 307);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.AddToBatch);
			this.Controls.Add(this.BatchListView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MoveToBatch";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Move Page To Another Batch";
			this.Load += new System.EventHandler(this.MoveToBatch_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// strUserType is compared case-sensitively in FillBatchList to choose which batch statuses
		/// are listed.
		/// </summary>
		public MoveToBatch(string strUserType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            controlManager = ControlManager.Instance;
            dbManager = controlManager.GetDBManager();
			_userType = strUserType;
		}

		private void MoveToBatch_Load(object sender, System.EventArgs e)
		{
			FillBatchList();
		}

        private void FillBatchList()
		{
			logManager.Info("FillBatchList");

            DataTable datatable = null;
            // "Scanner" lists status "A", "Indexer" lists "M" and "I", "Desktop" lists all three,
            // and any other user type lists only "M".
            if (_userType.Equals("Scanner"))
            {
                datatable = dbManager.SelectBatchesByStatus("A");
            }
            else if (_userType.Equals("Indexer"))
            {
                string[] statuses = { "M", "I" };
                datatable = dbManager.SelectBatchesByStatuses(statuses);
            }
            else if (_userType.Equals("Desktop"))
            {
                string[] statuses = { "M", "I", "A" };
                datatable = dbManager.SelectBatchesByStatuses(statuses);
            }
            else 
            {
                datatable = dbManager.SelectBatchesByStatus("M");
            }

            //set the column widths
			BatchListView.Columns[0].Width = -2;
			BatchListView.Columns[1].Width = -2;
			BatchListView.Columns[2].Width = -2;
			BatchListView.Columns[3].Width = -2;

			foreach(DataRow dr in datatable.Rows)
			{
				//get the type 
				string strID = dr["Id"].ToString();
				int nID = ICUtil.StringToInteger(strID);
				
				//exclude the current batch
				if(nID != _currentBatch)
				{
					//add this ID to the list
					ListViewItem lvi = new ListViewItem();
					lvi.Text = strID;
					// Subitems are taken from the row's columns 1 onward in result order, so that
					// order has to match the name, type and created-on headers.
					for(int i=1;i<dr.ItemArray.GetLength(0);i++)
					{
						lvi.SubItems.Add(dr[i].ToString());
					}
					BatchListView.Items.Add(lvi);
				}
			}
			if(BatchListView.Items.Count > 0)
			{
				BatchListView.Focus();
				BatchListView.Items[0].Selected = true;
			}
			else
			{
                // With no other batch to choose, the add button is disabled and only Cancel
                // remains.
                AddToBatch.Enabled = false;
			}
		}

		private void AddToBatch_Click(object sender, System.EventArgs e)
		{
			ListViewItem lvi = null;
			if(BatchListView.SelectedItems.Count > 0)
			{
				lvi = BatchListView.SelectedItems[0];	//only one selected
			}		
			if(lvi == null)
			{
				// Falls back to the focused item when nothing is selected; if neither exists,
				// _selectedBatch keeps its previous value.
				lvi = BatchListView.FocusedItem;
			}

			if(lvi != null)
			{
				string strID = lvi.SubItems[0].Text;
				_selectedBatch = ICUtil.StringToInteger(strID);
			}
		}
	}
}
