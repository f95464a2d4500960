namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using Microsoft.Win32;

    /// <summary>
    /// Windows versions the install steps tell apart, by the number CheckWindowsOS returns.
    /// </summary>
    public enum Windows
    {
        windows7 = 7
    }

    /// <summary>
    /// Brings the machine to what the product needs during the install: .NET Framework 4.5, IIS
    /// and the device drivers.
    /// </summary>
    public static class ValidatingEnvironment
    {
        /// <summary>
        /// Returns 7 (Windows.windows7) on Windows 7, the only version the install steps treat
        /// apart, and 0 on any other system.
        /// </summary>
        public static int CheckWindowsOS()
        {
            var os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 1 ? (int)Windows.windows7 : 0;
        }

        /// <summary>
        /// Returns 0 when .NET Framework 4.5 or later is installed (its Release value is 378389 or
        /// more), else 1.
        /// </summary>
        public static int CheckDotnet45()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
                {
                    return key != null && Convert.ToInt32(key.GetValue("Release", 0)) >= 378389 ? 0 : 1;
                }
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                return 1;
            }
        }

        /// <summary>
        /// Runs the .NET Framework setup bundled in the package (#DotNetFile) quietly. Returns 0
        /// when it succeeds (a needed restart included), else 1.
        /// </summary>
        public static int InstallDotNet45()
        {
            try
            {
                string setup = Directory.GetFiles(Path.Combine(FileUtility.GetAppPath(), Common.Constants.DotNetFolder), "*.exe", SearchOption.AllDirectories).FirstOrDefault();
                if (setup == null)
                {
                    Utility.SaveLogData(".NET Framework setup not found");
                    return 1;
                }

                int exitCode = RunHidden(setup, "/q /norestart");
                Utility.SaveLogData(".NET Framework setup exit code : " + exitCode);
                return exitCode == 0 || exitCode == 3010 ? 0 : 1;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                return 1;
            }
        }

        /// <summary>
        /// Enables the IIS features of this Windows version (the requirements file's command) with
        /// DISM. True when DISM ran.
        /// </summary>
        public static bool IIS_Install()
        {
            try
            {
                IAnalyzer analyzer = new AnalyzerFactory().CreateAnalyzer(AnalyzerType.Spark);
                analyzer.ValidateCurrentOS();
                return analyzer.EnableIISFeatures(FeatureType.IISFeatures).IsSuccess;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                return false;
            }
        }

        /// <summary>
        /// Whether IIS is installed: its version is in the registry.
        /// </summary>
        public static bool isIIS_Enabled()
        {
            try
            {
                return new AnalyzerFactory().CreateAnalyzer(AnalyzerType.Spark).ValidateIIS().IsSuccess;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                return false;
            }
        }

        /// <summary>
        /// Installs the FTDI, RNDIS and ADB drivers of the package (DriverInstall) with dpinst.
        /// </summary>
        public static void DriverInstall()
        {
            string driverRoot = Path.Combine(FileUtility.GetAppPath(), Common.Constants.DriverInstall_FolderName);
            string dpinst = GetDpinst(driverRoot);
            if (dpinst == null)
            {
                return;
            }

            foreach (string folderName in new[] { Common.Constants.FTDI_FolderName, Common.Constants.RNDIS_FolderName, Common.Constants.ADB_FolderName })
            {
                foreach (string folder in Directory.GetDirectories(driverRoot, folderName, SearchOption.AllDirectories))
                {
                    Utility.SaveLogData("Driver install " + folder + " exit code : " + RunHidden(dpinst, string.Format("/S /SE /SW /PATH \"{0}\"", folder)));
                }
            }
        }

        /// <summary>
        /// Removes the drivers installed by DriverInstall, by their .inf files, with dpinst.
        /// </summary>
        public static void DriverUninstall()
        {
            string driverRoot = Path.Combine(FileUtility.GetAppPath(), Common.Constants.DriverInstall_FolderName);
            string dpinst = GetDpinst(driverRoot);
            if (dpinst == null)
            {
                return;
            }

            foreach (string infName in new[] { Common.Constants.ftdibus_inf, Common.Constants.ftdiport_inf, Common.Constants.rndis_inf, Common.Constants.adb_inf })
            {
                foreach (string inf in Directory.GetFiles(driverRoot, infName, SearchOption.AllDirectories))
                {
                    Utility.SaveLogData("Driver uninstall " + inf + " exit code : " + RunHidden(dpinst, string.Format("/U \"{0}\" /S /D", inf)));
                }
            }
        }

        /// <summary>
        /// The dpinst tool in the driver folder's dpinst subfolder, or null (logged) when absent.
        /// </summary>
        private static string GetDpinst(string driverRoot)
        {
            string dpinstFolder = Path.Combine(driverRoot, Common.Constants.DPINST_FolderName);
            string dpinst = Directory.Exists(dpinstFolder) ? Directory.GetFiles(dpinstFolder, "*.exe", SearchOption.AllDirectories).FirstOrDefault() : null;
            if (dpinst == null)
            {
                Utility.SaveLogData("dpinst not found in " + dpinstFolder);
            }

            return dpinst;
        }

        /// <summary>
        /// Runs a program without a window, waits for it and returns its exit code.
        /// </summary>
        private static int RunHidden(string fileName, string arguments)
        {
            try
            {
                var startInfo = new ProcessStartInfo(fileName, arguments)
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
    }
}
