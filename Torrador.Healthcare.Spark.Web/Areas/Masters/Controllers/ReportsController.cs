using Torrador.Healthcare.Spark.Web.App_Code;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// This class has no SessionFilter attribute. Each action only renders the localized view of
    /// the same name.
    /// </summary>
    public class ReportsController : BaseController
    {
        // GET: Masters/Reports
        public ActionResult Index()
        {
            // Only renders the view; no session data is read.
            return View();
        }

        /// <summary>
        /// Method for localizaed Report basic html
        /// </summary>
        public ActionResult ReportBasics()
        {
            return View();
        }

        /// <summary>
        /// Method for localizaed reporting grouping averaging html
        /// </summary>
        public ActionResult ReportGroupingAveraging()
        {
            return View();
        }

        /// <summary>
        /// Method for localizaed Reporting scheduling html
        /// </summary>
        public ActionResult ReportScheduling()
        {
            return View();
        }

        /// <summary>
        /// Method for localizaed reports summary html
        /// </summary>
        public ActionResult ReportsSummary()
        {
            return View();
        }

        /// <summary>
        /// Method for localizaed Export Reports html
        /// </summary>
        public ActionResult ExportReport()
        {
            return View();
        }
    }
}
