/*
 * Concrete LogBase subclass that LogHelper creates, carrying a public filePath string field.
 */
using System.Web;

namespace Torrador.Healthcare.Spark.Web.Log
{
    public class FileLogger : LogBase
    {
        public string filePath = "D:\\Log\\ILog.txt";
        public override void Log(string message)
        {

        }
    }
}
