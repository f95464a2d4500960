using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Globalization;

using Microsoft.Win32;
using Microsoft.Web.Administration;
using Torrador.Healthcare.Spark.Business.Extensions;
using Torrador.Healthcare.Spark.Business.Resources;


namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// This Class contains methods to validate and update all the pre requisities
    /// </summary>
    public class SparkAnalyzer : IAnalyzer
    {
        #region Private Member Variables

        /// <summary>
        /// Each SparkAnalyzer owns its own CommonAnalyzer; it supplies CurrentOSName for the DISM
        /// command choices and carries out every check this class only forwards.
        /// </summary>
        private CommonAnalyzer commonAnalyzer = new CommonAnalyzer();
        /// <summary>
        /// Shared installer model, read here only for PreferedLocale when the thread cultures are
        /// set.
        /// </summary>
        private Model.Installer installer = Model.Installer.Instance;

        #endregion

        #region Private Methods
        /// <summary>
        /// Builds a culture from PreferedLocale and also sets the current thread's UI and
        /// formatting cultures. The returned copy forces "." as the decimal separator, while the
        /// thread's formatting culture keeps the locale's own; with "de-DE", 1.5 formats as "1.5"
        /// through the returned culture but "1,5" through the thread. Callers mostly call it before
        /// their try block, so an unknown locale name makes the CultureInfo constructor throw
        /// straight to the caller.
        /// </summary>
        private CultureInfo GetDefaultCulture()
        {
            CultureInfo culture = new CultureInfo(installer.PreferedLocale);
            // Only the returned object gets this override; the cultures assigned to the thread
            // below are separate instances and keep their normal separator.
            culture.NumberFormat.NumberDecimalSeparator = ".";
            // The UI culture is what .NET resource lookups use by default, so it is set before any
            // Messages property is read by the caller.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(installer.PreferedLocale);
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(installer.PreferedLocale);
            return culture;
        }

        /// <summary>
        /// Picks the success text for EnableIISFeatures by feature type; Authentication and
        /// ApplicationDevelopment share one message, and any other type, including All, yields an
        /// empty string.
        /// </summary>
        private string GetSuccessMessage(FeatureType featureType)
        {
            string _message = "";
            if (featureType == FeatureType.IISFeatures)
                _message = Messages.SuccessMessages_IIS_Features_Enabled;
            else if (featureType == FeatureType.Authentication)
                _message = Messages.SuccessMessages_Feature_Enabled;
            else if (featureType == FeatureType.ApplicationDevelopment)
                _message = Messages.SuccessMessages_Feature_Enabled;

            return _message;
        }

        #region IIS (Internet Information Service)

        /// <summary>
        /// Runs one DISM query per feature in turn and keeps every parse result that is not null. A
        /// null list gives an empty result; an exception ends the loop, is logged, and the features
        /// gathered so far are still returned.
        /// </summary>
        private List<Feature> GetIISFeatureEnabledStatus(List<Feature> features)
        {
            List<Feature> iisFeatures = new List<Feature>();
            try
            {
                if (features != null)
                {
                    foreach (var feature in features)
                    {
                        // Only the Name of each input feature is used; its State is replaced by
                        // what DISM reports.
                        string results = ExecuteDismCommand(feature.Name);
                        Feature result = GetFeatureFromDismResult(results);
                        if (result != null)
                        {
                            iisFeatures.Add(result);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
            return iisFeatures;
        }

        /// <summary>
        /// Single-feature form of the DISM query: a null feature, empty DISM output or any
        /// exception gives null.
        /// </summary>
        private Feature GetIISFeatureEnabledStatus(Feature feature)
        {
            Feature _result = null;
            try
            {
                if (feature != null)
                {
                    string results = ExecuteDismCommand(feature.Name);
                    _result = GetFeatureFromDismResult(results);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
            return _result;
        }

        /// <summary>
        /// Decides which IIS features still need enabling by reading the IIS component registry key
        /// rather than calling DISM for each one. Feature names come from the configured command
        /// strings, each value must equal 1 to count as installed, WCF HTTP activation is then
        /// judged through DISM, and configured exclusions are dropped. On failure Data holds the
        /// remaining Feature list; when nothing is left after exclusions IsSuccess is true; when no
        /// feature was ever collected, or the key or configuration is missing, the ResultStatus is
        /// returned without any field set here.
        /// </summary>
        private ResultStatus GetIISFeatureStatusFromWindowsRegistry(FeatureType featureType)
        {
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            var feature = XmlUtility.Instance.ConfigurationData.IISFeatureProperty;

            if (feature != null)
            {
                // The list's content depends on featureType; see GetDismCommandListByOS for how it
                // is built.
                var _featureList = GetDismCommandListByOS(commonAnalyzer.CurrentOSName, featureType);
                string iisPath = "IIS-";
                string wasPath = "WAS-";
                if (_featureList.Count > 0)
                {
                    // The base key comes from RegistryFinder; the IIS sub key may be absent, in
                    // which case the loop below adds nothing.
                    using (RegistryKey parentKeys = RegistryFinder.OpenRegistryBaseKey())
                    {
                        RegistryKey iisCommonFeatureKey = parentKeys.OpenSubKey(feature.IISRegistryKeyPath);
                        List<Feature> iisFeatures = new List<Feature>();
                        string separator = "/FeatureName:";
                        foreach (var featureItem in _featureList)
                        {
                            // Each command string holds DISM switches; splitting on the switch
                            // text leaves bare names, so "/FeatureName:IIS-WebServer
                            // /FeatureName:IIS-ASPNET" becomes "IIS-WebServer " and "IIS-ASPNET".
                            var iisFeatureCommands = featureItem.FeatureCommand.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (var item in iisFeatureCommands)
                            {
                                if (iisCommonFeatureKey != null)
                                {
                                    // The registry stores values without the DISM prefix, so
                                    // "IIS-HttpLogging " becomes "HttpLogging" and
                                    // "WAS-ProcessModel" becomes "ProcessModel".
                                    string featureCommand = item.Replace(iisPath, "").Replace(wasPath, "").Trim(' ');
                                    featureCommand = GetActualRegistryKeyFromIISFeature(featureCommand);
                                    // A missing value falls back to 0 and so counts as not
                                    // installed; a value that is not a DWORD makes the cast throw,
                                    // which reaches ValidateIISFeatureEnabledStatus's catch.
                                    int status = (int)iisCommonFeatureKey.GetValue(featureCommand, 0);
                                    if (status != 1)
                                    {
                                        // The untrimmed split piece is kept as the name, so a
                                        // trailing space from the command string stays in it.
                                        iisFeatures.Add(new Feature() { Name = item, State = State.Disabled.ToString() });
                                    }
                                }
                            }
                        }

                        // For the main IIS list, whatever the registry loop said about WCF HTTP
                        // activation is discarded and replaced by a single DISM query, which adds
                        // the feature back only when DISM reports it disabled.
                        if (featureType == FeatureType.IISFeatures)
                        {
                            RemoveHttpActivationFeatureFromList(iisFeatures);
                            var httpActivationFeature = GetHttpActivationFeatureStatus();
                            if(httpActivationFeature != null)
                            iisFeatures.Add(httpActivationFeature);
                        }

                        if (iisFeatures.Count > 0)
                        {
                            // Exclusions are a comma-separated setting matched by substring: with
                            // "FTP,WCF", both "IIS-FTPServer" and "WCF-HTTP-Activation45" are
                            // removed from the list.
                            List<string> excludeFeatures = feature.IISFeaturesExecludedInRegistry.Split(",".ToCharArray()).ToList();
                            var excludeItemsEnabled = iisFeatures.Where(x => excludeFeatures.Any(y => x.Name.Contains(y))).ToList();
                            iisFeatures = iisFeatures.Except(excludeItemsEnabled).ToList();

                            // Anything still listed after exclusions is what the Enable step has
                            // to switch on, so it travels in Data.
                            if (iisFeatures.Count > 0)
                            {
                                resultStatus.IsSuccess = false;
                                resultStatus.Data = iisFeatures;
                            }
                            else
                            {
                                // All collected features were excluded, so the check passes with
                                // the message matching the feature type.
                                resultStatus.IsSuccess = true;
                                resultStatus.Message = featureType == FeatureType.IISFeatures ? Messages.SuccessMessages_IIS_Features_Enabled : Messages.SuccessMessages_Feature_Enabled;
                            }
                        }
                    }
                }
            }

            return resultStatus;
        }

        /// <summary>
        /// Maps the few DISM feature names whose registry value name differs; for example
        /// "DirectoryBrowsing" becomes "DirectoryBrowse". Matching is by substring, and any name
        /// not listed is returned unchanged.
        /// </summary>
        private string GetActualRegistryKeyFromIISFeature(string featureName)
        {
            string key = featureName;
            if (featureName.Contains("DirectoryBrowsing"))
            {
                key = "DirectoryBrowse";
            }

            if (featureName.Contains("ApplicationInit"))
            {
                key = "AppWarmUp";
            }

            if (featureName.Contains("ServerSideIncludes"))
            {
                key = "ServerSideInclude";
            }

            return key;
        }

        /// <summary>
        /// Removes the first entry named exactly "WCF-HTTP-Activation" and the first named exactly
        /// "WCF-HTTP-Activation45", so the DISM-based result can take their place; an empty list is
        /// left untouched.
        /// </summary>
        private void RemoveHttpActivationFeatureFromList(List<Feature> toBeEnabledfeatures)
        {
            if (toBeEnabledfeatures.Count > 0)
            {
                var httpActivationFeature = toBeEnabledfeatures.Where(x => x.Name == "WCF-HTTP-Activation").FirstOrDefault();
                if (httpActivationFeature != null)
                {
                    toBeEnabledfeatures.Remove(httpActivationFeature);
                }

                var httpActivation45Feature = toBeEnabledfeatures.Where(x => x.Name == "WCF-HTTP-Activation45").FirstOrDefault();
                if (httpActivation45Feature != null)
                {
                    toBeEnabledfeatures.Remove(httpActivation45Feature);
                }
            }
        }

        /// <summary>
        /// Queries DISM for the WCF HTTP activation feature appropriate to the OS and returns it
        /// only when it is reported disabled, otherwise null.
        /// </summary>
        private Feature GetHttpActivationFeatureStatus()
        {
            string featureName = "WCF-HTTP-Activation";
            string osName = commonAnalyzer.CurrentOSName;
            // The OS name is used raw here, without the symbol stripping done elsewhere; anything
            // that is not Windows 7 or Server 2008, such as a later Windows, falls through to the
            // "45" feature.
            if (osName.Contains("Windows 7"))
                featureName = "WCF-HTTP-Activation";
            else if (osName.Contains("Server 2008"))
                featureName = "WCF-HTTP-Activation";
            else if (osName.Contains("Windows 8"))
                featureName = "WCF-HTTP-Activation45";
            else if (osName.Contains("Server 2012"))
                featureName = "WCF-HTTP-Activation45";
            else
                featureName = "WCF-HTTP-Activation45";

            string results = ExecuteDismCommand(featureName);
            Feature result = GetFeatureFromDismResult(results);
            if (result != null)
            {
                // The state must equal the text of State.Disabled exactly; any other state string,
                // or output without a State line, gives null.
                if (result.State == State.Disabled.ToString())
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs "DISM /Online /Get-FeatureInfo" for one feature name and returns its whole standard
        /// output. The name is inserted into the argument text as given, and the call blocks until
        /// DISM exits.
        /// </summary>
        private string ExecuteDismCommand(string commandArgs)
        {
            string results = string.Empty;
            using (Process process = Process.Start(new ProcessStartInfo()
            {
                FileName = "DISM",
                Arguments = string.Format("/Online /Get-FeatureInfo /FeatureName:{0}", commandArgs),
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardOutput = true,
                UseShellExecute = false
            }))
            {
                // The process is waited on first and the redirected output is then read in one
                // piece.
                process.WaitForExit();
                results = process.StandardOutput.ReadToEnd();
                process.Close();
            }

            return results;
        }

        /// <summary>
        /// Parses DISM's "Label : value" output line by line, filling Name and State. Any non-empty
        /// output yields a Feature, even when neither label is found and both fields stay unset;
        /// null or empty output yields null.
        /// </summary>
        private Feature GetFeatureFromDismResult(string resultData)
        {
            Feature result = null;
            if (!string.IsNullOrEmpty(resultData))
            {
                result = new Feature();
                foreach (var item in resultData.Split(new char[] { '\n' }))
                {
                    string data = item.Trim();
                    if (!string.IsNullOrEmpty(data))
                    {
                        if (data.Contains("Feature Name :"))
                        {
                            // The extra 1 skips the space after the colon: in "Feature Name :
                            // IIS-WebServer" the label ends at index 14, so the name starts at 15.
                            string _name = data.Substring(data.IndexOf("Feature Name :") + ("Feature Name :").Length + 1);
                            result.Name = _name;
                        }
                        else if (data.Contains("State :"))
                        {
                            // Same offset rule: "State : Disabled" gives 0 + 7 + 1 = 8, so the
                            // state is "Disabled". A later line with this label overwrites an
                            // earlier one.
                            string _state = data.Substring(data.IndexOf("State :") + ("State :").Length + 1);
                            result.State = _state;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tells whether the normalized OS name is Windows 7 or Server 2008, the same grouping the
        /// application development command choice uses.
        /// </summary>
        private bool IsWindows7AndServer(string osName)
        {
            // Keeps only letters, digits and spaces, so a name like "Windows® 7 Professional"
            // becomes "Windows 7 Professional" and the plain substring test matches.
            osName = Regex.Replace(osName.ToString(), "[^A-Za-z0-9 ]", "");
            return osName.Contains("Windows 7") || osName.Contains("Server 2008") ? true : false;
        }

        /// <summary>
        /// Chooses one DISM feature argument string for the OS and feature type. The common command
        /// is the default, so an unlisted OS asking for IIS features, or the All type, gets it.
        /// </summary>
        private string GetDismCommandByOS(string osName, FeatureType featureType = FeatureType.All)
        {
            var feature = XmlUtility.Instance.ConfigurationData.IISFeatureProperty;
            string commandString = feature.CommonFeatureCommand;
            osName = Regex.Replace(osName.ToString(), "[^A-Za-z0-9 ]", "");
            // Tests run in order and the first match wins, so the more specific names come before
            // the generic else branches.
            if (featureType == FeatureType.IISFeatures)
            {
                //Windows 7 and Server 2008 R2 OS
                if (osName.Contains("Windows 7"))
                {
                    commandString = feature.Windows7FeatureCommand;
                }
                else if (osName.Contains("Server 2008"))
                {
                    commandString = feature.Windows2008ServerFeatureCommand;
                }
                //Windows 8 and above OS
                else if (osName.Contains("Windows 8"))
                {
                    commandString = feature.Windows8FeatureCommand;
                }
                else if (osName.Contains("Server 2012"))
                {
                    commandString = feature.Windows2012ServerFeatureCommand;
                }
                else if (osName.Contains("Server 2016"))
                {
                    commandString = feature.Windows2016ServerFeatureCommand;
                }
                else if (osName.Contains("Server 2019"))
                {
                    commandString = feature.Windows2019ServerFeatureCommand;
                }
            }
            else if (featureType == FeatureType.Authentication)
            {
                commandString = feature.AuthenticationFeature;
            }
            else if (featureType == FeatureType.ApplicationDevelopment)
            {
                // Only Windows 7 and Server 2008 get the basic application development set; every
                // other OS gets the advanced one.
                if (osName.Contains("Windows 7") || osName.Contains("Server 2008"))
                {
                    commandString = feature.ApplicationDevelopmentFeature;
                }
                else
                {
                    commandString = feature.ApplicationDevelopmentAdvancedFeature;
                }
            }

            return commandString;
        }

        /// <summary>
        /// Builds the list of IISFeature entries whose command strings
        /// GetIISFeatureStatusFromWindowsRegistry splits into feature names. For IIS features it is
        /// the configured list plus one entry for the current OS; Authentication and
        /// ApplicationDevelopment each return a new single-entry list.
        /// </summary>
        private List<IISFeature> GetDismCommandListByOS(string osName, FeatureType featureType = FeatureType.All)
        {
            var feature = XmlUtility.Instance.ConfigurationData.IISFeatureProperty;
            string commandString = feature.CommonFeatureCommand;
            osName = Regex.Replace(osName.ToString(), "[^A-Za-z0-9 ]", "");
            // This refers to the configuration object's own list, so the Add calls below put the
            // OS entry into that shared list, and the returned list is the same object.
            List<IISFeature> iisFeatures = feature.IISFeatures;


            // Any type other than the three handled here, such as All, returns the configured list
            // as it stands.
            if (featureType == FeatureType.IISFeatures)
            {
                //Windows 7 and Server 2008 R2 OS
                if (osName.Contains("Windows 7"))
                {
                    var iisFeature = new IISFeature()
                    {
                        Code = "Windows 7",
                        FeatureCommand = feature.Windows7FeatureCommand
                    };
                    feature.IISFeatures.Add(iisFeature);
                }
                else if (osName.Contains("Server 2008"))
                {
                    var iisFeature = new IISFeature()
                    {
                        Code = "Server 2008",
                        FeatureCommand = feature.Windows2008ServerFeatureCommand
                    };
                    feature.IISFeatures.Add(iisFeature);
                }
                //Windows 8 and above OS
                else if (osName.Contains("Windows 8"))
                {
                    var iisFeature = new IISFeature()
                    {
                        Code = "Windows 8",
                        FeatureCommand = feature.Windows8FeatureCommand
                    };
                    feature.IISFeatures.Add(iisFeature);
                }
                else if (osName.Contains("Server 2012"))
                {
                    var iisFeature = new IISFeature()
                    {
                        Code = "Server 2012",
                        FeatureCommand = feature.Windows2012ServerFeatureCommand
                    };
                    feature.IISFeatures.Add(iisFeature);
                }
                else if (osName.Contains("Server 2016"))
                {
                    var iisFeature = new IISFeature()
                    {
                        Code = "Server 2016",
                        FeatureCommand = feature.Windows2016ServerFeatureCommand
                    };
                    feature.IISFeatures.Add(iisFeature);
                }
                else if (osName.Contains("Server 2019"))
                {
                    var iisFeature = new IISFeature()
                    {
                        Code = "Server 2019",
                        FeatureCommand = feature.Windows2019ServerFeatureCommand
                    };
                    feature.IISFeatures.Add(iisFeature);
                }
                else
                {
                    // Unlike GetDismCommandByOS, an OS that matches none of the names is given an
                    // explicit entry carrying the common command.
                    var iisFeature = new IISFeature()
                    {
                        Code = "Common",
                        FeatureCommand = feature.CommonFeatureCommand
                    };
                    feature.IISFeatures.Add(iisFeature);
                }
            }
            else if (featureType == FeatureType.Authentication)
            {
                var authFeature = new IISFeature()
                {
                    Code = "Authentication",
                    FeatureCommand = feature.AuthenticationFeature
                };
                // A fresh list is used, so the configured list is not consulted or changed for
                // authentication.
                iisFeatures = new List<IISFeature>() { authFeature };
            }
            else if (featureType == FeatureType.ApplicationDevelopment)
            {
                var appDevFeature = new IISFeature()
                {
                    Code = "ApplicationDevelopment"
                };
                if (osName.Contains("Windows 7") || osName.Contains("Server 2008"))
                {
                    appDevFeature.FeatureCommand = feature.ApplicationDevelopmentFeature;
                }
                else
                {
                    appDevFeature.FeatureCommand = feature.ApplicationDevelopmentAdvancedFeature;
                }
                // The OS grouping matches GetDismCommandByOS, so the check and the enable step use
                // the same command string.
                iisFeatures = new List<IISFeature>() { appDevFeature };
            }

            return iisFeatures;
        }


        #endregion

        #region Software

        /// <summary>
        /// Loads the machine.config under a .NET Framework install folder, or returns null when the
        /// folder is empty or loading fails, logging why.
        /// </summary>
        private ConfigXmlDocument GetMachineConfigurationXml(string dotNetFrameworkPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(dotNetFrameworkPath))
                {
                    // Nothing is inserted between the folder and the file part, so the folder must
                    // already end with a path separator.
                    dotNetFrameworkPath = dotNetFrameworkPath + @"Config\machine.config";
                    // With no resolver, loading does not fetch external DTDs or entities
                    // referenced by the file.
                    ConfigXmlDocument xmlDoc = new ConfigXmlDocument()
                    {
                        XmlResolver = null
                    };
                    xmlDoc.Load(dotNetFrameworkPath);
                    return xmlDoc;
                }
                else
                {
                    Logger.Info(@".NET Framework 4.0 path is not available in registry :" + dotNetFrameworkPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "GetMachineConfigurationXml");
            }
            return null;
        }

        /// <summary>
        /// Reads the .NET Framework 4 client install folder from the registry, returning an empty
        /// string when the key is missing.
        /// </summary>
        private string GetDotNetFrameworkPath()
        {
            string path = "";
            using (RegistryKey parentKeys = RegistryFinder.OpenRegistryBaseKey())
            {
                RegistryKey key = parentKeys.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client");
                if (key != null)
                {
                    // "as string" gives null when the value is stored as another type, and the
                    // caller then treats it like an empty path.
                    path = key.GetValue("InstallPath", "") as string;
                }
                else
                {
                    Logger.Info(@".NET Framework 4.0 is not available in Registry Path :SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client");
                }
            }
            return path;
        }

        /// <summary>
        /// Passes when the document has at most one DbProviderFactories element; more than one is
        /// reported as an error. A document with none passes.
        /// </summary>
        private ResultStatus GetDbProviderFactoryStatus(ConfigXmlDocument xmlDoc)
        {
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            XmlNodeList dbProviderList = xmlDoc.GetElementsByTagName("DbProviderFactories");
            if (dbProviderList != null)
            {
                // Two or more elements are the case UpdateDbProviderFactoryFromMachineConfig
                // repairs.
                if (dbProviderList.Count > 1)
                {
                    resultStatus.IsSuccess = false;
                    resultStatus.ErrorMessage = Messages.Software_ErrorMessages_DbProvider;
                }
                else
                {
                    resultStatus.IsSuccess = true;
                    resultStatus.Message = Messages.Software_SuccessMessages_DbProvider;
                }
            }
            else
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.Software_ErrorMessages_DbProvider;
            }
            return resultStatus;
        }

        /// <summary>
        /// When the document holds more than one DbProviderFactories element, removes the first one
        /// with empty content and saves the file, after backing it up. The result is a success
        /// whenever no exception occurs, including when nothing was removed.
        /// </summary>
        private ResultStatus UpdateDbProviderFactoryFromMachineConfig(ConfigXmlDocument xmlDoc)
        {
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            try
            {
                XmlNodeList dbProviderList = xmlDoc.GetElementsByTagName("DbProviderFactories");
                XmlNode nodeToBeRemoved = null;
                if (dbProviderList.Count > 1)
                {
                    foreach (XmlNode item in dbProviderList)
                    {
                        // An element whose InnerXml is empty carries no providers, so only that
                        // kind is removed; if every element has content, the file is left as it
                        // is.
                        if (string.IsNullOrEmpty(item.InnerXml))
                        {
                            nodeToBeRemoved = item;
                            break;
                        }
                    }

                    if (nodeToBeRemoved != null)
                    {
                        #region BackUp Files
                        // The backup copy is written before the edit, so the original file is
                        // preserved if saving fails.
                        var backUpDirectory = AppDomain.CurrentDomain.BaseDirectory + @"\BackUp";
                        if (!Directory.Exists(backUpDirectory))
                        {
                            Directory.CreateDirectory(backUpDirectory);
                        }
                        DoBackUpGlobalConfigFile(xmlDoc.Filename, backUpDirectory);
                        #endregion

                        nodeToBeRemoved.ParentNode.RemoveChild(nodeToBeRemoved);
                        // The document is written back to the file it was loaded from.
                        xmlDoc.Save(xmlDoc.Filename);
                    }
                }

                resultStatus.IsSuccess = true;
                resultStatus.Message = Messages.Software_SuccessMessages_DbProvider_Removed;
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.Software_ErrorMessages_DbProvider;
                Logger.Error(ex.Message, "UpdateDbProviderFactoriesInMachineConfig");
            }
            return resultStatus;
        }

        /// <summary>
        /// Copies a config file into the backup folder under a timestamped name, creating the
        /// folder if needed. Errors, including an unreadable source, are logged and not rethrown,
        /// so the caller's edit goes ahead either way.
        /// </summary>
        private void DoBackUpGlobalConfigFile(string sourcePath, string directoryPath)
        {
            try
            {
                //Formatted backup file name
                string fileName = GetFormatedFileName(sourcePath);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                var targetPath = string.Format(@"{0}\{1}", directoryPath, fileName);
                // An existing copy with the same timestamped name is kept, and no second copy is
                // made within that second.
                if (!File.Exists(targetPath))
                {
                    // The copy goes through text reading and writing rather than a file copy, so
                    // it is written with StreamWriter's default encoding.
                    StreamReader reader = new StreamReader(sourcePath);
                    StreamWriter writer = new StreamWriter(File.Create(targetPath));
                    writer.Write(reader.ReadToEnd());
                    reader.Close();
                    writer.Close();
                    Logger.Info(string.Format("INFO: Config File Backup is done in {0} location", targetPath));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "DoBackUpGlobalConfigFile");
            }
        }

        /// <summary>
        /// Builds the backup name from the file name: "C:\inetsrv\config\applicationHost.config" is
        /// cut after the last backslash, split at the last dot into "applicationHost" and "config",
        /// and becomes "applicationHost_yyyyMMdd_hhmmss.config" with the current time.
        /// </summary>
        private string GetFormatedFileName(string filePath)
        {
            var configFileFullName = filePath;
            int last = configFileFullName.LastIndexOf(@"\");
            var configFileName = configFileFullName.Substring(last + 1);
            // A name without a dot gives -1 here, and the Substring below then throws;
            // DoBackUpGlobalConfigFile catches and logs that.
            int lastDotIndex = configFileName.LastIndexOf(".");
            string name = configFileName.Substring(0, lastDotIndex);
            string extension = configFileName.Substring(lastDotIndex + 1);
            // "hh" is the 12-hour clock with no AM/PM marker.
            var fileName = string.Format("{0}_{1}.{2}", name, DateTime.Now.ToString("yyyyMMdd_hhmmss"), extension);
            return fileName;
        }
        /// <summary>
        /// Maps a default-browser URL handler code, compared in upper case, to the display name
        /// used elsewhere; an unknown code gives an empty string.
        /// </summary>
        private static string GetBrowserNameByRegistryValue(string browserCode)
        {
            string browserName = "";
            switch (browserCode.ToUpper())
            {
                case "IE.HTTP":
                    browserName = "Internet Explorer";
                    break;
                case "CHROMEHTML":
                    browserName = "Google Chrome";
                    break;
                case "FIREFOXURL":
                    browserName = "Firefox";
                    break;
                // The handler code is matched exactly as written, after upper-casing the input.
                case "APPXQ0FEVZME2PYS62N3E0FBQA7PEAPYKR8V":
                    browserName = "Microsoft Edge";
                    break;
                default:
                    break;
            }
            return browserName;
        }

        #endregion

        #endregion

        #region Public Methods


        #region System Validations
        /// <summary>
        /// Validates whether the current user is Administrator or not. This is required for element setup
        /// </summary>
        /// <returns>ResultStatus</returns>
        public ResultStatus IsAdministrator()
        {
            // The system checks in this region forward unchanged to the shared CommonAnalyzer, so
            // their rules live there.
            return commonAnalyzer.IsAdministrator();
        }

        /// <summary>
        /// Validates current OS version and service pack. This is required for element setup
        /// </summary>
        /// <returns>ResultStatus</returns>
        public ResultStatus ValidateCurrentOS()
        {
            return commonAnalyzer.ValidateCurrentOS();
        }

        /// <summary>
        /// Validates whether the current OS architecture is 64 bit or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateCurrentOSArchitectureType()
        {
            return commonAnalyzer.ValidateCurrentOSArchitectureType();
        }

        /// <summary>
        /// Validates whether the PC has minimum requirement of CPU available or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateCPU()
        {
            return commonAnalyzer.ValidateCPU();
        }

        /// <summary>
        /// Validates whether the PC has minimum requirement of physical memory or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidatePhysicalMemory()
        {
            return commonAnalyzer.ValidatePhysicalMemory();
        }

        /// <summary>
        /// Validates whether the PC has minimum requirement of hard disk space or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateHardDiskSpace()
        {
            return commonAnalyzer.ValidateHardDiskSpace();
        }

        /// <summary>
        /// Validates whether the PC has minimum requirement of USB Port available or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateUSBPortAvailability()
        {
            return commonAnalyzer.ValidateUSBPortAvailability();
        }

        /// <summary>
        /// Validates whether the element has any restart is pending or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidatePendingRestart()
        {
            return commonAnalyzer.ValidatePendingRestart();
        }

        /// <summary>
        /// Deletes the pending restart key from registry
        /// </summary>
        /// <returns>ResultStatus</returns>
        public ResultStatus DeletePendingRestartKey()
        {
            return commonAnalyzer.DeletePendingRestartKey();
        }

        #endregion

        #region IIS (Internet Information Service)

        /// <summary>
        /// Validates whether the required IIS is installed or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateIIS()
        {
            // Passes when the configured IIS registry key exists and holds both MajorVersion and
            // MinorVersion; a missing configuration returns the ResultStatus with no field set.
            var defaultCulture = GetDefaultCulture();

            var resultStatus = new ResultStatus();
            try
            {
                IISServerProperty iisServerProperty = XmlUtility.Instance.ConfigurationData.IISServerProperty;
                if (iisServerProperty != null)
                {
                    using (RegistryKey parentKeys = RegistryFinder.OpenRegistryBaseKey())
                    {
                        // The key is opened read-only; a null result means IIS is not registered.
                        RegistryKey rk = parentKeys.OpenSubKey(iisServerProperty.BaseRegistryKeyPath, false);

                        if (rk != null)
                        {
                            //Able to read down IIS server registry key
                            var majorVersion = (int)rk.GetValue("MajorVersion", -1);
                            // -1 is the fallback for a missing value, so both must be present; a
                            // value that is not a DWORD makes the cast throw and the check fails
                            // through the catch.
                            var minorVersion = (int)rk.GetValue("MinorVersion", -1);

                            if (majorVersion != -1 && minorVersion != -1)
                            {
                                resultStatus.IsSuccess = true;
                                resultStatus.Message = Messages.Software_SuccessMessages_IIS;
                            }
                            else
                            {
                                resultStatus.IsSuccess = false;
                                resultStatus.ErrorMessage = Messages.Software_ErrorMessages_IIS;
                            }
                        }
                        else
                        {
                            resultStatus.IsSuccess = false;
                            resultStatus.ErrorMessage = Messages.Software_ErrorMessages_IIS;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.Software_ErrorMessages_IIS;
                Logger.Error(ex.Message);
            }
            return resultStatus;
        }

        /// <summary>
        /// Validates whether the required IIS feature is enabled or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateIISFeatureEnabledStatus(FeatureType featureType = FeatureType.All)
        {
            // Runs the registry-based feature check and copies its Data and Message. Its IsSuccess
            // reports that the check ran; whether features are missing is read from Data, which
            // holds those still disabled.
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();

            try
            {
                resultStatus.IsSuccess = false;
                ResultStatus iisFeatureStatus = GetIISFeatureStatusFromWindowsRegistry(featureType);

                // GetIISFeatureStatusFromWindowsRegistry always returns an object, so without an
                // exception this branch is taken and IsSuccess ends true.
                if (iisFeatureStatus != null)
                {
                    resultStatus.Data = iisFeatureStatus.Data;
                    resultStatus.IsSuccess = true;
                    resultStatus.Message = iisFeatureStatus.Message;
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                Logger.Error(ex.Message);
            }
            return resultStatus;
        }

        /// <summary>
        /// Enables all the required IIS features
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <returns></returns>
        public ResultStatus EnableIISFeatures(IISFeature feature)
        {
            // Enables the features in the given IISFeature through DISM without a restart,
            // blocking until DISM exits. A null feature throws inside the try and is reported as
            // the IIS feature error.
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            try
            {
                resultStatus.IsSuccess = false;
                //Enable IIS Features
                string cmd = string.Format("/NoRestart /Online /Enable-Feature {0}", feature.FeatureCommand);
                Logger.Info("IIS Feature Command : " + cmd);
                var startInfo = new ProcessStartInfo();
                startInfo.FileName = "DISM";
                startInfo.Arguments = cmd;
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;

                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    process.Close();
                }

                // Success is set once DISM has exited; its exit code is not read.
                resultStatus.IsSuccess = true;
                resultStatus.Message = Messages.Software_SuccessMessages_IIS_Feature;
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.Software_ErrorMessages_IIS_Feature;
                Logger.Error(ex.Message);
            }
            return resultStatus;
        }

        /// <summary>
        /// Enables all the required IIS features
        /// </summary>
        /// <param name="featureType">The feature type.</param>
        /// <returns></returns>
        public ResultStatus EnableIISFeatures(FeatureType featureType = FeatureType.All)
        {
            // Enables the feature set chosen by GetDismCommandByOS for the current OS and type. On
            // an exception, ErrorMessage carries the exception's own text and nothing is logged.
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            try
            {
                resultStatus.IsSuccess = false;
                //Enable IIS Features
                string featureCommand = GetDismCommandByOS(commonAnalyzer.CurrentOSName, featureType);
                string cmd = string.Format("/NoRestart /Online /Enable-Feature {0}", featureCommand);
                var startInfo = new ProcessStartInfo();
                startInfo.FileName = "DISM";
                startInfo.Arguments = cmd;
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;

                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();

                    resultStatus.IsSuccess = true;
                    // For FeatureType.All the success message is empty.
                    resultStatus.Message = GetSuccessMessage(featureType);
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = ex.Message;
            }
            return resultStatus;
        }

        /// <summary>
        /// The internal-server-error pair checks and enables the application development feature
        /// set.
        /// </summary>
        public ResultStatus ValidateIISFeatureForInternalServerError()
        {
            return ValidateIISFeatureEnabledStatus(FeatureType.ApplicationDevelopment);
        }

        public ResultStatus EnableIISFeatureForInternalServerError()
        {
            return EnableIISFeatures(FeatureType.ApplicationDevelopment);
        }

        /// <summary>
        /// The authentication pair uses the single configured authentication command.
        /// </summary>
        public ResultStatus ValidateIISAuthenticationFeature()
        {
            return ValidateIISFeatureEnabledStatus(FeatureType.Authentication);
        }

        public ResultStatus EnableIISAuthenticationFeature()
        {
            return EnableIISFeatures(FeatureType.Authentication);
        }

        /// <summary>
        /// Validates the availability of IIS ports.
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateIISPortAvailability()
        {
            // Tests every configured IIS port by briefly listening on it at one local address.
            // When no port configuration exists, the ResultStatus is returned with no field set.
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();

            var ports = XmlUtility.Instance.ConfigurationData.IISPortProperty;


            if (ports != null)
            {
                try
                {
                    // The second address in the local host's list (or the only one, when there is
                    // just one) is resolved again, and its first result is the address every port
                    // is tested on.
                    IPAddress[] hostAddressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                    IPAddress myHostAddress = Dns.GetHostAddresses(hostAddressList[hostAddressList.Length > 1 ? 1 : 0].ToString())[0];


                    List<int> unAvailablePortList = new List<int>();

                    // The per-port status is overwritten on each pass; the final result is decided
                    // from the list of failed ports after the loop.
                    foreach (var port in ports.IISPorts)
                    {
                        try
                        {
                            // Starting a listener fails with a SocketException when the port is
                            // already bound at that address, which is what marks it unavailable.
                            TcpListener listner = new TcpListener(myHostAddress, port.PortNumber);
                            listner.Start();
                            listner.Stop();
                            resultStatus.IsSuccess = true;

                            resultStatus.Message = Messages.Software_SuccessMessages_IISPort;
                        }
                        catch (SocketException ex)
                        {
                            resultStatus.IsSuccess = false;
                            resultStatus.ErrorMessage = Messages.Software_ErrorMessages_IISPort;

                            unAvailablePortList.Add(port.PortNumber);
                            Logger.Error(ex.Message, "ValidateIISPortAvailability");
                            Logger.Error(string.Format(Messages.Software_ErrorMessages_IIS_Port_Blocked, port.PortNumber));
                        }
                    }

                    // For ports 80 and 443 with 443 in use, the list holds 443 and the check
                    // fails, even though the last pass for 80 had set success.
                    if (unAvailablePortList.Count > 0)
                    {
                        resultStatus.IsSuccess = false;
                        resultStatus.ErrorMessage = Messages.Software_ErrorMessages_IISPort;
                    }
                    else
                    {
                        resultStatus.IsSuccess = true;
                        resultStatus.Message = Messages.Software_SuccessMessages_IISPort;
                    }
                }
                catch (SocketException ex)
                {
                    // Only SocketException is caught around the host lookup, so other exceptions
                    // from it reach the caller.
                    resultStatus.IsSuccess = false;
                    resultStatus.ErrorMessage = Messages.Software_ErrorMessages_IISPort;
                    Logger.Error(ex.Message, "ValidateIISPortAvailability");
                }
            }

            return resultStatus;
        }
        #endregion

        #region Microsoft Office

        /// <summary>
        /// Validates whether the Microsoft Excel is installed or not in the machine
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateMicrosoftExcelAvailability()
        {
            // Office checks forward to CommonAnalyzer.
            return commonAnalyzer.ValidateMicrosoftExcelAvailability();
        }

        /// <summary>
        /// Validates whether the Microsoft Access is installed or not in the machine
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateMicrosoftAccessAvailability()
        {
            return commonAnalyzer.ValidateMicrosoftAccessAvailability();
        }

        #endregion

        #region Folder Structure

        /// <summary>
        /// Validates the available of Application Folder in the mention path
        /// </summary>
        /// <returns> </returns>
        public ResultStatus ValidateApplicationExistance()
        {
            // Folder checks forward to CommonAnalyzer.
            return commonAnalyzer.ValidateApplicationExistance();
        }

        /// <summary>
        /// Validates the access permission of upload folder.
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateFolderAccessPermission()
        {
            return commonAnalyzer.ValidateFolderAccessPermission();
        }

        /// <summary>
        /// Validates the access permission of upload folder.
        /// </summary>
        /// <returns></returns>
        public ResultStatus HasFolderWriteAccessPermission()
        {
            return commonAnalyzer.HasFolderWriteAccessPermission();
        }

        #endregion Website

        #region Software

        /// <summary>
        /// Validates the service unavailable issue
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateServiceUnAvailable()
        {
            // Fails when applicationHost.config lists a module named "MfeEngine" in either
            // globalModules or modules. The result starts as success, each hit turns it into the
            // MfeEngine error, and only a result still passing gets the success message.
            var defaultCulture = GetDefaultCulture();

            var resultStatus = new ResultStatus();
            try
            {
                resultStatus.IsSuccess = true;
                using (ServerManager manager = new ServerManager())
                {
                    Microsoft.Web.Administration.Configuration config = manager.GetApplicationHostConfiguration();
                    var globalModules = config.GetSection("system.webServer/globalModules").GetCollection();
                    if (globalModules != null)
                    {
                        //Check for MfeEngine in global modules
                        var mfeEngine = globalModules.Where(x => x.Attributes["name"].Value != null && x.Attributes["name"].Value.Equals("MfeEngine")).FirstOrDefault();
                        // The name must equal "MfeEngine" exactly, including case.
                        if (mfeEngine != null)
                        {
                            resultStatus.IsSuccess = false;
                            resultStatus.ErrorMessage = Messages.Software_ErrorMessages_MfeEngine;
                        }
                    }

                    var modules = config.GetSection("system.webServer/modules").GetCollection();
                    if (modules != null)
                    {
                        //Check for MfeEngine in modules
                        var mfeEngine = modules.Where(x => x.Attributes["name"].Value != null && x.Attributes["name"].Value.Equals("MfeEngine")).FirstOrDefault();
                        if (mfeEngine != null)
                        {
                            resultStatus.IsSuccess = false;
                            resultStatus.ErrorMessage = Messages.Software_ErrorMessages_MfeEngine;
                        }
                    }


                    // Reached only when neither section contained the module, since either hit
                    // sets IsSuccess false.
                    if (resultStatus.IsSuccess)
                    {
                        resultStatus.IsSuccess = true;
                        resultStatus.Message = Messages.Software_SuccessMessages_MfeEngine;
                    }
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = ex.Message;
            }
            return resultStatus;
        }

        /// <summary>
        /// Updates the applicationHost.config if unavailable service exists in the file
        /// </summary>
        /// <returns></returns>
        public ResultStatus UpdateApplicationHostForServiceUnAvailable()
        {
            // Removes every "MfeEngine" module entry from both sections of applicationHost.config
            // and commits the change, after backing up the file. When neither entry exists,
            // nothing is written and the plain success message is returned.
            var defaultCulture = GetDefaultCulture();

            var resultStatus = new ResultStatus();
            try
            {
                using (ServerManager manager = new ServerManager())
                {
                    Microsoft.Web.Administration.Configuration config = manager.GetApplicationHostConfiguration();

                    var globalModules =
                        config.GetSection("system.webServer/globalModules").GetCollection();
                    var modules = config.GetSection("system.webServer/modules").GetCollection();

                    // When both collections are null, no field of the result is set.
                    if (globalModules != null || modules != null)
                    {
                        //Getting Un Available Service Element
                        var mfeEngineInGlobalModule =
                            globalModules.Where(x => x.Attributes["name"].Value != null && x.Attributes["name"].Value.Equals("MfeEngine")).FirstOrDefault();
                        var mfeEngineInModules =
                            modules.Where(x => x.Attributes["name"].Value != null && x.Attributes["name"].Value.Equals("MfeEngine")).FirstOrDefault();

                        if (mfeEngineInGlobalModule != null || mfeEngineInModules != null)
                        {
                            #region BackUp Files
                            // The backup names the file under the system directory's inetsrv
                            // config folder, the file ServerManager edits.
                            var configFileFullName = string.Format(@"{0}{1}", Environment.SystemDirectory, @"\inetsrv\config\applicationHost.config");
                            string backUpDirectory = AppDomain.CurrentDomain.BaseDirectory + @"\BackUp";
                            DoBackUpGlobalConfigFile(configFileFullName, backUpDirectory);
                            #endregion

                            //Remove Un Available Service Element
                            if (mfeEngineInGlobalModule != null)
                            {
                                globalModules.Remove(mfeEngineInGlobalModule);
                            }
                            if (mfeEngineInModules != null)
                            {
                                modules.Remove(mfeEngineInModules);
                            }

                            //Save Changes made to applicationhost.config
                            manager.CommitChanges();

                            // CommitChanges has written the edited sections, so the removal is now
                            // in the file.
                            resultStatus.IsSuccess = true;

                            resultStatus.Message = Messages.Software_SuccessMessages_MfeEngine_Removed;
                        }
                        else
                        {
                            resultStatus.IsSuccess = true;

                            resultStatus.Message = Messages.Software_SuccessMessages_MfeEngine;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while committing, is reported as the MfeEngine error
                // and logged.
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.Software_ErrorMessages_MfeEngine;
                Logger.Error(ex.Message);
            }
            return resultStatus;
        }

        /// <summary>
        /// Validates the availability of Db Provider Factories in the machine.config / web.config.
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateDbProvoderFactories()
        {
            // Checks DbProviderFactories in the registered framework's machine.config, and when
            // that passes, also in the other bitness's folder. A missing document counts as a
            // pass, and the second file's result replaces the first.
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            try
            {
                string dotNetFrameworkPath = GetDotNetFrameworkPath();
                ConfigXmlDocument xmlDoc = GetMachineConfigurationXml(dotNetFrameworkPath);
                // A folder that yields no document is treated as nothing to check, not as a
                // failure.
                if (xmlDoc == null)
                {
                    resultStatus.IsSuccess = true;
                    resultStatus.Message = Messages.Software_SuccessMessages_DbProvider;
                    Logger.Info("XML Document is not available in this path: " + dotNetFrameworkPath);
                    return resultStatus;
                }
                resultStatus = GetDbProviderFactoryStatus(xmlDoc);
                // The other bitness is examined only when the first file passes, so a first
                // failure is returned at once.
                if (resultStatus.IsSuccess == true)
                {
                    // Swaps the framework folder for its other bitness:
                    // "...\Framework64\v4.0.30319\" becomes "...\Framework\v4.0.30319\" and the
                    // reverse.
                    if (dotNetFrameworkPath.Contains("Framework64"))
                    {
                        dotNetFrameworkPath = dotNetFrameworkPath.Replace("Framework64", "Framework");
                    }
                    else
                    {
                        dotNetFrameworkPath = dotNetFrameworkPath.Replace("Framework", "Framework64");
                    }
                    // A machine without the other folder keeps the first file's result.
                    if (Directory.Exists(dotNetFrameworkPath))
                    {
                        xmlDoc = GetMachineConfigurationXml(dotNetFrameworkPath);
                        if (xmlDoc == null)
                        {
                            resultStatus.IsSuccess = true;
                            resultStatus.Message = Messages.Software_SuccessMessages_DbProvider;
                            Logger.Info("XML Document is not available in this path: " + dotNetFrameworkPath);
                            return resultStatus;
                        }
                        resultStatus = GetDbProviderFactoryStatus(xmlDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = ex.Message;
                Logger.Error(ex.Message, "ValidateDbProvoderFactories");
            }
            return resultStatus;
        }

        /// <summary>
        /// Updates the machine.config to ignore the duplicate Db Provider Factories
        /// </summary>
        /// <returns></returns>
        public ResultStatus UpdateDbProviderFactoriesInMachineConfig()
        {
            // Applies UpdateDbProviderFactoryFromMachineConfig to the registered framework's
            // machine.config and then, if that succeeds, to the other bitness's copy, following
            // the same path swap as the check.
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            try
            {
                var dotNetFrameworkPath = GetDotNetFrameworkPath();
                ConfigXmlDocument xmlDoc = GetMachineConfigurationXml(dotNetFrameworkPath);
                if (xmlDoc == null)
                {
                    resultStatus.IsSuccess = true;
                    resultStatus.Message = Messages.Software_SuccessMessages_DbProvider;
                    Logger.Info("XML Document is not available in this path: " + dotNetFrameworkPath);
                    return resultStatus;
                }
                // A failure here is returned without touching the second file.
                resultStatus = UpdateDbProviderFactoryFromMachineConfig(xmlDoc);
                if (resultStatus.IsSuccess == true)
                {
                    if (dotNetFrameworkPath.Contains("Framework64"))
                    {
                        dotNetFrameworkPath = dotNetFrameworkPath.Replace("Framework64", "Framework");
                    }
                    else
                    {
                        dotNetFrameworkPath = dotNetFrameworkPath.Replace("Framework", "Framework64");
                    }

                    if (Directory.Exists(dotNetFrameworkPath))
                    {
                        xmlDoc = GetMachineConfigurationXml(dotNetFrameworkPath);
                        if (xmlDoc == null)
                        {
                            resultStatus.IsSuccess = true;
                            resultStatus.Message = Messages.Software_SuccessMessages_DbProvider;
                            Logger.Info("XML Document is not available in this path: " + dotNetFrameworkPath);
                            return resultStatus;
                        }
                        resultStatus = UpdateDbProviderFactoryFromMachineConfig(xmlDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.Software_ErrorMessages_DbProvider;
                Logger.Error(ex.Message, "UpdateDbProviderFactoriesInMachineConfig");
            }
            return resultStatus;
        }

        /// <summary>
        /// Validates the availability of hidden segment directory in the applicationHost.config
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateHiddenSegmentDirectoryAvailable(string applicationPath)
        {
            // Fails when a hiddenSegments entry in applicationHost.config has a segment containing
            // applicationPath. Any exception, such as an unreadable file, is logged and reported
            // as a pass.
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            try
            {
                resultStatus.IsSuccess = true;

                //reading applicationHost.config file
                ConfigXmlDocument xmlDoc = new ConfigXmlDocument() { XmlResolver = null };
                string machineConfigFilePath = string.Format(@"{0}{1}", Environment.SystemDirectory, @"\inetsrv\config\applicationHost.config");
                // The file is read directly from the system directory's inetsrv config folder
                // rather than through ServerManager.
                xmlDoc.Load(machineConfigFilePath);
                XmlNodeList hiddenSegments = xmlDoc.GetElementsByTagName("hiddenSegments");
                XmlNode nodeTobeRemoved = null;
                // Only the first hiddenSegments element's children are scanned; a file without one
                // passes.
                if (hiddenSegments.Count > 0)
                {
                    Logger.Info("Application Folder Path:" + applicationPath);
                    foreach (XmlNode item in hiddenSegments.Item(0).ChildNodes)
                    {
                        if (item.Attributes["segment"] != null)
                        {
                            var segment = item.Attributes["segment"].Value;

                            // Matching is by substring: an applicationPath of "App" matches a
                            // segment of "App_Data". An empty applicationPath never matches.
                            if (!string.IsNullOrEmpty(segment) && !string.IsNullOrEmpty(applicationPath) && segment.Contains(applicationPath))
                            {
                                nodeTobeRemoved = item;
                                break;
                            }
                        }
                    }
                    if (nodeTobeRemoved != null)
                    {
                        resultStatus.IsSuccess = false;
                        resultStatus.ErrorMessage = Messages.Software_ErrorMessages_HiddenSegment;
                    }
                    else
                    {
                        resultStatus.IsSuccess = true;
                        resultStatus.Message = Messages.Software_SuccessMessages_HiddenSegment;
                    }
                }
                else
                {
                    resultStatus.IsSuccess = true;
                    resultStatus.Message = Messages.Software_SuccessMessages_HiddenSegment;
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = true;
                resultStatus.Message = Messages.Software_SuccessMessages_HiddenSegment;
                Logger.Error(ex.Message, "ValidateHiddenSegmentDirectoryAvailable");
            }
            return resultStatus;
        }

        /// <summary>
        /// Updates the applicationHost.config by removing the duplicate hidden directories
        /// </summary>
        /// <returns></returns>
        public ResultStatus UpdateApplicationHostForHiddenSegmentDirectory(string applicationPath)
        {
            // Removes the first hiddenSegments child whose segment contains applicationPath,
            // saving applicationHost.config after a backup. With no hiddenSegments element, the
            // result is returned with no field set.
            var defaultCulture = GetDefaultCulture();

            ResultStatus resultStatus = new ResultStatus();
            try
            {
                //reading applicationHost.config file
                ConfigXmlDocument xmlDoc = new ConfigXmlDocument() { XmlResolver = null };
                string machineConfigFilePath = string.Format(@"{0}{1}", Environment.SystemDirectory, @"\inetsrv\config\applicationHost.config");
                xmlDoc.Load(machineConfigFilePath);
                XmlNodeList hiddenSegments = xmlDoc.GetElementsByTagName("hiddenSegments");
                XmlNode nodeTobeRemoved = null;
                if (hiddenSegments.Count > 0)
                {
                    foreach (XmlNode item in hiddenSegments.Item(0).ChildNodes)
                    {
                        if (item.Attributes["segment"] != null)
                        {
                            var segment = item.Attributes["segment"].Value;

                            if (!string.IsNullOrEmpty(segment) && !string.IsNullOrEmpty(applicationPath) && segment.Contains(applicationPath))
                            {
                                nodeTobeRemoved = item;
                                break;
                            }
                        }
                    }
                    // Only one matching entry is removed per call, the first in document order.
                    if (nodeTobeRemoved != null)
                    {
                        #region BackUp Files
                        string backUpDirectory = AppDomain.CurrentDomain.BaseDirectory + @"\BackUp";
                        DoBackUpGlobalConfigFile(machineConfigFilePath, backUpDirectory);
                        #endregion
                        nodeTobeRemoved.ParentNode.RemoveChild(nodeTobeRemoved);
                        // The document is saved back to the path it was loaded from.
                        xmlDoc.Save(xmlDoc.Filename);

                        resultStatus.IsSuccess = true;
                        resultStatus.Message = Messages.Software_SuccessMessages_HiddenSegment_Removed;
                    }
                    else
                    {
                        resultStatus.IsSuccess = true;
                        resultStatus.Message = Messages.Software_SuccessMessages_HiddenSegment;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the save, is reported as the hidden segment error and
                // logged.
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.Software_ErrorMessages_HiddenSegment;
                Logger.Error(ex.Message, "UpdateApplicationHostForHiddenSegmentDirectory");
            }
            return resultStatus;
        }

        /// <summary>
        /// Validates whether the required browser is installed or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateBrowser()
        {
            // Checks configured browsers under a HKLM key, reading each one's executable path and
            // its file's major product version against the configured minimum. Passes when at
            // least one browser is compatible, with Data listing every browser found; the messages
            // join per-browser texts.
            var defaultCulture = GetDefaultCulture();

            var resultStatus = new ResultStatus();
            try
            {
                var browsers = XmlUtility.Instance.ConfigurationData.BrowserProperty;
                if (browsers != null)
                {
                    // The base path is tried first; the sub path is the fallback when the base key
                    // is missing.
                    RegistryKey browserRegistryKeys = Registry.LocalMachine.OpenSubKey(browsers.BaseRegistryKeyPath);

                    if (browserRegistryKeys == null)
                    {
                        browserRegistryKeys = Registry.LocalMachine.OpenSubKey(browsers.SubRegistryKeyPath);
                    }
                    if (browserRegistryKeys != null)
                    {
                        StringBuilder success = new StringBuilder();
                        StringBuilder errors = new StringBuilder();
                        List<BrowserData> installedbrowsers = new List<BrowserData>();
                        string _browserName = "FIREFOX";
                        foreach (var browser in browsers.Browsers)
                        {
                            // Firefox entries hold "FIREFOX.EXE" as a placeholder, replaced by the
                            // registry sub key whose name contains "firefox" in any case.
                            if (browser.Name.ToLower().Contains(_browserName.ToLower()))
                            {
                                foreach (var item in browserRegistryKeys.GetSubKeyNames())
                                {
                                    if (item.ToLower().Contains(_browserName.ToLower()))
                                    {
                                        // The configured browser's ExePath is changed in place;
                                        // after the first replacement the placeholder is gone, so
                                        // later matching sub keys change nothing. The Replace
                                        // itself is case-sensitive.
                                        browser.ExePath = browser.ExePath.Replace("FIREFOX.EXE", item);
                                    }
                                }
                            }
                            // A browser without this sub key is skipped and adds nothing to the
                            // lists or messages.
                            RegistryKey browserRegistryKey = browserRegistryKeys.OpenSubKey(browser.ExePath);
                            if (browserRegistryKey != null)
                            {
                                // The key's default value holds the executable path, sometimes
                                // quoted, which is why quotes are trimmed next.
                                string path = Convert.ToString(browserRegistryKey.GetValue(null));

                                if (!string.IsNullOrEmpty(path))
                                {
                                    path = path.Trim('"');
                                    var versionInfo = FileVersionInfo.GetVersionInfo(path);
                                    if (versionInfo != null)
                                    {
                                        var name = versionInfo.FileDescription;
                                        int mainVersion = versionInfo.ProductMajorPart;
                                        // The configured version must be an integer string; with
                                        // "60", a product major version of 120 is compatible and
                                        // 45 is not. A non-numeric setting throws and the whole
                                        // check reports no browser installed.
                                        if (mainVersion >= Convert.ToInt32(browser.Version))
                                        {
                                            success.AppendFormat(Messages.SuccessMessages_Browser_Installed + "; ", name, mainVersion);
                                            installedbrowsers.Add(new BrowserData() { Name = name, IsCompatible = true });
                                        }
                                        else
                                        {
                                            errors.AppendFormat(Messages.ErrorMessages_Browser_Version_Error + "; ", name, mainVersion, browser.Version);
                                            resultStatus.IsSuccess = false;
                                            installedbrowsers.Add(new BrowserData() { Name = name, IsCompatible = false });
                                        }
                                    }
                                }
                            }


                        }
                        // One compatible browser is enough to pass; otherwise the joined version
                        // errors become the message, which is empty when no browser was found.
                        if (installedbrowsers.Where(x => x.IsCompatible).FirstOrDefault() == null)
                        {
                            resultStatus.IsSuccess = false;
                            // TrimEnd drops every trailing ';' and space, so "A; B; " becomes "A;
                            // B".
                            string _errors = errors.ToString().TrimEnd("; ".ToCharArray());
                            resultStatus.ErrorMessage = _errors;
                            resultStatus.Data = installedbrowsers;

                        }
                        else
                        {
                            resultStatus.IsSuccess = true;
                            string _success = success.ToString().TrimEnd("; ".ToCharArray());
                            resultStatus.Message = _success;
                            resultStatus.Data = installedbrowsers;
                        }

                    }
                    else
                    {
                        // Neither registry path exists, so no browser can be checked.
                        resultStatus.IsSuccess = false;
                        resultStatus.ErrorMessage = Messages.ErrorMessages_Browser_Not_Installed;
                    }
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.ErrorMessages_Browser_Not_Installed;
                Logger.Error(ex.Message, "Exception in ValidateBrowser() Method ");
            }
            return resultStatus;
        }

        /// <summary>
        /// Judges the current user's default web browser against the list ValidateBrowser produced.
        /// Names are compared with the FileDescription values stored there, and Edge passes without
        /// being in the list. An empty handler value or a null or empty list leaves the result with
        /// no field set.
        /// </summary>
        public ResultStatus ValidateDefaultBrowser(List<BrowserData> installedBrowsers)
        {
            var defaultCulture = GetDefaultCulture();

            var resultStatus = new ResultStatus();
            try
            {
                var browser = XmlUtility.Instance.ConfigurationData.DefaultBrowserProperty;
                if (browser != null)
                {
                    // Read from HKCU, so the result is about the user running the installer.
                    RegistryKey defaultBrowserRegistryKey = Registry.CurrentUser.OpenSubKey(browser.RegistryKeyPath);

                    if (defaultBrowserRegistryKey != null)
                    {
                        string urlhandle = defaultBrowserRegistryKey.GetValue(browser.ValueKey) as string;
                        if (!string.IsNullOrEmpty(urlhandle))
                        {
                            string browserName = string.Empty;
                            string _browserName = "FIREFOX";
                            // Any handler code containing "FIREFOX" counts as Firefox; other codes
                            // go through the fixed name table, giving an empty name when unknown.
                            if (urlhandle.ToUpper().Contains(_browserName))
                            {
                                browserName = "Firefox";
                            }
                            else
                            {
                                browserName = GetBrowserNameByRegistryValue(urlhandle);
                            }
                            if (installedBrowsers != null && installedBrowsers.Count > 0)
                            {
                                // For example a Chrome default passes only when the list has an
                                // entry named exactly "Google Chrome" marked compatible.
                                if (installedBrowsers.Where(x => x.Name == browserName && x.IsCompatible).FirstOrDefault() != null || browserName.Contains("Microsoft Edge"))
                                {
                                    resultStatus.IsSuccess = true;
                                    resultStatus.Message = Messages.Software_SuccessMessage_DefaultBrowserValid;
                                }
                                else
                                {
                                    resultStatus.IsSuccess = false;
                                    resultStatus.ErrorMessage = string.Format(Messages.Software_ErrorMessage_DefaultBrowserNotValid, browserName);
                                }
                            }
                        }
                    }
                    else
                    {
                        // No default-browser key means no default is set, which is reported as a
                        // pass.
                        resultStatus.IsSuccess = true;
                        resultStatus.Message = Messages.Software_SuccessMessage_DefaultBrowserNotSet;
                    }
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = Messages.ErrorMessages_Browser_Not_Installed; Logger.Error(ex.Message, "Exception in ValidateBrowser() Method ");
            }
            return resultStatus;
        }

        /// <summary>
        /// Validates whether the required dot net framework is installed or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateDotNetFrameWork()
        {
            // .NET Framework and service pack checks forward to CommonAnalyzer.
            return commonAnalyzer.ValidateDotNetFrameWork();
        }

        /// <summary>
        /// Validates whether the required service packs are installed or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateServicePacks()
        {
            return commonAnalyzer.ValidateServicePacks();
        }

        //Note  This Method Used to register iis to Dot net framework 4.0
        /// <summary>
        /// Validates the dot net framework4.0 registration with IIS.
        /// </summary>
        /// <returns> </returns>
        public ResultStatus RegisterIIS()
        {
            // Re-registers ASP.NET with IIS by running "aspnet_regiis.exe -iru" in the framework
            // folder, then resets IIS. A missing framework path is logged and still reported as
            // success; an exception is only logged.
            var defaultCulture = GetDefaultCulture();

            var resultStatus = new ResultStatus();
            string dotNetFrameworkPath = GetDotNetFrameworkPath();

            if (string.IsNullOrEmpty(dotNetFrameworkPath))
            {
                resultStatus.IsSuccess = true;
                resultStatus.Message = Messages.Software_SuccessMessages_ServiceModelActivation;
                Logger.Error(".NET Framework 4.0 is not installed.", "RegisterIIS");
                return resultStatus;
            }
            try
            {
                // cmd.exe is started with the framework folder as its working directory, so the
                // relative aspnet_regiis.exe resolves there.
                using (Process process = Process.Start(new ProcessStartInfo()
                {
                    FileName = @"cmd.exe",
                    WorkingDirectory = dotNetFrameworkPath,
                    Arguments = string.Format("/c {0}", @"aspnet_regiis.exe -iru"),
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false
                }))
                {
                    process.WaitForExit();
                    process.Close();
                    resultStatus.IsSuccess = true;
                    resultStatus.Message = Messages.Software_SuccessMessages_ServiceModelActivation;
                }
                // The reset runs after registration completes; its own ResultStatus is not merged
                // into this one.
                ReSetIIS();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "Exception in RegisterIIS() Method ");
            }

            return resultStatus;
        }

        /// <summary>
        /// Applying reset in IIS.
        /// </summary>
        public ResultStatus ReSetIIS()
        {
            // Runs iisreset hidden and waits for it. Success is set once it exits; an exception is
            // logged and the result is returned with no field set.
            var defaultCulture = GetDefaultCulture();

            var resultStatus = new ResultStatus();
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo()
                {
                    FileName = "iisreset",
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false
                }))
                {
                    process.WaitForExit();
                    process.Close();
                    resultStatus.IsSuccess = true;
                    resultStatus.Message = Messages.Software_SuccessMessage_IISReset;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, "Exception in ReSetIIS() Method ");
            }
            return resultStatus;
        }

        /// <summary>
        /// Enables IIS 'WCF-HTTP-Activation' Feature required for Dot.Net framework
        /// </summary>
        /// <returns></returns>
        public ResultStatus EnableIISServiceModelActivationFeature()
        {
            // Enables the configured service model activation feature through DISM without a
            // restart, blocking until DISM exits.
            var defaultCulture = GetDefaultCulture();
            ResultStatus resultStatus = new ResultStatus();
            try
            {
                //Enable IIS Features
                string featureCommand = XmlUtility.Instance.ConfigurationData.IISServiceModelActivation.FeatureCommand;
                // The configured FeatureCommand is appended as the DISM switches, as in
                // EnableIISFeatures.
                string cmd = string.Format("/NoRestart /Online /Enable-Feature {0}", featureCommand);

                var startInfo = new ProcessStartInfo();
                startInfo.FileName = "DISM";
                startInfo.Arguments = cmd;
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.UseShellExecute = false;
                using (Process process = Process.Start(startInfo))
                {
                    // The exit code is not read; finishing the process is treated as success.
                    process.WaitForExit();

                    resultStatus.IsSuccess = true;
                    resultStatus.Message = Messages.Software_SuccessMessages_ServiceModelActivation;
                }
            }
            catch (Exception ex)
            {
                resultStatus.IsSuccess = false;
                resultStatus.ErrorMessage = ex.Message;
                Logger.Error(ex.Message, "EnableIISServiceModelActivationFeature");
            }
            return resultStatus;
        }

        /// <summary>
        /// Validates present SQL server instance has correct version or not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServer()
        {
            // The SQL Server checks and service starts in this region forward to CommonAnalyzer,
            // which holds their rules.
            return commonAnalyzer.ValidateSQLServer();
        }

        /// <summary>
        /// Validates the entered SQL Server Instance in server-manager OR configuration-manager
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerInstance()
        {
            return commonAnalyzer.ValidateSQLServerInstance();
        }

        /// <summary>
        /// Validates the entered SQL Server Instance for running status
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerServiceRunningStatus()
        {
            return commonAnalyzer.ValidateSQLServerServiceRunningStatus();
        }

        /// <summary>
        /// Validated Whether SQL Server Browser Service is running Or Not.
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerBrowserServiceRunningStatus()
        {
            return commonAnalyzer.ValidateSQLServerBrowserServiceRunningStatus();
        }

        /// <summary>
        /// Staring SQL server services to run.
        /// </summary>
        /// <returns></returns>
        public ResultStatus EnableSQLServerService()
        {
            return commonAnalyzer.EnableSQLServerService();
        }

        /// <summary>
        /// Starting SQL Server Browser services.
        /// </summary>
        /// <returns></returns>
        public ResultStatus EnableSQLServerBrowserService()
        {
            return commonAnalyzer.EnableSQLServerBrowserService();
        }

        /// <summary>
        /// Validates SQL Server Network Status is Enabled or Not
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerNetWorkStatus()
        {
            return commonAnalyzer.ValidateSQLServerNetWorkStatus();
        }

        /// <summary>
        /// Validates SQL Server Network For 'TCP Enabled' Status
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerNetWork()
        {
            return commonAnalyzer.ValidateSQLServerNetWork();
        }

        /// <summary>
        /// Validates SQL Server 'Username' & 'password' Pattern Type.
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerUserAccountDetails()
        {
            return commonAnalyzer.ValidateSQLServerUserAccountDetails();
        }

        /// <summary>
        /// Validates SQL Server Repair Option is Enabled Or Not.
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLServerRepairProcess()
        {
            return commonAnalyzer.ValidateSQLServerRepairProcess();
        }

        /// <summary>
        /// Validates Whether the port number entered by user is 'Available' Or' 'Occupied'.
        /// </summary>
        /// <returns></returns>
        public ResultStatus ValidateSQLPorts()
        {
            return commonAnalyzer.ValidateSQLPorts();
        }

        public ResultStatus ValidateProcessPrivilegesStatus()
        {
            // Process privilege checking is also forwarded to CommonAnalyzer.
            return commonAnalyzer.ValidateProcessPrivilegesStatus();
        }

        #endregion Software

        #endregion Public methods
    }
}
