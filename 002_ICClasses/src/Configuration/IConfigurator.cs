/*
 * Builds the application configuration object in two stages and writes it back. LoadFileConfig
 * reads the "IConfiguration" section of the running application's config file into the shared
 * baseAppConfig field. LoadDBConfig then overwrites fields of that same object with rows from the
 * Configuration table, so LoadFileConfig must run first or baseAppConfig is null.
 * saveConfigurationDetails replaces baseAppConfig with the section of the opened exe
 * configuration, saves it to the file, and then copies part of it to the database.
 */
using System;
using System.Configuration;

using ICClasses;
using ICClasses.Exceptions;
using System.Data;


namespace ICClasses.Configuration
{
    public class IConfigurator
    {        
        protected const string STR_IConfiguration = "IConfiguration";
        private IConfigurationHandler baseAppConfig;
        protected System.Configuration.Configuration configurationObj;

        public IConfigurationHandler LoadFileConfig()
        {
            // The cast assumes the section is registered with this handler type. The result is
            // kept in baseAppConfig so that LoadDBConfig can amend it.
            baseAppConfig = (IConfigurationHandler)ConfigurationManager.GetSection(STR_IConfiguration);
            return baseAppConfig;
        }

        public IConfigurationHandler LoadDBConfig(DataAccess dbManager)
        {
            // Rows come ordered by ID, so when a name appears twice, the later row's value is the
            // one left in place.
            System.Data.DataRowCollection Rows = dbManager.FillList("Configuration", "SELECT ConfigName,ConfigValue FROM Configuration ORDER BY ID ASC");
            
            foreach(DataRow m_Row in Rows)
            {    
                string name = m_Row[0].ToString();
                string value = m_Row[1].ToString();

                if (name == "BatchDefinition Folder")
                {
                    string strData = value.ToLower();
                    // A folder from the database is taken only if it does not start with the
                    // $appdir\ token (checked case-insensitively) and it passes ValidateFolder.
                    // Otherwise the value from the file is kept.
                    if(!strData.StartsWith("$appdir\\") && ICUtil.ValidateFolder(value))
                        baseAppConfig.BatchFolder = value;
                }
                else if (name == "Document Folder")
                {
                    string strData = value.ToLower();
                    if(!strData.StartsWith("$appdir\\") && ICUtil.ValidateFolder(value))
                        baseAppConfig.DocFolder = value;
                }
                else if (name == "Temp Folder")
                {
                    string strData = value.ToLower();
                    if(!strData.StartsWith("$appdir\\") && ICUtil.ValidateFolder(value))
                        baseAppConfig.TempFolder = value;
                }
                else if (name == "BatchDefinition Prefix")
                {
                    baseAppConfig.BatchPrefix = value;
                }
                else if (name == "License Key")
                {
                    baseAppConfig.LicenseKey = value;
                }
                else if (name == "BatchDefinition Type")
                {
                    baseAppConfig.DefaultBatchType= ICUtil.StringToInteger(value);
                }
                else if (name == "Show BatchDefinition Window")
                {
                    value = value.ToLower();
                    // Any case of "yes" shows the window. Every other value, including an empty
                    // one, sets DoNotShowWindow to true.
                    if(value == "yes")
                        baseAppConfig.DoNotShowWindow = false;
                    else
                        baseAppConfig.DoNotShowWindow = true;
                }
                else if (name == "Current Profile")
                {
                    baseAppConfig.DefaultProfile = ICUtil.StringToInteger(value);
                }
            }

            // This is applied to all three folders, whether they came from the file or the
            // database. Replace matches only the lowercase token: "$appdir\Batch" gets the
            // application directory in place of the token before AppendSlash, while
            // "$AppDir\Batch" is left as it is.
            string strAppDir = ICUtil.GetApplicationDirectory();
            baseAppConfig.BatchFolder = ICUtil.AppendSlash(baseAppConfig.BatchFolder.Replace("$appdir\\", strAppDir));
            baseAppConfig.TempFolder = ICUtil.AppendSlash(baseAppConfig.TempFolder.Replace("$appdir\\", strAppDir));
            baseAppConfig.DocFolder = ICUtil.AppendSlash(baseAppConfig.DocFolder.Replace("$appdir\\", strAppDir));

            return baseAppConfig;
        }

        //Save the Configuration Data
        public IConfigurationHandler saveConfigurationDetails(string batchFolder, string batchPrefix,
                                                              string docFolder, string tempFolder, int defaultBatchType,
                                                              int defaultProfile, string licenseKey, bool doNotShowWindow,
                                                              string conString, string providerName)
        {
            try
            {
                configurationObj = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                baseAppConfig = (IConfigurationHandler)configurationObj.GetSection(STR_IConfiguration);

                baseAppConfig.BatchFolder = batchFolder;
                baseAppConfig.BatchPrefix = batchPrefix;
                
                baseAppConfig.DefaultBatchType = defaultBatchType;
                baseAppConfig.DefaultProfile = defaultProfile;

                baseAppConfig.DocFolder = docFolder;
                baseAppConfig.DoNotShowWindow = doNotShowWindow;
                baseAppConfig.LicenseKey = licenseKey;
                baseAppConfig.TempFolder = tempFolder;
                baseAppConfig.DatabaseConnectionString = conString;
                baseAppConfig.DatabaseProviderName = providerName;

                // ForceSave makes the section be written even if the configuration system does not
                // see it as changed.
                baseAppConfig.SectionInformation.ForceSave = true;
                configurationObj.Save(ConfigurationSaveMode.Modified);

                // The database copy happens after the file is saved. It carries only the folders,
                // prefix, profile, batch type and window flag, not the license key or the database
                // settings.
                ControlManager cm = ControlManager.Instance;
                DataAccess dbManager = cm.GetDBManager();
                dbManager.UpdateAllConfiguration(baseAppConfig.BatchFolder, baseAppConfig.DefaultProfile, baseAppConfig.BatchPrefix, baseAppConfig.TempFolder, baseAppConfig.DoNotShowWindow, baseAppConfig.DefaultBatchType, baseAppConfig.DocFolder);

                return baseAppConfig;
            }
            
            catch(Exception e)
            {
                // Any failure in opening, saving or the database update is rethrown as a
                // ConfiguratorException with code 0 and the original exception as its inner
                // exception.
                throw new ConfiguratorException(this.GetType(), 0, "Save Configuration Details Failed", e);
            }
        }
    }
}
