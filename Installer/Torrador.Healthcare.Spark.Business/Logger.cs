namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// The analyzers' log, written into the installer log through Utility.SaveLogData.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Logs information. A check's start and end can be framed by a line of '*'.
        /// </summary>
        /// <param name="message">The text.</param>
        /// <param name="lineBefore">Write the separator line before the text.</param>
        /// <param name="lineAfter">Write the separator line after the text.</param>
        public static void Info(string message, bool lineBefore = false, bool lineAfter = false)
        {
            string line = new string(Constants.LogData.LINE_PLACE_HOLDER, Constants.LogData.LINE_LENGTH);
            if (lineBefore)
            {
                Utility.SaveLogData(line);
            }

            Utility.SaveLogData("INFO: " + message);
            if (lineAfter)
            {
                Utility.SaveLogData(line);
            }
        }

        /// <summary>
        /// Logs an error, with the method it happened in when given.
        /// </summary>
        public static void Error(string message, string methodName = null)
        {
            Utility.SaveLogData(string.IsNullOrEmpty(methodName) ? "ERROR: " + message : "ERROR: " + methodName + " : " + message);
        }
    }
}
