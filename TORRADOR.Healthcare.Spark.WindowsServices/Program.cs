namespace TORRADOR.Healthcare.Spark.WindowsServices
{
    using System.ServiceProcess;

    /// <summary>
    /// Defines service class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main()
        {
            // Blocks until the service stops; it has to be started by the Service Control Manager,
            // not from a console.
            ServiceBase.Run(new ScheduledService());
        }
    }
}
