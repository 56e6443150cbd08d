/*
 * A configuration section whose UserType, DatabaseConnectionString and DatabaseProviderName come
 * from required attributes in the application's configuration file. The connection string getter
 * accepts the stored value either encrypted or plain and returns plain text, wrapping any failure
 * in a ConfiguratorException. The folder, prefix, license, batch type, profile and window settings
 * are ordinary fields that keep their defaults unless code sets them; the configuration system
 * does not fill them.
 */
using System;
using System.Configuration;
using LanneRa.Misc;

namespace ICClasses.Configuration
{
    public class IConfigurationHandler : ConfigurationSection
    {
        #region Private Member Variables
        /// <summary>
        /// Holds the last plain-text connection string produced by the DatabaseConnectionString
        /// getter; every read overwrites it.
        /// </summary>
        private string _decrptedDBConnectionString;
        private int _iDefaultBatchType = 0;
        private bool _bDoNotShowWindow = false;
        private int _iDefaultProfile = 0;
        /// <summary>
        /// The folder defaults begin with the literal token $appdir, and this class returns them
        /// with that token unexpanded.
        /// </summary>
        private string _strBatchFolder = "$appdir\\ICBatches";
        private string _strDocFolder = "$appdir\\ICDocuments";
        private string _strTempFolder = "$appdir\\Temp";
        private string _strBatchPrefix = "Batch_";
        private string _strLicenseKey = "";
        #endregion

        #region Private Properties
        private string PlainTextDataBaseConnectionString
        {
            get { return _decrptedDBConnectionString; }
            set { _decrptedDBConnectionString = value; }
        }
        #endregion

        /// <summary>
        /// Required attribute: loading the section fails when it is absent from the configuration
        /// element, even though a default is declared.
        /// </summary>
        [ConfigurationProperty("UserType", DefaultValue = "", IsRequired = true)]
        public string UserType
        {
            get
            {
                return (string)this["UserType"];
            }
            set
            {
                this["UserType"] = value;
            }
        }

        private string userType = "";

        #region Public member Properties

        public string BatchFolder
        {
            get { return _strBatchFolder; }
            set { _strBatchFolder = value; }
        }

        public string DocFolder
        {
            get { return _strDocFolder; }
            set { _strDocFolder = value; }
        }

        public string TempFolder
        {
            get { return _strTempFolder; }
            set { _strTempFolder = value; }
        }

        public string BatchPrefix
        {
            get { return _strBatchPrefix; }
            set { _strBatchPrefix = value; }
        }

        public string LicenseKey
        {
            get { return _strLicenseKey; }
            set { _strLicenseKey = value; }
        }

        public int DefaultBatchType
        {
            get { return _iDefaultBatchType; }
            set { _iDefaultBatchType = value; }
        }

        public int DefaultProfile
        {
            get { return _iDefaultProfile; }
            set { _iDefaultProfile = value; }
        }

        public bool DoNotShowWindow
        {
            get { return _bDoNotShowWindow; }
            set { _bDoNotShowWindow = value; }
        }

       

        [ConfigurationProperty("DatabaseConnectionString", DefaultValue = "", IsRequired = true)]
        public string DatabaseConnectionString
        {
            // Util.CheckStringEncrypted decides whether to decrypt; either way the result is
            // cached in PlainTextDataBaseConnectionString and returned. An exception from the
            // check or the decryption is rethrown as ConfiguratorException with the original as
            // its inner exception.
            get
            {
                try
                {
                    if (Util.CheckStringEncrypted((string)this["DatabaseConnectionString"]))
                    {
                        PlainTextDataBaseConnectionString = Util.DecryptString((string)this["DatabaseConnectionString"]);
                        return PlainTextDataBaseConnectionString;
                    }
                    else
                    {
                        PlainTextDataBaseConnectionString = (string)this["DatabaseConnectionString"];
                        return PlainTextDataBaseConnectionString;
                    }
                }
                catch (Exception exc)
                {
                    throw new ICClasses.Exceptions.ConfiguratorException(GetType(), 0, "Get Configuration Property DatabaseConnectionString Failed", exc);
                }
            }
            // Stores the value exactly as given, with no encryption; a later read returns it
            // unchanged unless Util.CheckStringEncrypted reports it as encrypted.
            set { this["DatabaseConnectionString"] = value; }
        }

        [ConfigurationProperty("DatabaseProviderName", DefaultValue = "", IsRequired = true)]
        public string DatabaseProviderName
        {
            get
            {
                return (string)this["DatabaseProviderName"];
            }
            set
            {
                this["DatabaseProviderName"] = value;
            }
        }
        #endregion
        #region Constructor
        public IConfigurationHandler(){}
        #endregion
    }
}
