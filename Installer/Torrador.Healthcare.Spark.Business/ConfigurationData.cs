namespace Torrador.Healthcare.Spark.Business
{
    using System.Collections.Generic;
    using Torrador.Healthcare.Spark.Business.Extensions;

    /// <summary>
    /// The readiness requirements read from the analyzer's requirements file (Spark.xml or MDS.xml)
    /// by XmlUtility. A section missing from the file stays null, and the check that reads it then
    /// returns an unset status.
    /// </summary>
    public class ConfigurationData
    {
        public OperatingSystem OperatingSystem { get; set; }

        public Processor Processor { get; set; }

        public PhysicalMemory PhysicalMemory { get; set; }

        public HardDisk HardDisk { get; set; }

        public PendingRestart PendingRestart { get; set; }

        public DotNetFrameWork DotNetFrameWork { get; set; }

        public ServicePack ServicePack { get; set; }

        public IISServerProperty IISServerProperty { get; set; }

        public IISFeatureProperty IISFeatureProperty { get; set; }

        public IISFeature IISServiceModelActivation { get; set; }

        public IISPortProperty IISPortProperty { get; set; }

        public MSExcelProperty MSExcelProperty { get; set; }

        public MSAccessProperty MSAccessProperty { get; set; }

        public ApplicationExistance ApplicationExistance { get; set; }

        public FolderAccessProperty FolderAccessProperty { get; set; }

        public BrowserProperty BrowserProperty { get; set; }

        public DefaultBrowserProperty DefaultBrowserProperty { get; set; }

        public SQLServerProperty SQLServerProperty { get; set; }

        public SQLServerRunningProperty SQLServerRunningProperty { get; set; }

        public SQLServerNetWorkProperty SQLServerNetWorkProperty { get; set; }

        public SQLServerUserAccountProperty SQLServerUserAccountProperty { get; set; }

        public SQLServerRemovalProperty SQLServerRemovalProperty { get; set; }
    }

    /// <summary>
    /// Supported operating systems: the product name read from RegistryKeyPath\ProductNameKey must
    /// equal one of the names exactly.
    /// </summary>
    public class OperatingSystem
    {
        public string RegistryKeyPath { get; set; }

        public string ProductNameKey { get; set; }

        public List<OperatingSystemName> OperatingSystemNames { get; set; }
    }

    /// <summary>
    /// One supported operating system product name.
    /// </summary>
    public class OperatingSystemName
    {
        public string Code { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The WMI query for the processor and the speed it needs, in GHz.
    /// </summary>
    public class Processor
    {
        public string WMIQuery { get; set; }

        public string SpeedRequired { get; set; }
    }

    /// <summary>
    /// The free physical memory needed, in GB.
    /// </summary>
    public class PhysicalMemory
    {
        public string MinimumSize { get; set; }
    }

    /// <summary>
    /// The drive to install on and the free space it needs, in GB.
    /// </summary>
    public class HardDisk
    {
        public string Drive { get; set; }

        public string AcceptableSpace { get; set; }
    }

    /// <summary>
    /// Registry values whose presence means a restart is pending.
    /// </summary>
    public class PendingRestart
    {
        public string PendingFileRegistryKeyPath { get; set; }

        public string PendingFileProperty { get; set; }

        public string RebootRegistryKeyPath { get; set; }

        public string RebootProperty { get; set; }

        public string AutoUpdateRegistryKeyPath { get; set; }

        public string AutoUpdateProperty { get; set; }
    }

    /// <summary>
    /// The .NET Framework versions that must be installed.
    /// </summary>
    public class DotNetFrameWork
    {
        public List<Version> Versions { get; set; }
    }

    /// <summary>
    /// A framework version: a subkey name of RegistryKeyPath must contain VersionName.
    /// </summary>
    public class Version
    {
        public string RegistryKeyPath { get; set; }

        public string VersionName { get; set; }
    }

    /// <summary>
    /// The service pack the framework under BaseRegistryKeyPath\RequiredFrameWork must have.
    /// </summary>
    public class ServicePack
    {
        public string BaseRegistryKeyPath { get; set; }

        public string RequiredFrameWork { get; set; }

        public string RequiredServicePackVersion { get; set; }
    }

    /// <summary>
    /// The registry key holding the installed IIS version.
    /// </summary>
    public class IISServerProperty
    {
        public string BaseRegistryKeyPath { get; set; }
    }

    /// <summary>
    /// The IIS features to enable, as DISM /FeatureName arguments per operating system, and the
    /// registry key listing the installed IIS components.
    /// </summary>
    public class IISFeatureProperty
    {
        public string IISRegistryKeyPath { get; set; }

        /// <summary>
        /// Comma-separated feature names that never fail the registry check.
        /// </summary>
        public string IISFeaturesExecludedInRegistry { get; set; }

        public string CommonFeatureCommand { get; set; }

        public string Windows7FeatureCommand { get; set; }

        public string Windows2008ServerFeatureCommand { get; set; }

        public string Windows8FeatureCommand { get; set; }

        public string Windows2012ServerFeatureCommand { get; set; }

        public string Windows2016ServerFeatureCommand { get; set; }

        public string Windows2019ServerFeatureCommand { get; set; }

        public string AuthenticationFeature { get; set; }

        public string ApplicationDevelopmentFeature { get; set; }

        public string ApplicationDevelopmentAdvancedFeature { get; set; }

        public List<IISFeature> IISFeatures { get; set; }
    }

    /// <summary>
    /// A named DISM feature command.
    /// </summary>
    public class IISFeature
    {
        public string Code { get; set; }

        public string FeatureCommand { get; set; }
    }

    /// <summary>
    /// The ports IIS must be able to bind.
    /// </summary>
    public class IISPortProperty
    {
        public List<IISPort> IISPorts { get; set; }
    }

    /// <summary>
    /// One port number.
    /// </summary>
    public class IISPort
    {
        public int PortNumber { get; set; }
    }

    /// <summary>
    /// Microsoft Excel: the class key whose default value names the installed version.
    /// </summary>
    public class MSExcelProperty
    {
        public string ClassRegistryKey { get; set; }

        public int MinimumVersion { get; set; }

        public List<AppVersion> AppVersions { get; set; }
    }

    /// <summary>
    /// Microsoft Access: the class key whose default value names the installed version.
    /// </summary>
    public class MSAccessProperty
    {
        public string ClassRegistryKey { get; set; }

        public int MinimumVersion { get; set; }

        public List<AppVersion> AppVersions { get; set; }
    }

    /// <summary>
    /// An Office version number and its product name.
    /// </summary>
    public class AppVersion
    {
        public int Key { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The product's own registry key, on 64-bit (Base) and 32-bit (Sub) Windows.
    /// </summary>
    public class ApplicationExistance
    {
        public string BaseRegistryKeyPath { get; set; }

        public string SubRegistryKeyPath { get; set; }
    }

    /// <summary>
    /// The IIS site whose folder the IIS user must have full control of.
    /// </summary>
    public class FolderAccessProperty
    {
        public string IISSiteName { get; set; }

        public string IISUserName { get; set; }
    }

    /// <summary>
    /// The supported browsers, found under the App Paths key (Base, else Sub).
    /// </summary>
    public class BrowserProperty
    {
        public string BaseRegistryKeyPath { get; set; }

        public string SubRegistryKeyPath { get; set; }

        public List<Browser> Browsers { get; set; }
    }

    /// <summary>
    /// A supported browser: its App Paths subkey and the minimum major version.
    /// </summary>
    public class Browser
    {
        public string Name { get; set; }

        public string ExePath { get; set; }

        public string Version { get; set; }
    }

    /// <summary>
    /// A browser found on the machine and whether its version is supported.
    /// </summary>
    public class BrowserData
    {
        public string Name { get; set; }

        public bool IsCompatible { get; set; }
    }

    /// <summary>
    /// The current user's key and value that hold the default browser's ProgId.
    /// </summary>
    public class DefaultBrowserProperty
    {
        public string RegistryKeyPath { get; set; }

        public string ValueKey { get; set; }
    }

    /// <summary>
    /// The SQL Server versions looked for and the one required.
    /// </summary>
    public class SQLServerProperty
    {
        public string BaseRegistryKeyPath { get; set; }

        /// <summary>
        /// The key whose values name the installed instances.
        /// </summary>
        public string DatabaseInstanceKey { get; set; }

        public string DefaultDatabase { get; set; }

        public List<SQLServer> SQLServers { get; set; }
    }

    /// <summary>
    /// A SQL Server version and its registry key.
    /// </summary>
    public class SQLServer
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string RegistryKeyPath { get; set; }
    }

    /// <summary>
    /// The SQL Server and SQL Server Browser service names.
    /// </summary>
    public class SQLServerRunningProperty
    {
        public string ServiceCommand { get; set; }

        public string BrowserServiceCommand { get; set; }
    }

    /// <summary>
    /// The SQL Server network protocols that must be enabled.
    /// </summary>
    public class SQLServerNetWorkProperty
    {
        public List<SQLServerNetWork> SQLServerNetWorks { get; set; }
    }

    /// <summary>
    /// A network protocol: enabled when RegistryPath\KeyName is 1.
    /// </summary>
    public class SQLServerNetWork
    {
        public string Name { get; set; }

        public string RegistryPath { get; set; }

        public string KeyName { get; set; }
    }

    /// <summary>
    /// The database user the product needs and the query that finds it.
    /// </summary>
    public class SQLServerUserAccountProperty
    {
        public string DefaultUserName { get; set; }

        public string DatabaseUserQuery { get; set; }
    }

    /// <summary>
    /// Leftovers of earlier SQL Server installs to clear before a repair.
    /// </summary>
    public class SQLServerRemovalProperty
    {
        public List<SQLServerRemover> SQLServerRemovers { get; set; }
    }

    /// <summary>
    /// One SQL Server install: where its path is read, and the registry keys to delete.
    /// </summary>
    public class SQLServerRemover
    {
        public string Name { get; set; }

        public string RegistryKeyPath { get; set; }

        public string SQLPathKeyName { get; set; }

        public List<Key> Keys { get; set; }
    }
}
