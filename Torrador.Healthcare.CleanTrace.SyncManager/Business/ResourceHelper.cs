/*
 * Sets the current thread's culture and UI culture, then loads resources for that UI culture, so
 * call SetCulture first.
 */
using System.Globalization;
using System.Resources;
using System.Threading;
namespace Torrador.Healthcare.CleanTrace.SyncManager.Business
{
    public class ResourceHelper
    {
        public void SetCulture(string _culture)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(_culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(_culture);
        }

        public ResourceSet GetResourseSet()
        {
            // Both true arguments load the set if needed and fall back to parent cultures.
            return Resources.Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
        }
    }
}
