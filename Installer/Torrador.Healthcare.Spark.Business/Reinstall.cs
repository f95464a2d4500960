/*
 * Reads the product's machine-wide registry key to tell whether an earlier install exists and to
 * rebuild its settings on the shared Model.Installer.Instance singleton. CheckPreviousInstalled
 * restores the install folder, version, product code and per-component options. VersionCheck
 * compares the stored version with ProductVersion through compareTo and sets at most one of
 * downgrade, repair or upgrade. Both methods read Is64bit to choose the registry view, so it must
 * be set before either runs. Both log any exception instead of throwing, keeping whatever fields
 * were already written.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Torrador.Healthcare.Spark.Business
{
    public static class Reinstall
    {
        /// <summary>
        /// Resets the component flags first, so a machine without the key reports nothing
        /// installed. Fields such as IsLocalDB, UserStartupFolder or HostName are not reset and
        /// keep their earlier values when their registry entries are absent.
        /// </summary>
        public static void CheckPreviousInstalled()
        {
            try
            {
                Model.Installer.Instance.IsSoftware = false;
                Model.Installer.Instance.IsDocument = false;
                Model.Installer.Instance.IsSyncManager = false;
                bool is64Bit = Model.Installer.Instance.Is64bit;
                Model.Installer installerinstance = Model.Installer.Instance;
                installerinstance.IsDesktop = false;
                RegistryKey registryKey;
                // On a 64-bit OS the key is read under Wow6432Node, the 32-bit registry view;
                // VersionCheck makes the same choice.
                if (is64Bit)
                    registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\3M_Spark");
                else
                    registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\3M_Spark");

                if (registryKey != null)
                {
                    // InstallFolder, Version and ProductID are required. If one is missing,
                    // GetValue returns null, ToString throws, and the catch block logs it with
                    // every later field left unread. MSI_ProductID set here is what
                    // RunMsi.UninstallMsi passes to msiexec /x.
                    installerinstance.DestinationPath = registryKey.GetValue("InstallFolder").ToString();
                    installerinstance.version = registryKey.GetValue("Version").ToString();
                    installerinstance.MSI_ProductID = registryKey.GetValue("ProductID").ToString();
                    // InstallerType is optional, so its presence is checked first. A differing
                    // type is only logged and does not stop the restore.
                    string installerType = registryKey.GetValueNames().Contains("InstallerType") ? registryKey.GetValue("InstallerType").ToString() : string.Empty;
                    if (!string.IsNullOrEmpty(installerType) && installerinstance.InstallerType != installerType)
                    {
                        Utility.SaveLogData("Previous Installer Type : " + installerType + " -- Current Installer Type : " + installerinstance.InstallerType + " \r\r Mismatch error !");
                    }

                    // Each known subkey marks one installed component. SparkSoftware and
                    // SyncManager both write IsDesktop, IsQuickLaunch and DBName, so whichever is
                    // visited later overwrites the other's values.
                    foreach (var item in registryKey.GetSubKeyNames())
                    {
                        if (item == "Documentation")
                        {
                            installerinstance.IsDocument = true;
                        }


                        if (item == "SparkSoftware")
                        {
                            Model.Installer.Instance.IsSoftware = true;
                            RegistryKey componentKey;
                            if (is64Bit)
                                componentKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\3M_Spark\SparkSoftware");
                            else
                                componentKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\3M_Spark\SparkSoftware");

                            string[] subkeyValues = componentKey.GetValueNames();

                            // Boolean options are stored as text and count as true only when they
                            // are exactly "True"; for example "true" or "1" yields false.
                            if (subkeyValues.Contains("DesktopIcon"))
                            {
                                installerinstance.IsDesktop = componentKey.GetValue("DesktopIcon").ToString() == "True";
                            }
                            if (subkeyValues.Contains("IsLocalDb"))
                            {
                                installerinstance.IsLocalDB = componentKey.GetValue("IsLocalDb").ToString() == "True";
                            }
                            if (subkeyValues.Contains("UserStartUpFolder"))
                            {
                                installerinstance.UserStartupFolder = componentKey.GetValue("UserStartUpFolder").ToString();
                            }
                            if (subkeyValues.Contains("QuickLaunchIcon"))
                            {
                                installerinstance.IsQuickLaunch = componentKey.GetValue("QuickLaunchIcon").ToString() == "True";
                            }
                            // These four values are read without a presence check, so a missing
                            // one throws and the remaining subkeys are skipped.
                            installerinstance.DBName = componentKey.GetValue("DatabaseServer").ToString();
                            installerinstance.OrganizationName = componentKey.GetValue("OrganizationName").ToString();
                            installerinstance.DomainName = componentKey.GetValue("Domain").ToString();
                            // Any mode other than exactly "Forms", such as "Windows", maps to
                            // LoginMode.Both.
                            installerinstance.LoginMode = componentKey.GetValue("AuthenticationMode").ToString() == "Forms" ? Common.LoginMode.Forms : Common.LoginMode.Both;
                        }
                        if (item == "SyncManager")
                        {
                            Model.Installer.Instance.IsSyncManager = true;
                            RegistryKey componentKey;
                            if (is64Bit)
                                componentKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\3M_Spark\SyncManager");
                            else
                                componentKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\3M_Spark\SyncManager");
                            var subkeyValues = componentKey.GetValueNames();
                            if (subkeyValues.Contains("DesktopIcon"))
                            {
                                installerinstance.IsDesktop = componentKey.GetValue("DesktopIcon").ToString() == "True";
                            }
                            if (subkeyValues.Contains("QuickLaunchIcon"))
                            {
                                installerinstance.IsQuickLaunch = componentKey.GetValue("QuickLaunchIcon").ToString() == "True";
                            }
                            if (subkeyValues.Contains("IpAddress"))
                            {
                                installerinstance.IP_Address = componentKey.GetValue("IpAddress").ToString();
                            }
                            installerinstance.DBName = componentKey.GetValue("DatabaseServer").ToString();
                            installerinstance.HostName = componentKey.GetValue("HostName").ToString();
                            // Convert.ToInt32 turns a missing value (null) into 0 rather than
                            // throwing, but a non-numeric string throws and is logged by the catch
                            // block.
                            installerinstance.CommonServicePortNo = Convert.ToInt32(componentKey.GetValue("CommonServicePort"));
                            installerinstance.DeviceServicePortNo = Convert.ToInt32(componentKey.GetValue("DeviceServicePort"));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);

            }
        }

        /// <summary>
        /// Clears all four state flags, so if the key is missing the installer sees a fresh
        /// install. If Version is missing, IsInstalled stays true and the other three stay false
        /// after the exception is logged.
        /// </summary>
        public static void VersionCheck()
        {
            try
            {
                Model.Installer.Instance.IsDowngrade = false;
                Model.Installer.Instance.IsInstalled = false;
                Model.Installer.Instance.IsUpgrade = false;
                Model.Installer.Instance.IsRepair = false;
                RegistryKey registryKey;
                if (Model.Installer.Instance.Is64bit)
                    registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\3M_Spark");
                else
                    registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\3M_Spark");
                if (registryKey != null)
                {
                    Model.Installer.Instance.IsInstalled = true;
                    string latestVersion = Model.Installer.Instance.ProductVersion;
                    string olderVersion = registryKey.GetValue("Version").ToString();
                    // compareTo returns 1 when ProductVersion is newer and 2 when it is older. It
                    // returns 0 when the versions are equal or cannot be compared, so an
                    // unparseable stored version is treated as a repair.
                    int retVal = compareTo(latestVersion, olderVersion);
                    if (retVal == 2)
                    {
                        Model.Installer.Instance.IsDowngrade = true;
                    }
                    if (retVal == 0)
                    {
                        Model.Installer.Instance.IsRepair = true;
                    }
                    if (retVal == 1)
                    {
                        Model.Installer.Instance.IsUpgrade = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);

            }
        }
        /// <summary>
        /// Compares dotted version strings part by part as integers. It returns 1 or 2 as the first
        /// differing part is newer or older, and 0 if no part differs. Empty or null input, or any
        /// part that int.Parse rejects, yields 0.
        /// </summary>
        public static int compareTo(string version, string olderVersion)
        {
            try
            {
                if (!string.IsNullOrEmpty(version) && !string.IsNullOrEmpty(olderVersion))
                {
                    string[] latestVersion = version.Split('.');
                    string[] oderVersion = olderVersion.Split('.');
                    // Each inner pass returns or breaks at its first step, so only the parts at
                    // the same index i are compared. Example: "2.1.0" against "2.0.5": at i=0, 2
                    // equals 2 and breaks; at i=1, 1 > 0 returns 1. Only indexes present in both
                    // strings are compared, so "2.1" against "2.1.3" returns 0.
                    for (int i = 0; i < oderVersion.Length; i++)
                    {
                        for (int j = i; j < latestVersion.Length; j++)
                        {

                            if (int.Parse(latestVersion[j]) > int.Parse(oderVersion[i]))
                            {

                                return 1;
                            }
                            else if (int.Parse(latestVersion[j]) < int.Parse(oderVersion[i]))
                            {
                                return 2;
                            }
                            else if (int.Parse(latestVersion[j]) == int.Parse(oderVersion[i]))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.SaveLogData(ex);

            }
            return 0;
        }
    }
}
