namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using Microsoft.Win32;
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// Helpers of the setup wizard: the installer log, culture, machine facts and the files it
    /// leaves behind.
    /// </summary>
    public static class Utility
    {
        private static readonly object LogLock = new object();

        /// <summary>
        /// Appends a time-stamped line to the installer log (LogPath\LogFileName of the
        /// configuration). Nothing is written while either setting is missing, and a failed write
        /// is ignored so that logging never stops the wizard.
        /// </summary>
        public static void SaveLogData(string message)
        {
            try
            {
                string logPath = FileUtility.GetLogPath();
                string logFile = FileUtility.GetLogfile();
                if (string.IsNullOrEmpty(logPath) || string.IsNullOrEmpty(logFile))
                {
                    return;
                }

                lock (LogLock)
                {
                    File.AppendAllText(Path.Combine(logPath, logFile), string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Logs an exception with its stack trace.
        /// </summary>
        public static void SaveLogData(Exception exception)
        {
            SaveLogData("Error Msg : " + exception.Message + " /--/ StackTrace : " + exception.StackTrace + " /--/ InnerMessage : " + exception.InnerException);
        }

        /// <summary>
        /// Logs a label followed by a value.
        /// </summary>
        public static void SaveLogDataWihValues(string text, string value)
        {
            SaveLogData(text + " " + value);
        }

        /// <summary>
        /// Creates the log folder and an empty log file when they are missing.
        /// </summary>
        public static void CheckAndCreateLogFile(string logPath, string logFileName)
        {
            try
            {
                Directory.CreateDirectory(logPath);
                string logFile = Path.Combine(logPath, logFileName);
                if (!File.Exists(logFile))
                {
                    File.Create(logFile).Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Whether Windows itself is 64-bit, whatever the bitness of this process.
        /// </summary>
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// Sets the thread's UI culture, which picks the resource texts, and its formatting culture
        /// (a neutral name such as "fr" is widened to "fr-FR").
        /// </summary>
        public static void ChangeCulture(string currentCulture)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentCulture);
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(currentCulture);
        }

        /// <summary>
        /// The languages the wizard offers: culture name (the Languages description) to the
        /// language's own name.
        /// </summary>
        public static Dictionary<string, string> GetEnumLanguagePreference()
        {
            var languages = new Dictionary<string, string>();
            foreach (Languages language in Enum.GetValues(typeof(Languages)))
            {
                string cultureName = language.GetDescription();
                languages[cultureName] = new CultureInfo(cultureName).NativeName;
            }

            return languages;
        }

        /// <summary>
        /// The organization Windows is registered to, or an empty string.
        /// </summary>
        public static string GetCompanyName()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    return key == null ? string.Empty : Convert.ToString(key.GetValue("RegisteredOrganization"));
                }
            }
            catch (Exception ex)
            {
                SaveLogData(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// The first IPv4 address of this machine, or an empty string.
        /// </summary>
        public static string GetIpAddress()
        {
            try
            {
                IPAddress address = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                return address == null ? string.Empty : address.ToString();
            }
            catch (Exception ex)
            {
                SaveLogData(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies the licence agreement of the chosen language into the installed product's
        /// Documents\License folder.
        /// </summary>
        public static void CopyLicenseFile()
        {
            try
            {
                string source = Path.Combine(FileUtility.GetAppPath(), Common.Constants.DocumentFolder, "License", Model.Installer.Instance.PreferedLanguage ?? string.Empty);
                string target = Path.Combine(Model.Installer.Instance.DestinationPath, Common.Constants.DocumentFolder, "License");
                FileUtility.DirectoryCopy(source, target, false);
            }
            catch (Exception ex)
            {
                SaveLogData(ex);
            }
        }

        /// <summary>
        /// Deletes the installation folder (DestinationPath) with everything in it.
        /// </summary>
        public static void DeleteFolder()
        {
            try
            {
                string folder = Model.Installer.Instance.DestinationPath;
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                    SaveLogData("Deleted folder " + folder);
                }
            }
            catch (Exception ex)
            {
                SaveLogData(ex);
            }
        }
    }
}
