/*
 * Runs msiexec silently and synchronously to install, repair or uninstall the product MSI. Each
 * run writes a verbose log to a path built the same way from FileUtility and returns the msiexec
 * exit code to the caller. Install and repair find the package by searching the application folder
 * tree. Uninstall identifies the product by the code that Reinstall.CheckPreviousInstalled stored
 * in Model.Installer.Instance. Each method returns 1 when the package is not found or any
 * exception occurs, with the reason written through Utility.SaveLogData.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Torrador.Healthcare.Spark.Business
{
    public class RunMsi
    {
        public static int RunInstallerMsi()
        {
            string strInstallPath = string.Empty, strCmdLine = string.Empty, logFile = string.Empty;
            int nResult = 0;
            try
            {

                string strRunPath = FileUtility.GetAppPath();
                logFile = FileUtility.GetLogPath() + "\\" + FileUtility.GetLogMsifile();

                // Paths are wrapped in double quotes so msiexec reads a path containing spaces as
                // a single argument.
                logFile = string.Format("\"{0}\"", logFile);
                // Searches the application folder and all its subfolders. When several copies
                // exist, the loop below keeps only the first entry GetFiles returns.
                string[] fileNames = Directory.GetFiles(strRunPath, "Spark_SilentInstaller.msi", SearchOption.AllDirectories);
                if (fileNames.Length > 0)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        strInstallPath = fileNames[i];
                    }

                    strInstallPath = string.Format("\"{0}\"", strInstallPath);
                    // /i installs the package, /L*V writes a verbose log with all messages, and
                    // /quiet suppresses all UI.
                    strCmdLine = "/i " + strInstallPath + " /L*V " + logFile + " /quiet";

                    Utility.SaveLogData("strCmdLine:-" + strCmdLine);

                    // UseShellExecute must be false for CreateNoWindow to take effect.
                    ProcessStartInfo processStartInfo = new ProcessStartInfo
                    {
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        FileName = "msiexec.exe",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        Arguments = strCmdLine
                    };
                    var process = System.Diagnostics.Process.Start(processStartInfo);
                    // Blocks the calling thread until msiexec exits so that ExitCode can be read;
                    // 0 means success.
                    process.WaitForExit();
                    nResult = process.ExitCode;
                    process.Close();
                    return nResult;
                }

                Utility.SaveLogData("Msi file not found");
                // Returns 1 as this method's own failure value when no package was found.
                return 1;

            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                return 1;
            }
        }


        public static int RepairMsi()
        {
            try
            {

                string fileName = string.Empty, cmdLine = string.Empty, logFilePath = string.Empty;
                logFilePath = FileUtility.GetLogPath() + "\\" + FileUtility.GetLogMsifile();
                logFilePath = string.Format("\"{0}\"", logFilePath);
                string[] fileNames = Directory.GetFiles(FileUtility.GetAppPath(), "Spark_SilentInstaller.msi", SearchOption.AllDirectories);
                if (fileNames.Length > 0)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        fileName = fileNames[i];
                    }
                    fileName = string.Format("\"{0}\"", fileName);
                    // /fvomus runs a repair: v reruns from source and recaches the package, o
                    // replaces missing or older files, m and u rewrite machine and user registry
                    // entries, and s overwrites shortcuts.
                    cmdLine = "/fvomus " + fileName + " /L*V " + logFilePath + " /quiet";

                    ProcessStartInfo processStartInfo = new ProcessStartInfo
                    {
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        FileName = "msiexec.exe",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        Arguments = cmdLine
                    };
                    var process = System.Diagnostics.Process.Start(processStartInfo);
                    process.WaitForExit();
                    int returnValue = process.ExitCode;
                    process.Close();
                    // When the repair fails and the user-level SparkInstallerError variable
                    // contains CheckSameVersionUpgrade, the variable is cleared so that marker is
                    // not left for later runs. The ?? string.Empty keeps Contains from failing
                    // when the variable is unset.
                    if (returnValue != 0 && (Environment.GetEnvironmentVariable("SparkInstallerError", EnvironmentVariableTarget.User) ?? string.Empty).Contains("CheckSameVersionUpgrade"))
                    {
                        Environment.SetEnvironmentVariable("SparkInstallerError", string.Empty, EnvironmentVariableTarget.User);
                    }
                    return returnValue;
                }
                Utility.SaveLogData("Msi file not found");
                return 1;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                return 1;
            }
        }


        public static int UninstallMsi()
        {

            try
            {
                string cmdLine = string.Empty;
                string logFilePath = string.Empty;
                logFilePath = FileUtility.GetLogPath() + "\\" + FileUtility.GetLogMsifile();
                logFilePath = string.Format("\"{0}\"", logFilePath);
                // DELETEDB and DELETEDBARC are passed as public MSI properties: "1" when the
                // matching flag is set and "0" otherwise. For example, with only IsDeleteDB set
                // the command ends DELETEDB=1 DELETEDBARC=0.
                string deletedb = "0";
                string deletedbarc = "0";
                if (Model.Installer.Instance.IsDeleteDB)
                {
                    deletedb = "1";
                }
                if (Model.Installer.Instance.IsDeleteArcDB)
                {
                    deletedbarc = "1";
                }
                // /x uninstalls the product with the code in MSI_ProductID, which must already
                // have been filled in from the registry by CheckPreviousInstalled.
                cmdLine = "/x " + Model.Installer.Instance.MSI_ProductID + " /L*V " + logFilePath + " /quiet DELETEDB=" + deletedb + " DELETEDBARC=" + deletedbarc + "";

                ProcessStartInfo processStartInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    FileName = "msiexec.exe",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Arguments = cmdLine
                };
                var process = System.Diagnostics.Process.Start(processStartInfo);
                process.WaitForExit();
                int returnValue = process.ExitCode;
                process.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);
                return 1;
            }
        }
    }
}
