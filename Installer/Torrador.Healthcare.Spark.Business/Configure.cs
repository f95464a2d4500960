/*
 * Copies installer settings between the shared Installer singleton and XML configuration files on
 * disk. Each method loads a whole file into an XmlDocument, finds elements by tag name, and
 * matches their key attribute against fixed strings. The write methods then overwrite the matching
 * value attributes in place and save the document back to the same path, while ReadEmailConfigFile
 * only copies values into the singleton. Every method catches any exception, passes it to
 * Utility.SaveLogData and returns normally, so a caller gets no sign that a step failed.
 * ReadEmailConfigFile and WriteEmailConfigFile both build their path from DestinationPath, so that
 * property must be set before either is called.
 */
namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Xml;
 
    /// <summary>
    /// Holds only static methods and no state of its own; all shared data lives in the Installer
    /// singleton.
    /// </summary>
    public class Configure
    {
        /// <summary>
        ///  Writing Configuration File Contents from Installer
        /// </summary>
        public static void WriteConfigurationFile()
        {
            // The singleton is fetched once, so every case below reads the same instance the
            // installer UI filled in.
            Torrador.Healthcare.Spark.Model.Installer objInstaller = Torrador.Healthcare.Spark.Model.Installer.Instance;
            try
            {
                XmlDocument objXmlDocument = new XmlDocument();
                // The file lives beside the running application, not under the install destination
                // used by the email methods.
                string strConfigFilePath = FileUtility.GetAppPath() + "\\Installer.Config.xml";
                objXmlDocument.Load(strConfigFilePath);
                // Returns PropertyName elements at any depth, in document order; keys are matched
                // with the capitalised "Key" and "Value" attribute names, which XML treats as
                // distinct from the lowercase names used elsewhere in this class.
                XmlNodeList objNodeList = objXmlDocument.GetElementsByTagName("PropertyName");
                foreach (XmlNode node in objNodeList)
                {
                    // An element without a Key or Value attribute gives a null attribute and
                    // throws here; the catch logs it and the Save below is skipped, so the file on
                    // disk stays unchanged. Keys not listed in the switch are left as they were.
                    switch (node.Attributes["Key"].Value)
                    {
                        case "DATABASE_SERVER":
                            node.Attributes["Value"].Value = objInstaller.DBName;
                            break;
                        case "DATABASE_NAME":
                            // The database name is a fixed literal rather than a value from the
                            // singleton.
                            node.Attributes["Value"].Value = "Spark";
                            break;
                        case "ORGANIZATION_NAME":
                            node.Attributes["Value"].Value = objInstaller.CompanyName;
                            break;
                        case "DOMAIN":
                            node.Attributes["Value"].Value = objInstaller.DomainName;
                            break;
                        case "INSTALLFOLDER":
                            node.Attributes["Value"].Value = objInstaller.DestinationPath;
                            break;
                        case "DESKTOPICON":
                            // Checkbox-style flags are written as "1" when set and as an empty
                            // string when clear, not as "0".
                            node.Attributes["Value"].Value = objInstaller.IsDesktop ? "1" : string.Empty ;
                            break;
                        case "QUICKLAUNCHICON":
                            node.Attributes["Value"].Value = objInstaller.IsQuickLaunch ? "1" : string.Empty;
                            break;
                        case "AUTHENTICATIONMODE":
                            // Any login mode other than Forms is written as the LDAP constant.
                            node.Attributes["Value"].Value = objInstaller.LoginMode == Common.LoginMode.Forms ? Spark.Common.Constants.Forms : Spark.Common.Constants.LDAP;
                            break;
                        case "TYPEOFINSTALL":
                            // Standard only when all three components are selected; for example,
                            // software and sync manager without the document component gives
                            // Custom.
                            node.Attributes["Value"].Value = objInstaller.IsSoftware && objInstaller.IsSyncManager && objInstaller.IsDocument ? Spark.Common.Constants.Standard : Spark.Common.Constants.Custom;
                            break;
                        case "INSTALLERTYPE":
                            node.Attributes["Value"].Value = objInstaller.InstallerType;
                            break;
                        case "BOTHCHECK":
                            // Written as the literal strings "True" or "False", unlike the
                            // "1"/empty flags around it.
                            node.Attributes["Value"].Value = objInstaller.IsSoftware && objInstaller.IsSyncManager ? "True" : "False";
                            break;
                        case "WEBAPPINSTALL":
                            node.Attributes["Value"].Value = objInstaller.IsSoftware ? "1" : string.Empty;
                            break;
                        case "SYNCINSTALL":
                            node.Attributes["Value"].Value = objInstaller.IsSyncManager ? "1" : string.Empty;
                            break;
                        case "HELPMANUALINSTALL":
                            node.Attributes["Value"].Value = objInstaller.IsDocument ? "1" : string.Empty;
                            break;
                        case "HOST_NAME":
                            node.Attributes["Value"].Value = objInstaller.HostName;
                            break;
                        case "IP_ADDRESS":
                            // A null or empty IP address falls back to the host name, so both keys
                            // can end up holding the same text.
                            node.Attributes["Value"].Value = string.IsNullOrEmpty(objInstaller.IP_Address) ? objInstaller.HostName : objInstaller.IP_Address;
                            break;
                        case "COMMONSERVICE_PORT":
                            // The port numbers are written with their default ToString formatting.
                            node.Attributes["Value"].Value = objInstaller.CommonServicePortNo.ToString();
                            break;
                        case "DEVICESERVICE_PORT":
                            node.Attributes["Value"].Value = objInstaller.DeviceServicePortNo.ToString();
                            break;
                        case "USER_STARTUPFOLDER":
                            node.Attributes["Value"].Value = objInstaller.UserStartupFolder;
                            break;
                        case "STARTLOCALDB_SOURCEPATH":
                            node.Attributes["Value"].Value = objInstaller.StartLocalDb_SourcePath;
                            break;
                        case "STARTLOCALDB_FILENAME":
                            node.Attributes["Value"].Value = Spark.Common.Constants.StartLocalDB_FileName;
                            break;
                        case "ISLOCALDB":
                            node.Attributes["Value"].Value = objInstaller.IsLocalDB ? "1" : string.Empty;
                            break;
                        case "DELETEDB":
                            // These two delete flags use "1" and "0" rather than "1" and an empty
                            // string.
                            node.Attributes["Value"].Value = objInstaller.IsDeleteDB? "1":"0";
                            break;
                        case "DELETEDBARC":
                            node.Attributes["Value"].Value = objInstaller.IsDeleteArcDB ? "1" : "0";
                            break;
                    }
                }
                // Saving rewrites the whole document to the path it was loaded from. This is
                // reached only if every node was processed without throwing.
                objXmlDocument.Save(strConfigFilePath);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller continues as if the write
                // succeeded.
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// Updates only the DatabaseServer entry in a .config file under the given folder.
        /// configBasePath is joined with a backslash, so it should not already end with one.
        /// </summary>
        public static void WriteSyncConfigurationFile(string configBasePath)
        {
            Torrador.Healthcare.Spark.Model.Installer objInstaller = Torrador.Healthcare.Spark.Model.Installer.Instance;
            try
            {
                XmlDocument objXmlDocument = new XmlDocument();
                // The file name is fixed; only the folder comes from the caller.
                string strConfigFilePath = configBasePath + "\\CleanTraceInstallerUI.exe.config";
                objXmlDocument.Load(strConfigFilePath);
                // Matches every "add" element in the document, which in a .config file are the
                // appSettings-style key/value entries.
                XmlNodeList objNodeList = objXmlDocument.GetElementsByTagName("add");
                // Becomes false once the DatabaseServer entry has been written, which ends the
                // loop.
                var IsExit=true;
                foreach (XmlNode node in objNodeList)
                {
                    // Nodes before the match are checked in document order. An "add" element
                    // without a lowercase "key" attribute throws here, and the file is then not
                    // saved.
                    if (node.Attributes["key"].Value == "DatabaseServer")
                    {
                        node.Attributes["value"].Value = objInstaller.DBName;
                        IsExit = false;
                    }
                    // Stops after the first matching entry, so any later DatabaseServer duplicates
                    // keep their old value.
                    if (!IsExit)
                    {
                        break;
                    }
                }
                
                // The document is saved even when no DatabaseServer entry was found, which writes
                // the file back unchanged.
                objXmlDocument.Save(strConfigFilePath);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// Fills the singleton's email fields from the web folder's email config file so they can
        /// be shown or edited before WriteEmailConfigFile writes them back.
        /// </summary>
        public static void ReadEmailConfigFile()
        {
            try
            {
                XmlDocument objXmlDocument = new XmlDocument();
                // Built from the install destination plus two constants, so it only resolves after
                // the application files are in place.
                string strConfigFilePath = Torrador.Healthcare.Spark.Model.Installer.Instance.DestinationPath + "\\" +
                    Spark.Common.Constants.WebFolderName + "\\" + Spark.Common.Constants.EmailConfig_FileName;
                objXmlDocument.Load(strConfigFilePath);
                // Each matching entry overwrites the singleton field, so if a key appears twice,
                // the last occurrence wins. Keys missing from the file leave their field at its
                // previous value.
                XmlNodeList objNodeList = objXmlDocument.GetElementsByTagName("add");
                foreach (XmlNode node in objNodeList)
                {
                    switch (node.Attributes["key"].Value)
                    {
                        case "IsEmailNotificationEnabled":
                            // Values are copied as raw strings with no parsing or validation,
                            // including the flag and port fields.
                            Torrador.Healthcare.Spark.Model.Installer.Instance.IsEmailNotificationEnabled = node.Attributes["value"].Value;
                            break;
                        case "ApplicationURL":
                            Torrador.Healthcare.Spark.Model.Installer.Instance.ApplicationURL = node.Attributes["value"].Value;
                            break;
                        case "UserId":
                            Torrador.Healthcare.Spark.Model.Installer.Instance.EmailUserId = node.Attributes["value"].Value;
                            break;
                        case "UserPa":
                            // The "UserPa" entry is copied into EmailPassword exactly as stored.
                            Torrador.Healthcare.Spark.Model.Installer.Instance.EmailPassword = node.Attributes["value"].Value;
                            break;
                        case "FromEmail":
                            Torrador.Healthcare.Spark.Model.Installer.Instance.FromEmail = node.Attributes["value"].Value;
                            break;
                        case "SMTPServerName":
                            Torrador.Healthcare.Spark.Model.Installer.Instance.SMTPServerName = node.Attributes["value"].Value;
                            break;
                        case "PortNumber":
                            Torrador.Healthcare.Spark.Model.Installer.Instance.EmailPortNumber = node.Attributes["value"].Value;
                            break;
                        case "Domain":
                            Torrador.Healthcare.Spark.Model.Installer.Instance.EmailDomain = node.Attributes["value"].Value;
                            break;
                        case "IsSecureMailServer":
                            Torrador.Healthcare.Spark.Model.Installer.Instance.IsSecureMailServer = node.Attributes["value"].Value;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing file or malformed entry is logged and swallowed, leaving the singleton
                // partly filled with whatever was read before the failure.
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// Mirrors ReadEmailConfigFile key for key, writing the singleton's email fields back to
        /// the same file.
        /// </summary>
        public static void WriteEmailConfigFile()
        {
            try
            {
                XmlDocument objXmlDocument = new XmlDocument();
                string strConfigFilePath = Torrador.Healthcare.Spark.Model.Installer.Instance.DestinationPath + "\\" +
                    Spark.Common.Constants.WebFolderName + "\\" + Spark.Common.Constants.EmailConfig_FileName;
                // The file must already exist; this method only edits existing entries and never
                // adds missing keys.
                objXmlDocument.Load(strConfigFilePath);
                XmlNodeList objNodeList = objXmlDocument.GetElementsByTagName("add");
                foreach (XmlNode node in objNodeList)
                {
                    switch (node.Attributes["key"].Value)
                    {
                        case "IsEmailNotificationEnabled":
                            // A null singleton field is assigned straight into the attribute
                            // value.
                            node.Attributes["value"].Value=Torrador.Healthcare.Spark.Model.Installer.Instance.IsEmailNotificationEnabled;
                            break;
                        case "ApplicationURL":
                            node.Attributes["value"].Value=Torrador.Healthcare.Spark.Model.Installer.Instance.ApplicationURL;
                            break;
                        case "UserId":
                            node.Attributes["value"].Value=Torrador.Healthcare.Spark.Model.Installer.Instance.EmailUserId;
                            break;
                        case "UserPa":
                            node.Attributes["value"].Value=Torrador.Healthcare.Spark.Model.Installer.Instance.EmailPassword;
                            break;
                        case "FromEmail":
                            node.Attributes["value"].Value=Torrador.Healthcare.Spark.Model.Installer.Instance.FromEmail;
                            break;
                        case "SMTPServerName":
                            node.Attributes["value"].Value=Torrador.Healthcare.Spark.Model.Installer.Instance.SMTPServerName;
                            break;
                        case "PortNumber":
                            node.Attributes["value"].Value = Torrador.Healthcare.Spark.Model.Installer.Instance.EmailPortNumber;
                            break;
                        case "Domain":
                            node.Attributes["value"].Value = Torrador.Healthcare.Spark.Model.Installer.Instance.EmailDomain;
                            break;
                        case "IsSecureMailServer":
                            node.Attributes["value"].Value = Torrador.Healthcare.Spark.Model.Installer.Instance.IsSecureMailServer;
                            break;
                    }
                }
                // Saved only if every entry was processed without throwing, so a failure part way
                // through leaves the file on disk unchanged.
                objXmlDocument.Save(strConfigFilePath);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller cannot tell whether the
                // email settings were saved.
                Utility.SaveLogData(ex);
            }
        }
    }
}
