using System;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;
using log4net.Config;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    public partial class Logger
    {
        private string logFilePath;
        private string baseFilePath;
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    

        /// <summary>
        /// The log directory is fixed when the logger is built, so a long-lived instance keeps
        /// writing to the folder of the day it was created.
        /// </summary>
        public Logger(string basepath, string organizationName, string fileName)
        {
            SetBaseFilePath(organizationName, basepath);
            // The file name is appended after any fallback, so it lands under "<exe dir>\Logs"
            // when the dated folder can't be created.
            logFilePath = baseFilePath + "\\" + fileName;
        }

        /// <summary>
        /// Logs an exception together with a message.
        /// </summary>
        /// <param name="category"> the category of logging.</param>
        /// <param name="exception"> the logging object as an exception. </param>
        /// <param name="message"> message to log. </param>
        public void Log(Category category, Exception exception, String message)
        {
            // Produces the message, then the exception message, then the stack trace, each on its
            // own tab-indented line. The exception must not be null.
            string separator = "\r\n\t";
            message = message + separator + exception.Message;
            message = message + separator + exception.StackTrace;
            Log(category, message);
        }

        /// <summary>
        /// Sets the base file path to log to.
        /// </summary>
        /// <param name="organizationName">The name of the organization</param>
        /// <param name="directoryPath">The physical path of the directory </param>
        private void SetBaseFilePath(String organizationName, String directoryPath)
        {
            StringBuilder tempString = new StringBuilder(50);
            // Builds "<directoryPath>\Logs\<organizationName>\dd.MM.yyyy". The capacity of 50 is
            // only a starting size.
            tempString.AppendFormat("{0}\\Logs\\{1}\\{2}", directoryPath, organizationName,
                DateTime.Now.ToString("dd.MM.yyyy"));
            string filePath = tempString.ToString();

            // Rejects bad characters before any directory is touched. This check does not cover
            // characters that are only invalid in file names.
            if (filePath.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                throw new FormatException(string.Format(
                    "{0}\n does not meet the criteria for being part of a file path.", filePath));
            }

            baseFilePath = filePath;
            try
            {
                if (!Directory.Exists(baseFilePath))
                {
                    Directory.CreateDirectory(baseFilePath);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only access denial falls back. Other IO errors propagate to the caller. The
                // fallback folder drops the organization and date levels.
                string currentdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                baseFilePath = string.Format("{0}\\Logs", currentdir);
                if (!Directory.Exists(baseFilePath))
                {
                    Directory.CreateDirectory(baseFilePath);
                }
            }
        }
    }
}
