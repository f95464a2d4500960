namespace Torrador.Healthcare.Spark.Business.Log
{
    /// <summary>
    /// contains helper function to work with different source
    /// </summary>
    public static class LogHelper
    {
        static LogBase logger;
        
        
        /// <summary>
        /// code to call 
        /// </summary>
        /// <param name="message"></param>
        public static void Log(string message)
        {
            // A new FileLogger replaces the shared field on every call, so no logger state carries
            // between messages.
            logger = new FileLogger();
            logger.Log(message);
        }
    }
}
