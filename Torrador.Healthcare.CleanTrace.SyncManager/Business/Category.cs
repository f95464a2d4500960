using System;
using System.Runtime.CompilerServices;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    /// <summary>
    /// ENUM to be used for Logger class. Indicate category of error so that it can be logeged into right type of file
    /// </summary>
    public  enum Category
    {
        /// <summary>
        /// The members keep the default values 0 to 4 in this order.
        /// </summary>
        Critical,

        Exception,

        Warning,

        Information,

        Debug
    }
}
