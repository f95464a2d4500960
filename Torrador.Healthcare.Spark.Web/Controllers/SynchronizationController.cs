/*
 * Serves the synchronization page by returning its default view, with no data or session access.
 */
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Web.App_Code;
namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// Synchronization Controller.
    /// </summary>
    public class SynchronizationController : BaseController
    {
        /// <summary>
        /// View.
        /// </summary>
        /// <returns>View.</returns>
        public ActionResult Index()
        {
            return View();
        }
    }
}
