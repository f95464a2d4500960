using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Windows.Forms;
using ProcessPrivileges;
using System.Globalization;
using System.Threading;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Prerequisite analyzer whose system, hardware, Office, SQL Server and privilege checks all go
    /// through one CommonAnalyzer. The IIS, web folder, browser and config-file members return null
    /// instead of a ResultStatus, so callers must check for null before reading IsSuccess.
    /// </summary>
    public class MDSAnalyzer : IAnalyzer
    {
        /// <summary>
        /// Common Analyzer Instance.
        /// </summary>
        private CommonAnalyzer commonAnalyzer = new CommonAnalyzer();

        /// <summary>
        /// Validates if the installer is being run as administrator on windows 7 in UAC enabled on windows server 2003 and 2008
        /// </summary>
        /// <returns>operations's error message if any</returns>
        public ResultStatus IsAdministrator()
        {
            // The result is passed through unchanged, including its ErrorMessage.
            return commonAnalyzer.IsAdministrator();
        }

        /// <summary>
        /// Check whether current OS is windows 7, Windows2003 or windows 2008
        /// </summary>
        /// <returns>operations's error message if any</returns>
        public ResultStatus ValidateCurrentOS()
        {
            return commonAnalyzer.ValidateCurrentOS();
        }

        /// <summary>
        /// Checks whether the operating system is 32-bit or 64-bit, using the shared
        /// CommonAnalyzer.
        /// </summary>
        public ResultStatus ValidateCurrentOSArchitectureType()
        {
            return commonAnalyzer.ValidateCurrentOSArchitectureType();
        }
        /// <summary>
        /// To Check the CPU details
        /// </summary>
        /// <returns>operations's error message if any</returns>
        public ResultStatus ValidateCPU()
        {
            return commonAnalyzer.ValidateCPU();
        }

        /// <summary>
        /// To Check the Physical Memory details
        /// </summary>
        /// <returns>operations's error message if any</returns>
        public ResultStatus ValidatePhysicalMemory()
        {
            return commonAnalyzer.ValidatePhysicalMemory();
        }

        /// <summary>
        /// To Check the Hard Disk details
        /// </summary>
        /// <returns>operations's error message if any</returns>
        public ResultStatus ValidateHardDiskSpace()
        {
            return commonAnalyzer.ValidateHardDiskSpace();
        }

        /// <summary>
        /// To Check the USB port details
        /// </summary>
        /// <returns>operations's error message if any</returns>
        public ResultStatus ValidateUSBPortAvailability()
        {
            return commonAnalyzer.ValidateUSBPortAvailability();
        }

        /// <summary>
        /// To check whether the system have pending restart operations
        /// </summary>
        /// <returns>operations's error message if any</returns>
        public ResultStatus ValidatePendingRestart()
        {
            return commonAnalyzer.ValidatePendingRestart();
        }

        /// <summary>
        /// Validates the Pending Restart Key and Deletes it when exists
        /// </summary>
        /// <returns>operations's error message if any</returns>
        public ResultStatus DeletePendingRestartKey()
        {
            // Unlike the other checks, this can change the machine, so it should come after
            // ValidatePendingRestart has reported the state.
            return commonAnalyzer.DeletePendingRestartKey();
        }


        /// <summary>
        /// To Check the IIS Feature available or not
        /// </summary>
        /// <returns>Validation Status as Result Instance</returns>
        public ResultStatus ValidateIIS()
        {
            return null;
        }

        /// <summary>
        /// To Validate whether the IIS features is enabled
        /// </summary>
        public ResultStatus ValidateIISFeatureEnabledStatus(FeatureType featureType)
        {
            return null;
        }

        /// <summary>
        /// To Enable IIS Feature
        /// </summary>
        public ResultStatus EnableIISFeatures(IISFeature feature)
        {
            return null;
        }


        /// <summary>
        /// A call with no arguments resolves to this overload and uses FeatureType.All, not the
        /// IISFeature overload.
        /// </summary>
        public ResultStatus EnableIISFeatures(FeatureType featureType = FeatureType.All)
        {
            return null;
        }

        /// <summary>
        /// Validates Internal Server Error Feature enabled to allow errors on the client browser
        /// </summary>
        /// <returns>result</returns>
        public ResultStatus ValidateIISFeatureForInternalServerError()
        {
            return null;
        }

        /// <summary>
        /// Enables IIS Feature For Internal Server Error
        /// </summary>
        /// <returns>result</returns>
        public ResultStatus EnableIISFeatureForInternalServerError()
        {
            return null;
        }

        /// <summary>
        /// To Check the IIS Feature available or not
        /// </summary>
        /// <returns>Validation Status as Result Instance</returns>
        public ResultStatus ValidateIISAuthenticationFeature()
        {
            return null;
        }

        /// <summary>
        /// To Enable IIS Authentication Feature
        /// </summary>
        /// <returns>Validation Status as Result Instance</returns>
        public ResultStatus EnableIISAuthenticationFeature()
        {
            return null;
        }

        /// <summary>
        /// Check if Http Port is Available or not
        /// </summary>
        /// <returns>Validation Status as Result Instance</returns>
        public ResultStatus ValidateIISPortAvailability()
        {
            return null;
        }


        /// <summary>
        /// To check the Microsoft Excel availability
        /// </summary>
        /// <returns>result instance</returns>
        public ResultStatus ValidateMicrosoftExcelAvailability()
        {
            return commonAnalyzer.ValidateMicrosoftExcelAvailability();
        }
        /// <summary>
        /// ValidateMicrosoftAccessAvailability validates whether the Microsoft Access is installed or not
        /// </summary>
        /// <returns>Result Instance</returns>
        public ResultStatus ValidateMicrosoftAccessAvailability()
        {
            return commonAnalyzer.ValidateMicrosoftAccessAvailability();
        }

        /// <summary>
        /// To check the Elit Plus Application Availability
        /// </summary>
        /// <returns>result instance</returns>
        public ResultStatus ValidateApplicationExistance()
        {
            return commonAnalyzer.ValidateApplicationExistance();
        }

        /// <summary>
        /// ValidateFolderAccessPermission Checks if Web Application Folder has NETWORK SERVICE and IIS_USRS Accounts with Write Permission
        /// </summary>
        /// <returns>Result Status</returns>
        public ResultStatus ValidateFolderAccessPermission()
        {
            return null;
        }

        /// <summary>
        /// Validates if the user executing the installer has access permission to the Web Application Folder
        /// Checks if Web Application Folder has NETWORK SERVICE and IIS_USRS Accounts with Write Permission
        /// </summary>
        /// <returns>Result Status</returns>
        public ResultStatus HasFolderWriteAccessPermission()
        {
            return null;
        }

        /// <summary>
        /// ValidateStatusUnAvailable Validates If applicationHost.config is updated for service unavailable
        /// </summary>
        /// <returns>Result Status</returns>
        public ResultStatus ValidateServiceUnAvailable()
        {
            return null;
        }

        /// <summary>
        /// To Update Application Host File To Add Service Unavailable Tag
        /// </summary>
        /// <returns>Result Status</returns>
        public ResultStatus UpdateApplicationHostForServiceUnAvailable()
        {
            return null;
        }

        /// <summary>
        /// Validates is DB provoder is registered and exists
        /// </summary>
        /// <returns>Result Status</returns>
        public ResultStatus ValidateDbProvoderFactories()
        {
            return null;
        }


        /// <summary>
        /// Updates db provider factories to machine config
        /// </summary>
        /// <returns>Result Status</returns>
        public ResultStatus UpdateDbProviderFactoriesInMachineConfig()
        {
            return null;
        }

        /// <summary>
        /// Validates Is Hidden Segment Directory is Available In applcation Host Config.
        /// </summary>
        public ResultStatus ValidateHiddenSegmentDirectoryAvailable(string applicationPath)
        {
            return null;
        }

        /// <summary>
        /// Update Hidden Segment Directory is to Application Host File
        /// </summary>
        public ResultStatus UpdateApplicationHostForHiddenSegmentDirectory(string applicationPath)
        {
            return null;
        }

        /// <summary>
        /// To Check if the System has Browser available
        /// </summary>
        /// <returns>Validation Status as Result Instance</returns>
        public ResultStatus ValidateBrowser()
        {
            return null;
        }

        /// <summary>
        /// To Check if the IE is default browser
        /// </summary>
        /// <returns>Validation Status as Result Instance</returns>
        public ResultStatus ValidateDefaultBrowser(List<BrowserData> installedBrowsers)
        {
            return null;
        }

        /// <summary>
        /// see IAnalyzer.ValidateDotNetFrameWork
        /// </summary>
        public ResultStatus ValidateDotNetFrameWork()
        {
            return commonAnalyzer.ValidateDotNetFrameWork();
        }

        /// <summary>
        /// see IAnalyzer.ValidateServicePacks
        /// </summary>
        public ResultStatus ValidateServicePacks()
        {
            return commonAnalyzer.ValidateServicePacks();
        }

        /// <summary>
        /// To Reset the IIS
        /// </summary>
        /// <returns>Validation Status as Result Instance</returns>
        public ResultStatus ReSetIIS()
        {
            return null;
        }


        /// <summary>
        /// register the IIS
        /// </summary>
        /// <returns>operation's status</returns>
        public ResultStatus RegisterIIS()
        {
            return null;
        }

        /// <summary>
        /// Returns null like the other IIS members of this analyzer.
        /// </summary>
        public ResultStatus EnableIISServiceModelActivationFeature()
        {
            return null;
        }

        /// <summary>
        /// ValidateSQLServer validates whether the sqlserver available or not
        /// </summary>
        /// <returns>Result Instance</returns>
        public ResultStatus ValidateSQLServer()
        {
            return commonAnalyzer.ValidateSQLServer();
        }

        /// <summary>
        /// ValidateSQLServerInstance validates whether the sql server instance available
        /// </summary>
        /// <returns>Result instance</returns>
        public ResultStatus ValidateSQLServerInstance()
        {
            return commonAnalyzer.ValidateSQLServerInstance();
        }

        /// <summary>
        /// ValidateSQLServerServiceRunningStatus validates whether the sql server service is running
        /// </summary>
        /// <returns>Result Instance</returns>
        public ResultStatus ValidateSQLServerServiceRunningStatus()
        {
            return commonAnalyzer.ValidateSQLServerServiceRunningStatus();
        }

        /// <summary>
        /// Validate If the SQL Server Browser Service is Running
        /// </summary>
        /// <returns>Result  Instance</returns>
        public ResultStatus ValidateSQLServerBrowserServiceRunningStatus()
        {
            return commonAnalyzer.ValidateSQLServerBrowserServiceRunningStatus();
        }

        /// <summary>
        /// EnableSQLServerService Enables the Sql Server Service
        /// </summary>
        /// <returns>Result Instance</returns>
        public ResultStatus EnableSQLServerService()
        {
            return commonAnalyzer.EnableSQLServerService();
        }

        /// <summary>
        /// EnableSQLServer Browser Service Enables the Sql Server Database service
        /// </summary>
        /// <returns>Result Instance</returns>
        public ResultStatus EnableSQLServerBrowserService()
        {
            return commonAnalyzer.EnableSQLServerBrowserService();
        }

        /// <summary>
        /// ValidateSQLServerNetWorkStatus validates whether the sql server network status is enabled
        /// </summary>
        /// <returns>Result instance</returns>
        public ResultStatus ValidateSQLServerNetWorkStatus()
        {
            return commonAnalyzer.ValidateSQLServerNetWorkStatus();
        }

        /// <summary>
        /// ValidateSQLServerNetWork validates whether the sql server network protocols configuration and returns the result exception
        /// </summary>
        /// <returns>Result instance</returns>
        public ResultStatus ValidateSQLServerNetWork()
        {
            return commonAnalyzer.ValidateSQLServerNetWork();
        }

        /// <summary>
        /// ValidateSQLServerUserAccountDetails validates whether the username and password match system authentication
        /// returns the result instance
        /// </summary>
        /// <returns>Result instance</returns>
        public ResultStatus ValidateSQLServerUserAccountDetails()
        {
            return commonAnalyzer.ValidateSQLServerUserAccountDetails();
        }

        /// <summary>
        /// ValidateSQLServerRepairProcess validates whether the the sql server need repair
        /// </summary>
        /// <returns>Result Instance</returns>
        public ResultStatus ValidateSQLServerRepairProcess()
        {
            return commonAnalyzer.ValidateSQLServerRepairProcess();
        }

        /// <summary>
        /// Checks the SQL Server ports through the shared CommonAnalyzer.
        /// </summary>
        public ResultStatus ValidateSQLPorts()
        {
            return commonAnalyzer.ValidateSQLPorts();
        }

        /// <summary>
        /// To check the Process Privileges
        /// </summary>
        /// <returns>result instance</returns>
        public ResultStatus ValidateProcessPrivilegesStatus()
        {
            return commonAnalyzer.ValidateProcessPrivilegesStatus();
        }

        /// <summary>
        /// Changes only the calling thread; other threads keep their culture. An unknown culture
        /// name throws CultureNotFoundException, which is not caught here.
        /// </summary>
        public void ChangeCulture(string CurrentCulture)
        {
            // The UI culture may be neutral, such as "fr", because it only picks resource strings.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(CurrentCulture);
            // Formatting needs a specific culture, so a neutral name is widened; for example "fr"
            // becomes "fr-FR".
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(CurrentCulture);
        }

    }
}
