/*
 * Writes the product's registry key (or removes it), sets the running version and bitness on
 * `Installer.Instance`, then calls `Reinstall.VersionCheck` before
 * `Reinstall.CheckPreviousInstalled` and asserts the install flags and the values copied from the
 * registry. With values present, an older registered version (2.0.5) against the running 2.1.0
 * must be seen as an upgrade. With the key gone, every install flag and every component choice
 * must be false.
 */
namespace Installer.Tests
{
    using Torrador.Healthcare.Spark.Business;
    using Xunit;

    public class ReinstallTests
    {
        /// <summary>
        /// Both tests use this key: one fills it, the other deletes it.
        /// </summary>
        private const string ProductKey = @"SOFTWARE\3M_Spark";

        [Fact]
        public void DetectsAnEarlierInstallFromTheRegistry()
        {
            TestRegistry.SetValue(ProductKey, "InstallFolder", @"C:\Program Files\CleanTrace");
            // 2.0.5 is older than the `ProductVersion` 2.1.0 set below, so only `IsUpgrade` is
            // expected, not `IsRepair` or `IsDowngrade`.
            TestRegistry.SetValue(ProductKey, "Version", "2.0.5");
            TestRegistry.SetValue(ProductKey, "ProductID", "{6F2E1B0A-0000-4000-8000-000000000001}");
            var installer = Torrador.Healthcare.Spark.Model.Installer.Instance;
            installer.Is64bit = false;
            installer.ProductVersion = "2.1.0";

            Reinstall.VersionCheck();
            Reinstall.CheckPreviousInstalled();

            Assert.True(installer.IsInstalled);
            Assert.True(installer.IsUpgrade);
            Assert.False(installer.IsRepair || installer.IsDowngrade);
            // The earlier install's folder and product code are copied from the registry into the
            // installer.
            Assert.Equal(@"C:\Program Files\CleanTrace", installer.DestinationPath);
            Assert.Equal("{6F2E1B0A-0000-4000-8000-000000000001}", installer.MSI_ProductID);
        }

        [Fact]
        public void FindsNoInstallOnACleanMachine()
        {
            // The `false` argument lets the delete pass quietly when the key is already absent.
            TestRegistry.DeleteKey(ProductKey);
            var installer = Torrador.Healthcare.Spark.Model.Installer.Instance;
            installer.Is64bit = false;
            installer.ProductVersion = "2.1.0";

            Reinstall.VersionCheck();
            Reinstall.CheckPreviousInstalled();

            Assert.False(installer.IsInstalled || installer.IsUpgrade || installer.IsRepair || installer.IsDowngrade);
            // These must be false after the two calls whatever another test, such as the configure
            // test, left on the shared instance.
            Assert.False(installer.IsSoftware || installer.IsSyncManager || installer.IsDocument);
        }
    }
}
