using System;
using System.Configuration;
using System.Data.SqlClient;
using System.ServiceModel;

using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Model;

using Torrador.Healthcare.Spark.Business.Resources;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary> Exception handling class </summary>
    public class ExceptionManager
    {
        /// <summary>
        /// Log exception message
        /// </summary>
        /// <param name="exception">Exception object</param>
        /// <param name="defaultLogOrganizationName">Organization Directory Name To log organization exception</param>
        /// <param name="source">Service file name and function</param>
        /// <returns>exception message</returns>
        public static string LogException(Exception exception, string defaultLogOrganizationName, string source)
        {
            string exceptionMessage = string.Empty;
            // Matching uses the exact runtime type name, so subclasses of the listed types do not
            // match and keep an empty message; a rejection another service call threw
            // (FaultException<MessageDetail>) keeps the message it carries.
            string exceptionType = exception.GetType().FullName;
            
            // A plain FaultException keeps its own message, because none of the later branches
            // match it.
            if (exceptionType == typeof(System.ServiceModel.FaultException).FullName)
            {
                exceptionMessage = exception.Message;
            }
            else if (exception is FaultException<MessageDetail>)
            {
                exceptionMessage = ((FaultException<MessageDetail>)exception).Detail.ErrorMessage;
            }

            if (exceptionType == typeof(System.ArgumentNullException).FullName)
            {
                exceptionMessage = Messages.nullerr;
            }
            else if (exceptionType == typeof(SqlException).FullName || exceptionType == "System.Data.Entity.Core.EntityException" || exceptionType == "System.Data.Entity.Core.MetadataException")
            {
                exceptionMessage = Messages.sql;
            }
            else if (exceptionType == typeof(System.Security.Authentication.AuthenticationException).FullName)
            {
                exceptionMessage = Messages.InvalidCredential;
            }

            // Every exception is logged, including those that map to an empty message.
            Logger logger = new Logger(
               ConfigurationManager.AppSettings["logFileBasePath"],
              defaultLogOrganizationName,
                ConfigurationManager.AppSettings["logFileName"]);
            logger.Log(Torrador.Healthcare.Spark.Common.Logging.Category.Error, exception, source);
            return exceptionMessage;
        }
    }
}
