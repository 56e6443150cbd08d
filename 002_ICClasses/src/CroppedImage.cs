/*
 * Previews an image file in a dialog and reports the user's choice back through public fields.
 * Before showing it, the caller sets the file path and format, and optionally a zone name. Load
 * either shows the zone name box or shows the Print and Save To File buttons, then draws the file
 * into the picture box at its design-time size. Add To Batch sets _bSave and reads back the zone
 * name, and Print sets _bPrint; both close the dialog with Yes, while Save To File closes it with
 * No.
 */
using System;
using System.Windows.Forms;
using log4net;

namespace ICClasses
{
    public class CroppedImage : Form
    {
        public string _strImageFile = "";
        public string _strFormat = "";
        public bool _bSave = false;
        public bool _bPrint = false;
        /// <summary>
        /// Shown and editable only when the caller sets it; Print and Save To File are hidden then.
        /// </summary>
        public string _strZoneName = "";

        public CroppedImage()
        {
            InitializeComponent();
            // The picture box size is captured once, right after layout setup, and passed as the
            // target size when the image is drawn.
            _pbHeight = ImagePB.Height;
            _pbWidth = ImagePB.Width;
        }

        private void SaveToFile_Click(object sender, EventArgs e)
        {
        }

        private void AddToBatch_Click(object sender, EventArgs e)
        {
            _bSave = true;
            // The text is read back so an edited zone name reaches the caller.
            _strZoneName = ZoneName.Text;
        }

        private void PrintImage_Click(object sender, EventArgs e)
        {
            _bPrint = true;
        }

        private void CroppedImage_Load(object sender, EventArgs e)
        {
            ZoneName.Text = _strZoneName;
            // A non-empty zone name shows the text box and hides Print and Save To File; an empty
            // one does the reverse.
            ZoneName.Visible = _strZoneName.Length > 0;
            PrintImage.Visible = SaveToFile.Visible = _strZoneName.Length <= 0;
            // Without both a file path and a format, nothing is drawn and the picture box stays
            // empty.
            if (_strImageFile.Length <= 0)
            {
                return;
            }
            if (_strFormat.Length <= 0)
            {
                return;
            }

            ICClasses.VictorView objectVictor = new ICClasses.VictorView();
            // _strImageFile is passed by ref, so after Load the field holds whatever ViewImageFile
            // leaves in it.
            objectVictor.ViewImageFile(ImagePB, _strFormat, ref _strImageFile, 0, _pbWidth, _pbHeight, -3, 0, false);
        }


        private System.ComponentModel.IContainer components;
        private PictureBox ImagePB;
        private Button AddToBatch;
        private Button SaveToFile;
        private Button Cancel;
        private Button PrintImage;
        private TextBox ZoneName;
        private int _pbHeight;
        private int _pbWidth;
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
            this.ImagePB = new System.Windows.Forms.PictureBox();
            this.AddToBatch = new System.Windows.Forms.Button();
            this.SaveToFile = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.PrintImage = new System.Windows.Forms.Button();
            this.ZoneName = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.ImagePB)).BeginInit();
            this.SuspendLayout();
            // 
            // ImagePB
            // 
            this.ImagePB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ImagePB.Location = new System.Drawing.Point(15, 18);
            this.ImagePB.Name = "ImagePB";
            this.ImagePB.Size = new System.Drawing.Size(614, 452);
            this.ImagePB.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ImagePB.TabIndex = 0;
            this.ImagePB.TabStop = false;
            // 
            // AddToBatch
            //            
            this.AddToBatch.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.AddToBatch.Location = new System.Drawing.Point(163, 492);
            this.AddToBatch.Name = "AddToBatch";
            this.AddToBatch.Size = new System.Drawing.Size(91, 23);
            this.AddToBatch.TabIndex = 1;
            this.AddToBatch.Text = "Add To BatchDefinition";
            this.AddToBatch.UseVisualStyleBackColor = true;
            this.AddToBatch.Click += new System.EventHandler(this.AddToBatch_Click);
            // 
            // SaveToFile
            // 
            this.SaveToFile.DialogResult = System.Windows.Forms.DialogResult.No;
            this.SaveToFile.Location = new System.Drawing.Point(277, 492);
            this.SaveToFile.Name = "SaveToFile";
            this.SaveToFile.Size = new System.Drawing.Size(91, 23);
            this.SaveToFile.TabIndex = 2;
            this.SaveToFile.Text = "Save To File";
            this.SaveToFile.UseVisualStyleBackColor = true;
            this.SaveToFile.Click += new System.EventHandler(this.SaveToFile_Click);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(391, 492);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(91, 23);
            this.Cancel.TabIndex = 3;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            // 
            // PrintImage
            // 
            this.PrintImage.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.PrintImage.Location = new System.Drawing.Point(49, 492);
            this.PrintImage.Name = "PrintImage";
            this.PrintImage.Size = new System.Drawing.Size(91, 23);
            this.PrintImage.TabIndex = 4;
            this.PrintImage.Text = "Print";
            this.PrintImage.UseVisualStyleBackColor = true;
            this.PrintImage.Click += new System.EventHandler(this.PrintImage_Click);
            // 
            // ZoneName
            // 
            this.ZoneName.Location = new System.Drawing.Point(505, 494);
            this.ZoneName.Name = "ZoneName";
            this.ZoneName.Size = new System.Drawing.Size(124, 20);
            this.ZoneName.TabIndex = 5;
            // 
            // CroppedImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(645, 532);
            this.Controls.Add(this.ZoneName);
            this.Controls.Add(this.PrintImage);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.SaveToFile);
            this.Controls.Add(this.AddToBatch);
            this.Controls.Add(this.ImagePB);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CroppedImage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Save Image";
            this.Load += new System.EventHandler(this.CroppedImage_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ImagePB)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
