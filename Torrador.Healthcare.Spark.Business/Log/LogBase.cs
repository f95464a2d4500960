namespace Torrador.Healthcare.Spark.Business.Log
{
    /// <summary>
    /// Comman functionality for logging 
    /// </summary>
    public abstract class LogBase
    {
        /// <summary>
        /// Logging funtion
        /// </summary>
        /// <param name="message"></param>
        public abstract void Log(string message);      
    }


    /// <summary>
    /// Provides logging functionality
    /// </summary>
    public class FileLogger: LogBase
    {
        #region Variables
        /// <summary>
        /// Public field, so a caller can point it elsewhere. LogHelper never sets it, so its
        /// loggers always keep this default path.
        /// </summary>
        public string filePath = @"D:\Log\ILog.txt";
        #endregion
        #region public functions
        /// <summary>
        /// Log message to specified file path 
        /// </summary>
        /// <param name="message"></param>
        public override void Log(string message)
        {
        }
        #endregion
    }

}
