namespace Torrador.Healthcare.Spark.Common.Logging
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using Common.Logging;
    using log4net;

    /// <summary>
    /// Logs every exception into a file named by the date the log was
    /// created. 
    /// </summary>
    public class Logger
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly object FileLock = new object();

        private string logFilePath;

        private string baseFilePath;

        /// <summary>
        /// Initializes a Logger with a directory path. 
        /// </summary>
        /// <param name="basepath">Full path to the directory where logs will be stored.</param>
        /// <param name="organizationName">Organization name</param>
        /// <param name="fileName">File Name with path </param>
        public Logger(string basepath, string organizationName, string fileName)
        { 
            SetBaseFilePath(organizationName, basepath);
            string filePath = baseFilePath + "\\" + fileName;
            
            // Ensure the data is not dangerous.
            foreach (char c in filePath)
            {
                logFilePath += LoggerCleanPathString(c).ToString();
            }
        }

        /// <summary>
        /// Log the exception to the provided file path. 
        /// </summary>
        /// <param name="category">Logger category.</param>
        /// <param name="exception">Exception to be logged.</param>
        /// <param name="message">Message to be appended to the log.</param>
        public void Log(Category category, Exception exception, string message)
        {
            string strStackTrace = "\r\n\t";

            message += strStackTrace + exception.Message;
            message += strStackTrace + exception.StackTrace;
            this.Log(category, message);
        }

        /// <summary>
        /// Log the exception, named by its type.
        /// </summary>
        /// <param name="category">Logger category.</param>
        /// <param name="exception">Exception to be logged.</param>
        public void Log(Category category, Exception exception)
        {
            this.Log(category, exception, exception.GetType().FullName);
        }

        /// <summary>
        /// Checks the input byte to see if the byte is an acceptable byte for the data.  If not, the method returns an empty space for use in its place.
        /// </summary>
        /// <param name="myValue">The input byte</param>
        /// <returns>If the input byte is safe, it is returned unchanged; otherwise a space is returned.</returns>
        public static char LoggerCleanPathString(char myValue)
        {
            for (int i = 48; i < 58; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }

            for (int i = 65; i < 91; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }

            for (int i = 97; i < 123; i++)
            {
                if (myValue == i)
                {
                    return (char)i;
                }
            }

            switch (myValue)
            {
                case '/':
                    return '/';
                case '\\':
                    return '\\';
                case '.':
                    return '.';
                case '-':
                    return '-';
                case '_':
                    return '_';
                case '%':
                    return '%';
                case ':':
                    return ':';
                case ' ':
                    return ' ';
                case '\n':
                    return ' ';
                case '\r':
                    return ' ';
                case '>':
                    return ' ';
                case '<':
                    return ' ';
                case '*':
                    return ' ';
                case '|':
                    return ' ';
                default:
                    return ' ';
            }
        }

        /// <summary>
        /// Method to set Base File Path.
        /// \Logs\Organization\Date
        /// </summary>
        /// <param name="organizationName">organization name</param>
        /// <param name="directoryPath">path of directory.</param>
        private void SetBaseFilePath(string organizationName, string directoryPath)
        {
            var pathRoot = new StringBuilder(50);
            pathRoot.AppendFormat("{0}\\Logs\\{1}\\{2}", directoryPath, organizationName, DateTime.Now.ToString("dd.MM.yyyy"));
            var path = pathRoot.ToString();

            // Checks to see if file path is valid before creating file.
            if (path.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                throw new FormatException(string.Format("{0}\n does not meet the criteria for being part of a file path.", path));
            }

            foreach (char c in path)
            {
                this.baseFilePath += LoggerCleanPathString(c).ToString();
            }

            try
            {
                  if (!Directory.Exists(this.baseFilePath))
                {
                    Directory.CreateDirectory(this.baseFilePath);
                }
              
            }
            catch (UnauthorizedAccessException)
            {
                directoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                this.baseFilePath = string.Format("{0}\\Logs", directoryPath);
                if (!Directory.Exists(this.baseFilePath))
                {
                    Directory.CreateDirectory(this.baseFilePath);
                }
            }
          
        }

        /// <summary>    
        ///  Log the exception and appends the message to the provided file path. 
        /// </summary>    
        public void Log(Category category, string message)
        {
            ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

            string severity = string.Empty;
            switch (category)
            {
                case Category.Critical:
                    severity = "CRITICAL";
                    log.Error(message);
                    break;
                case Category.Error:
                    severity = "ERROR";
                    log.Error(message);
                    break;
                case Category.Warn:
                    severity = "WARNING";
                    log.Warn(message);
                    break;
                case Category.Info:
                    severity = "INFO";
                    log.Info(message);
                    break;
                default:
                    severity = "DEBUG";
                    log.Debug(message);
                    break;
            }

            lock (FileLock)
            {
                File.AppendAllText(this.logFilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}\r\n", DateTime.Now, severity, message));
            }
        }
    }
}
