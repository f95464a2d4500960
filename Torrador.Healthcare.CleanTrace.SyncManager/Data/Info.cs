/*
 * Declares Info, an empty class whose constructor does nothing.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Data
{
    public class Info
    {
        public Info()
        {   
        }
    }
}
