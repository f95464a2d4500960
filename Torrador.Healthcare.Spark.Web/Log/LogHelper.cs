/*
 * Static entry point that creates a new FileLogger on each call and passes the message to it.
 */
using System.Web;

namespace Torrador.Healthcare.Spark.Web.Log
{
    public static class LogHelper
    {
        static LogBase logger;
        public static void Log(string message)
        {
            logger = new FileLogger();
            logger.Log(message);
        }
    }
}
