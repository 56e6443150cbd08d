/*
 * Dialog that lists every row of the ScanProfiles table and lets the user pick or delete one.
 * Select stores the chosen ID in _selectedProfile and closes with DialogResult.OK for the caller
 * to read. Delete removes the selected profile through ScanProfile.DeleteProfile, refuses profile
 * 1 and reloads the list.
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
	public class ProfilesList : System.Windows.Forms.Form
	{
		protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
		public int			_selectedProfile;
        private ControlManager controlManager;
        private DataAccess dbManager; 

        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView ProfileListView;
		/// <summary>
		/// The fields Select, Close and Name hide the Form members of the same names, so inside
		/// this class this.Close and this.Name refer to the controls, not to Form.Close() or the
		/// form's Name.
		/// </summary>
		private System.Windows.Forms.Button Select;
		private System.Windows.Forms.Button Close;
		private System.Windows.Forms.Button Delete;
		private System.Windows.Forms.ColumnHeader Name;
		private System.Windows.Forms.ColumnHeader Format;
		private System.Windows.Forms.ColumnHeader ID;
		private System.Windows.Forms.ColumnHeader ColorMode;

		public ProfilesList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            controlManager = ControlManager.Instance;
            dbManager = controlManager.GetDBManager();
		}

		private void ProfileList_Load(object sender, System.EventArgs e)
		{
			FillProfileList();			
		}

		private void Delete_Click(object sender, System.EventArgs e)
		{
			//get the profile ID
			GetSelectedProfile();
			// A value below 1 means no usable ID was read, for example an ID that StringToInteger
			// turned into 0.
			if(_selectedProfile < 1)
			{
				return;
			}
			if(_selectedProfile == 1) //default profile (read only)
			{
				MessageBox.Show("Cannot delete the default profile!");
				ProfileListView.Focus();
				return;
			}
			
			//delete the profile
			ScanProfile sp = new ScanProfile();
			sp.DeleteProfile(_selectedProfile);

			//reload the profile list
			FillProfileList();
		}

		private void Select_Click(object sender, System.EventArgs e)
		{
			//get the profile ID
			GetSelectedProfile();
		}

		/// <summary>
		/// Takes the first selected item, or else the focused item, and parses its first subitem's
		/// text as the ID; with no item, _selectedProfile is left unchanged.
		/// </summary>
		private void GetSelectedProfile()
		{
			logManager.Info("Get Selected Profile");

			ListViewItem lvi = null;
			if(ProfileListView.SelectedItems.Count > 0)
			{
				lvi = ProfileListView.SelectedItems[0];	//only one selected
			}		
			if(lvi == null)
			{
				lvi = ProfileListView.FocusedItem;
			}

			if(lvi != null)
			{
				string strID = lvi.SubItems[0].Text;
				_selectedProfile = ICUtil.StringToInteger(strID);
				logManager.Debug("Selected Item - " + _selectedProfile);
			}
		}

		private void FillProfileList()
		{		
			logManager.Info("FillProfileList");
             string strQuery = "SELECT ID,Name,Format,Color FROM ScanProfiles ORDER BY ID ASC";
			logManager.Debug("Query - " + strQuery);
			// Clearing first lets Delete_Click call this again without duplicating rows.
			ProfileListView.Items.Clear();

            DataRowCollection rc = dbManager.FillList("ScanProfiles", strQuery);

				//set the column widths
				ProfileListView.Columns[0].Width = -2;
				ProfileListView.Columns[1].Width = -2;
				ProfileListView.Columns[2].Width = -2;
				ProfileListView.Columns[3].Width = -2;
				
				foreach(DataRow dr in rc)
				{
					//get the type 
					string strID = dr[0].ToString();
					int nID = ICUtil.StringToInteger(strID);

					//add this ID to the list
					ListViewItem lvi = new ListViewItem();
					lvi.Text = strID;
					// The subitem count comes from dbManager.GetCount(), not from the row itself.
					for(int i=1;i<dbManager.GetCount();i++)
					{
						lvi.SubItems.Add(dr[i].ToString());
					}
					ProfileListView.Items.Add(lvi);					
				}	
				
				if(ProfileListView.Items.Count > 0)
				{
					ProfileListView.Focus();
					// ORDER BY ID puts the lowest ID first, so that profile is preselected.
					ProfileListView.Items[0].Selected = true;
				}
				else
				{
					Select.Enabled = false;
				}
		}

		#region region Windows Form Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ProfileListView = new System.Windows.Forms.ListView();
			this.ID = new System.Windows.Forms.ColumnHeader();
			this.Name = new System.Windows.Forms.ColumnHeader();
			this.Format = new System.Windows.Forms.ColumnHeader();
			this.ColorMode = new System.Windows.Forms.ColumnHeader();
			this.Select = new System.Windows.Forms.Button();
			this.Close = new System.Windows.Forms.Button();
			this.Delete = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ProfileListView
			// 
			this.ProfileListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID,
            this.Name,
            this.Format,
            this.ColorMode});
			this.ProfileListView.FullRowSelect = true;
			this.ProfileListView.GridLines = true;
			this.ProfileListView.Location = new System.Drawing.Point(12, 12);
			this.ProfileListView.Name = "ProfileListView";
			this.ProfileListView.Size = new System.Drawing.Size(368, 200);
			this.ProfileListView.TabIndex = 0;
			this.ProfileListView.UseCompatibleStateImageBehavior = false;
			this.ProfileListView.View = System.Windows.Forms.View.Details;
			// 
			// ID
			// 
			this.ID.Text = "  ID  ";
			// 
			// Name
			// 
			this.Name.Text = "         Profile Name          ";
			// 
			// Format
			// 
			this.Format.Text = "   Format   ";
			// 
			// ColorMode
			// 
			this.ColorMode.Text = "    Color Mode    ";
			// 
			// Select
			// 
			this.Select.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Select.Location = new System.Drawing.Point(49, 231);
			this.Select.Name = "Select";
			this.Select.Size = new System.Drawing.Size(96, 23);
			this.Select.TabIndex = 1;
			this.Select.Text = "Select";
			this.Select.UseVisualStyleBackColor = true;
			this.Select.Click += new System.EventHandler(this.Select_Click);
			// 
			// Close
			// 
			this.Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close.Location = new System.Drawing.Point(148, 231);
			this.Close.Name = "Close";
			this.Close.Size = new System.Drawing.Size(96, 23);
			this.Close.TabIndex = 2;
			this.Close.Text = "Close";
			this.Close.UseVisualStyleBackColor = true;
			// 
			// Delete
			// 
			this.Delete.Location = new System.Drawing.Point(247, 231);
			this.Delete.Name = "Delete";
			this.Delete.Size = new System.Drawing.Size(96, 23);
			this.Delete.TabIndex = 3;
			this.Delete.Text = "Delete Profile";
			this.Delete.UseVisualStyleBackColor = true;
			this.Delete.Click += new System.EventHandler(this.Delete_Click);
			// 
			// ProfilesList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(392, 266);
			this.Controls.Add(this.Delete);
			this.Controls.Add(this.Close);
			this.Controls.Add(this.Select);
			this.Controls.Add(this.ProfileListView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select A Profile";
			this.Load += new System.EventHandler(this.ProfileList_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
