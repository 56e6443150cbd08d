using ICClasses.Configuration;

namespace ICClasses
{
    /// <summary>
    /// The one place that loads the configuration and opens the database: the file section is read
    /// first, then overlaid with the Configuration table's rows.
    /// </summary>
    public sealed class ControlManager
    {
        private static ControlManager _instance;
        private IConfigurationHandler _baseConfiguration;
        private DataAccess _dbManager;

        private ControlManager()
        {
            IConfigurator configurator = new IConfigurator();
            _baseConfiguration = configurator.LoadFileConfig();
            _dbManager = new DataAccess();
            _baseConfiguration = configurator.LoadDBConfig(_dbManager);
        }

        public static ControlManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new ControlManager();
                return _instance;
            }
        }

        public IConfigurationHandler GetBaseConfigurationObj
        {
            get { return _baseConfiguration; }
        }

        public DataAccess GetDBManager()
        {
            return _dbManager;
        }
    }
}
