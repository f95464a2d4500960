/*
 * Measures the length of the JSON text produced for a default-constructed MessageHeader.
 */
using Torrador.Healthcare.CleanTrace.SyncManager.Business;
using Torrador.Healthcare.CleanTrace.SyncManager.Model;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Data
{
    /// <summary>
    /// Class Common
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Get Message Header Size
        /// </summary>
        public static int MessageHeaderSize
        {
            // Builds and serializes a new header on every read with no caching, so the value
            // follows MessageHeader's defaults and JsonHelper's output.
            get
            {
                var header = new MessageHeader();
                return JsonHelper.JsonSerializer(header).Length;
            }
        }
    }
}
