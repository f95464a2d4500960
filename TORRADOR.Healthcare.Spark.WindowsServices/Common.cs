/*
 * Appends one line of text to a service log file and never lets an error reach the caller, since
 * every exception, including a missing setting or a locked file, is swallowed. The folder comes
 * from WindowsServiceLogPath or else the system directory, and the file name from
 * WindowsServiceLogFileName or else a fixed default.
 */
using System;
using System.Configuration;
using System.IO;

namespace TORRADOR.Healthcare.Spark.WindowsServices
{
    /// <summary>
    /// Defines a common class.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Trace the service content.
        /// </summary>
        /// <param name="content">Content which has to be logged.</param>
        public static void TraceService(string content)
        {
            try
            {
                string filepath = string.Empty;
                string traceFileName = "SparkWindowsService";
                if (ConfigurationManager.AppSettings["WindowsServiceLogFileName"] != null)
                {
                    traceFileName = ConfigurationManager.AppSettings["WindowsServiceLogFileName"];
                }

                if (ConfigurationManager.AppSettings["WindowsServiceLogPath"] != null)
                {
                    filepath = ConfigurationManager.AppSettings["WindowsServiceLogPath"];
                }
                else
                {
                    filepath = Environment.SystemDirectory;
                }

                // Folder and name are joined with a backslash, so a path setting of C:\Logs and no
                // name setting gives C:\Logs\SparkWindowsService.
                filepath = filepath + "\\" + traceFileName;

                string generateFileDateWise = Convert.ToString(ConfigurationManager.AppSettings["GenerateFileDateWise"]);
                // When GenerateFileDateWise is y in any case, the path is rebuilt from the log
                // path setting alone and the name gets a yyyy-MM-dd_ prefix, so each calendar day
                // starts a new file.
                if (generateFileDateWise != null && generateFileDateWise.ToLower() == "y")
                {
                    filepath = ConfigurationManager.AppSettings["WindowsServiceLogPath"].ToString();
                    string fileName = string.Format("{0:yyyy-MM-dd}_{1}", DateTime.Now, traceFileName); // create filename based on timestamp
                    filepath = Path.Combine(filepath, fileName); // generate path combining filename and parent folder path
                }

                StreamWriter streamWriter = new StreamWriter(new FileStream(filepath, FileMode.OpenOrCreate, FileAccess.Write));
                // OpenOrCreate keeps existing content, so seeking to the end makes each write
                // append rather than overwrite the start of the file.
                streamWriter.BaseStream.Seek(0, SeekOrigin.End);
                streamWriter.WriteLine(content);
                streamWriter.Flush();
                streamWriter.Close();
            }
            catch
            {
            }
        }
    }
}
