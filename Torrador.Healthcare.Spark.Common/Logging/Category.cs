using System;

namespace Torrador.Healthcare.Spark.Common.Logging
{
    /// <summary>
    /// Critical is 0 and the others follow in listed order, ending with Debug at 4.
    /// </summary>
    public enum Category
    {
        Critical = 0,
        Exception,
        Warning,
        Information,
        Debug,

        /// <summary>Start and end times of long jobs.</summary>
        Timing,
        Error = Exception,
        Warn = Warning,
        Info = Information,

        /// <summary>
        /// Security events (such as a locked account), logged as warnings.
        /// </summary>
        Security = Warning
    }
}
