using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using System.ServiceProcess;
using System.Windows.Forms;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// To setup the database
    /// </summary>
    public static class DBSetup
    {
        /// <summary>
        /// CheckDBServer exists or not
        /// </summary>
        /// <returns>0- Has local server instance. 1- No local server instance</returns>
        public static int CheckDBServer()
        {
            // Returns 0 when the SQL Server key under HKLM exists and has a value named
            // InstalledInstances, whatever that value holds. It returns 1 when the key or the
            // value is missing, or when reading the registry throws. The value is matched only by
            // its name, using an exact, case-sensitive comparison, so an empty instance list still
            // counts as a local server.
            try
            {
                RegistryKey sqlServer = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server");
                if (sqlServer != null)
                {
                    foreach (string value in sqlServer.GetValueNames())
                    {
                        if (value == "InstalledInstances")
                        {
                            return 0;
                        }
                    }

                    return 1;
                }
                else
                {
                    return 1;
                }
            }
            catch (Exception e)
            {
                // A registry failure, such as missing read access, is logged and reported as "no
                // local server" instead of being thrown to the caller.
                Utility.SaveLogData(e);
                return 1;
            }
        } //CheckDBServer

        /// <summary>
        /// to check server instance of spark exists or not in registry
        /// </summary>
        /// <returns></returns>
        public static bool CheckServerInstanceExists()
        {
            // Returns true only when all of these hold in turn: InstalledInstances lists exactly
            // "SPARK", the SQL Server key has a SPARK subkey, that subkey has
            // MSSQLServer\CurrentVersion, and the CurrentVersion value has a major number of at
            // least 11. Each missing step leaves the result false. The loops never stop early, so
            // a later match cannot reset an earlier true.
            try
            {
                bool isInstanceExist = false;
                RegistryKey sqlServer = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server");
                if (sqlServer != null)
                {
                    foreach (string value in sqlServer.GetValueNames())
                    {
                        if (value == "InstalledInstances")
                        {
                            var instance = sqlServer.GetValue("InstalledInstances");

                            if (instance != null)
                            {
                                // The cast to string[] fits a multi-string registry value; a value
                                // of another type throws InvalidCastException, which the catch
                                // turns into false.
                                foreach (string i in (string[])instance)
                                {
                                    if (i == "SPARK")
                                    {
                                        foreach (string subkeys in sqlServer.GetSubKeyNames())
                                        {
                                            if (subkeys == "SPARK")
                                            {
                                                RegistryKey registryKeySqlServerLocaDB = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server\\SPARK");

                                                if (registryKeySqlServerLocaDB != null && registryKeySqlServerLocaDB.GetSubKeyNames().Contains("MSSQLServer"))
                                                {
                                                    RegistryKey registryKeySqlServerLocaDBMSSQLServer = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server\\SPARK\\MSSQLServer");

                                                    if (registryKeySqlServerLocaDBMSSQLServer != null && registryKeySqlServerLocaDBMSSQLServer.GetSubKeyNames().Contains("CurrentVersion"))
                                                    {
                                                        RegistryKey registryKeySqlServerLocaDBMSSQLServerCurrentVersion = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server\\SPARK\\MSSQLServer\\CurrentVersion");

                                                        // Only the text before the first dot is compared:
                                                        // "11.0.2100.60" gives 11 and passes, while
                                                        // "10.50.1600.1" gives 10 and fails. A major part
                                                        // that is not a number makes Convert.ToInt32 throw,
                                                        // and the method ends in the catch with false.
                                                        if (registryKeySqlServerLocaDBMSSQLServerCurrentVersion != null && registryKeySqlServerLocaDBMSSQLServerCurrentVersion.GetValueNames().Contains("CurrentVersion") && Convert.ToInt32(registryKeySqlServerLocaDBMSSQLServerCurrentVersion.GetValue("CurrentVersion").ToString().Split('.')[0]) >= 11)
                                                        {
                                                            isInstanceExist = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return isInstanceExist;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return false;
            }
        }  //CheckServerInstanceExists

        /// <summary>
        /// to get local server instance from registry
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLocalServerInstance()
        {
            // The list is created before the try, so a registry failure still returns the names
            // added so far, possibly none, instead of null.
            List<string> serverlist = new List<string>();

            try
            {
                RegistryKey sqlServer = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server");
                if (sqlServer != null)
                {
                    foreach (string value in sqlServer.GetValueNames())
                    {
                        if (value == "InstalledInstances")
                        {
                            var instance = sqlServer.GetValue("InstalledInstances");

                            if (instance != null)
                            {
                                foreach (string i in (string[])instance)
                                {
                                    // The default instance is addressed by the bare machine name,
                                    // so MSSQLSERVER becomes e.g. "PC01", while a named instance
                                    // SPARK becomes "PC01\SPARK". The comparison is
                                    // case-sensitive, so any other spelling of the default name is
                                    // treated as a named instance.
                                    if (i == "MSSQLSERVER")
                                    {
                                        serverlist.Add(Environment.MachineName);
                                    }
                                    else
                                    {
                                        serverlist.Add(Environment.MachineName + "\\" + i);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception eX)
            {
                Utility.SaveLogData(eX);
            }

            return serverlist;
        }  //GetLocalServerInstance

        /// <summary>
        /// check sql server 2012 instance has been installed or not
        /// </summary>
        /// <returns></returns>
        public static bool CheckSqlServer2012InstanceExists()
        {
            // Walks the values under Instance Names\SQL, using each value's data as the name of a
            // further subkey of the SQL Server key. That subkey's Setup\Version must have a major
            // number of at least 11. One qualifying instance is enough for true, though the loop
            // still visits the rest.
            try
            {
                bool isInstanceExist = false;
                RegistryKey sqlServer = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server");
                if (sqlServer != null && sqlServer.GetSubKeyNames().Contains("Instance Names"))
                {
                    RegistryKey instancenames = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server\\Instance Names");

                    if (instancenames != null && instancenames.GetSubKeyNames().Contains("SQL"))
                    {
                        RegistryKey sqlInstance = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server\\Instance Names\\SQL");

                        if (sqlInstance != null)
                        {
                            foreach (string key in sqlInstance.GetValueNames())
                            {
                                var sqlKey = sqlInstance.GetValue(key);
                                // GetValue returns object, and string concatenation uses its text,
                                // so a string value such as an instance id becomes the subkey path
                                // directly.
                                RegistryKey sqlInstanceVersion = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server\\" + sqlKey);

                                if (sqlInstanceVersion != null && sqlInstanceVersion.GetSubKeyNames().Contains("Setup"))
                                {
                                    RegistryKey sqlInstanceVersionCurrent = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server\\" + sqlKey + "\\Setup");

                                    // Same major-version rule as above: "12.0.2000.8" gives 12 and
                                    // qualifies, while "10.50.1600.1" gives 10 and does not. Text
                                    // that is not a number throws and ends in the catch with
                                    // false.
                                    if (sqlInstanceVersionCurrent != null && sqlInstanceVersionCurrent.GetValueNames().Contains("Version") && Convert.ToInt32(sqlInstanceVersionCurrent.GetValue("Version").ToString().Split('.')[0]) >= 11)
                                    {
                                        isInstanceExist = true;
                                    }
                                }
                            }
                        }
                    }
                }

                return isInstanceExist;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return false;
            }
        } //CheckSqlServer2012InstanceExists

        /// <summary>
        /// to check LocalDB exists in registry or not
        /// </summary>
        /// <returns></returns>
        public static bool CheckLocalDBExists()
        {
            // Reads the subkey names of the LocalDB "Installed Versions" key, each expected to be
            // a dotted version such as "11.0". True as soon as one of them passes the number test
            // below. A missing key at either level leaves the result false without an error.
            try
            {
                bool isLocalDBInstalled = false;
                RegistryKey registryKeySqlServerLocaDB = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Local DB");

                if (registryKeySqlServerLocaDB != null)
                {
                    if (registryKeySqlServerLocaDB.GetSubKeyNames().Contains("Installed Versions"))
                    {
                        RegistryKey registryKeySqlServerLocaDBVersions = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Local DB\\Installed Versions");

                        if (registryKeySqlServerLocaDBVersions != null)
                        {
                            // The dots are removed before the rest is parsed, so "11.0" becomes
                            // 110 and passes, while "12.0" becomes 120 and "13.0" becomes 130 and
                            // fail. A subkey name that is still not a number after that throws,
                            // and the whole method returns false even if another subkey had
                            // already passed.
                            foreach (string subKeys in registryKeySqlServerLocaDBVersions.GetSubKeyNames())
                            {
                                //To check if version is 11.0 or earlier
                                if (Convert.ToInt32(subKeys.Replace(".", string.Empty)) <= 110)
                                {
                                    isLocalDBInstalled = true;
                                }
                            }
                        }
                    }
                }

                return isLocalDBInstalled;
            }
            catch (Exception eX)
            {
                Utility.SaveLogData(eX);
                return false;
            }
        }  //CheckLocalDBExists

        /// <summary>
        /// to verify sql connection
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="DBAuth"></param>
        /// <returns></returns>
        public static bool VerifyConnection(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // Connects to master with a 30-second timeout and returns whether CheckConnection
            // could open the connection. It uses either the Windows identity of the installer
            // process or the given SQL login. Any exception is logged and gives false, including
            // ones that CheckConnection lets through.
            bool returnValue = false;

            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 30;
                // Under Windows authentication, UserName and Password are ignored entirely.
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }

                // The using block disposes the connection after the test; CheckConnection has
                // already closed it by then.
                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    if (connection.CheckConnection())
                    {
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
            }
            catch (Exception err)
            {
                Utility.SaveLogData(err);
            }

            return returnValue;
        }

        /// <summary>
        /// To Valdiate Connection
        /// </summary>
        /// <param name="connection">Connection Object</param>
        /// <returns>True if the connection can be opened</returns>
        public static bool CheckConnection(this SqlConnection connection)
        {
            // An extension method on SqlConnection: it opens the connection, reads its state and
            // closes it again, so the caller gets the connection back closed. Only SqlException is
            // caught here. An InvalidOperationException, for example from a connection that is
            // already open or has no connection string, passes through to the caller.
            try
            {
                Utility.SaveLogData("Inside of CheckConnectionMethod");
                Utility.SaveLogDataWihValues("Check value for connection:-", Convert.ToString(connection));
                // Convert.ToString turns a null connection into an empty string in the log line
                // above, so a null connection reaches this check and returns false before Open is
                // tried.
                if (connection == null)
                {
                    return false;
                }

                Utility.SaveLogData("Trying to open connetion.");
                connection.Open();
                Utility.SaveLogDataWihValues("Check value for Connection state:-", Convert.ToString(connection.State));
                bool canOpen = connection.State == ConnectionState.Open;
                Utility.SaveLogDataWihValues("Check value for canOpen:-", Convert.ToString(canOpen));
                // The connection is closed before returning so that the caller's using block or
                // pool gets it back closed; the state was read before this point.
                connection.Close();
                return canOpen;
            }
            catch (SqlException err)
            {
                Utility.SaveLogData(err);
                return false;
            }
        } //CheckConnection

        /// <summary>
        /// CheckServerVersion greater than SQL Server 2012
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="DBAuth"></param>
        /// <returns></returns>
        public static bool CheckServerVersion(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // Asks the server for SERVERPROPERTY('ProductVersion') and keeps only the major
            // number: "15.0.2000.5" gives "15" and true, while "10.50.6000.34" gives "10" and
            // false. The limit of 11 is the same one the registry checks use. The five-second
            // timeout bounds how long an unreachable server delays the answer. Any failure,
            // including a connection timeout, is logged and returns false.
            string Version = string.Empty;

            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 5;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }

                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = @"SELECT SERVERPROPERTY('ProductVersion')";
                    connection.Open();
                    Version = sqlCommand.ExecuteScalar().ToString();
                    connection.Close();
                }
                // If the version text had no dot, IndexOf returns -1 and Substring(0, -1) throws,
                // which the catch turns into false.
                Version = Version.Substring(0, Version.IndexOf("."));
                if (Convert.ToInt32(Version) >= 11)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception eX)
            {
                Utility.SaveLogData(eX);
                return false;
            }
        } //CheckServerVersion

        /// <summary>
        /// To check already database is present or not
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="DBAuth"></param>
        /// <returns></returns>
        public static bool CheckDatabaseExists(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // Counts the rows in sys.databases named either Constant.DBSparkDatabase or
            // Spark_Archive. Both databases must exist for true: a count of 2 passes, while 1
            // (only one present) or 0 fails.
            string DatabaseCount = string.Empty;
            string DatabaseName = string.Empty;
            bool isDatabaseExsist = false;
            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 5;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }

                DatabaseName = Constant.DBSparkDatabase;
                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = "select COUNT(*) from sys.databases where name in (" + "'" + DatabaseName + "'," + "'Spark_Archive'" + ")";
                    connection.Open();
                    DatabaseCount = sqlCommand.ExecuteScalar().ToString();
                    connection.Close();
                }

                if (!string.IsNullOrEmpty(DatabaseCount))
                {
                    if (Convert.ToInt32(DatabaseCount) >= 2)
                    {
                        isDatabaseExsist = true;
                    }
                }

                return isDatabaseExsist;
            }
            catch (SqlException err)
            {
                // Only SqlException is caught here, so other exceptions, such as a failed number
                // conversion, reach the caller.
                Utility.SaveLogData(err);
                return false;
            }
        }  //CheckDatabaseExists

        /// <summary>
        /// To check already database user is present or not
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="DBAuth"></param>
        /// <returns></returns>
        public static bool CheckSparkUserExists(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // Looks up the server login named SparkUser in syslogins. The result is true only when
            // exactly one row matches, and a count of 0 gives false. The query runs in master over
            // the connection built from the given credentials.
            string UserNameCount = string.Empty;
            bool isSparkUserExsist = false;
            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 5;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }

                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = "select COUNT(*) from syslogins where loginname='SparkUser'";
                    connection.Open();
                    UserNameCount = sqlCommand.ExecuteScalar().ToString();
                    connection.Close();
                }

                if (!string.IsNullOrEmpty(UserNameCount))
                {
                    if (Convert.ToInt32(UserNameCount) == 1)
                    {
                        isSparkUserExsist = true;
                    }
                }

                return isSparkUserExsist;
            }
            catch (SqlException err)
            {
                // Connection and query errors arrive as SqlException, are logged and read as
                // "login not found"; any other exception type propagates.
                Utility.SaveLogData(err);
                return false;
            }
        }  //CheckSparkUserExists

        /// <summary>
        /// check whether the spark user have dbowner permission or not.
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="DatabaseName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static bool CheckDbownerPermission(string ServerName, string DatabaseName, string UserName, string Password)
        {
            // Always uses SQL authentication with the given login and connects straight to
            // DatabaseName, so the check fails when that login cannot open the database at all.
            // IS_ROLEMEMBER('db_owner') returns 1 for members, 0 for non-members and NULL when the
            // context is not valid. A NULL comes back as DBNull, whose ToString is an empty
            // string, so it also yields false.
            string isDbOwner = string.Empty;

            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = DatabaseName;
                connectionString.UserID = UserName;
                connectionString.Password = Password;
                connectionString.ConnectTimeout = 10;

                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = "select is_rolemember('db_owner')";
                    connection.Open();
                    isDbOwner = sqlCommand.ExecuteScalar().ToString();
                    connection.Close();
                }

                if (!string.IsNullOrEmpty(isDbOwner))
                {
                    if (Convert.ToInt32(isDbOwner) != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (SqlException err)
            {
                // The password is logged as **** so that the log keeps the server, database and
                // login of the failed attempt without the secret.
                Utility.SaveLogData(string.Format("Connection String : Server = {0} , Database = {1} , UserName = {2} , Password = {3}", ServerName, DatabaseName, UserName, "****"));
                Utility.SaveLogData(err);
                return false;
            }
        }  //CheckDbownerPermission

        /// <summary>
        /// check whether the spark user have sysadmin permission or not.
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static bool CheckSysAdminRole(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // Works like the db_owner check but at server level: IS_SRVROLEMEMBER('sysadmin')
            // gives 1 for a sysadmin, 0 otherwise, and NULL, read as an empty string and so false,
            // for an unknown role. Unlike the db_owner check, it honours DBAuth, connects to
            // master and catches every exception type, not just SqlException.
            string isSysAdmin = string.Empty;

            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 5;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }
                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = @"SELECT IS_SRVROLEMEMBER('sysadmin')";
                    connection.Open();
                    isSysAdmin = sqlCommand.ExecuteScalar().ToString();
                    connection.Close();
                }
                if (!string.IsNullOrEmpty(isSysAdmin))
                {
                    if (Convert.ToInt32(isSysAdmin) != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception eX)
            {
                Utility.SaveLogData(eX);
                return false;
            }
        } //CheckSysAdminRole

        /// <summary>
        /// To install SqlLocalDB
        /// </summary>
        /// <returns>0- Success. 1- Failed</returns>
        public static int InstallSqlLocalDB()
        {
            // Installs LocalDB from an MSI shipped with the application and then creates the SPARK
            // LocalDB instance. Once msiexec succeeds, the result is CreateLocalDBInstance's 0 or
            // 1; a nonzero msiexec exit code gives 1 at once. When no MSI is found, or anything
            // throws, the process is ended instead of returning a result.
            try
            {
                Utility.SaveLogData("InstallSqlLocalDB");
                string finalFileNameToDownload = string.Empty;
                string arguments = string.Empty;

                // The MSI file name depends only on whether the operating system is 64-bit.
                if (Utility.Is64BitOperatingSystem())
                {
                    finalFileNameToDownload = "SqlLocalDB_x64.MSI";
                }
                else
                {
                    finalFileNameToDownload = "SqlLocaLDB_x86.MSI";
                }
                // The search recurses through every folder below the application path. With
                // several matches, the loop below keeps only the first entry that GetFiles
                // returned, at index 0.
                string[] getSQlLocalDBPath = Directory.GetFiles(FileUtility.GetAppPath(), finalFileNameToDownload, SearchOption.AllDirectories);
                string filePath = string.Empty;
                if (getSQlLocalDBPath.Length > 0)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        filePath = getSQlLocalDBPath[i];
                    }

                    // The path is wrapped in quotes because it becomes part of a command line and
                    // may contain spaces.
                    filePath = string.Format("\"{0}\"", filePath);
                    string installOption = @" /passive IACCEPTSQLLOCALDBLICENSETERMS=YES";
                    // cmd /C runs msiexec and exits with msiexec's exit code, which WaitForExit
                    // and ExitCode then read. /passive shows only a progress bar, and the licence
                    // property accepts the terms, so no dialog waits for input.
                    arguments = @"/C msiexec /i " + filePath + installOption;
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.CreateNoWindow = true;
                    psi.UseShellExecute = false;
                    psi.FileName = "CMD.exe";
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.Arguments = arguments;
                    Process proc = System.Diagnostics.Process.Start(psi);
                    proc.WaitForExit();
                    int exitCode = proc.ExitCode;
                    proc.Close();

                    if (exitCode != 0)
                    {
                        return 1;
                    }
                    else
                    {
                        Utility.SaveLogData("SqlLocalDB installed successfully.");
                        // The new version may not be in the registry right away, so it is polled:
                        // once here and at most five more times in the loop, with no pause between
                        // checks. The loop ends on success or when loopCounter passes 5, and the
                        // method goes on in both cases.
                        bool isLocalDBExists = CheckLocalDBExists();
                        int loopCounter = 1;
                        while (!isLocalDBExists)
                        {
                            isLocalDBExists = CheckLocalDBExists();
                            loopCounter++;
                            if (loopCounter > 5)
                            {
                                break;
                            }
                        }

                        // CheckSqlLocalDBExeExists also stores the tool path in
                        // Installer.Instance.LocalDbFilePath. If the tool is not found, the method
                        // waits five seconds once and carries on, and CreateLocalDBInstance looks
                        // the path up again.
                        if (!CheckSqlLocalDBExeExists())
                        {
                            Utility.SaveLogData("SqlLocalDb.exe not present.");
                            System.Threading.Thread.Sleep(5000);
                        }

                        return CreateLocalDBInstance();
                    }
                }
                else
                {
                    // With no MSI to run, the thread's message loop is ended and the process exits
                    // with code 0. Environment.Exit does not return, so the caller never gets a
                    // value from this branch.
                    Application.ExitThread();
                    System.Environment.Exit(0);
                    return 1;
                }
            }
            catch (Exception e)
            {
                // An exception anywhere in the install is handled the same way: it is logged, and
                // then the process ends with exit code 0.
                Utility.SaveLogData(e);
                Application.ExitThread();
                System.Environment.Exit(0);
                return 1;
            }
        }  //InstallSqlLocalDB

        /// <summary>
        /// To Create LocalDB instance
        /// </summary>
        /// <returns>0- Success. 1- Failed</returns>
        private static int CreateLocalDBInstance()
        {
            // Runs SqlLocalDB.exe with the arguments create "SPARK" -s, which creates an instance
            // named SPARK and starts it. The tool's output and error text are only logged. The
            // method returns 0 whatever the tool's exit code was, and 1 only when starting the
            // process or reading its streams throws.
            try
            {
                Utility.SaveLogData("CreateLocalDBInstance");
                // The tool path is resolved lazily: if no earlier call stored it,
                // CheckSqlLocalDBExeExists reads it from the registry into
                // Installer.Instance.LocalDbFilePath. That call's own result is ignored, so a path
                // that is still unresolved shows up as an exception when the process starts, and
                // the method returns 1.
                if (string.IsNullOrEmpty(Installer.Instance.LocalDbFilePath))
                {
                    CheckSqlLocalDBExeExists();
                }

                string Localdbfilepath = String.Format("\"{0}\"", Installer.Instance.LocalDbFilePath);
                string instanceName = "create \"SPARK\" -s";
                Utility.SaveLogData(Localdbfilepath);
                Process proc = new Process();
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.FileName = Localdbfilepath;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.Arguments = instanceName;
                proc = System.Diagnostics.Process.Start(psi);
                // Standard output is read to the end before standard error, and both are read
                // before WaitForExit, so this call blocks until the tool closes its output.
                string output = proc.StandardOutput.ReadToEnd();
                string errOut = proc.StandardError.ReadToEnd();
                proc.WaitForExit();
                proc.Close();

                if (!string.IsNullOrEmpty(output))
                {
                    Utility.SaveLogData(string.Format("Output = {0}", output));
                }

                if (!string.IsNullOrEmpty(errOut))
                {
                    Utility.SaveLogData(string.Format("Error = {0}", errOut));
                }

                return 0;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return 1;
            }
        }  //CreateLocalDBInstance

        /// <summary>
        /// to successfully install LocalDB
        /// To check registry
        /// CheckSqlLocalDBExeExists
        /// </summary>
        /// <returns></returns>
        public static bool CheckSqlLocalDBExeExists()
        {
            // Works out where SqlLocalDB.exe is from the InstanceAPIPath value of the LocalDB 11.0
            // registry entry. When the file exists, it stores the path in
            // Installer.Instance.LocalDbFilePath for the LocalDB commands in this class and
            // returns true. Only version 11.0 is examined. When any key, value or the file is
            // missing, it returns false and leaves the stored path as it was.
            try
            {
                Utility.SaveLogData("CheckSqlLocalDBExeExists");
                string localDbFilePath = string.Empty;
                bool returnValue = false;
                RegistryKey registryKeySqlServerLocaDB = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Local DB");
                if (registryKeySqlServerLocaDB != null && registryKeySqlServerLocaDB.GetSubKeyNames().Contains("Installed Versions"))
                {
                    RegistryKey registryKeySqlServerLocaDBVersions = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Local DB\\Installed Versions");
                    if (registryKeySqlServerLocaDBVersions != null && registryKeySqlServerLocaDBVersions.GetSubKeyNames().Contains("11.0"))
                    {
                        RegistryKey registryKeySqlServerLocaDBVersionsVer = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Local DB\\Installed Versions\\11.0");
                        if (registryKeySqlServerLocaDBVersionsVer != null)
                        {
                            foreach (string key in registryKeySqlServerLocaDBVersionsVer.GetValueNames())
                            {
                                if (key == "InstanceAPIPath")
                                {
                                    var instanceApi = registryKeySqlServerLocaDBVersionsVer.GetValue("InstanceAPIPath");
                                    if (instanceApi != null)
                                    {
                                        localDbFilePath = instanceApi.ToString();
                                        // Every "LocalDB" in the API path becomes "Tools", and the
                                        // file name is dropped. For example,
                                        // "...\110\LocalDB\Binn\SqlUserInstance.dll" becomes
                                        // "...\110\Tools\Binn", and then "\SqlLocalDB.exe" is
                                        // added. Replace is case-sensitive, so a path spelled
                                        // another way stays as it is and the File.Exists check
                                        // below fails.
                                        localDbFilePath = Path.GetDirectoryName(localDbFilePath.Replace("LocalDB", "Tools"));
                                        localDbFilePath += "\\SqlLocalDB.exe";
                                        if (File.Exists(localDbFilePath))
                                        {
                                            // This shared field is what CreateLocalDBInstance,
                                            // LocalDBInfo, StartLocalDb, StopLocalDb and
                                            // ShareLocalDb run; it is set only when the file was
                                            // found.
                                            Installer.Instance.LocalDbFilePath = localDbFilePath;
                                            returnValue = true;
                                            Utility.SaveLogData("SqlLocalDB file path : " + Installer.Instance.LocalDbFilePath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return returnValue;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return false;
            }
        } //CheckSqlLocalDBExeExists

        /// <summary>
        /// to check spark server instance exists or not
        /// </summary>
        /// <param name="InstanceName"></param>
        /// <returns></returns>
        public static bool CheckSparkInstanceExists(string InstanceName)
        {
            // Returns true when InstalledInstances lists a name equal to InstanceName. The
            // comparison is case-sensitive, so "spark" does not match "SPARK". Missing keys give
            // false, and registry errors are logged and also give false.
            try
            {
                bool isInstanceExist = false;
                RegistryKey sqlServer = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MICROSOFT\\Microsoft SQL Server");
                if (sqlServer != null)
                {
                    foreach (string value in sqlServer.GetValueNames())
                    {
                        if (value == "InstalledInstances")
                        {
                            var instance = sqlServer.GetValue("InstalledInstances");

                            if (instance != null)
                            {
                                foreach (string i in (string[])instance)
                                {
                                    if (i == InstanceName)
                                    {
                                        isInstanceExist = true;
                                    }
                                }
                            }
                        }
                    }
                }

                return isInstanceExist;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return false;
            }
        }

        /// <summary>
        /// To install SQL Server Express
        /// </summary>
        /// <returns>0- Success. 1- Failed</returns>
        public static int InstallSQL()
        {
            // Picks an instance name that is not yet installed and records it in
            // Installer.Instance.ServerInstanceName. It then runs the bundled SQL Server Express
            // setup silently and returns 0 on exit code 0, 1 otherwise. As in InstallSqlLocalDB, a
            // missing setup file or an exception ends the whole process.
            try
            {
                string instanceNametoInstall = "SPARK";
                bool isInstanceExists = CheckSparkInstanceExists(instanceNametoInstall);

                if (isInstanceExists)
                {
                    int Counter = 1;
                    // Counter stays 1, so each pass adds "1" to the current name: SPARK is tried,
                    // then SPARK1, then SPARK11, and so on until CheckSparkInstanceExists finds no
                    // installed instance with that name.
                    while (isInstanceExists)
                    {
                        instanceNametoInstall += Counter.ToString();
                        isInstanceExists = CheckSparkInstanceExists(instanceNametoInstall);
                    }
                }

                // The name is stored before setup runs, so later steps see the chosen name even
                // when setup then fails.
                Installer.Instance.ServerInstanceName = instanceNametoInstall;

                string finalFileNameToDownload = string.Empty;
                string arguments = string.Empty;
                if (Utility.Is64BitOperatingSystem())
                {
                    finalFileNameToDownload = "SQLEXPR_x64_ENU.exe";
                }
                else
                {
                    finalFileNameToDownload = "SQLEXPR_x64_ENU.exe";
                }

                // The setup file is searched for recursively below the application path, and the
                // loop below keeps the first match at index 0.
                string[] SqlSetupPath = Directory.GetFiles(FileUtility.GetAppPath(), finalFileNameToDownload, SearchOption.AllDirectories);
                string filePath = string.Empty;
                if (SqlSetupPath.Length > 0)
                {
                    for (int i = 0; i < 1; i++)
                    {
                        filePath = SqlSetupPath[i];
                    }

                    filePath = string.Format("\"{0}\"", filePath);
                    // The options install only the database engine feature under the chosen
                    // instance name, with no UI (/Q) and the pending-reboot rule skipped. The
                    // service starts automatically under the Network Service account. Local
                    // Administrators and the current user become sysadmins. Named pipes and TCP
                    // are enabled, and SQL logins are allowed with an sa password. The licence is
                    // accepted on the command line.
                    string installOption = @"/Q /SkipRules=RebootRequiredCheck /ACTION=install /UpdateEnabled=False /FEATURES=SQL /INSTANCENAME=" + instanceNametoInstall + " /SQLSVCSTARTUPTYPE=Automatic /SQLSVCACCOUNT=\"NT AUTHORITY\\NETWORK SERVICE\" /SQLSYSADMINACCOUNTS=\"BUILTIN\\ADMINISTRATORS\" " + @"/ADDCURRENTUSERASSQLADMIN=true /NPENABLED=""1"" /TCPENABLED=""1"" /SECURITYMODE=SQL /SAPWD=""<sa-password>"" /IACCEPTSQLSERVERLICENSETERMS /RSINSTALLMODE=""DefaultNativeMode""";
                    // The regex replaces whatever stands between the quotes after /SAPWD= with
                    // ****, so the logged command line keeps every option except the sa password.
                    Utility.SaveLogData(filePath + " " + System.Text.RegularExpressions.Regex.Replace(installOption, "/SAPWD=\"[^\"]*\"", "/SAPWD=\"****\""));
                    Process myProcess = new Process();
                    // UseShellExecute is false, so the path is started directly as an executable
                    // and the options are passed as its arguments.
                    myProcess.StartInfo = new ProcessStartInfo(filePath, installOption);
                    myProcess.StartInfo.UseShellExecute = false;
                    myProcess.Start();
                    myProcess.WaitForExit();
                    int exitCode = myProcess.ExitCode;
                    myProcess.Close();

                    if (exitCode != 0)
                    {
                        // The exit code is logged in hexadecimal: 3010 is written as "BC2", and a
                        // negative code such as -1 appears in two's complement as "FFFFFFFF". The
                        // text after the colon is always empty here.
                        string hexValue = exitCode.ToString("X");

                        string resultMessage = string.Empty;
                        Utility.SaveLogData(hexValue + " : " + resultMessage);

                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    // With no setup file, the process ends with code 0 in the same way as the
                    // LocalDB installer does.
                    Application.ExitThread();
                    System.Environment.Exit(0);
                    return 1;
                }
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                Application.ExitThread();
                System.Environment.Exit(0);
                return 1;
            }
        }  //InstallSQL

        /// <summary>
        /// create scripts
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="SQLAuthetication"></param>
        /// <returns></returns>
        public static int Scripts_CreateDatabase(string ServerName, SQLAuthentication SQLAuthetication)
        {
            // Runs every .sql file under Scripts\CreateDatabase, subfolders included, against
            // master in sorted order, with a new SMO connection for each file. Returns 0 when all
            // files ran or when the folder does not exist. It returns 1 at the first script that
            // throws; scripts that already ran stay applied, and the later ones are not attempted.
            try
            {
                Utility.SaveLogData("Inside of Scripts_CreateDatabase Method");
                string RootFolderPath = FileUtility.GetAppPath() + @"\Scripts\CreateDatabase";
                Utility.SaveLogDataWihValues("Scripts_CreateDatabaseMethod: RootFolderPath:-", Convert.ToString(RootFolderPath));

                if (Directory.Exists(RootFolderPath))
                {
                    Utility.SaveLogData("Scripts_CreateDatabaseMethod Directory Exists for Root folder");
                    string[] files = Directory.GetFiles(RootFolderPath, "*.sql", SearchOption.AllDirectories);

                    string connectionStringWithIntegratedSecurity =
                    @"Data Source={0};Initial Catalog={1};Integrated Security=SSPI;";

                    string connectectionStringWithUsernamepassword =
                        @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";

                    //Arrange the files in the ascending order
                    Array.Sort(files, StringComparer.InvariantCulture);
                    // The sort compares full paths as culture-invariant text, so subfolder names
                    // affect the order and numbers compare as text. "02_Tables.sql" comes before
                    // "10_Views.sql", but "2_Tables.sql" would come after "10_Views.sql".
                    foreach (var item in files)
                    {
                        //Read the specific script file
                        FileInfo fl = new FileInfo(item);
                        // The whole file is read into one string. SMO's
                        // ServerConnection.ExecuteNonQuery splits it at GO lines, so a script may
                        // hold several batches.
                        string scriptContent = fl.OpenText().ReadToEnd();

                        //Connect to SQL Server and execute the script
                        SqlConnection conn;
                        // Windows authentication uses the installer's identity. Otherwise the
                        // login comes from Installer.Instance.DBUserName and DBPassword, since
                        // this method has no credential parameters.
                        if (SQLAuthetication == SQLAuthentication.WindowsAuthentication)
                        {
                            conn = new SqlConnection(string.Format(connectionStringWithIntegratedSecurity, ServerName, "master"));
                            // This logged string holds no password; the SQL-login branch below
                            // logs **** in its place.
                            Utility.SaveLogData(string.Format(connectionStringWithIntegratedSecurity, ServerName, "master"));
                        }
                        else
                        {
                            conn = new SqlConnection(string.Format(connectectionStringWithUsernamepassword, ServerName, "master", Installer.Instance.DBUserName, Installer.Instance.DBPassword));
                            Utility.SaveLogData(string.Format(connectectionStringWithUsernamepassword, ServerName, "master", Installer.Instance.DBUserName, "****"));
                        }

                        Utility.SaveLogDataWihValues("Scripts_CreateDatabaseMethod: SQLConnection value:-", Convert.ToString(conn));
                        Server server = new Server(new ServerConnection(conn));
                        Utility.SaveLogDataWihValues("Scripts_CreateDatabaseMethod: Server value:-", Convert.ToString(server));
                        // StatementTimeout is in seconds, so each batch may run for up to 100
                        // seconds before it fails with an exception.
                        server.ConnectionContext.StatementTimeout = 100;
                        server.ConnectionContext.ExecuteNonQuery(scriptContent);
                        string scriptName = fl.Name;
                        Utility.SaveLogData("Script file executed : " + scriptName);
                    }
                }

                return 0;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return 1;
            }
        } //Scripts_CreateDatabase

        /// <summary>
        /// to create database object scripts
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="DatabaseName"></param>
        /// <returns></returns>
        public static int Scripts_CreateDatabaseObjects(string ServerName, string DatabaseName)
        {
            // Runs the same kind of loop as Scripts_CreateDatabase, but over
            // Scripts\CreateDatabaseObjects. It connects directly to DatabaseName as the fixed
            // Spark login from Constant instead of with the installer's credentials, so that
            // database and login must already exist. No statement timeout is set, so SMO's default
            // applies. A missing folder also returns 0.
            try
            {
                string RootFolderPath = FileUtility.GetAppPath() + @"\Scripts\CreateDatabaseObjects";

                if (Directory.Exists(RootFolderPath))
                {
                    string[] files = Directory.GetFiles(RootFolderPath, "*.sql", SearchOption.AllDirectories);

                    string connectectionStringWithUsernamepassword = @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";

                    //Arrange the files in the ascending order
                    Array.Sort(files, StringComparer.InvariantCulture);
                    foreach (var item in files)
                    {
                        //Read the specific script file
                        FileInfo fl = new FileInfo(item);
                        string scriptContent = fl.OpenText().ReadToEnd();

                        ////Connect to SQL Server and execute the script
                        SqlConnection conn;
                        // This connection string carries the Spark login's password and, unlike
                        // the other runner, is not logged.
                        conn = new SqlConnection(string.Format(connectectionStringWithUsernamepassword, ServerName, DatabaseName, Constant.DBSparkUserName, Constant.DBSparkUserPassword));

                        Server server = new Server(new ServerConnection(conn));
                        server.ConnectionContext.ExecuteNonQuery(scriptContent);
                        string scriptName = fl.Name;
                        Utility.SaveLogData("Script file executed : " + scriptName);
                    }
                }

                return 0;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return 1;
            }
        }  //Scripts_CreateDatabaseObjects

        /// <summary>
        /// to create localdb scripts
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="SQLAuthetication"></param>
        /// <returns></returns>
        public static int Scripts_LocalDb(string ServerName, SQLAuthentication SQLAuthetication)
        {
            // Runs the .sql files under Scripts\LocalDbScripts against master in either
            // authentication mode, with a new SMO connection per file. Unlike the other two
            // runners, the list is not sorted, so the files run in the order Directory.GetFiles
            // returns them, which the method does not fix. The first failing script ends the run
            // with 1.
            try
            {
                string RootFolderPath = FileUtility.GetAppPath() + @"\Scripts\LocalDbScripts";

                if (Directory.Exists(RootFolderPath))
                {
                    string[] files = Directory.GetFiles(RootFolderPath, "*.sql", SearchOption.AllDirectories);

                    string connectionStringWithIntegratedSecurity =
                    @"Data Source={0};Initial Catalog={1};Integrated Security=SSPI;";

                    string connectectionStringWithUsernamepassword = 
                        @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";

                    foreach (var item in files)
                    {
                        ////Read the specific script file
                        FileInfo fl = new FileInfo(item);
                        string scriptContent = fl.OpenText().ReadToEnd();

                        ////connect to sql server and execute the script
                        SqlConnection conn;
                        if (SQLAuthetication == SQLAuthentication.WindowsAuthentication)
                        {
                            conn = new SqlConnection(string.Format(connectionStringWithIntegratedSecurity, ServerName, "master"));
                        }
                        else
                        {
                            // As in Scripts_CreateDatabase, the SQL login comes from
                            // Installer.Instance and not from parameters.
                            conn = new SqlConnection(string.Format(connectectionStringWithUsernamepassword, ServerName, "master", Installer.Instance.DBUserName, Installer.Instance.DBPassword));
                        }

                        Server server = new Server(new ServerConnection(conn));
                        server.ConnectionContext.ExecuteNonQuery(scriptContent);
                        string scriptName = fl.Name;
                        Utility.SaveLogData("Script file executed : " + scriptName);
                    } 
                }

                return 0;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return 1;
            }
        }  //Scripts_LocalDb

        /// <summary>
        /// to Execute database sp SP
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static bool Execute_CreateDatabaseSP(SqlConnection connection)
        {
            // Calls the stored procedure named by Constant.DBCreateDatabaseSP, with @DatabasePath
            // set to a data folder under the machine-wide application data directory. The folder
            // is created first if needed. The connection must already be open, since this method
            // never opens it; an unopened connection makes ExecuteNonQuery throw, which is logged
            // and returns false.
            bool returnValue = false;
            try
            {
                string defaultDatapath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\3M_CleanTraceDatabase";
                if (!Directory.Exists(defaultDatapath))
                {
                    Directory.CreateDirectory(defaultDatapath);
                }

                // The using block disposes the caller's connection when this method ends, on
                // success or failure, so the caller cannot use it afterwards.
                using (connection)
                {
                    SqlCommand command = new SqlCommand(Constant.DBCreateDatabaseSP, connection);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new SqlParameter("@DatabasePath", defaultDatapath));

                    command.ExecuteNonQuery();
                    returnValue = true;
                    Utility.SaveLogData("Created database successfully.");
                }
            }
            catch (Exception err)
            {
                Utility.SaveLogData(err);
            }

            return returnValue;
        } //Execute_CreateDatabaseSP

        /// <summary>
        /// create Organization Data
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="DatabaseName"></param>
        /// <returns></returns>
        public static bool CreateOrganizationData(string ServerName, string DatabaseName)
        {
            // Seeds the first organisation and its first user through the AddOrganizationData
            // procedure, connecting to DatabaseName as the Spark login from Constant. The values
            // come from Installer.Instance. A new random initial password is generated for the
            // user and passed only to the procedure, with no copy kept here. Returns true once the
            // procedure has run, and false if anything throws.
            string LocalSqlConnectectionStringWithUsernamepassword =
                  @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";

            bool returnValue = false;

            try
            {
                string generateInitialPassword = EncryptionHelper.GenerateRandomPass();

                using (SqlConnection connection = new SqlConnection(string.Format(LocalSqlConnectectionStringWithUsernamepassword, ServerName, DatabaseName, Constant.DBSparkUserName, Constant.DBSparkUserPassword)))
                {
                    connection.Open();
                    SqlCommand command = new SqlCommand("AddOrganizationData", connection);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new SqlParameter(Constant.DBOrganizationNameSPParameter, Installer.Instance.CompanyName));

                    // The login mode decides three parameters together. In Standard mode the
                    // domain is empty, and both the login name and the email are the email
                    // address. In any other mode the domain is DomainName, the login name is
                    // UserName and the email is empty.
                    if (Installer.Instance.LoginMode == LoginMode.Standard)
                    {
                        command.Parameters.Add(new SqlParameter(Constant.DBDomainNameSPParameter, string.Empty));
                    }
                    else
                    {
                        command.Parameters.Add(new SqlParameter(Constant.DBDomainNameSPParameter, Installer.Instance.DomainName));
                    }
                    
                    command.Parameters.Add(new SqlParameter(Constant.DBOrganizationLocaleSPParameter, Installer.Instance.PreferedLocale));
                    command.Parameters.Add(new SqlParameter(Constant.DBFirstNameSPParameter, Installer.Instance.FirstName));
                    command.Parameters.Add(new SqlParameter(Constant.DBLastNameSPParameter, Installer.Instance.LastName));

                    if (Installer.Instance.LoginMode == LoginMode.Standard)
                    {
                        command.Parameters.Add(new SqlParameter(Constant.DBLoginNameSPParameter, Installer.Instance.EmailAddress));
                    }
                    else
                    {
                        command.Parameters.Add(new SqlParameter(Constant.DBLoginNameSPParameter, Installer.Instance.UserName));
                    }
                    
                    if (Installer.Instance.LoginMode == LoginMode.Standard)
                    {
                        command.Parameters.Add(new SqlParameter("@Email", Installer.Instance.EmailAddress));
                    }
                    else
                    {
                        command.Parameters.Add(new SqlParameter("@Email", string.Empty));
                    }
                
                    command.Parameters.Add(new SqlParameter("@LoginPass", generateInitialPassword));

                    command.ExecuteNonQuery();

                    returnValue = true;
                    connection.Close();
                    Utility.SaveLogData("Organization added successfully.");
                }
            }
            catch (Exception err)
            {
                Utility.SaveLogData(err);
            }

            return returnValue;
        }  //CreateOrganizationData

        /// <summary>
        /// to get Application Information
        /// </summary>
        /// <returns></returns>
        public static bool GetApplicationInformation()
        {
            // Reads the newest ApplicationInformation row, the one with the highest Id, from the
            // Spark database and copies the host name, IP address and both service ports into
            // Installer.Instance. Installer.Instance.DBName is used as the data source, for
            // example the LocalDB pipe name that GetExistingLocalDb_NamedPipe stores there.
            // Returns true only when a row exists and its uninstall flag is false.
            string LocalSqlConnectectionStringWithUsernamepassword =
                  @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";

            bool returnValue = false;

            try
            {
                using (SqlConnection connection = new SqlConnection(string.Format(LocalSqlConnectectionStringWithUsernamepassword, Installer.Instance.DBName, Constant.DBSparkDatabase, Constant.DBSparkUserName, Constant.DBSparkUserPassword)))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand("SELECT * FROM ApplicationInformation WHERE Id = (SELECT TOP 1 Id FROM ApplicationInformation ORDER BY Id DESC)", connection))
                    {
                        command.CommandType = CommandType.Text;

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            // With no rows, Installer.Instance stays unchanged and the result is
                            // false. A NULL in any column read below throws, and the fields
                            // assigned before it stay set.
                            if (reader.Read())
                            {
                                Installer.Instance.HostName = reader.GetString(reader.GetOrdinal(Constant.DBHostName));
                                Installer.Instance.IP_Address = reader.GetString(reader.GetOrdinal(Constant.DBIpAddress));
                                // The port columns are read with GetInt16, so they must be
                                // smallint; any other column type makes it throw
                                // InvalidCastException, and the method returns false.
                                Installer.Instance.CommonServicePortNo = (int)reader.GetInt16(reader.GetOrdinal(Constant.DBCommonServicePort));
                                Installer.Instance.DeviceServicePortNo = (int)reader.GetInt16(reader.GetOrdinal(Constant.DBDeviceServicePort));
                                // When the uninstall flag is true, the values have still been
                                // copied, but the method returns false.
                                if (!reader.GetBoolean(reader.GetOrdinal(Constant.DBIsUninstall)))
                                {
                                    returnValue = true;
                                }
                            }
                        }
                    }

                    connection.Close();
                    Utility.SaveLogData("Read Sync Manager Details successfully.");
                }
            }
            catch (Exception err)
            {
                Utility.SaveLogData(err);
            }

            return returnValue;
        }  //GetApplicationInformation

        /// <summary>
        /// to get Application Information
        /// </summary>
        /// <returns></returns>
        public static bool GetApplicationInformation(string dBName)
        {
            // Same as the parameterless overload, except that the data source comes from dBName
            // instead of Installer.Instance.DBName. It still writes what it reads into
            // Installer.Instance and returns true only for a row whose uninstall flag is false.
            string LocalSqlConnectectionStringWithUsernamepassword =
                  @"Data Source={0};Initial Catalog={1};User ID={2};Password={3}";

            bool returnValue = false;

            try
            {
                using (SqlConnection connection = new SqlConnection(string.Format(LocalSqlConnectectionStringWithUsernamepassword, dBName, Constant.DBSparkDatabase, Constant.DBSparkUserName, Constant.DBSparkUserPassword)))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand("SELECT * FROM ApplicationInformation WHERE Id = (SELECT TOP 1 Id FROM ApplicationInformation ORDER BY Id DESC)", connection))
                    {
                        command.CommandType = CommandType.Text;

                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                Installer.Instance.HostName = reader.GetString(reader.GetOrdinal(Constant.DBHostName));
                                Installer.Instance.IP_Address = reader.GetString(reader.GetOrdinal(Constant.DBIpAddress));
                                Installer.Instance.CommonServicePortNo = (int)reader.GetInt16(reader.GetOrdinal(Constant.DBCommonServicePort));
                                Installer.Instance.DeviceServicePortNo = (int)reader.GetInt16(reader.GetOrdinal(Constant.DBDeviceServicePort));
                                if (!reader.GetBoolean(reader.GetOrdinal(Constant.DBIsUninstall)))
                                {
                                    returnValue = true;
                                }
                            }
                        }
                    }

                    connection.Close();
                    Utility.SaveLogData("Read Sync Manager Details successfully.");
                }
            }
            catch (Exception err)
            {
                Utility.SaveLogData(err);
            }

            return returnValue;
        }  //GetApplicationInformation
        
        /// <summary>
        /// to get localdb name
        /// </summary>
        /// <param name="InstanceName"></param>
        /// <returns></returns>
        public static string LocalDBInfo(string InstanceName)
        {
            // Runs "SqlLocalDB.exe info <instance>" and parses its "Key: value" lines. It returns
            // the pipe name only when the instance has a shared name and its pipe text contains
            // "#SH". In every other case it shares and/or stops the instance and returns an empty
            // string, so that the caller can start the instance and ask again. On an exception it
            // returns whatever pipe text had been parsed before the failure.
            string CMDString = string.Empty;

            try
            {
                Utility.SaveLogData("LocalDBInfo");
                if (string.IsNullOrEmpty(Installer.Instance.LocalDbFilePath))
                {
                    CheckSqlLocalDBExeExists();
                }

                string Localdbfilepath = String.Format("\"{0}\"", Installer.Instance.LocalDbFilePath);
                string instanceName = "info " + InstanceName;
                Process proc = new Process();
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.FileName = Localdbfilepath;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.Arguments = instanceName;
                proc = System.Diagnostics.Process.Start(psi);
                string output = proc.StandardOutput.ReadToEnd();
                string errOut = proc.StandardError.ReadToEnd();
                proc.WaitForExit();
                proc.Close();

                if (!string.IsNullOrEmpty(output))
                {
                    Utility.SaveLogData(string.Format("Output = {0}", output));
                }

                if (!string.IsNullOrEmpty(errOut))
                {
                    Utility.SaveLogData(string.Format("Error = {0}", errOut));
                }

                string lName = string.Empty;
                string lState = string.Empty;
                string lInstance = string.Empty;

                // The output is split on '\n' only, and Trim removes the '\r' left at the end of
                // each line. The key is the text before the first colon, and plain values keep
                // only the text up to the next colon.
                foreach (string infoData in output.Split('\n').ToList())
                {
                    string key = infoData.Split(':')[0].Trim();
                    switch (key)
                    {
                        case "Name":
                            lName = infoData.Split(':')[1].Trim();
                            break;
                        case "State":
                            lState = infoData.Split(':')[1].Trim();
                            break;
                        case "Shared name":
                            lInstance = infoData.Split(':')[1].Trim();
                            break;
                        case "Instance pipe name":
                            // The pipe name itself contains colons, so this line is split only at
                            // its first colon: "Instance pipe name:
                            // np:\\.\pipe\LOCALDB#SH...\tsql\query" yields
                            // "np:\\.\pipe\LOCALDB#SH...\tsql\query". An empty field leaves
                            // CMDString empty.
                            if (infoData.Split(new[] { ':' }, 2).ToList().Count > 1)
                            {
                                CMDString = infoData.Split(new[] { ':' }, 2).ToList()[1].Trim();
                            }

                            break;

                    }
                }

                // There are four cases. No shared name and no pipe: share the instance. No shared
                // name but a pipe: stop the instance, then share it. A shared name with a pipe
                // lacking "#SH": stop the instance. A shared name with a "#SH" pipe: return that
                // pipe. Only the last case returns text. The results of ShareLocalDb and
                // StopLocalDb are not checked; the caller's retry loop relies on the next info
                // call to see the new state.
                if (string.IsNullOrEmpty(lInstance))
                {
                    if (string.IsNullOrEmpty(CMDString))
                    {
                        ShareLocalDb(InstanceName);
                    }
                    else
                    {
                        CMDString = string.Empty;
                        StopLocalDb(InstanceName);
                        ShareLocalDb(InstanceName);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(CMDString))
                    {
                        if (!CMDString.Contains("#SH"))
                        {
                            CMDString = string.Empty;
                            StopLocalDb(InstanceName);
                        }
                    }
                }

                Utility.SaveLogData(string.Format("InstanceName = {0} , Name = {1} , State = {2} , SharedName = {3} ServerName = {4}", InstanceName, lName, lState, lInstance, CMDString));
                return CMDString;
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return CMDString;
            }
        }

        /// <summary>
        /// Start LocalDB
        /// </summary>
        /// <param name="InstanceName"></param>
        /// <returns>0- Success. 1- Failed</returns>
        public static int StartLocalDb(string InstanceName)
        {
            // Runs "SqlLocalDB.exe Start <instance>" and maps the tool's exit code to 0 for
            // success and 1 for anything else. An exception, such as an unresolved tool path, also
            // gives 1. The output and error text are logged but not parsed.
            try
            {
                Utility.SaveLogData("StartLocalDb");
                if (string.IsNullOrEmpty(Installer.Instance.LocalDbFilePath))
                {
                    CheckSqlLocalDBExeExists();
                }

                string Localdbfilepath = String.Format("\"{0}\"", Installer.Instance.LocalDbFilePath);
                string instanceName = "Start " + InstanceName;
                Process proc = new Process();
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.FileName = Localdbfilepath;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.Arguments = instanceName;
                proc = System.Diagnostics.Process.Start(psi);
                string output = proc.StandardOutput.ReadToEnd();
                string errOut = proc.StandardError.ReadToEnd();

                proc.WaitForExit();
                // ExitCode has to be read before Close, because Close releases the process
                // information and ExitCode can no longer be read after that.
                int ExitCode = proc.ExitCode;

                proc.Close();

                if (!string.IsNullOrEmpty(output))
                {
                    Utility.SaveLogData(string.Format("Output = {0}", output));
                }

                if (!string.IsNullOrEmpty(errOut))
                {
                    Utility.SaveLogData(string.Format("Error = {0}", errOut));
                }

                if (ExitCode != 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return 1;
            }
        }  //StartLocalDb

        /// <summary>
        /// Stop LocalDb
        /// </summary>
        /// <param name="InstanceName"></param>
        /// <returns></returns>
        public static int StopLocalDb(string InstanceName)
        {
            // Works like StartLocalDb with the Stop command and the same 0/1 exit-code mapping.
            // LocalDBInfo calls it before sharing an instance that has a pipe, and when a shared
            // instance's pipe lacks "#SH".
            try
            {
                Utility.SaveLogData("StopLocalDb");
                if (string.IsNullOrEmpty(Installer.Instance.LocalDbFilePath))
                {
                    CheckSqlLocalDBExeExists();
                }

                string Localdbfilepath = String.Format("\"{0}\"", Installer.Instance.LocalDbFilePath);
                string instanceName = "Stop " + InstanceName;
                Process proc = new Process();
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.FileName = Localdbfilepath;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.Arguments = instanceName;
                proc = System.Diagnostics.Process.Start(psi);
                string output = proc.StandardOutput.ReadToEnd();
                string errOut = proc.StandardError.ReadToEnd();

                proc.WaitForExit();
                int ExitCode = proc.ExitCode;

                proc.Close();

                if (!string.IsNullOrEmpty(output))
                {
                    Utility.SaveLogData(string.Format("Output = {0}", output));
                }

                if (!string.IsNullOrEmpty(errOut))
                {
                    Utility.SaveLogData(string.Format("Error = {0}", errOut));
                }

                if (ExitCode != 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return 1;
            }
        } //StopLocalDb

        /// <summary>
        /// ShareLocalDb
        /// </summary>
        /// <param name="InstanceName"></param>
        /// <returns>0- Success. 1- Failed</returns>
        public static int ShareLocalDb(string InstanceName)
        {
            // Shares a LocalDB instance under a new name made from the instance name and the
            // current time, by running "SqlLocalDB.exe share <instance> <shared name>". Returns 0
            // when the tool exits with 0, otherwise 1, and also 1 when starting the tool throws.
            try
            {
                Utility.SaveLogData("ShareLocalDb");
                string LocalDb_SharedName = string.Empty;
                bool checkIfExists = true;
                while (checkIfExists)
                {
                    // The name has the form <instance>_shared_dd_MM_yy_HH_mm_ss, that is,
                    // SPARK_shared_ followed by day, month, two-digit year, hour, minute and
                    // second. Because the time has one-second resolution, a name that is already
                    // registered is rebuilt in a tight loop until the clock reaches the next
                    // second.
                    LocalDb_SharedName = InstanceName + "_shared_" + System.DateTime.Now.ToString("dd_MM_yy_HH_mm_ss");
                    checkIfExists = CheckShareLocalDbNameExists(LocalDb_SharedName);
                }

                // The tool path is looked up only after the shared name has been chosen, and only
                // when no earlier call stored it.
                if (string.IsNullOrEmpty(Installer.Instance.LocalDbFilePath))
                {
                    CheckSqlLocalDBExeExists();
                }

                string Localdbfilepath = String.Format("\"{0}\"", Installer.Instance.LocalDbFilePath);
                string instanceName = "share " + InstanceName + " " + LocalDb_SharedName;
                Process proc = new Process();
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.FileName = Localdbfilepath;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.Arguments = instanceName;
                proc = System.Diagnostics.Process.Start(psi);
                string output = proc.StandardOutput.ReadToEnd();
                string errOut = proc.StandardError.ReadToEnd();

                proc.WaitForExit();
                int ExitCode = proc.ExitCode;

                proc.Close();

                if (!string.IsNullOrEmpty(output))
                {
                    Utility.SaveLogData(string.Format("Output = {0}", output));
                }

                if (!string.IsNullOrEmpty(errOut))
                {
                    Utility.SaveLogData(string.Format("Error = {0}", errOut));
                }

                if (ExitCode != 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                Utility.SaveLogData(e);
                return 1;
            }
        }  //ShareLocalDb

        /// <summary>
        /// To check shared localdb instance name
        /// </summary>
        /// <param name="LocalDb_SharedName"></param>
        /// <returns></returns>
        public static bool CheckShareLocalDbNameExists(string LocalDb_SharedName)
        {
            // Looks for a subkey with exactly this name, compared case-sensitively, under the
            // LocalDB "Shared Instances" key. A missing LocalDB key or Shared Instances key counts
            // as "name not taken", and so does a registry error, which is logged first.
            try
            {
                bool isShareLocalInstanceExists = false;
                RegistryKey registryKeySqlServerLocaDB = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Local DB");
                if (registryKeySqlServerLocaDB != null)
                {
                    if (registryKeySqlServerLocaDB.GetSubKeyNames().Contains("Shared Instances"))
                    {
                        RegistryKey registryKeySqlServerLocaDBSharedInstances = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Local DB\\Shared Instances");
                        if (registryKeySqlServerLocaDBSharedInstances != null)
                        {
                            foreach (var subKeys in registryKeySqlServerLocaDBSharedInstances.GetSubKeyNames())
                            {
                                if (subKeys == LocalDb_SharedName)
                                {
                                    isShareLocalInstanceExists = true;
                                }
                            }
                        }
                        else
                        {
                            isShareLocalInstanceExists = false;
                        }
                    }
                    else
                    {
                        isShareLocalInstanceExists = false;
                    }
                }
                else
                {
                    isShareLocalInstanceExists = false;
                }

                return isShareLocalInstanceExists;
            }
            catch (Exception eX)
            {
                Utility.SaveLogData(eX);
                return false;
            }
        }

        /// <summary>
        /// to get localdb other instance
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        public static bool GetExistingLocalDb_NamedPipe(string ServerName)
        {
            try
            {
                // The server name is passed in by the caller and then reused to hold the pipe
                // name.
                // The server name must contain a backslash, as in "HOST\SPARK". The part after the
                // first backslash is taken as the LocalDB instance name. A name without a
                // backslash throws here and the method returns false.
                string LocalDb_InstanceName = ServerName.Split('\\')[1];


                ServerName = string.Empty;

                // Each round asks LocalDBInfo for a usable pipe. An empty answer means the
                // instance has just been shared or stopped, so it is started and the loop asks
                // again. Only a failed StartLocalDb ends the loop early with false. For example, a
                // running SPARK with no shared name is stopped and shared in the first round, then
                // started in the same round, and its pipe is returned in the second round.
                while (string.IsNullOrEmpty(ServerName))
                {
                    ServerName = LocalDBInfo(LocalDb_InstanceName);
                    if (string.IsNullOrEmpty(ServerName))
                    {
                        if (StartLocalDb(LocalDb_InstanceName) == 1)
                        {
                            return false;
                        }
                    }
                }

                // On success, the instance name and its pipe are stored; DBName then serves as the
                // data source for the parameterless GetApplicationInformation.
                Installer.Instance.LocalDb_InstanceName = LocalDb_InstanceName;
                Installer.Instance.DBName = ServerName;

                return true;
            }
            catch (Exception eX)
            {
                Utility.SaveLogData(eX);
                return false;
            }
        } //GetExistingLocalDb_NamedPipe

        /// <summary>
        /// To check connection
        /// </summary>
        /// <returns></returns>
        public static bool IsServerConnected(string ServerName, SQLAuthentication DBAuth)
        {
            // Works like VerifyConnection, but the SQL login comes from
            // Installer.Instance.DBUserName and DBPassword, and the open-and-close test is done
            // inline rather than through CheckConnection. Only SqlException is caught, so other
            // exceptions reach the caller.
            try
            {
                Installer objInstaller = Installer.Instance;
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 30;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = objInstaller.DBUserName;
                    connectionString.Password = objInstaller.DBPassword;
                }

                // A copy of the built string is made so that the password can be masked for the
                // log without changing the string used to connect.
                SqlConnectionStringBuilder logConnectionString = new SqlConnectionStringBuilder(connectionString.ConnectionString);
                if (!string.IsNullOrEmpty(logConnectionString.Password))
                {
                    logConnectionString.Password = "****";
                }

	            Utility.SaveLogData(logConnectionString.ConnectionString);
	
                SqlConnection conn = new SqlConnection(connectionString.ConnectionString);
                if (conn == null)
                {
                    return false;
                }

                conn.Open();
                bool isConnected = conn.State == ConnectionState.Open;
                conn.Close();
                return isConnected;
            }
            catch (SqlException err)
            {
                Utility.SaveLogData(err);
                return false;
            }
        }  //IsServerConnected

        /// <summary>
        /// to Get Server Names
        /// </summary>
        /// <returns></returns>
        public static DataTable GetServerNames(bool isLocal)
        {
            // SMO's EnumAvailableSqlServers lists the SQL Server instances it can discover;
            // passing true for isLocal limits the list to this machine. On failure the error is
            // logged and an empty DataTable with no columns is returned, so callers cannot rely on
            // any column being present.
            DataTable tableServers = new DataTable();
            try
            {
                tableServers = Microsoft.SqlServer.Management.Smo.SmoApplication.EnumAvailableSqlServers(isLocal);
            }
            catch (Exception err)
            {
                Utility.SaveLogData(err);
            }

            return tableServers;
        }  //GetServerNames

        /// <summary>
        /// check Mix Mode Enabled
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="DBAuth"></param>
        /// <returns></returns>
        public static bool CheckMixModeEnabled(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // SERVERPROPERTY('IsIntegratedSecurityOnly') is 1 when only Windows logins are allowed
            // and 0 when SQL logins are accepted as well. The method returns false for 1 and true
            // for 0, so true means mixed mode is already on. An empty answer from NULL keeps the
            // default of true. A SqlException, including a failed connection, returns false, the
            // same answer as "Windows only".
            string isMixMode = string.Empty;
            bool MixRequired = true;

            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 5;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }

                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = @"SELECT SERVERPROPERTY('IsIntegratedSecurityOnly')";
                    connection.Open();
                    isMixMode = sqlCommand.ExecuteScalar().ToString();
                    connection.Close();
                }

                if (!string.IsNullOrEmpty(isMixMode))
                {
                    if (Convert.ToInt32(isMixMode) != 0)
                    {
                        MixRequired = false;
                    }
                }
                return MixRequired;
            }
            catch (SqlException err)
            {
                Utility.SaveLogData(err);
                return false;
            }
        }  //CheckMixModeEnabled

        /// <summary>
        /// to enable existing sql mix mode
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="DBAuth"></param>
        /// <returns></returns>
        public static bool EnableMixMode(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // Writes LoginMode = 2 into the connected instance's own registry key through
            // xp_instance_regwrite, which maps the generic MSSQLServer path to that instance. The
            // value 2 selects mixed authentication, but the server reads it only at startup, so
            // RestartSqlServerService has to run before SQL logins work. A refusal to run the
            // procedure arrives as a SqlException and returns false.
            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 5;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }

                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = @"EXEC xp_instance_regwrite N'HKEY_LOCAL_MACHINE',N'Software\Microsoft\MSSQLServer\MSSQLServer', N'LoginMode', REG_DWORD, 2";
                    connection.Open();
                    sqlCommand.ExecuteScalar();
                    connection.Close();
                }

                //Wait for 1 second
                System.Threading.Thread.Sleep(1000);

                return true;
            }
            catch (SqlException err)
            {
                Utility.SaveLogData(err);
                return false;
            }
        }  //EnableMixMode

        /// <summary>
        /// to restart sql server after enabling mixmode
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="DBAuth"></param>
        /// <returns></returns>
        public static bool RestartSqlServerService(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // Asks the server for its machine name and service name, works out the Windows service
            // name from them, and then stops and starts that service through ServiceController,
            // possibly on another machine. Returns true once both steps have been waited for. Any
            // exception gives false, for example when the service is already stopped or the start
            // misses its wait.
            try
            {
                string MachineName = string.Empty;
                string InstanceName = string.Empty;

                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 5;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }

                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand machineNameCommand = connection.CreateCommand();
                    SqlCommand serviceNameCommand = connection.CreateCommand();
                    machineNameCommand.CommandText = @"SELECT SERVERPROPERTY('MachineName')";
                    serviceNameCommand.CommandText = @"select @@SERVICENAME";
                    connection.Open();
                    // Both queries run on one open connection, which is closed before the service
                    // is stopped, because stopping the service ends every connection to it.
                    MachineName = machineNameCommand.ExecuteScalar().ToString();
                    InstanceName = serviceNameCommand.ExecuteScalar().ToString();
                    connection.Close();
                }

                // For a named instance the Windows service is called MSSQL$ plus the instance
                // name, so SPARK gives "MSSQL$SPARK". The default instance's service is MSSQLSERVER.
                string sqlService = string.Equals(InstanceName, "MSSQLSERVER", StringComparison.OrdinalIgnoreCase) ? "MSSQLSERVER" : "MSSQL$" + InstanceName;

                System.ServiceProcess.ServiceController service = new System.ServiceProcess.ServiceController(sqlService, MachineName);
                service.Stop();
                // WaitForStatus without a timeout waits until the service reports Stopped, however
                // long that takes.
                service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped);
                if (service.Status != ServiceControllerStatus.Stopped)
                {
                    System.Threading.Thread.Sleep(2000);
                }

                // A new controller is created for the start. The 10-second wait throws
                // System.ServiceProcess.TimeoutException if the service is not Running by then,
                // and the catch turns that into false.
                System.ServiceProcess.ServiceController service2 = new System.ServiceProcess.ServiceController(sqlService, MachineName);
                service2.Start();
                service2.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
                if (service2.Status != ServiceControllerStatus.Running)
                {
                    System.Threading.Thread.Sleep(2000);
                }

                return true;
            }
            catch (Exception err)
            {
                Utility.SaveLogData(err);
                return false;
            }
        } //RestartSqlServerService

        /// <summary>
        /// To change Spark Password
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="DBAuth"></param>
        /// <returns></returns>
        public static bool ChangeSparkUserPassword(string ServerName, string UserName, string Password, SQLAuthentication DBAuth)
        {
            // Changes the SparkUser login's password with ALTER LOGIN, from
            // Constant.LatestDBSPassword to Constant.DBSparkUserPassword. It connects to master
            // with the given credentials or the Windows identity, and both values are fixed
            // constants written into the statement text. Only SqlException is caught, and it gives
            // false; any other exception reaches the caller.
            bool returnValue = false;

            try
            {
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder();
                connectionString.DataSource = ServerName;
                connectionString.InitialCatalog = "master";
                connectionString.ConnectTimeout = 5;
                if (DBAuth == SQLAuthentication.WindowsAuthentication)
                {
                    connectionString.IntegratedSecurity = true;
                }
                else
                {
                    connectionString.UserID = UserName;
                    connectionString.Password = Password;
                }

                using (SqlConnection connection = new SqlConnection(connectionString.ConnectionString))
                {
                    SqlCommand sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = "ALTER LOGIN [SparkUser] WITH PASSWORD = " + "'" + Constant.DBSparkUserPassword + "' OLD_PASSWORD=" + "'" + Constant.LatestDBSPassword + "'";
                    connection.Open();
                    sqlCommand.ExecuteScalar();
                    connection.Close();
                }

                returnValue = true;
            }
            catch (SqlException err)
            {
                Utility.SaveLogData(err);
                returnValue = false;
            }

            return returnValue;
        }  //ChangeSparkUserPassword
    }  //DBSetup
}  //Torrador.Healthcare.Spark.Business
