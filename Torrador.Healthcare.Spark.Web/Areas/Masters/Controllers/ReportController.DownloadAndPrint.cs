/*
 * Prepares the same view data for a report and renders it as either the download view or the print
 * view. Each action copies the view states and titles into ViewBag, reads test-inclusion flags
 * from the dashboard filter kept in session, and forces the session column count to "8" when a
 * failure or trend full view is showing. The two actions differ only in the view they return.
 */
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// Fills ViewBag for the download page; the session must already hold an
        /// AdditionalDashboardFilter under "AdditionalFilter".
        /// </summary>
        public ActionResult ReportDownload(string currentView, string failureFullView, string trendFullView, int reportId
                                     , string reportName, string resultsTitle, string testTitle)
        {
            ViewBag.currentView = currentView;
            ViewBag.failureView = failureFullView;
            ViewBag.trendFullView = trendFullView;

            // Runs before the column-count overrides below.
            TotalColumnsCount();

            // An empty value or "hideFullView" leaves the count alone. Any other value, such as
            // "showFullView", sets it to "8". Both checks write the same value, so either one
            // alone or both together give "8".
            if (!string.IsNullOrEmpty(failureFullView) && failureFullView!= "hideFullView")
            {
                Session["PDF_SelectedColumnsCount"] = "8";
            }
            if (!string.IsNullOrEmpty(trendFullView) && trendFullView!= "hideTrendFullView")
            {
                Session["PDF_SelectedColumnsCount"] = "8";
            }

            // If the session entry is missing, the cast yields null and the property reads below
            // throw.
            AdditionalDashboardFilter AdditionalCriteria = (AdditionalDashboardFilter)Session["AdditionalFilter"];

            ViewBag.includeFinalTest = AdditionalCriteria.IncludeOnlyFinalTest;
            ViewBag.includeFirstTest = AdditionalCriteria.IncludeFirstTest;
            ViewBag.includeonlyRetest= AdditionalCriteria.IncludeOnlyRTestFilter;
            ViewBag.ReportId = reportId;
            ViewBag.ReportName = reportName;
            ViewBag.ResultsTitle = resultsTitle;
            ViewBag.TestsTitle = testTitle;
            return View("ReportDownload");
        }
        /// <summary>
        /// Same steps as ReportDownload but renders the print view.
        /// </summary>
        public ActionResult ReportPrint(string currentView, string failureFullView, string trendFullView, int reportId
                                   , string reportName, string resultsTitle, string testTitle)
        {

            ViewBag.currentView = currentView;
            ViewBag.failureView = failureFullView;
            ViewBag.trendFullView = trendFullView;

            TotalColumnsCount();

            if (!string.IsNullOrEmpty(failureFullView) && failureFullView!= "hideFullView")
            {
                Session["PDF_SelectedColumnsCount"] = "8";
            }
            if (!string.IsNullOrEmpty(trendFullView) && trendFullView!= "hideTrendFullView")
            {
                Session["PDF_SelectedColumnsCount"] = "8";
            }
            // Needs the same session filter as ReportDownload.
            AdditionalDashboardFilter AdditionalCriteria = (AdditionalDashboardFilter)Session["AdditionalFilter"];

            ViewBag.includeFinalTest = AdditionalCriteria.IncludeOnlyFinalTest;
            ViewBag.includeFirstTest = AdditionalCriteria.IncludeFirstTest;
            ViewBag.includeonlyRetest= AdditionalCriteria.IncludeOnlyRTestFilter;
            ViewBag.ReportId = reportId;
            ViewBag.ReportName = reportName;
            ViewBag.ResultsTitle = resultsTitle;
            ViewBag.TestsTitle = testTitle;
            return View("ReportPrint");
        }
    }
}
