/*
 * Sets the wizard's choices on the shared `Installer.Instance`, has
 * `Configure.WriteConfigurationFile` write them, then reads the written `Installer.Config.xml`
 * back from the application path and checks each MSI property value. The file holds `PropertyName`
 * elements whose `Key` and `Value` attributes become a dictionary. The checks show how choices are
 * encoded: booleans as "1" or empty for the icons, "True" for `BOTHCHECK`, "0" for `DELETEDB`, and
 * the login mode renamed for the MSI.
 */
namespace Installer.Tests
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Torrador.Healthcare.Spark.Business;
    using Torrador.Healthcare.Spark.Common;
    using Xunit;

    public class ConfigureTests
    {
        [Fact]
        public void WriteConfigurationFileWritesTheWizardChoicesForTheMsi()
        {
            // `Instance` is static and shared with the other tests of the run, so every property
            // the written file depends on is set here instead of relying on defaults.
            var installer = Torrador.Healthcare.Spark.Model.Installer.Instance;
            installer.DBName = @"DBHOST\SPARK";
            installer.CompanyName = "Acme";
            installer.DestinationPath = @"C:\CleanTrace";
            installer.LoginMode = LoginMode.Lan;
            installer.IsSoftware = installer.IsSyncManager = installer.IsDocument = true;
            installer.IsDesktop = true;
            installer.IsQuickLaunch = false;
            installer.HostName = "host1";
            // Left null so the `IP_ADDRESS` check below sees the host name in its place.
            installer.IP_Address = null;
            installer.CommonServicePortNo = 8081;
            installer.IsDeleteDB = false;

            Configure.WriteConfigurationFile();

            // `ToDictionary` throws on a repeated `Key`, so a property written twice fails the
            // test here rather than at an assertion.
            var values = XDocument.Load(Path.Combine(FileUtility.GetAppPath(), "Installer.Config.xml")).Descendants("PropertyName")
                .ToDictionary(x => (string)x.Attribute("Key"), x => (string)x.Attribute("Value"));
            Assert.Equal(@"DBHOST\SPARK", values["DATABASE_SERVER"]);
            // Only the server part is set from `DBName`, yet the database name is expected as
            // "Spark".
            Assert.Equal("Spark", values["DATABASE_NAME"]);
            Assert.Equal("Acme", values["ORGANIZATION_NAME"]);
            Assert.Equal(@"C:\CleanTrace", values["INSTALLFOLDER"]);
            // A chosen icon is written as "1" and an unchosen one as an empty string, not as "0".
            Assert.Equal("1", values["DESKTOPICON"]);
            Assert.Equal(string.Empty, values["QUICKLAUNCHICON"]);
            // Application sign-in (stored by the wizard as Lan) is the MSI's Forms mode.
            Assert.Equal("Forms", values["AUTHENTICATIONMODE"]);
            Assert.Equal("Standard", values["TYPEOFINSTALL"]);
            // Unlike the icon flags, this flag is compared as the text "True".
            Assert.Equal("True", values["BOTHCHECK"]);
            // No IP address entered: the host name stands for it.
            Assert.Equal("host1", values["IP_ADDRESS"]);
            Assert.Equal("8081", values["COMMONSERVICE_PORT"]);
            // A false `IsDeleteDB` is written as "0", a third form of boolean in the same file.
            Assert.Equal("0", values["DELETEDB"]);
        }
    }
}
