/*
 * Turns an exception into a short message for display and writes the full exception to the log at
 * Critical level. The message is chosen by comparing the exception's exact runtime type name
 * against a fixed set of types, and the exception is logged whether or not any type matched.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Data;
using System;
using System.Configuration;
using System.Security.Authentication;
using System.ServiceModel;
using Torrador.Healthcare.Spark.Common.Logging;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// Implements ExceptionManager class
    /// </summary>
    public class ExceptionManager
    {
        /// <summary>
        /// Handling For ExceptionManager.
        /// </summary>
        /// <param name="exception">Exception Input</param>
        /// <param name="defaultLogOrganizationName">Default LogOrganization Name</param>
        /// <param name="source">Source</param>
        /// <returns>Return string</returns>
        public static string LogException(Exception exception, string defaultLogOrganizationName, string source)
        {
            var ex = string.Empty;
            // Matching uses FullName equality, so a subclass never takes its base type's branch. A
            // derived exception, or a generic FaultException<TDetail>, matches nothing and returns
            // an empty string.
            var exceptionType = exception.GetType().FullName;
            // FaultException passes its own Message through. It is kept outside the chain below
            // because its name cannot match any of those branches.
            if (exceptionType == typeof(FaultException).FullName)
            {
                ex = exception.Message;
            }

            if (exceptionType == typeof(ArgumentNullException).FullName)
            {
                ex = Resources.Resources.nullerr;
            }
            else if (exceptionType == typeof(AuthenticationException).FullName)
            {
                ex = Resources.Resources.InvalidCredential;
            }
            else if (exceptionType == typeof(ArgumentOutOfRangeException).FullName)
            {
                ex = Resources.Resources.OutofRange;
            }
            else if (exceptionType == typeof(ArgumentException).FullName)
            {
            }
            else if (exceptionType == typeof(UnauthorizedAccessException).FullName)
            {
                ex = "Device is not connected to open the port";
            }
            else if (exceptionType == typeof(InvalidOperationException).FullName)
            {
                ex = "Device is not connected to open the port";
            }
            else if (exceptionType == typeof(TimeoutException).FullName)
            {
                ex = "Timeout occurred while writing on ComPort.";
            }
            else if (exceptionType == typeof(NullReferenceException).FullName)
            {
                ex = "Null value Found";
            }

            // A new logger is built on each call, using the literal appSettings keys
            // logFileBasePath and logFileName.
            Logger logger = new Logger(ConfigurationManager.AppSettings["logFileBasePath"], defaultLogOrganizationName, ConfigurationManager.AppSettings["logFileName"]);
            logger.Log(Category.Critical, exception, source);

            return ex;
        }
    }
}
