/*
 * Works as a setup custom action that writes a database connection string, passed in by the
 * installer, into the installed executable's configuration file. Install first runs the base
 * installation, then reads the target directory and the connection string from Context.Parameters,
 * opens the executable's config, overwrites its connection-string app setting and saves it.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace DocScan
{
    /// <summary>
    /// RunInstaller(true) lets installer tools and setup custom actions find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class MyInstaller : Installer
    {
        private IContainer components;

        //Constructor
        public MyInstaller()
        {
            // When a debugger is attached, execution stops here so the custom action can be
            // stepped through.
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
            InitializeComponent();            
        }

        //Custom Action to save the Installation Settings
        public override void Install(IDictionary stateSaver)
        {            
            MessageBox.Show("Hi");
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
            base.Install(stateSaver);

            //Get the Target Directory Value
            string targetDir = Context.Parameters["targetdir"];
            
            //Get the Custom User Data
            string dbConectionString = Context.Parameters["Param1"];

            // No separator is inserted, so targetdir must end with a path separator for this to
            // name the file inside that directory.
            string strConfigFile = string.Format("{0}iCapture.Desktop.exe", targetDir);

            //Open the Configuration file for Edit.
            System.Configuration.Configuration appConfig = ConfigurationManager.OpenExeConfiguration(strConfigFile);

            // The key must already exist in the file's appSettings; this line only overwrites its
            // value.
            appConfig.AppSettings.Settings["iCaptureConnectionString"].Value = dbConectionString;

            appConfig.Save();
        }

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
            components = new System.ComponentModel.Container();
        }
    }
}
