/*
 * Runs installer prerequisite checks and some repairs on the local machine: OS, CPU, memory, disk,
 * USB, pending restarts, Office apps, .NET Framework, SQL Server, process privileges and IIS
 * folder rights. Most checks take limits and registry paths from
 * XmlUtility.Instance.ConfigurationData, leave a fresh ResultStatus untouched when their section
 * is absent, and turn exceptions into a logged failure. Results come back as IsSuccess with
 * Message or ErrorMessage, plus Data for details such as pending restart names or found servers.
 * Many methods first call GetDefaultCulture, which also resets the calling thread's cultures. Some
 * members change the system: registry deletions, folder access rules, service starts and restarts,
 * protocol changes and directory renames.
 */
using Torrador.Healthcare.Spark.Business.Extensions;
using Torrador.Healthcare.Spark.Business.Resources;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Wmi;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using ProcessPrivileges;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Implements IAnalyzer with the checks. The checks pass no results to one another; the only
    /// state they touch is CurrentOSName and the calling thread's cultures. Each check fetches its
    /// configuration section when it is called.
    /// </summary>
    public class CommonAnalyzer : IAnalyzer
    {
        /// <summary>
        /// Shared installer model. Only its PreferedLocale is read, each time GetDefaultCulture
        /// runs, so a locale change on the singleton takes effect at the next check that calls it.
        /// </summary>
        private Model.Installer installer = Model.Installer.Instance;
        /// <summary>
        /// Product name of the OS. In this class it is set only when ValidateCurrentOS finds a
        /// configured match, and it keeps its earlier value, null until first set, when that check
        /// fails or throws.
        /// </summary>
        public string CurrentOSName { get; set; }

        /// <summary>
        /// Builds a culture for PreferedLocale with '.' forced as the decimal separator and returns
        /// it for parsing configured numbers, so SpeedRequired "2.5" reads as 2.5 even under a
        /// locale such as de-DE whose separator is a comma. As a side effect it sets the calling
        /// thread's UI culture and culture from the same locale; the thread culture comes from
        /// CreateSpecificCulture and keeps the locale's own separator. Methods that ignore the
        /// return value call it only for this side effect. An unknown locale name throws, and where
        /// the call sits before a try block the exception reaches the caller.
        /// </summary>
        private System.Globalization.CultureInfo GetDefaultCulture()
        {
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(installer.PreferedLocale);
            culture.NumberFormat.NumberDecimalSeparator = ".";
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(installer.PreferedLocale);
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(installer.PreferedLocale);
            return culture;
        }

        /// <summary>
        /// Finds the IIS site by name and takes the physical path of its first application's first
        /// virtual directory, cut down to its first two backslash-separated parts. For example
        /// "C:\inetpub\wwwroot\app" splits into four parts and becomes "C:\inetpub". An absent
        /// site, or one without applications or virtual directories, gives an empty string, which
        /// both callers treat as the site not being available.
        /// </summary>
        private string GetVirtualDirectoryPath(string siteName)
        {
            var virtualDirPhysicalPath = string.Empty;
            // ServerManager reads the IIS configuration and can throw when that configuration is
            // unavailable; this method has no catch, so the callers' handlers report it.
            using (var serverManager = new ServerManager())
            {
                // The name comparison is exact and case-sensitive, so a configured "Default Web
                // Site" does not match a site named "default web site".
                var site = serverManager.Sites.FirstOrDefault(x => x.Name == siteName);
                // All three conditions are needed before indexing: without them a site lacking
                // applications, or an application lacking virtual directories, would throw on the
                // [0] access.
                if ((site != null) && (site.Applications.Count > 0) && (site.Applications[0].VirtualDirectories.Count > 0))
                {
                    virtualDirPhysicalPath = site.Applications[0].VirtualDirectories[0].PhysicalPath;
                    var pathArray = virtualDirPhysicalPath.Split('\\');
                    // Split never returns null, so only the length matters; a path of one or two
                    // parts, such as "C:\app", is returned whole.
                    if ((pathArray != null) && (pathArray.Length > 2))
                    {
                        virtualDirPhysicalPath = string.Format("{0}\\{1}", pathArray[0], pathArray[1]);
                    }
                }
            }
            return virtualDirPhysicalPath;
        }

        /// <summary>
        /// Reports whether the directory's access list, explicit and inherited rules alike, holds
        /// an allow rule for an IIS_IUSRS identity whose rights equal accessRight exactly; a rule
        /// granting only Modify does not satisfy a FullControl request. An empty path gives false,
        /// and any exception, such as a missing directory or a denied read of the security
        /// descriptor, is logged and also gives false, so callers see it the same way as a missing
        /// rule.
        /// </summary>
        private bool DirectoryHasPermission(string directoryPath, FileSystemRights accessRight)
        {
            if (string.IsNullOrEmpty(directoryPath))
            {
                return false;
            }
            try
            {
                // NTAccount values are domain-qualified, such as "BUILTIN\IIS_IUSRS", so the check
                // matches by Contains. The first matching allow rule that grants the requested
                // rights is taken.
                FileSystemAccessRule accessRule = Directory.GetAccessControl(directoryPath)
                    .GetAccessRules(true, true, typeof(NTAccount))
                    .Cast<FileSystemAccessRule>()
                    .FirstOrDefault(x => x.IdentityReference.Value.Contains("IIS_IUSRS") && x.AccessControlType == AccessControlType.Allow && x.FileSystemRights == accessRight);
                // Any rule returned by the query above already has the requested rights, so a
                // non-null rule yields true here.
                return (accessRule != null && accessRule.FileSystemRights == accessRight);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds a rule for userAccount to the folder's access list and writes the list back. With
        /// ContainerInherit, ObjectInherit and no propagation limits the rule applies to the
        /// folder, its subfolders and its files. The success message is formatted with folderPath;
        /// an error, such as an account name that cannot be mapped or a denied write, puts the
        /// exception text in ErrorMessage without logging it.
        /// </summary>
        private ResultStatus AddDirectorySecurity(string folderPath, string userAccount, FileSystemRights rights, AccessControlType controlType)
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                var folderInfo = new DirectoryInfo(folderPath);
                var dSecurity = folderInfo.GetAccessControl();
                dSecurity.AddAccessRule(new FileSystemAccessRule(userAccount, rights, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, controlType));
                folderInfo.SetAccessControl(dSecurity);
                status.IsSuccess = true;
                status.Message = string.Format(Messages.SuccessMessages_FullControlAccess_Available, folderPath);
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
            }
            return status;
        }

        /// <summary>
        /// Looks for the configured reboot marker: opens RebootRegistryKeyPath read-only and fails
        /// when RebootProperty appears among the key's value names, putting that name in Data. A
        /// missing key counts as no pending reboot. A key with no values, or a missing
        /// PendingRestart section, leaves the status as constructed with Data unset.
        /// ValidatePendingRestart treats a non-empty string in Data as the sign that the marker was
        /// found.
        /// </summary>
        private ResultStatus GetPendingRebootStatus()
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                PendingRestart pendingRestart = XmlUtility.Instance.ConfigurationData.PendingRestart;
                if (pendingRestart != null)
                {
                    // The base key comes from RegistryFinder and is disposed by the using block;
                    // the subkey below is opened with writable set to false.
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        var openSubKey = regitryBaseKey.OpenSubKey(pendingRestart.RebootRegistryKeyPath, false);
                        if (openSubKey != null)
                        {
                            // GetValueNames lists the key's value names; an empty list leaves the
                            // status as constructed rather than reporting success.
                            var subKeyList = openSubKey.GetValueNames();
                            var isPendingRestartAvailable = false;
                            if (subKeyList != null && subKeyList.Length > 0)
                            {
                                // LINQ Contains uses ordinal, case-sensitive string equality, so
                                // the configured property must match the value name's case
                                // exactly.
                                isPendingRestartAvailable = subKeyList.Contains(pendingRestart.RebootProperty);
                                if (isPendingRestartAvailable)
                                {
                                    status.IsSuccess = false;
                                    status.ErrorMessage = Messages.Hardware_ErrorMessages_PendingRestart;
                                    status.Data = pendingRestart.RebootProperty;
                                    return status;
                                }
                                else
                                {
                                    status.IsSuccess = true;
                                    status.Message = Messages.Hardware_SuccessMessages_PendingRestart;
                                }
                            }                            
                        }
                        else
                        {
                            status.IsSuccess = true;
                            status.Message = Messages.Hardware_SuccessMessages_PendingRestart;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// Same procedure as GetPendingRebootStatus applied to AutoUpdateRegistryKeyPath and
        /// AutoUpdateProperty. A found update marker fails the status with the same pending-restart
        /// message and puts the property name in Data for ValidatePendingRestart to collect; errors
        /// are caught and logged here, leaving Data unset.
        /// </summary>
        private ResultStatus GetPendingWindowsUpdateStatus()
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                PendingRestart pendingRestart = XmlUtility.Instance.ConfigurationData.PendingRestart;
                if (pendingRestart != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        var openSubKey = regitryBaseKey.OpenSubKey(pendingRestart.AutoUpdateRegistryKeyPath, false);
                        if (openSubKey != null)
                        {
                            var subKeyList = openSubKey.GetValueNames();
                            var isPendingRestartAvailable = false;
                            if (subKeyList != null && subKeyList.Length > 0)
                            {
                                isPendingRestartAvailable = subKeyList.Contains(pendingRestart.AutoUpdateProperty);
                                if (isPendingRestartAvailable)
                                {
                                    status.IsSuccess = false;
                                    status.ErrorMessage = Messages.Hardware_ErrorMessages_PendingRestart;
                                    status.Data = pendingRestart.AutoUpdateProperty;
                                    return status;
                                }
                                else
                                {
                                    status.IsSuccess = true;
                                    status.Message = Messages.Hardware_SuccessMessages_PendingRestart;
                                }
                            }
                        }
                        else
                        {
                            status.IsSuccess = true;
                            status.Message = Messages.Hardware_SuccessMessages_PendingRestart;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// Replaces the SQL client's network or instance failure text with the localized
        /// unable-to-connect message and passes any other text through unchanged. The test is a
        /// case-sensitive substring match on English wording, so a message reported in another
        /// language is returned as it came.
        /// </summary>
        private string GetCustomErrorMessage(string error)
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            if (error.Contains("network-related or instance-specific error occurred"))
            {
                error = Messages.ErrorMessages_SQLServer_Unable_To_Connect;
            }
            return error;
        }

        /// <summary>
        /// Builds the SQL data source from the local machine name and an instance listed in the
        /// InstalledInstances multi-string value. The first listed instance is used unless one
        /// contains the DefaultDatabaseName app setting, compared in lower case. For example
        /// instances ["MSSQLSERVER", "APPDB"] with setting "appdb" on machine HOST give
        /// "HOST\APPDB"; with no containing name the result is "HOST\MSSQLSERVER". With no key or
        /// no instances the result is just "HOST".
        /// </summary>
        private string GetSQLDataSourceName()
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            string sqlInstanceName = "";
            using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
            {
                var openSubKey = regitryBaseKey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server");
                if (openSubKey != null)
                {
                    // GetValue returns the empty-string default when the value is absent, and the
                    // as cast turns that string into null, so a missing value is skipped like an
                    // empty list.
                    var sqlInstances = openSubKey.GetValue("InstalledInstances", string.Empty) as string[];
                    if (sqlInstances != null && sqlInstances.Length > 0)
                    {
                        sqlInstanceName = sqlInstances[0];
                        var defaultDatabaseName = System.Configuration.ConfigurationManager.AppSettings["DefaultDatabaseName"];
                        // A missing DefaultDatabaseName setting makes ToLower throw here; the
                        // method has no catch, so the calling check's handler receives the
                        // exception.
                        var databaseName = sqlInstances.FirstOrDefault(x => x.ToLower().Contains(defaultDatabaseName.ToLower()));
                        if (databaseName != null)
                        {
                            sqlInstanceName = databaseName;
                        }
                    }
                }
            }
            // The machine name is always the server part, so the data source always points at the
            // local machine; a non-empty instance name is appended after a backslash.
            string dataSource = System.Environment.MachineName;
            if (!string.IsNullOrEmpty(sqlInstanceName))
            {
                dataSource = string.Format(@"{0}\{1}", dataSource, sqlInstanceName);
            }

            return dataSource;
        }

        /// <summary>
        /// Reads the DatabaseConnection app setting and replaces its [DATASOURCE] placeholder with
        /// the machine and instance name from GetSQLDataSourceName, so "Data
        /// Source=[DATASOURCE];..." becomes "Data Source=HOST\APPDB;...". A missing setting makes
        /// Replace throw, which the catch in ValidateSQLServerUserAccountDetails handles.
        /// </summary>
        private string GetConnectionString()
        {
            string connString = System.Configuration.ConfigurationManager.AppSettings["DatabaseConnection"];
            string dataSource = GetSQLDataSourceName();
            return connString.Replace("[DATASOURCE]", dataSource);
        }

        /// <summary>
        /// Whether the current logged in user is administrator or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus IsAdministrator()
        {
            ResultStatus status = new ResultStatus();
            try
            {
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                // Tests whether the current process token is in the built-in Administrators role.
                // Under User Account Control a non-elevated process run by an administrator
                // reports false, so the result reflects elevation, not only group membership. Both
                // messages name Environment.UserName.
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                status.IsSuccess = principal.IsInRole(WindowsBuiltInRole.Administrator);
                if (status.IsSuccess)
                {
                    status.Message = string.Format(Messages.SuccessMessages_LoggedInUser_Admin, Environment.UserName);
                }
                else
                {
                    status.ErrorMessage = string.Format(Messages.ErrorMessages_LoggedInUser_Not_Admin, Environment.UserName);
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error("Error in IsAdministrator " + ex.Message);
            }
            return status;
        }
        /// <summary>
        /// To Validate the Current OS
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateCurrentOS()
        {
            // Called before the try block, so an unknown preferred locale throws to the caller
            // instead of producing a failed status.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
               // Reads the product name value under the configured key and accepts it only when a
               // configured OperatingSystemNames entry has exactly that Value. A missing key
               // leaves openSubKey null and the GetValue call throws, so the check then fails with
               // the exception text rather than the OS message.
               OperatingSystem os = XmlUtility.Instance.ConfigurationData.OperatingSystem;
                if (os != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        var openSubKey = regitryBaseKey.OpenSubKey(os.RegistryKeyPath);
                        string productName = openSubKey.GetValue(os.ProductNameKey) as string;
                        // The comparison is exact and case-sensitive: a registry product name
                        // "Windows 10 Pro" matches only an entry spelled identically, not one
                        // reading "Windows 10".
                        var osNames = os.OperatingSystemNames.Where(x => x.Value == productName);
                        if (osNames.Any())
                        {
                            status.IsSuccess = true;
                            status.Message = Messages.Hardware_SuccessMessages_OS;
                            // Only the success branch records the name, both in CurrentOSName and
                            // in Data.
                            CurrentOSName = productName;
                            status.Data = productName;
                        }
                        else
                        {
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Hardware_ErrorMessages_OS;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }
        /// <summary>
        /// To Validate the Current OS Architecture
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateCurrentOSArchitectureType()
        {
            ResultStatus status = new ResultStatus();
            try
            {
                // The check never fails on architecture: 64-bit and 32-bit both succeed and only
                // the wording in the message differs. The failure message appears only when
                // detection or formatting throws.
                bool is64Bit = ProcessorFinder.Is64BitOS();
                status.IsSuccess = true;
                string type = is64Bit ? "64 Bit" : "32 Bit";
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                status.Message = string.Format(culture, Messages.Hardware_SuccessMessage_OSArchitecture, type);
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = Messages.Hardware_ErrorMessage_OSArchitecture;
                Logger.Error(ex.Message);
            }
            return status;
        }
        /// <summary>
        /// To Validate the Current CPU
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateCPU()
        {
            ResultStatus status = new ResultStatus();
            try
            {
                Processor processor = XmlUtility.Instance.ConfigurationData.Processor;
                if (processor != null)
                {
                    // Runs the configured WMI query and uses only its first result; when the query
                    // returns nothing, the status stays as constructed.
                    ManagementObject mo = new ManagementObjectSearcher(processor.WMIQuery)
                        .Get()
                        .Cast<ManagementObject>()
                        .FirstOrDefault();

                    if (mo != null)
                    {
                        // Name and MaxClockSpeed are read by property name, so the configured
                        // query must return both; a result lacking MaxClockSpeed throws when it is
                        // read and fails through the catch.
                        var cpuName = mo["Name"] as string;
                        // MaxClockSpeed is divided by 1000 before the comparison. For example,
                        // 2400 becomes 2.4, which is then compared with SpeedRequired.
                        double processorSpeed = Convert.ToDouble(mo["MaxClockSpeed"]) / 1000;
                        // SpeedRequired is parsed with the '.'-separator culture, so "2.4" means
                        // 2.4. Trace: MaxClockSpeed 2400 gives 2.4, and against SpeedRequired
                        // "2.0" the check passes; 1800 gives 1.8 and fails, and the error message
                        // shows the required speed.
                        double requiredSpeed = double.Parse(processor.SpeedRequired, GetDefaultCulture());
                        if (processorSpeed >= requiredSpeed)
                        {
                            System.Globalization.CultureInfo culture = GetDefaultCulture();
                            status.Message = string.Format(culture, Messages.Hardware_SuccessMessages_CPU, cpuName);
                            status.IsSuccess = true;
                        }
                        else
                        {
                            System.Globalization.CultureInfo culture = GetDefaultCulture();
                            status.ErrorMessage = string.Format(culture, Messages.Hardware_ErrorMessages_CPU, processor.SpeedRequired);
                            status.IsSuccess = false;
                        }
                        // Data carries the CPU name in both outcomes.
                        status.Data = cpuName;
                    }
                }
            }
            catch (Exception ex)
            {
                status.ErrorMessage = ex.Message;
                status.IsSuccess = false;
                Logger.Error(ex.Message);
            }
            return status;
        }
        /// <summary>
        /// To Validate the Physical Memory
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidatePhysicalMemory()
        {
            ResultStatus status = new ResultStatus();
            try
            {
                PhysicalMemory physicalMemory = XmlUtility.Instance.ConfigurationData.PhysicalMemory;
                if (physicalMemory != null)
                {
                    // Win32_OperatingSystem reports FreePhysicalMemory in kilobytes, and dividing
                    // by 1048576 turns kilobytes into gigabytes, rounded to one decimal: 6,815,744
                    // KB gives 6.5. The figure compared, shown and returned in Data is the free
                    // memory reading.
                    ManagementObjectSearcher mosPhysicalMemory = new ManagementObjectSearcher("SELECT FreePhysicalMemory,TotalVisibleMemorySize from Win32_OperatingSystem");
                    double megabytestotalMemory = 0;
                    foreach (ManagementObject mos in mosPhysicalMemory.Get())
                    {
                        megabytestotalMemory = Math.Round(Convert.ToDouble(mos.Properties["FreePhysicalMemory"].Value) / 1048576, 1);
                        break; // We only have one WMI object, not need for the looping
                    }
                    // Unlike SpeedRequired and AcceptableSpace, MinimumSize is converted without
                    // an explicit culture, so a string value is read with the thread's current
                    // culture. With a minimum of 4, the 6.5 above passes and 3.9 fails; Data gets
                    // the rounded figure either way.
                    double minimumRAM = Convert.ToDouble(physicalMemory.MinimumSize);
                    if (megabytestotalMemory >= minimumRAM)
                    {
                        status.IsSuccess = true;
                        System.Globalization.CultureInfo culture = GetDefaultCulture();
                        status.Message = string.Format(culture, Messages.Hardware_SuccessMessages_RAM, megabytestotalMemory);
                    }
                    else
                    {
                        status.IsSuccess = false;
                        System.Globalization.CultureInfo culture = GetDefaultCulture();
                        status.ErrorMessage = string.Format(culture, Messages.Hardware_ErrorMessages_RAM, megabytestotalMemory);
                    }
                    status.Data = megabytestotalMemory;
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }
        /// <summary>
        /// To Validate the Hard Disk Space
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateHardDiskSpace()
        {
            ResultStatus status = new ResultStatus();
            try
            {
                HardDisk hardDisk = XmlUtility.Instance.ConfigurationData.HardDisk;
                if (hardDisk != null)
                {
                    // AvailableFreeSpace is the space free to the current user; it is divided by
                    // 1024 cubed with integer division, so fractions are dropped: 53,687,091,200
                    // bytes give 50 and 2,000,000,000 bytes give 1. AcceptableSpace is parsed with
                    // the '.'-separator culture before the comparison, and Data holds the
                    // whole-number figure.
                    DriveInfo drive = new DriveInfo(hardDisk.Drive);
                    const int byteConversion = 1024 * 1024 * 1024;
                    long totalBytes = drive.AvailableFreeSpace / byteConversion;
                    if (totalBytes >= Convert.ToDouble(hardDisk.AcceptableSpace, GetDefaultCulture()))
                    {
                        status.IsSuccess = true;
                        System.Globalization.CultureInfo culture = GetDefaultCulture();
                        status.Message = string.Format(culture, Messages.Hardware_SuccessMessages_HDD, hardDisk.Drive,totalBytes);
                    }
                    else
                    {
                        status.IsSuccess = false;
                        System.Globalization.CultureInfo culture = GetDefaultCulture();
                        status.ErrorMessage = string.Format(culture, Messages.Hardware_ErrorMessages_HDD, hardDisk.Drive, totalBytes);
                    }
                    status.Data = totalBytes;
                }
            }
            catch (System.IO.IOException ex)
            {
                // Only IOException reaches this handler; an invalid drive name throws
                // ArgumentException from DriveInfo and leaves the method, as does an unknown
                // locale from GetDefaultCulture.
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }
        /// <summary>
        /// To Validate the USBPort Availability
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateUSBPortAvailability()
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                ManagementObjectCollection mbsList = null;
                // Counts Plug and Play devices whose DeviceID begins with USB, so any
                // USB-enumerated device, root hubs included, makes the check pass; only an empty
                // result fails it.
                using (ManagementObjectSearcher mbs = new ManagementObjectSearcher("SELECT Caption FROM Win32_PnPEntity where DeviceID Like 'USB%'"))
                {
                    mbsList = mbs.Get();
                }
                System.Globalization.CultureInfo culturePort = GetDefaultCulture();
                if (mbsList != null && mbsList.Count > 0)
                {
                    status.IsSuccess = true;
                    status.Message = Messages.Hardware_SuccessMessages_USB;
                }
                else
                {
                    status.IsSuccess = false;
                    status.ErrorMessage = Messages.Hardware_ErrorMessages_USB;
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.Message = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }
        /// <summary>
        /// To Validate the Pending Restart
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidatePendingRestart()
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                // Combines three pending-restart markers: first the configured pending file value,
                // then the reboot and automatic update markers from the two private helpers. Each
                // marker found adds its property name to pendingRestarts, which becomes Data, and
                // sets a failure; a pending file marker plus a reboot marker, for example, give
                // Data with two names. The helpers catch their own exceptions and then leave Data
                // unset, so a helper error does not change this result.
                List<string> pendingRestarts = new List<string>();
                PendingRestart pendingRestart = XmlUtility.Instance.ConfigurationData.PendingRestart;
                if (pendingRestart != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        var openSubKey = regitryBaseKey.OpenSubKey(pendingRestart.PendingFileRegistryKeyPath, false);
                        if (openSubKey != null)
                        {
                            var subKeyList = openSubKey.GetValueNames();
                            bool isPendingRestartAvailable = false;
                            if (subKeyList != null && subKeyList.Length > 0)
                            {
                                isPendingRestartAvailable = subKeyList.Contains(pendingRestart.PendingFileProperty);
                                if (isPendingRestartAvailable)
                                {
                                    status.IsSuccess = false;
                                    status.ErrorMessage = Messages.Hardware_ErrorMessages_PendingRestart;
                                    pendingRestarts.Add(pendingRestart.PendingFileProperty);
                                    status.Data = pendingRestarts;
                                }
                                else
                                {
                                    status.IsSuccess = true;
                                    status.Message = Messages.Hardware_SuccessMessages_PendingRestart;
                                }
                            }
                        }
                        else
                        {
                            status.IsSuccess = true;
                            status.Message = Messages.Hardware_SuccessMessages_PendingRestart;
                        }
                        // status was created above and is never null, so the two helper checks run
                        // whenever the PendingRestart section exists, even when the pending file
                        // key is missing.
                        if (status != null)
                        {
                            ResultStatus pendingRebootStatus = this.GetPendingRebootStatus();
                            // A helper's Data is a non-empty string only when it found its marker,
                            // and only then does its failure overwrite IsSuccess and ErrorMessage
                            // here.
                            if (pendingRebootStatus != null && !string.IsNullOrEmpty(pendingRebootStatus.Data as string))
                            {
                                pendingRestarts.Add(pendingRebootStatus.Data as string);
                                status.IsSuccess = pendingRebootStatus.IsSuccess;
                                status.ErrorMessage = pendingRebootStatus.ErrorMessage;
                                status.Data = pendingRestarts;
                            }
                            ResultStatus windowsUpdateStatus = this.GetPendingWindowsUpdateStatus();
                            if (windowsUpdateStatus != null && !string.IsNullOrEmpty(windowsUpdateStatus.Data as string))
                            {
                                pendingRestarts.Add(windowsUpdateStatus.Data as string);
                                status.IsSuccess = windowsUpdateStatus.IsSuccess;
                                status.ErrorMessage = windowsUpdateStatus.ErrorMessage;
                                status.Data = pendingRestarts;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// To Delete the Pending Restart Key
        /// </summary>
        /// <returns></returns>
        public ResultStatus DeletePendingRestartKey()
        {
            // Opens the pending file key for writing and deletes only the PendingFileProperty
            // value; the reboot and automatic update markers read by ValidatePendingRestart are
            // not touched. When the key or value is missing the status stays as constructed, and
            // lacking write access to the key throws and gives a logged failure.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                PendingRestart pendingRestart = XmlUtility.Instance.ConfigurationData.PendingRestart;
                if (pendingRestart != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        var openSubKey = regitryBaseKey.OpenSubKey(pendingRestart.PendingFileRegistryKeyPath, true);
                        if (openSubKey != null)
                        {
                            var subKeyList = openSubKey.GetValueNames();
                            bool isPendingRestartAvailable = false;
                            if (subKeyList != null && subKeyList.Length > 0)
                            {
                                isPendingRestartAvailable = subKeyList.Contains(pendingRestart.PendingFileProperty);
                                if (isPendingRestartAvailable)
                                {
                                    // DeleteValue needs the key opened writable, which is why the
                                    // open above passes true; after the deletion the method
                                    // returns success at once.
                                    openSubKey.DeleteValue(pendingRestart.PendingFileProperty);
                                    status.IsSuccess = true;
                                    status.Message = Messages.Hardware_SuccessMessages_PendingRestart_Removed;                                    
                                    return status;
                                }
                            }                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// To Change Culture for Language
        /// </summary>
        /// <param name="CurrentCulture"></param>
        public void ChangeCulture(string CurrentCulture) {
            // Sets both thread cultures from the given name; an unknown name throws. The effect
            // lasts only until the next GetDefaultCulture call, which most checks make and which
            // resets the cultures to the installer's PreferedLocale.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(CurrentCulture);
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(CurrentCulture);
        }

        public ResultStatus ValidateIIS()
        {
            return null;
        }

        public ResultStatus ValidateIISFeatureEnabledStatus(FeatureType featureType)
        {
            return null;
        }

        public ResultStatus EnableIISFeatures(IISFeature feature)
        {
            return null;
        }

        public ResultStatus EnableIISFeatures(FeatureType featureType = FeatureType.All)
        {
            return null;
        }

        public ResultStatus ValidateIISFeatureForInternalServerError()
        {
            return null;
        }

        public ResultStatus EnableIISFeatureForInternalServerError()
        {
            return null;
        }

        public ResultStatus ValidateIISAuthenticationFeature()
        {
            return null;
        }

        public ResultStatus EnableIISAuthenticationFeature()
        {
            return null;
        }

        public ResultStatus ValidateIISPortAvailability()
        {
            return null;
        }

        /// <summary>
        /// To Vailidate the Microsoft Excel Availability
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateMicrosoftExcelAvailability()
        {
            ResultStatus status = new ResultStatus();
            try
            {
                // Reads the default value of the configured class key under HKEY_CLASSES_ROOT,
                // strips the "Excel.Application." prefix and parses the rest, so
                // "Excel.Application.16" gives 16. The name shown comes from the AppVersions entry
                // with that key, falling back to "Microsoft Excel". A missing key fails as not
                // installed; an empty default value leaves the status as constructed; a
                // non-numeric remainder throws FormatException into the catch.
                MSExcelProperty msExcelProperty = XmlUtility.Instance.ConfigurationData.MSExcelProperty;
                if (msExcelProperty != null)
                {
                    System.Globalization.CultureInfo culture = GetDefaultCulture();
                    RegistryKey regKeyAppRoot = Registry.ClassesRoot.OpenSubKey(msExcelProperty.ClassRegistryKey, false);
                    if (regKeyAppRoot != null)
                    {

                        string currentVersion = regKeyAppRoot.GetValue(null) as string;
                        if (!string.IsNullOrEmpty(currentVersion))
                        {
                            // Replace removes the prefix wherever it appears and Trim drops
                            // surrounding spaces; a value with another prefix, such as
                            // "Excel.Sheet.12", leaves text that fails to convert.
                            int version = Convert.ToInt32(currentVersion.Replace("Excel.Application.", "").Trim());
                            AppVersion av = msExcelProperty.AppVersions.FirstOrDefault(x => x.Key == version);
                            string officeName = "Microsoft Excel";
                            if (av != null)
                            {
                                officeName = av.Name;
                            }
                            // A version equal to MinimumVersion passes; with MinimumVersion 14,
                            // version 12 fails and the message shows the configured name for 12 if
                            // AppVersions has one.
                            if (version < msExcelProperty.MinimumVersion)
                            {
                                status.IsSuccess = false;
                                status.ErrorMessage = string.Format(Messages.Software_ErrorMessages_Incompatible_MSExcel, officeName);
                            }
                            else
                            {
                                status.IsSuccess = true;
                                status.Message = Messages.Software_SuccessMessages_MSExcel;
                            }
                            
                        }
                    }
                    else
                    {
                        status.IsSuccess = false;
                        status.ErrorMessage = Messages.Software_ErrorMessages_MSExcel;
                    }
                }                
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// To Validate the Microsoft Access Availability
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateMicrosoftAccessAvailability()
        {
            // Same procedure as the Excel check with the "Access.Application." prefix:
            // "Access.Application.15" yields 15, compared with msAccessProperty.MinimumVersion,
            // and the AppVersions name, or "Microsoft Access", appears in the incompatibility
            // message. A missing class key fails as not installed.
            ResultStatus status = new ResultStatus();
            try
            {
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                MSAccessProperty msAccessProperty = XmlUtility.Instance.ConfigurationData.MSAccessProperty;
                if (msAccessProperty != null)
                {
                    RegistryKey regKeyAppRoot = Registry.ClassesRoot.OpenSubKey(msAccessProperty.ClassRegistryKey, false);
                    if (regKeyAppRoot != null)
                    {
                        string currentVersion = regKeyAppRoot.GetValue(null) as string;
                        if (!string.IsNullOrEmpty(currentVersion))
                        {
                            int version = Convert.ToInt32(currentVersion.Replace("Access.Application.", "").Trim());
                            AppVersion av = msAccessProperty.AppVersions.FirstOrDefault(x => x.Key == version);
                            string officeName = "Microsoft Access";
                            if (av != null)
                            {
                                officeName = av.Name;
                            }
                            if (version < msAccessProperty.MinimumVersion)
                            {
                                status.IsSuccess = false;
                                status.ErrorMessage = string.Format(Messages.Software_ErrorMessages_Incompatible_MSAccess, officeName);
                            }
                            else
                            {
                                status.IsSuccess = true;
                                status.Message = Messages.Software_SuccessMessages_MSAccess;
                            }
                        }
                    }
                    else
                    {
                        status.IsSuccess = false;
                        status.ErrorMessage = Messages.Software_ErrorMessages_MSAccess;
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// To Check for Application Existence.
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateApplicationExistance()
        {
            // Checks whether the configured application registry key exists, choosing
            // BaseRegistryKeyPath on a 64-bit OS and SubRegistryKeyPath otherwise. IsSuccess is
            // true on every path, exceptions included, so the found and not-found cases differ
            // only in Message.
            ResultStatus status = new ResultStatus();
            try
            {
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                ApplicationExistance app = XmlUtility.Instance.ConfigurationData.ApplicationExistance;
                if (app != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        // The OS bitness only picks which configured path is probed; the path is
                        // opened on the base key returned by RegistryFinder.
                        string registryKeyPath = ProcessorFinder.Is64BitOS() ? app.BaseRegistryKeyPath : app.SubRegistryKeyPath;
                        var openSubKey = regitryBaseKey.OpenSubKey(registryKeyPath, false);
                        if (openSubKey != null)
                        {
                            status.IsSuccess = true;
                            status.Message = Messages.Software_SuccessMessages_Application_Existence;
                            openSubKey.Close();
                        }
                        else
                        {
                            status.IsSuccess = true;
                            status.Message = Messages.ErrorMessages_Application_Existance;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = true;
                status.Message = Messages.ErrorMessages_Application_Existance;
                Logger.Error("Error in ValidateApplicationExistance() " + ex.Message);
            }
            return status;
        }

        /// <summary>
        /// To Validate the Folder Access Permission
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateFolderAccessPermission()
        {
            // Finds the IIS site folder through GetVirtualDirectoryPath. When no IIS_IUSRS rule
            // with exactly FullControl is present, it grants FullControl to the configured
            // IISUserName through AddDirectorySecurity, so this validation can change the folder's
            // access list. An unknown site fails with the site message, and any exception, such as
            // unreadable IIS configuration, is reported as IIS not available.
            ResultStatus status = new ResultStatus();
            try
            {
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                FolderAccessProperty fap = XmlUtility.Instance.ConfigurationData.FolderAccessProperty;
                if (fap != null)
                {
                    string virtualDirectoryPath = GetVirtualDirectoryPath(fap.IISSiteName);
                    if (!string.IsNullOrEmpty(virtualDirectoryPath))
                    {
                        if (DirectoryHasPermission(virtualDirectoryPath, FileSystemRights.FullControl))
                        {
                            status.IsSuccess = true;
                            status.Message = Messages.Software_SuccessMessages_User_Has_Write_Access;
                        }
                        else
                        {
                            // The status from AddDirectorySecurity replaces the current one, so
                            // its message or error text is what the caller sees.
                            status = AddDirectorySecurity(virtualDirectoryPath, fap.IISUserName, FileSystemRights.FullControl, AccessControlType.Allow);
                        }
                    }
                    else
                    {
                        status.ErrorMessage = Messages.ErrorMessages_SiteName_Not_Available;
                        status.IsSuccess = false;
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = Messages.ErrorMessages_IIS_Not_Available;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// To Check for Folder Write Access Permission.
        /// </summary>
        /// <returns></returns>
        public ResultStatus HasFolderWriteAccessPermission()
        {
            // Read-only counterpart of ValidateFolderAccessPermission: same site path and
            // FullControl test, never grants rights, and puts the path in Data for both outcomes.
            // A missing site and any exception both return IsSuccess true with the
            // site-not-available text in Message.
            ResultStatus status = new ResultStatus();
            try
            {
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                FolderAccessProperty fap = XmlUtility.Instance.ConfigurationData.FolderAccessProperty;
                if (fap != null)
                {
                    string virtualDirectoryPath = GetVirtualDirectoryPath(fap.IISSiteName);
                    if (!string.IsNullOrEmpty(virtualDirectoryPath))
                    {
                        if (DirectoryHasPermission(virtualDirectoryPath, FileSystemRights.FullControl))
                        {
                            status.IsSuccess = true;
                            status.Message = Messages.Software_SuccessMessages_User_Has_Write_Access;
                            status.Data = virtualDirectoryPath;
                        }
                        else
                        {
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Software_ErrorMessages_User_Has_Write_Access;
                            status.Data = virtualDirectoryPath;
                        }
                    }
                    else
                    {
                        status.IsSuccess = true;
                        status.Message = Messages.ErrorMessages_SiteName_Not_Available;
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = true;
                status.Message = Messages.ErrorMessages_SiteName_Not_Available;
                Logger.Error("HasFolderWriteAccessPermission" + ex.Message);
            }
            return status;
        }

        public ResultStatus ValidateServiceUnAvailable()
        {
            return null;
        }

        public ResultStatus UpdateApplicationHostForServiceUnAvailable()
        {
            return null;
        }

        public ResultStatus ValidateDbProvoderFactories()
        {
            return null;
        }

        public ResultStatus UpdateDbProviderFactoriesInMachineConfig()
        {
            return null;
        }

        public ResultStatus ValidateHiddenSegmentDirectoryAvailable(string applicationPath)
        {
            return null;
        }

        public ResultStatus UpdateApplicationHostForHiddenSegmentDirectory(string applicationPath)
        {
            return null;
        }

        public ResultStatus ValidateBrowser()
        {
            return null;
        }

        public ResultStatus ValidateDefaultBrowser(List<BrowserData> installedBrowsers)
        {
            return null;
        }

        /// <summary>
        /// To Validate the DotNet FrameWork
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateDotNetFrameWork()
        {
            ResultStatus status = new ResultStatus();
            try
            {
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                // With an empty Versions list the loop does nothing and the status stays as first
                // constructed; otherwise the result is the status of the last version examined.
                DotNetFrameWork dotNetFramework = XmlUtility.Instance.ConfigurationData.DotNetFrameWork;
                if (dotNetFramework != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey()) 
                    {
                        // Every configured version is required. Each starts a fresh status, and
                        // the first version not found (its registry key missing or without
                        // subkeys, or no subkey name containing it) ends the check as failed.
                        foreach (Version version in dotNetFramework.Versions)
                        {
                            status = new ResultStatus();
                            RegistryKey regKeyAppRoot = regitryBaseKey.OpenSubKey(version.RegistryKeyPath);
                            if (regKeyAppRoot != null)
                            {
                                var subKeyNames = regKeyAppRoot.GetSubKeyNames();
                                if (subKeyNames != null && subKeyNames.Length > 0)
                                {
                                    // Subkey names containing a lowercase "v" are joined with
                                    // commas and VersionName is sought as a substring. For subkeys
                                    // "v2.0.50727", "v4" and "v4.0.30319" the joined text is
                                    // "v2.0.50727,v4,v4.0.30319", so "v4.0" and "v2.0" are both
                                    // found while "v3.5" is not.
                                    var versions = subKeyNames.Where(x => x.Contains("v"));
                                    if (string.Join(",", versions.ToArray()).Contains(version.VersionName))
                                    {
                                        status.IsSuccess = true;
                                        status.Message = Messages.Software_SuccessMessages_DotNetFramework;
                                    }
                                    else
                                    {
                                        status.IsSuccess = false;
                                        status.ErrorMessage = Messages.Software_ErrorMessages_DotNetFramework;
                                    }
                                }
                            }
                            if (!status.IsSuccess)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message, "Exception in ValidateDotNetFrameWork() Method ");
            }
            return status;
        }

        /// <summary>
        /// To Validate the ServicePacks
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateServicePacks()
        {
            // Reads the "SP" value of the RequiredFrameWork subkey under BaseRegistryKeyPath and
            // compares it with RequiredServicePackVersion as integers. SP 1 against "1" passes; SP
            // 0 against "1" sets nothing and leaves the status as constructed; a missing SP value
            // fails, as does a missing framework subkey. A missing base key leaves the status as
            // constructed.
            ResultStatus status = new ResultStatus();
            try
            {
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                ServicePack sp = XmlUtility.Instance.ConfigurationData.ServicePack;
                if (sp != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        RegistryKey regKeyAppRoot = regitryBaseKey.OpenSubKey(sp.BaseRegistryKeyPath);
                        if (regKeyAppRoot != null)
                        {
                            RegistryKey openSubKey = regKeyAppRoot.OpenSubKey(sp.RequiredFrameWork);
                            if (openSubKey != null)
                            {
                                // GetValue returns the "" default when SP is absent, so ToString
                                // yields an empty string in that case.
                                string servicePack = openSubKey.GetValue("SP", "").ToString();
                                if (!string.IsNullOrEmpty(servicePack))
                                {
                                    // An SP value or RequiredServicePackVersion that is not an
                                    // integer throws FormatException here and fails through the
                                    // catch.
                                    if (Convert.ToInt32(sp.RequiredServicePackVersion) == Convert.ToInt32(servicePack))
                                    {
                                        status.IsSuccess = true;
                                        status.Message = Messages.Software_SuccessMessages_DotNetFramework35;
                                    }
                                }
                                else
                                {
                                    status.IsSuccess = false;
                                    status.ErrorMessage = Messages.Software_ErrorMessages_DotNetFramework35;
                                }
                            }
                            else
                            {
                                status.IsSuccess = false;
                                status.ErrorMessage = Messages.Software_ErrorMessages_DotNetFramework35;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        public ResultStatus ReSetIIS()
        {
            return null;
        }

        public ResultStatus RegisterIIS()
        {
            return null;
        }

        public ResultStatus EnableIISServiceModelActivationFeature()
        {
            return null;
        }

        /// <summary>
        /// To Validate the the SQLServer
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServer()
        {
            // Requires the configured base key, then collects each configured server whose own
            // RegistryKeyPath exists, copying only Code and Name. The check passes only when a
            // collected server's Name equals DefaultDatabase exactly, case included, and Data then
            // holds every collected server. With the base key present but no configured servers
            // the status stays as constructed.
            ResultStatus status = new ResultStatus();
            try
            {
                System.Globalization.CultureInfo culture = GetDefaultCulture();
                SQLServerProperty sqlServerProperty = XmlUtility.Instance.ConfigurationData.SQLServerProperty;
                if (sqlServerProperty != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        RegistryKey regKeyAppRoot = regitryBaseKey.OpenSubKey(sqlServerProperty.BaseRegistryKeyPath, false);
                        if (regKeyAppRoot != null)
                        {
                            if (sqlServerProperty.SQLServers != null && sqlServerProperty.SQLServers.Count > 0)
                            {
                                List<SQLServer> validServers = new List<SQLServer>();
                                foreach (SQLServer sqlServer in sqlServerProperty.SQLServers)
                                {
                                    // Each server key is opened from the base key, not from the
                                    // key checked above, so RegistryKeyPath is a full path
                                    // relative to the base key.
                                    RegistryKey regKey = regitryBaseKey.OpenSubKey(sqlServer.RegistryKeyPath, false);
                                    if (regKey != null)
                                    {
                                        validServers.Add(new SQLServer() { Code = sqlServer.Code, Name = sqlServer.Name });
                                    }
                                }
                                if (validServers.Count > 0)
                                {
                                    // For configured servers A and B where only B's key exists,
                                    // validServers is [B]: DefaultDatabase "B" passes, while "A"
                                    // fails even though A is configured.
                                    var matched = validServers.FirstOrDefault(x => x.Name.Equals(sqlServerProperty.DefaultDatabase));
                                    if (matched == null)
                                    {
                                        status.IsSuccess = false;
                                        status.ErrorMessage = Messages.Database_ErrorMessages_SQLServer2012;
                                        return status;
                                    }
                                    else
                                    {
                                        status.IsSuccess = true;
                                        status.Message = Messages.Database_SuccessMessages_SQLServer2012;
                                        status.Data = validServers;
                                        return status;
                                    }
                                }
                                else
                                {
                                    status.IsSuccess = false;
                                    status.ErrorMessage = Messages.Database_ErrorMessages_SQLServer2012;
                                }
                            }
                        }
                        else
                        {
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_ErrorMessages_SQLServer2012;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message, "Exception in ValidateSQLServer() Method ");
            }
            return status;
        }

        /// <summary>
        /// To Validate the SQLServer Instance
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerInstance()
        {
            // Opens DatabaseInstanceKey and reads the value named by the DefaultDatabaseName app
            // setting; any non-empty string there counts as the instance being installed. A
            // non-string value, such as a DWORD, becomes null through the as cast and fails. A
            // missing setting passes null as the name, which reads the key's default value
            // instead. The failure messages name the setting value; the success message names the
            // configured DefaultDatabase.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                SQLServerProperty sqlServerProperty = XmlUtility.Instance.ConfigurationData.SQLServerProperty;
                if (sqlServerProperty != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        RegistryKey regKeyAppRoot = regitryBaseKey.OpenSubKey(sqlServerProperty.DatabaseInstanceKey, false);
                        var databaseInstanceName = System.Configuration.ConfigurationManager.AppSettings["DefaultDatabaseName"];
                        if (regKeyAppRoot != null)
                        {
                            var sqlInstance = regKeyAppRoot.GetValue(databaseInstanceName, "") as string;
                            if (!string.IsNullOrEmpty(sqlInstance))
                            {
                                status.IsSuccess = true;
                                status.Message = string.Format(Messages.SuccessMessages_SQLServer_Installed, sqlServerProperty.DefaultDatabase);
                            }
                            else
                            {
                                status.IsSuccess = false;
                                status.ErrorMessage = string.Format(Messages.ErrorMessages_SQL_Instance, databaseInstanceName);
                                return status;
                            }
                        }
                        else
                        {
                            status.IsSuccess = false;
                            status.ErrorMessage = string.Format(Messages.ErrorMessages_SQL_Instance, databaseInstanceName);
                            return status;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message, "Exception in ValidateSQLServerInstance() Method ");
            }
            return status;
        }

        /// <summary>
        /// To Validate the SQLServer Service Running Status
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerServiceRunningStatus()
        {
            // Maps the configured service's state: Running passes; Stopped, Paused, StopPending
            // and StartPending fail with the stopped message; the remaining states,
            // ContinuePending and PausePending, reach the default branch and pass with the
            // status-changing message. A service name that does not exist makes the Status read
            // throw, which is reported with the stopped message.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                SQLServerRunningProperty sqlServerRunningProperty = XmlUtility.Instance.ConfigurationData.SQLServerRunningProperty;
                if (sqlServerRunningProperty != null)
                {
                    // ServiceCommand is used as the service name for the local machine.
                    ServiceController sqlService = new ServiceController(sqlServerRunningProperty.ServiceCommand);
                    switch (sqlService.Status)
                    {
                        case ServiceControllerStatus.Running:
                            status.IsSuccess = true;
                            status.Message = string.Format(Messages.Database_Messages_SQLServiceStatus, Messages.Service_Running);
                            break;
                        case ServiceControllerStatus.Stopped:
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_Messages_SQLServiceStoppedStatus;
                            break;
                        case ServiceControllerStatus.Paused:
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_Messages_SQLServiceStoppedStatus;
                            break;
                        case ServiceControllerStatus.StopPending:
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_Messages_SQLServiceStoppedStatus;
                            break;
                        case ServiceControllerStatus.StartPending:
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_Messages_SQLServiceStoppedStatus;
                            break;
                        default:
                            status.IsSuccess = true;
                            status.Message = string.Format(Messages.Database_Messages_SQLServiceStatus, Messages.Service_Status_Changing);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = Messages.Database_Messages_SQLServiceStoppedStatus;
                Logger.Error(ex.Message, "Exception in ValidateSQLServerServiceRunningStatus() Method ");
            }
            return status;
        }

        /// <summary>
        /// To Validate the SQLServer Browser Service Running Status
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerBrowserServiceRunningStatus()
        {
            // Same state mapping as ValidateSQLServerServiceRunningStatus, applied to
            // BrowserServiceCommand, except that an exception, such as an unknown service name,
            // reports the exception text instead of the stopped message.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                SQLServerRunningProperty sqlServerRunningProperty = XmlUtility.Instance.ConfigurationData.SQLServerRunningProperty;
                if (sqlServerRunningProperty != null)
                {
                    ServiceController sqlBrowserService = new ServiceController(sqlServerRunningProperty.BrowserServiceCommand);
                    switch (sqlBrowserService.Status)
                    {
                        case ServiceControllerStatus.Running:
                            status.IsSuccess = true;
                            status.Message = string.Format(Messages.Database_Messages_SQLBrowserServiceStatus, Messages.Service_Running);
                            break;
                        case ServiceControllerStatus.Stopped:
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_Messages_SQLBrowserServiceStoppedStatus;
                            break;
                        case ServiceControllerStatus.Paused:
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_Messages_SQLBrowserServiceStoppedStatus;
                            break;
                        case ServiceControllerStatus.StopPending:
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_Messages_SQLBrowserServiceStoppedStatus;
                            break;
                        case ServiceControllerStatus.StartPending:
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.Database_Messages_SQLBrowserServiceStoppedStatus;
                            break;
                        default:
                            status.IsSuccess = true;
                            status.Message = string.Format(Messages.Database_Messages_SQLBrowserServiceStatus, Messages.Service_Status_Changing);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// To Enable the SQLServer Service
        /// </summary>
        /// <returns></returns>
        public ResultStatus EnableSQLServerService()
        {
            // Sends a start request only when the service is not Running and reports success right
            // away; ServiceController.Start does not wait, so the service may still be starting
            // when this returns. When the service is already Running the status stays as
            // constructed. Start throws InvalidOperationException when the service cannot be
            // started, for example when it is disabled, and that lands in the catch.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                SQLServerRunningProperty sqlServerRunningProperty = XmlUtility.Instance.ConfigurationData.SQLServerRunningProperty;
                if (sqlServerRunningProperty != null)
                {
                    ServiceController sqlService = new ServiceController(sqlServerRunningProperty.ServiceCommand);
                    if (sqlService.Status != ServiceControllerStatus.Running)
                    {
                        sqlService.Start();
                        status.IsSuccess = true;
                        status.Message = string.Format(Messages.Database_Messages_SQLServiceStatus, Messages.Service_Running);
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                Logger.Error(ex.Message, "Exception in EnableSQLServerService() Method ");
                status.ErrorMessage = ex.Message;
            }
            return status;
        }

        /// <summary>
        /// To Enable SQLServerBrowser Service
        /// </summary>
        /// <returns></returns>
        public ResultStatus EnableSQLServerBrowserService()
        {
            // Browser-service counterpart of EnableSQLServerService with the same rules: a start
            // request only when not Running, immediate success, and an untouched status when it is
            // already running.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                SQLServerRunningProperty sqlServerRunningProperty = XmlUtility.Instance.ConfigurationData.SQLServerRunningProperty;
                if (sqlServerRunningProperty != null)
                {
                    ServiceController sqlBrowserService = new ServiceController(sqlServerRunningProperty.BrowserServiceCommand);
                    if (sqlBrowserService.Status != ServiceControllerStatus.Running)
                    {
                        sqlBrowserService.Start();
                        status.IsSuccess = true;
                        status.Message = string.Format(Messages.Database_Messages_SQLBrowserServiceStatus, Messages.Service_Running);
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message, "Exception in EnableSQLServerBrowserService() Method ");
            }
            return status;
        }

        /// <summary>
        /// To Validate the SQLServer NetWorkStatus
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerNetWorkStatus()
        {
            // For each configured network, reads the integer value KeyName under its RegistryPath;
            // only the value 1 counts as enabled. A missing value is read as null and converted to
            // 0, so it counts as disabled, while a missing key skips that network entirely. Any
            // disabled network fails the check: values 1, 0 and 1 for three networks give a
            // failure. An empty network list leaves the status as constructed.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                SQLServerNetWorkProperty sqlServerNetWorkProperty = XmlUtility.Instance.ConfigurationData.SQLServerNetWorkProperty;
                if (sqlServerNetWorkProperty != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        if (sqlServerNetWorkProperty.SQLServerNetWorks != null && sqlServerNetWorkProperty.SQLServerNetWorks.Count > 0)
                        {
                            StringBuilder disableNetworks = new StringBuilder();
                            StringBuilder enableNetworks = new StringBuilder();
                            foreach (SQLServerNetWork sqlServerNetWork in sqlServerNetWorkProperty.SQLServerNetWorks)
                            {
                                RegistryKey regkey = regitryBaseKey.OpenSubKey(sqlServerNetWork.RegistryPath, false);
                                if (regkey != null)
                                {
                                    int keyValue = Convert.ToInt32(regkey.GetValue(sqlServerNetWork.KeyName));
                                    // IsSuccess here only reflects the current network; the final
                                    // outcome is decided after the loop from whether any name was
                                    // collected as disabled.
                                    status.IsSuccess = (keyValue == 1);
                                    if (!status.IsSuccess)
                                    {
                                        disableNetworks = disableNetworks.Append(sqlServerNetWork.Name).Append(",");
                                    }
                                    else
                                    {
                                        enableNetworks = enableNetworks.Append(sqlServerNetWork.Name).Append(",");
                                    }
                                }

                            }
                            if (disableNetworks.Length > 0)
                            {
                                status.IsSuccess = false;
                                status.ErrorMessage = Messages.ErrorMessages_SQLServer_Network_Not_Enabled;
                            }
                            else
                            {
                                status.IsSuccess = true;
                                status.Message = Messages.SuccessMessages_SQLServer_Network_Enabled;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = Messages.ErrorMessages_SQLServer_Network_Not_Enabled;
                Logger.Error(ex.Message, "Exception in ValidateSQLServerNetWorkStatus() Method ");
            }
            return status;
        }

        /// <summary>
        /// To Validate the SQLServer NetWorkProtocols
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerNetWork()
        {
            // This method reconfigures SQL Server: it connects through SMO to the data source from
            // GetSQLDataSourceName, then through the WMI ManagedComputer stops the instance's
            // service, enables two of its server protocols and starts the service again. A
            // connection failure lands in the outer catch, whose message passes through
            // GetCustomErrorMessage; failures during the service and protocol work land in the
            // inner catch with the raw exception text.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                string strdatasource = GetSQLDataSourceName();
                Server server = new Server(strdatasource);
                // An unreachable instance throws here, before any service or protocol is touched,
                // and reaches the outer catch.
                server.ConnectionContext.Connect();
                server.Settings.LoginMode = ServerLoginMode.Mixed;
                ManagedComputer sqlDatabaseConnection = new ManagedComputer();
                try
                {
                    // The service name comes from the instance part: "HOST\APPDB" gives "APPDB"
                    // and the service "MSSQL$APPDB". Without a backslash the whole data source,
                    // such as "HOST", becomes the name, and when "MSSQL$HOST" is not among the
                    // services, MSSQLSERVER is used instead.
                    var sqlDatabaseArray = strdatasource.Split(new char[] { '\\' });
                    string sqlServiceName = strdatasource;
                    if (sqlDatabaseArray != null && sqlDatabaseArray.Length > 1)
                    {
                        sqlServiceName = sqlDatabaseArray[1];
                    }
                    string SQLServiceName = string.Format("MSSQL${0}", sqlServiceName);
                    Service service = null;
                    if (sqlDatabaseConnection.Services.Contains(SQLServiceName))
                    {
                        service = sqlDatabaseConnection.Services[SQLServiceName];
                    }
                    else
                    {
                        service = sqlDatabaseConnection.Services["MSSQLSERVER"];
                    }
                    if (service == null)
                    {
                        status.IsSuccess = false;
                        status.ErrorMessage = Messages.ErrorMessages_SQLService_Not_Available;
                        return status;
                    }
                    // A running service is stopped first, and the loop refreshes its state until
                    // it reads Stopped, with no delay or time limit, so the method waits as long
                    // as the stop takes.
                    if (service.ServiceState == ServiceState.Running)
                    {
                        service.Stop();
                        service.Alter();
                        while (string.Format("{0}", service.ServiceState) != "Stopped")
                        {
                            service.Refresh();
                        }
                    }
                    StringBuilder enableNetworks = new StringBuilder();
                    // Protocols are changed only when ServerInstances contains the instance name
                    // derived above; the first and third entries of its ServerProtocols collection
                    // are enabled and each change is written with Alter. The changes take effect
                    // when the service starts again below.
                    if (sqlDatabaseConnection.ServerInstances.Count > 0 &&
                        sqlDatabaseConnection.ServerInstances.Contains(sqlServiceName) &&
                        sqlDatabaseConnection.ServerInstances[sqlServiceName].ServerProtocols.Count > 0)
                    {
                        var sqlNetwork = sqlDatabaseConnection.ServerInstances[sqlServiceName].ServerProtocols[0];
                        sqlNetwork.IsEnabled = true;
                        sqlNetwork.Alter();
                        enableNetworks = enableNetworks.Append(sqlNetwork.DisplayName).Append(",");
                        var sqlNetwork1 = sqlDatabaseConnection.ServerInstances[sqlServiceName].ServerProtocols[2];
                        sqlNetwork1.IsEnabled = true;
                        sqlNetwork1.Alter();
                        enableNetworks = enableNetworks.Append(sqlNetwork1.DisplayName).Append(",");
                    }
                    // The start loop also polls without delay; it returns a failure if the state
                    // reads Stopped, and otherwise ends when the state reads Running, after which
                    // success is reported.
                    service.Start();
                    service.Alter();
                    while (string.Format("{0}", service.ServiceState) != "Running")
                    {
                        service.Refresh();
                        if (string.Format("{0}", service.ServiceState) == "Stopped")
                        {
                            status.IsSuccess = false;
                            status.ErrorMessage = Messages.ErrorMessages_SQLService_Not_Available;
                            return status;
                        }
                    }

                    status.IsSuccess = true;
                    status.Message = Messages.SuccessMessages_SQLServer_Network_Enabled;
                }
                catch (Exception ex)
                {
                    status.IsSuccess = false;
                    status.ErrorMessage = ex.Message;
                    Logger.Error(ex.Message, "Exception in ValidateSQLServerNetWork() Method ");
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = GetCustomErrorMessage(ex.Message);
                Logger.Error(ex.Message, "Exception in ValidateSQLServerNetWork() Method ");
            }
            return status;
        }

        /// <summary>
        /// To Validate the SQLServer User Account Details
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerUserAccountDetails()
        {
            // Opens a connection built by GetConnectionString and runs the configured
            // DatabaseUserQuery; the check passes when the query returns at least one row. Data is
            // set to DefaultUserName before the query runs, so it is present even on failure, and
            // a missing SQLServerUserAccountProperty section throws at that line and fails through
            // the catch. Connection errors are mapped through GetCustomErrorMessage.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(GetConnectionString());
                SQLServerUserAccountProperty sqlServerUserAccountProperty = XmlUtility.Instance.ConfigurationData.SQLServerUserAccountProperty;
                status.Data = sqlServerUserAccountProperty.DefaultUserName;
                SqlCommand command = new SqlCommand(sqlServerUserAccountProperty.DatabaseUserQuery, connection);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // ExecuteReader returns a reader or throws, so HasRows decides: one row of any
                    // shape counts as success.
                    if (reader != null && reader.HasRows)
                    {
                        status.IsSuccess = true;
                        status.Message = Messages.Database_SuccessMessages_UserAccount;
                    }
                    else
                    {
                        status.IsSuccess = false;
                        status.ErrorMessage = Messages.Database_ErrorMessages_UserAccount;
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = GetCustomErrorMessage(ex.Message);
                Logger.Error(ex.Message);
            }
            finally
            {
                connection = null;
            }
            return status;
        }

        /// <summary>
        /// To Validate the SQLServer Repair Process
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerRepairProcess()
        {
            // For each configured remover this reads the installation path value, deletes each
            // configured subkey tree under its parent key, then renames the path's directory.
            // Names of processed removers are appended back to back without separators, so
            // removers "A" and "B" give "AB" in the success message. An error in any remover stops
            // the loop and fails the whole check, with earlier deletions and renames already done.
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                SQLServerRemovalProperty sqlServerRemovalProperty = XmlUtility.Instance.ConfigurationData.SQLServerRemovalProperty;
                if (sqlServerRemovalProperty != null)
                {
                    using (var regitryBaseKey = RegistryFinder.OpenRegistryBaseKey())
                    {
                        StringBuilder appendedKeys = new StringBuilder();
                        if (sqlServerRemovalProperty.SQLServerRemovers != null && sqlServerRemovalProperty.SQLServerRemovers.Count > 0)
                        {
                            foreach (SQLServerRemover sqlServerRemover in sqlServerRemovalProperty.SQLServerRemovers)
                            {
                                string sqlPath = string.Empty;
                                // The path is read before any key is deleted, so it is still found
                                // if the value lives under one of the trees removed next.
                                RegistryKey regkey = regitryBaseKey.OpenSubKey(sqlServerRemover.RegistryKeyPath);
                                if (regkey != null)
                                {
                                    sqlPath = regkey.GetValue(sqlServerRemover.SQLPathKeyName, "") as string;
                                }
                                foreach (Key key in sqlServerRemover.Keys)
                                {
                                    // Each parent is opened writable; a parent or subkey that does
                                    // not exist is skipped, and DeleteSubKeyTree removes the
                                    // subkey with everything below it. Lacking write access to a
                                    // parent throws and fails the check.
                                    RegistryKey parentKey = regitryBaseKey.OpenSubKey(key.Parent, true);
                                    if (parentKey != null)
                                    {
                                        var subKey = parentKey.OpenSubKey(key.Sub);
                                        if (subKey != null)
                                        {
                                            parentKey.DeleteSubKeyTree(key.Sub);
                                        }
                                    }
                                }
                                // The existing directory is moved to a sibling named after it plus
                                // an underscore and the current DateTime ticks, so "C:\SQLData"
                                // becomes "C:\SQLData_" followed by the tick count. Both names
                                // pass character by character through CommonCleanPathString.
                                // Directory.Move throws, failing the check, if the target exists
                                // or a file in the folder is in use.
                                if (!string.IsNullOrEmpty(sqlPath) && Directory.Exists(sqlPath))
                                {
                                    string oldline = string.Empty;
                                    foreach (char pathChar in string.Format("{0}_{1}", sqlPath, DateTime.Now.Ticks))
                                    {
                                        oldline += CommonCleanPathString(pathChar).ToString();
                                    }
                                    string newline = string.Empty;
                                    foreach (char pathChar in sqlPath)
                                    {
                                        newline += CommonCleanPathString(pathChar).ToString();
                                    }
                                    Directory.Move(newline, oldline);
                                }
                                appendedKeys.Append(sqlServerRemover.Name);
                            }
                            status.IsSuccess = true;
                            status.Message = string.Format(Messages.SuccessMessages_SQLServer_Removed, appendedKeys.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message);
            }
            return status;
        }

        /// <summary>
        /// To Validate the SQL Ports
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLPorts()
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                status.IsSuccess = false;
                status.ErrorMessage = "";
                try
                {
                    // Binding is tried on a single local address taken from the host entry, not on
                    // all interfaces: the second address, or the only one when there is just one.
                    IPAddress[] hostAddressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                    IPAddress IP = Dns.GetHostAddresses(hostAddressList[hostAddressList.Length > 1 ? 1 : 0].ToString())[0];
                    // TCP listeners on 1433 and 1434 are started and stopped one after the other,
                    // so success means both ports could be bound on that address at the moment of
                    // the test. A SocketException, for example when another process already
                    // listens on 1433, gives the port error message; any other exception, such as
                    // an empty address list, gives the raw text in the outer catch.
                    TcpListener port1433Listener = new TcpListener(IP, 1433);
                    port1433Listener.Start();
                    port1433Listener.Stop();
                    TcpListener port1434Listener = new TcpListener(IP, 1434);
                    port1434Listener.Start();
                    port1434Listener.Stop();
                    status.IsSuccess = true;
                    status.Message = Messages.Database_SuccessMessages_SQLPort;
                }
                catch (SocketException ex)
                {
                    status.IsSuccess = false;
                    status.ErrorMessage = Messages.Database_ErrorMessages_SQLPort;
                    Logger.Error(ex.Message, "Exception in ValidateSQLPorts() Method ");
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message, "Exception in ValidateSQLPorts() Method ");
            }
            return status;
        }

        /// <summary>
        /// To Validate the Process Privileges Status
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateProcessPrivilegesStatus()
        {
            System.Globalization.CultureInfo culture = GetDefaultCulture();
            ResultStatus status = new ResultStatus();
            try
            {
                // Takes the current process's privileges from the ProcessPrivileges library and
                // keeps Backup, Debug and Security. Each kept privilege adds an HTML line such as
                // "<br/>SeBackupPrivilege - Enabled " to the message. The check fails if any kept
                // privilege is Disabled, succeeds otherwise, and fails with the not-found message
                // when none of the three is returned.
                var privileges = Process.GetCurrentProcess().GetPrivileges().Where(x => x.Privilege == Privilege.Backup || x.Privilege == Privilege.Debug || x.Privilege == Privilege.Security);
                List<PrivilegeData> privilegesData = new List<PrivilegeData>();
                StringBuilder privilegeStatus = new StringBuilder();
                foreach (PrivilegeAndAttributes privilege in privileges)
                {
                    PrivilegeData data = new PrivilegeData();
                    data.Name = privilege.Privilege.ToString();
                    data.State = privilege.PrivilegeState;
                    // The shown name wraps the enum name in the Se prefix and Privilege suffix, so
                    // Backup becomes SeBackupPrivilege.
                    string name = string.Format("Se{0}Privilege", data.Name);

                    privilegeStatus.AppendFormat("<br/>{0} - {1} ", name, data.State);
                    privilegesData.Add(data);
                }
                if (privilegesData.Count > 0)
                {
                    var priviledgesStatus = privilegeStatus.ToString().TrimEnd('\n');
                    // Only the Disabled state fails; any other state reported by the library
                    // counts as acceptable.
                    var isAvailable = privilegesData.FirstOrDefault(x => x.State == PrivilegeState.Disabled);
                    if (isAvailable != null)
                    {
                        status.IsSuccess = false;
                        status.ErrorMessage = string.Format(Messages.Database_Messages_SQLPrivilegesStatus, priviledgesStatus);
                    }
                    else
                    {
                        status.IsSuccess = true;
                        status.Message = string.Format(Messages.Database_Messages_SQLPrivilegesStatus, priviledgesStatus);
                    }
                }
                else
                {
                    status.IsSuccess = false;
                    status.ErrorMessage = Messages.Database_ErrorMessage_Privileges_Not_Found;
                }
            }
            catch (Exception ex)
            {
                status.IsSuccess = false;
                status.ErrorMessage = ex.Message;
                Logger.Error(ex.Message, "Exception in ValidateProcessPrivilegesStatus() Method ");
            }
            return status;
        }

        /// <summary>
        /// Maps one character for the directory rename in ValidateSQLServerRepairProcess. Digits,
        /// ASCII letters and the listed punctuation return themselves, and the final branch returns
        /// Convert.ToChar of the same char, so every input comes back unchanged: 'é' or a tab is
        /// returned as is, and a string rebuilt through it equals the original.
        /// </summary>
        public static char CommonCleanPathString(char myValue)
        {
            // Each loop compares the char with every code in its range; '7', for example, matches
            // at code 55 in the first loop and is returned at once.
            for (int loop = Convert.ToInt32('0'); loop <= Convert.ToInt32('9'); loop++)
                if (myValue == loop) return (char)loop;
            for (int loop = Convert.ToInt32('A'); loop <= Convert.ToInt32('Z'); loop++)
                if (myValue == loop) return (char)loop;
            for (int loop = Convert.ToInt32('a'); loop <= Convert.ToInt32('z'); loop++)
                if (myValue == loop) return (char)loop;
            if (myValue == '\\') return '\\';
            else if (myValue == '/') return '/';
            else if (myValue == '.') return '.';
            else if (myValue == '-') return '-';
            else if (myValue == '_') return '_';
            else if (myValue == '%') return '%';
            else if (myValue == ':') return ':';
            else if (myValue == ' ') return ' ';
            else if (myValue == '?') return '?';
            else if (myValue == '=') return '=';
            else if (myValue == '$') return '$';
            else if (myValue == '&') return '&';
            else if (myValue == '^') return '^';
            else if (myValue == '@') return '@';
            else if (myValue == '!') return '!';
            else if (myValue == ',') return ',';
            else if (myValue == '`') return '`';
            else if (myValue == '(') return '(';
            else if (myValue == ')') return ')';
            else if (myValue == '{') return '{';
            else if (myValue == '}') return '}';
            else if (myValue == '[') return '[';
            else if (myValue == ']') return ']';
            else if (myValue == '#') return '#';
            else if (myValue == '+') return '+';
            else if (myValue == ';') return ';'; 
            else return Convert.ToChar(myValue); 
        }
    }
}
