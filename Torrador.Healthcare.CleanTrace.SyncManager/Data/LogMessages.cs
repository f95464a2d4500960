/*
 * Declares LogMessages, an empty class excluded from code-coverage measurement.
 */
using System.Diagnostics.CodeAnalysis;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Data
{
    [ExcludeFromCodeCoverage]
    public class LogMessages
    {
        
    }
}
