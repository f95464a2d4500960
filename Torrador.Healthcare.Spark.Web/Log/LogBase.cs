/*
 * Abstract base declaring the single Log(string) method that concrete loggers override.
 */
using System.Web;

namespace Torrador.Healthcare.Spark.Web.Log
{
    public abstract class LogBase
    {
        public abstract void Log(string message);
    }
}
