/*
 * Builds the analyzer that `AnalyzerFactory` returns for `AnalyzerType.Spark` and runs its
 * readiness checks against values written to the test registry and against the requirements held
 * by `XmlUtility.Instance`. Each check returns a `ResultStatus` whose `IsSuccess`, `ErrorMessage`
 * and `Data` are asserted. The locale is set to en-US before the analyzer is made, because the
 * error texts compared are English. Registry values are written before the analyzer is created,
 * and the framework test edits the requirement list after creating it but before calling the
 * check.
 */
namespace Installer.Tests
{
    using System.Collections.Generic;
    using Torrador.Healthcare.Spark.Business;
    using Xunit;

    public class ReadinessTests
    {
        [Fact]
        public void SparkAnalyzerChecksEachRequirementOfTheRequirementsFile()
        {
            // Pinned first because the messages asserted below are compared as English text.
            Torrador.Healthcare.Spark.Model.Installer.Instance.PreferedLocale = "en-US";
            // Written through `TestRegistry`, whose static constructor sends the machine registry
            // to a fresh folder on first use, so only these values exist.
            TestRegistry.SetValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "Windows 10 Pro");
            TestRegistry.SetValue(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Release", 528040);
            TestRegistry.SetValue(@"SOFTWARE\Microsoft\InetStp", "MajorVersion", 10);
            TestRegistry.SetValue(@"SOFTWARE\Microsoft\InetStp", "MinorVersion", 0);
            // A key under the 110 folder is what the SQL check below is expected to report by the
            // name "SQL Server 2012".
            TestRegistry.SetValue(@"SOFTWARE\Microsoft\Microsoft SQL Server\110", "SharedCode", @"C:\SQL");
            // The one requirement that fails: a file rename waits for a restart.
            TestRegistry.SetValue(@"SYSTEM\CurrentControlSet\Control\Session Manager", "PendingFileRenameOperations", new[] { @"\??\C:\old.tmp" });

            IAnalyzer analyzer = new AnalyzerFactory().CreateAnalyzer(AnalyzerType.Spark);

            ResultStatus os = analyzer.ValidateCurrentOS();
            Assert.True(os.IsSuccess, os.ErrorMessage);
            // For the OS check, `Data` carries the `ProductName` text read from the registry.
            Assert.Equal("Windows 10 Pro", os.Data);
            Assert.True(analyzer.ValidateDotNetFrameWork().IsSuccess);
            Assert.True(analyzer.ValidateIIS().IsSuccess);
            ResultStatus sql = analyzer.ValidateSQLServer();
            Assert.True(sql.IsSuccess, sql.ErrorMessage);
            // The cast throws if `Data` is not a `List<SQLServer>`, which would fail the test
            // before `Contains` runs.
            Assert.Contains((List<SQLServer>)sql.Data, x => x.Name == "SQL Server 2012");

            // The pending rename value written above is the only restart indicator set, so this
            // check alone fails.
            ResultStatus restart = analyzer.ValidatePendingRestart();
            Assert.False(restart.IsSuccess);
            Assert.Equal("A restart of the computer is pending.", restart.ErrorMessage);
            // `Data` lists the names of the registry values that signalled the restart, here just
            // the one.
            Assert.Equal(new List<string> { "PendingFileRenameOperations" }, restart.Data);
        }

        [Fact]
        public void SparkAnalyzerFailsTheFrameworkCheckWhenAnEarlierRequiredVersionIsMissing()
        {
            Torrador.Healthcare.Spark.Model.Installer.Instance.PreferedLocale = "en-US";
            // Only the v4 release value exists; no v3.5 key is written.
            TestRegistry.SetValue(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Release", 528040);
            IAnalyzer analyzer = new AnalyzerFactory().CreateAnalyzer(AnalyzerType.Spark);
            // The requirements ask for v3.5 before v4; the machine has v4 only.
            XmlUtility.Instance.ConfigurationData.DotNetFrameWork.Versions.Insert(0, new Version { RegistryKeyPath = @"SOFTWARE\Microsoft\NET Framework Setup\NDP", VersionName = "v3.5" });

            ResultStatus status = analyzer.ValidateDotNetFrameWork();
            Assert.False(status.IsSuccess);
            Assert.Equal("The required .NET Framework is not installed.", status.ErrorMessage);
        }

        [Fact]
        public void SparkAnalyzerChecksThePortsOnAHostWithOneAddress()
        {
            // The test machine's host name resolves to the one address 127.0.0.1.
            Torrador.Healthcare.Spark.Model.Installer.Instance.PreferedLocale = "en-US";
            IAnalyzer analyzer = new AnalyzerFactory().CreateAnalyzer(AnalyzerType.Spark);

            // No registry or requirement values are set for this test; both port checks rely on
            // the host name resolving as the comment above says.
            ResultStatus iis = analyzer.ValidateIISPortAvailability();
            Assert.True(iis.IsSuccess, iis.ErrorMessage);
            ResultStatus sql = analyzer.ValidateSQLPorts();
            Assert.True(sql.IsSuccess, sql.ErrorMessage);
        }
    }
}
