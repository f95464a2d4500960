using Torrador.Healthcare.Spark.Web.App_Code;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Unlike the data archival and data export controllers, this class has no SessionFilter
    /// attribute, so Index renders without that filter running first.
    /// </summary>
    public class AssignUsersController : BaseController
    {
        // GET: Masters/AssignUsers
        /// <summary>
        /// Default view function
        /// </summary>
        /// <returns>Index view</returns>
        public ActionResult Index()
        {
            return View();
        }
    }
}
