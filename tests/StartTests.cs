/*
 * Opens the scan main form on a reset database and checks its start path: configuration overlay,
 * first-run licence handling and configuration lookups.
 */
using DocScan;
using ICClasses;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartPathOverlaysTheConfigurationTableAndEvaluatesTheFirstRunLicence()
        {
            TestDb.Reset();
            TestDb.Exec("INSERT INTO Configuration (ConfigName, ConfigValue) VALUES ('BatchDefinition Prefix', 'Run_')");
            using (ScanMainForm form = new ScanMainForm())
            {
                // The constructor alone has copied the Configuration row onto the base
                // configuration.
                Assert.Equal("Run_", ControlManager.Instance.GetBaseConfigurationObj.BatchPrefix);
                TestDb.Call(form, "LoadPreferences");
                Assert.True((bool)TestDb.Call(form, "EvaluateLicense"));
                // Evaluating on first run stores First Time as NO.
                Assert.Equal("NO", ControlManager.Instance.GetDBManager().GetConfiguration("First Time"));
                string key = ControlManager.Instance.GetDBManager().GetConfiguration("License Key");
                string message = "";
                Assert.InRange(icLicense.EvaluateLicense(1, ref key, ref message), 1, 4);
                // A missing name reads as <EMPTY>.
                Assert.Equal("<EMPTY>", ControlManager.Instance.GetDBManager().GetConfiguration("No Such Name"));
            }
        }
    }
}
