/*
 * Loads, edits, stores and deletes one scan profile, a set of scanner settings kept as a row of
 * the ScanProfiles table. ReadProfile fills the fields from an active row, Construct replaces all
 * settings in memory, and SaveProfile writes them back. SaveProfile inserts when no ID is set and
 * updates otherwise. The ID field therefore decides the save path, and only ReadProfile sets it.
 * Outcomes and errors of saving and deleting are shown to the user in message boxes rather than
 * returned.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Reflection;

using log4net;
using Bytescout.BarCodeReader;


namespace ICClasses
{
    public class ScanProfile
    {
        /// <summary>
        /// 0 means the profile has no stored record yet, so SaveProfile inserts instead of
        /// updating.
        /// </summary>
        private int ID = 0;

        private ControlManager controlManager;
        private DataAccess dbManager;

        /// <summary>
        /// These defaults stay in effect until ReadProfile or Construct overwrites them.
        /// </summary>
        private string Name = "";
        private string Scanner = "Select";
        private string Format = "TIF";
        private string PaperSize = "A4";
        private string ColorMode = "Black&White";
        private int Resolution = 200;
        private int Brightness = 100;
        private int Contrast = 100;
        private bool UseADF = true;
        private bool ShowUI = true;
        private bool BPRemove = true;
        private int BPThreshold = 5;
        
        public string GetProfileName()
        {
            return Name;
        }

        public string GetProfileScanner()
        {
            return Scanner;
        }

        public string GetProfileFormat()
        {
            return Format;
        }

        public string GetProfileColor()
        {
            return ColorMode;
        }

        public string GetProfilePaperSize()
        {
            return PaperSize;
        }

        public int GetProfileID()
        {
            return ID;
        }

        public int GetProfileResolution()
        {
            return Resolution;
        }

        public int GetProfileBrightness()
        {
            return Brightness;
        }

        public int GetProfileContrast()
        {
            return Contrast;
        }

        public int GetProfileBPThreshold()
        {
            return BPThreshold;
        }

        public bool GetProfileBPRemove()
        {
            return BPRemove;
        }

        public bool GetProfileUseADF()
        {
            return UseADF;
        }

        public bool GetProfileShowUI()
        {
            return ShowUI;
        }

        /// <summary>
        /// Takes the database access object from the ControlManager singleton; every read, save and
        /// delete goes through it.
        /// </summary>
        public ScanProfile()
        {
            controlManager = ControlManager.Instance;
            dbManager = controlManager.GetDBManager();    
        }

        public bool ReadProfile(int profileID)
        {
            logManager.Info("Read Profile");
            logManager.Debug("Profile Id - " + profileID);

            // Non-positive ids are rejected before anything is stored, so ID keeps its earlier
            // value.
            if (profileID <= 0) 
            {
                return false;
            }

            // ID is stored before the lookup, so even when no active row is found the object keeps
            // this id and a later SaveProfile takes the update path.
            ID = profileID;

            // Only rows with Status 'A' are read. The id is an int, so only digits, possibly with
            // a minus sign, are joined into the SQL.
            String strStatement = "SELECT Name, Scanner, Format, Color, Resolution, PaperSize, Brightness, Contrast, RemoveBP, BPThreshold, UseADF, ShowUI FROM ScanProfiles WHERE ID = " + profileID + " AND Status = 'A'";
            DataRowCollection rows = dbManager.FillList("ScanProfiles", strStatement);

            if (rows.Count <= 0)
            {
                return false;
            }

            String strValue;
            // Only the first row is used, and the loop breaks after it. The column order differs
            // from the field order: Resolution is column 4 and PaperSize is column 5.
            foreach (DataRow row in rows)
            {
                strValue = "";
                
                Name = row[0].ToString();
                Scanner = row[1].ToString();
                Format = row[2].ToString();
                ColorMode = row[3].ToString();
                PaperSize = row[5].ToString();

                strValue = row[4].ToString();
                Resolution = ICUtil.StringToInteger(strValue);

                strValue = row[6].ToString();
                Brightness = ICUtil.StringToInteger(strValue);

                strValue = row[7].ToString();
                Contrast = ICUtil.StringToInteger(strValue);

                // Flag columns are upper-cased before parsing.
                strValue = row[8].ToString().ToUpper();
                BPRemove = ICUtil.StringToBoolean(strValue);

                strValue = row[9].ToString();
                BPThreshold = ICUtil.StringToInteger(strValue);

                strValue = row[10].ToString().ToUpper();
                UseADF = ICUtil.StringToBoolean(strValue);

                strValue = row[11].ToString().ToUpper();
                ShowUI = ICUtil.StringToBoolean(strValue);

                break;
            }

            return true;
        }

        /// <summary>
        /// Replaces every setting but leaves ID alone, so a profile that was read earlier and then
        /// rebuilt here is saved as an update of that same record.
        /// </summary>
        public void Construct(String inname, String inscanner, String informat, String incolor, String insize,
                              int inresolution, int inbrightness, int incontrast, bool inbpremove, int inbpthreshold,
                              bool inuseadf, bool inshowui)
        {
            logManager.Info("Construct ScanProfile");

            Name = inname;
            Scanner = inscanner;
            Format = informat;
            ColorMode = incolor;
            PaperSize = insize;
            Resolution = inresolution;
            Brightness = inbrightness;
            Contrast = incontrast;
            BPRemove = inbpremove;
            BPThreshold = inbpthreshold;
            UseADF = inuseadf;
            ShowUI = inshowui;
        }

        public void SaveProfile()
        {
            logManager.Info("Save Profile");

            // An ID of 0 means no record was read, so a new row is inserted; any other value
            // updates that row.
            if (ID == 0)
            {
                AddNewRecord();
            }
            else
            {
                UpdateExistingRecord();
            }
        }

        private void AddNewRecord()
        {
            logManager.Info("Add New Profile");

            // The name check covers rows of every status, so a name held by a non-active profile
            // also blocks the insert.
            if (CheckForExistingRecord(Name))
            {
                logManager.Error("Another profile with the same name exists");
                MessageBox.Show("Another profile with the same name exists. Please change the name and save again!");
                return;
            }

            // ID is not set after the insert, so saving the same object again tries another
            // insert, which the name check then stops.
            dbManager.AddScanProfile(Name, Scanner, Format, ColorMode, Resolution, PaperSize, Brightness, Contrast, BPThreshold, ShowUI, BPRemove, UseADF);

            MessageBox.Show("The new profile is added successfully");
        }

        private void UpdateExistingRecord()
        {
            logManager.Info("Update Profile");

            // Existence is checked by id across all statuses, not only active rows as in
            // ReadProfile.
            if (!CheckForExistingRecord(ID)) 
            {
                logManager.Error("The profile could not be located");
                MessageBox.Show("The profile could not be located. Please save as a new profile!");
                return;
            }

            dbManager.UpdateScanProfile(ID, Name, Scanner, Format, ColorMode, Resolution, PaperSize, Brightness, Contrast, BPThreshold, ShowUI, BPRemove, UseADF);

            MessageBox.Show("The profile [" + Name + "] is successfully saved!");
        }

        private Boolean CheckForExistingRecord(String strName)
        {
            logManager.Info("Check For Existing Record");
            logManager.Debug("Name - " + strName);

            // Single quotes are doubled, and a null name is treated as empty, before the name goes
            // into the SQL literal.
            String strStatement = "SELECT ID FROM ScanProfiles WHERE Name = '" + (strName ?? "").Replace("'", "''") + "'";
            DataRowCollection rows = dbManager.FillList("ScanProfiles", strStatement);

            if (rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        private Boolean CheckForExistingRecord(int iID)
        {
            logManager.Info("Check For Existing Record");
            logManager.Debug("Id - " + iID);

            String strStatement = "SELECT ID FROM ScanProfiles WHERE ID = " + iID;
            DataRowCollection rows = dbManager.FillList("ScanProfiles", strStatement);

            if (rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes by the given id, not by this object's ID, and leaves the fields unchanged. A
        /// message appears only when DeleteScanProfile returns a value above 0; otherwise nothing
        /// is shown.
        /// </summary>
        public void DeleteProfile(int intProfileID)
        {
            logManager.Info("Delete Profile");
            logManager.Debug("Id - " + intProfileID);

            if (dbManager.DeleteScanProfile(intProfileID) > 0) 
            {
                MessageBox.Show("Profile successfully deleted");
            }
        }

        /// <summary>
        /// One log4net logger shared by all instances, named after the declaring type.
        /// </summary>
        private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Has no state or behaviour beyond a parameterless constructor.
    /// </summary>
    public class Property
    {
        public Property()
        {
        }
    }
}
