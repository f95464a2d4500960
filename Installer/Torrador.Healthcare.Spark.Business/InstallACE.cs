namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Installs the Microsoft Access Database Engine that the product's import and export use.
    /// </summary>
    public static class InstallACE
    {
        /// <summary>
        /// Runs the bundled AccessDatabaseEngine setup (the x64 one on 64-bit Windows) quietly and
        /// returns its exit code, or 1 when it is missing or cannot be started.
        /// </summary>
        public static int InstallAccessConnectivityEngine()
        {
            try
            {
                string fileName = Utility.Is64BitOperatingSystem() ? Common.Constants.ACE_FileName_64 : Common.Constants.ACE_FileName;
                string[] files = Directory.GetFiles(FileUtility.GetAppPath(), fileName, SearchOption.AllDirectories);
                if (files.Length == 0)
                {
                    Utility.SaveLogData(fileName + " not found");
                    return 1;
                }

                var startInfo = new ProcessStartInfo(files[0], "/quiet")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    Utility.SaveLogData("Access Database Engine setup exit code : " + process.ExitCode);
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
