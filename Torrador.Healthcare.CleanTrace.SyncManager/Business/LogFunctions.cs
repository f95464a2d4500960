using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using System;
using System.Configuration;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Implements LogFunctions class
    /// </summary>
    public class LogFunctions
    {
        /// <summary>
        /// Handling For LogFunctions.
        /// </summary>
        /// <param name="exception">Exception Input</param>
        /// <param name="source">source Input</param>
        /// <param name="defaultLogOrganizationName">Default Log OrganizationName</param>
        public static void LogException(Exception exception, string source, string defaultLogOrganizationName)
        {
            // These keys are read by literal name, and the organization name fills the logger's
            // second argument. A new Logger is created for every call.
            Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], defaultLogOrganizationName, ConfigurationManager.AppSettings["logFileName"]);
            logger.Log(Category.Critical, exception, source);
        }
    }
}
