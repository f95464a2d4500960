namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// The setup wizard's folders and files: where the package is unpacked, the log files, and
    /// the copies it makes into the installed product.
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// The folder the wizard runs from, without a trailing separator. The package (Spark.zip)
        /// is unpacked here, so the requirements files, Installer.Config.xml, the scripts and the
        /// MSI are all found under it.
        /// </summary>
        public static string GetAppPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }

        /// <summary>
        /// The log folder from the LogPath setting, with environment variables expanded; null when
        /// the setting is missing.
        /// </summary>
        public static string GetLogPath()
        {
            string logPath = ConfigurationManager.AppSettings[Constants.AppSettingsKey.LOG_PATH];
            return string.IsNullOrEmpty(logPath) ? logPath : Environment.ExpandEnvironmentVariables(logPath);
        }

        /// <summary>
        /// The log file name from the LogFileName setting.
        /// </summary>
        public static string GetLogfile()
        {
            return ConfigurationManager.AppSettings[Constants.AppSettingsKey.LOG_FILE_NAME];
        }

        /// <summary>
        /// The name of msiexec's verbose log, beside the installer log: "Setup.log" gives
        /// "Setup_Msi.log".
        /// </summary>
        public static string GetLogMsifile()
        {
            return Path.GetFileNameWithoutExtension(GetLogfile()) + "_Msi.log";
        }

        /// <summary>
        /// The default folder of the sync manager, under Program Files (x86 on 64-bit Windows).
        /// </summary>
        public static string GetDefaultSyncFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), Common.Constants.DefaultSyncFolder);
        }

        /// <summary>
        /// The current user's Startup folder, where the LocalDB start file goes.
        /// </summary>
        public static string GetUserStartUpFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Startup);
        }

        /// <summary>
        /// Unpacks the zip file beside the wizard into the application folder with the bundled
        /// 7-Zip (7ZipFolder, or 7ZipFolder\64bit on 64-bit Windows). Returns 7-Zip's exit code,
        /// or 1 when it cannot be started.
        /// </summary>
        public static int ExtractFiles(string zipFileName)
        {
            try
            {
                string sevenZipFolder = Utility.Is64BitOperatingSystem() ? Common.Constants.SevenZipFolder_x64 : Common.Constants.SevenZipFolder;
                string sevenZip = GetAppPath() + "\\" + sevenZipFolder + "\\7z.exe";
                string arguments = string.Format("x \"{0}\" -o\"{1}\" -y", GetAppPath() + "\\" + zipFileName, GetAppPath());
                Utility.SaveLogData("Extracting : " + sevenZip + " " + arguments);
                var startInfo = new ProcessStartInfo(sevenZip, arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                return 1;
            }
        }

        /// <summary>
        /// Copies a folder's files into another folder, creating it, and the subfolders too when
        /// copySubDirs is set. Existing files are overwritten. A missing source folder copies
        /// nothing.
        /// </summary>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            var source = new DirectoryInfo(sourceDirName);
            if (!source.Exists)
            {
                Utility.SaveLogData("Source folder not found : " + sourceDirName);
                return;
            }

            Directory.CreateDirectory(destDirName);
            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(destDirName, file.Name), true);
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subDirectory in source.GetDirectories())
                {
                    DirectoryCopy(subDirectory.FullName, Path.Combine(destDirName, subDirectory.Name), true);
                }
            }
        }

        /// <summary>
        /// Copies the SQL Server client libraries shipped in the package (SqlServerDLL) beside the
        /// wizard, so that the database steps can load them.
        /// </summary>
        public static void CopySQLServerDLL()
        {
            try
            {
                DirectoryCopy(Path.Combine(GetAppPath(), Common.Constants.SqlServerDLL_FolderName), AppDomain.CurrentDomain.BaseDirectory, false);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// Puts the sync manager installer (Installer\SyncManagerInstaller in the package) into the
        /// web application's SyncManagerExecutable folder, from which the web application offers it
        /// for download.
        /// </summary>
        public static void CreateSyncManagerPackage()
        {
            try
            {
                string source = Path.Combine(GetAppPath(), Common.Constants.SyncManagerInstallerFolder, Common.Constants.SyncManagerPackageFolder);
                string target = Path.Combine(Model.Installer.Instance.DestinationPath, Common.Constants.WebFolderName, "Application", "SyncManagerExecutable");
                DirectoryCopy(source, target, true);
                // The package's own wizard (a Custom install) reads its database server from here.
                Configure.WriteSyncConfigurationFile(target);
                Utility.SaveLogData("Sync manager package created in " + target);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// Writes the start command of the product's LocalDB instance into StartLocalDb.cmd in the
        /// user's Startup folder, so that the instance starts at logon. Nothing is written while the
        /// instance name is unknown.
        /// </summary>
        public static void EditLocalDbStartUpFile()
        {
            try
            {
                Model.Installer installer = Model.Installer.Instance;
                if (string.IsNullOrEmpty(installer.LocalDb_InstanceName) || string.IsNullOrEmpty(installer.UserStartupFolder))
                {
                    Utility.SaveLogData("LocalDB start file not written: instance or startup folder unknown.");
                    return;
                }

                if (string.IsNullOrEmpty(installer.LocalDbFilePath))
                {
                    DBSetup.CheckSqlLocalDBExeExists();
                }

                string startFile = Path.Combine(installer.UserStartupFolder, Common.Constants.StartLocalDB_FileName);
                File.WriteAllText(startFile, string.Format("\"{0}\" start \"{1}\"{2}", installer.LocalDbFilePath, installer.LocalDb_InstanceName, Environment.NewLine));
                Utility.SaveLogData("LocalDB start file written : " + startFile);
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
            }
        }
    }
}
