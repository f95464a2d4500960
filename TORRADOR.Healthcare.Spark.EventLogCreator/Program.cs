/*
 * Registers a Windows event source named Spark for the SparkLog log, only when the existence check
 * finds no SparkLog source.
 */
using System.Diagnostics;

namespace TORRADOR.Healthcare.Spark.EventLogCreator
{
    class Program
    {
        static void Main(string[] args)
        {
            SetEventSource("SparkLog");
        }

        static void SetEventSource(string logSource)
        {
            if (!EventLog.SourceExists(logSource))
            {
                // The constructor takes the source first and the log name second, so logSource
                // becomes the log's name here.
                EventLog.CreateEventSource(new EventSourceCreationData("Spark", logSource));
            }
        }
    }
}
