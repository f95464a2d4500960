namespace Torrador.Healthcare.Spark.Business.Extensions
{
    using System;

    /// <summary>
    /// Tells the bitness of Windows.
    /// </summary>
    public static class ProcessorFinder
    {
        /// <summary>
        /// Whether Windows is 64-bit, also when this process runs as 32-bit.
        /// </summary>
        public static bool Is64BitOS()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
