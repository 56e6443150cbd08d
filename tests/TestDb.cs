/*
 * Shared helpers for every test: Reset returns the database and the program's static caches to a
 * known start, Exec, Scalar and BatchType run SQL on fresh ODBC connections, and Call and Field
 * reach private members by reflection. All tests share the one database and the same static state,
 * so parallel runs are turned off.
 */
using System;
using System.Data.Odbc;
using System.Reflection;
using ICClasses;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The test database (icapture_test, made by database/start-db.sh): emptied before each test,
    /// with the ControlManager singleton and the indexers' cached lists dropped so that they read it anew.
    /// </summary>
    public static class TestDb
    {
        public const string ConnectionString = "Driver={MariaDB Unicode};Server=localhost;Database=icapture_test;Uid=icapture;Pwd=icapture;";

        public static void Reset()
        {
            using (OdbcConnection connection = new OdbcConnection(ConnectionString))
            {
                connection.Open();
                // Rows are deleted but these tables stay; the per-type tables are dropped below.
                foreach (string table in new[] { "Configuration", "ScanProfiles", "ObjectTypes", "Batches", "Documents", "BatchDetails",
                    "ObjectIdentifications", "Properties", "LookupItems", "Zones", "CharacterZones", "DocumentSamples" })
                    Run(connection, "DELETE FROM " + table);
                using (OdbcCommand command = new OdbcCommand("SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = 'icapture_test' AND (TABLE_NAME LIKE 'DOCTABLE%' OR TABLE_NAME LIKE 'BATCHTABLE%')", connection))
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    System.Collections.Generic.List<string> tables = new System.Collections.Generic.List<string>();
                    while (reader.Read()) tables.Add(reader.GetString(0));
                    // The names are collected and the reader closed before the DROP statements run
                    // on the same connection.
                    reader.Close();
                    foreach (string table in tables) Run(connection, "DROP TABLE " + table);
                }
                // Every test starts with the Default profile as ID 1, which the profile test
                // expects to survive deletion.
                Run(connection, "INSERT INTO ScanProfiles (ID, Name) VALUES (1, 'Default')");
            }
            // Clearing the loaded flags and swapping in empty lists makes icIndexer reload zones
            // and lookups from the reset tables.
            foreach (string field in new[] { "_zonesLoaded", "_lookupsLoaded" })
                typeof(icIndexer).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(icIndexer).GetField("_mZoneList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new icZoneList());
            typeof(icIndexer).GetField("_mLookupList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new icLookupList());
            // ConfigurationManager hands back the same section object each time, so values written
            // into it, such as the batch prefix, would carry into the next test; they are copied
            // back from a new handler's defaults.
            ICClasses.Configuration.IConfigurationHandler config = (ICClasses.Configuration.IConfigurationHandler)System.Configuration.ConfigurationManager.GetSection("IConfiguration");
            ICClasses.Configuration.IConfigurationHandler fresh = new ICClasses.Configuration.IConfigurationHandler();
            config.LicenseKey = fresh.LicenseKey;
            config.BatchPrefix = fresh.BatchPrefix;
            config.DefaultProfile = fresh.DefaultProfile;
            config.DefaultBatchType = fresh.DefaultBatchType;
            config.DoNotShowWindow = fresh.DoNotShowWindow;
            // Nulling the singleton makes the next ControlManager.Instance build a new manager
            // that reads the reset database.
            typeof(ControlManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Runs SQL on the test database; for INSERTs, returns the new row's ID.</summary>
        public static int Exec(string sql)
        {
            using (OdbcConnection connection = new OdbcConnection(ConnectionString))
            {
                connection.Open();
                Run(connection, sql);
                // LAST_INSERT_ID is per connection, so on this new connection it is 0 unless the
                // SQL itself inserted an auto-increment row.
                using (OdbcCommand command = new OdbcCommand("SELECT LAST_INSERT_ID()", connection))
                    return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>A batch type with one required string batch property and its index table.</summary>
        public static int BatchType(string name, out int propertyId)
        {
            int type = Exec("INSERT INTO ObjectTypes (Name, Type) VALUES ('" + name + "', 'B')");
            propertyId = Exec("INSERT INTO Properties (ObjectTypeId, Name, PropertyDesc, PropertyType, IsRequired, IsBatchProperty) VALUES (" + type + ", 'Ref', 'Reference', 'STRING', 1, 1)");
            // The table holds one COLUMN_<property id> per batch property, keyed by BatchID.
            Exec("CREATE TABLE BATCHTABLE_" + type + " (BatchID INT PRIMARY KEY, COLUMN_" + propertyId + " NVARCHAR(50))");
            return type;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no rows.
        /// </summary>
        public static object Scalar(string sql)
        {
            using (OdbcConnection connection = new OdbcConnection(ConnectionString))
            {
                connection.Open();
                using (OdbcCommand command = new OdbcCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        private static void Run(OdbcConnection connection, string sql)
        {
            using (OdbcCommand command = new OdbcCommand(sql, connection))
                command.ExecuteNonQuery();
        }

        /// <summary>Calls a private or public instance method by name.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            // Looks the method up by name alone, so the name must not be overloaded on the
            // target's type.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
        }

        public static object Field(object target, string field)
        {
            // Reads an instance field, private or public, as the separation fixture does for the
            // batch root folder.
            return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }
    }
}
