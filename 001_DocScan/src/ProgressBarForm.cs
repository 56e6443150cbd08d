using System.Windows.Forms;

namespace DocScan
{
    /// <summary>
    /// A small window with one progress bar, shown while pages are imported or saved.
    /// </summary>
    public class ProgressBarForm : Form
    {
        private ProgressBar progressBar1;

        public ProgressBarForm()
        {
            progressBar1 = new ProgressBar();
            progressBar1.Location = new System.Drawing.Point(12, 12);
            progressBar1.Size = new System.Drawing.Size(360, 23);
            progressBar1.Step = 1;
            ClientSize = new System.Drawing.Size(384, 47);
            Controls.Add(progressBar1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Please wait...";
        }

        public ProgressBar GetProgressBar()
        {
            return progressBar1;
        }
    }
}
