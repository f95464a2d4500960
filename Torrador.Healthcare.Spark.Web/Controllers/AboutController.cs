using System.Web.Mvc;
using Torrador.Healthcare.Spark.Web.App_Code;
namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// About Controller.
    /// </summary>
    public class AboutController : BaseController
    {
        /// <summary>
        /// View.
        /// </summary>
        /// <returns> Action Result. </returns>
        public ActionResult Index()
        {
            // Renders the about page; this class declares no SessionFilter attribute, unlike the
            // contact controller.
            return this.View();
        }
    }
}
