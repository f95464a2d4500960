using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class ReportController : BaseController
    {

        #region Dashboard

        /// <summary>
        /// To get the trend details between the start and end dates
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns>returns JSON of the trend chart stored in database</returns>
        [HttpPost]
        public JsonResult GetTrendDetailChart(DateTime startDate, DateTime endDate, string dateSelected)
        {
            IDashboardService clientDashboard = ServiceHelper.GetServiceChannel<IDashboardService>();
            var organization = (UserModel)Session[SessionTokens.LoggedInUser];

            // TimeSpan.Days drops partial days, e.g. 1st 00:00 to 8th 18:00 gives 7.
            int totalDays = (endDate - startDate).Days;

            if (dateSelected == string.Empty)
            {
                // An empty selection falls back to "11", while null is passed on unchanged.
                dateSelected = "11";
            }

            List<TrendChartNewModel> trendModel = clientDashboard.GetTrendChartDetails(startDate, endDate, dateSelected, organization.OrganizationConfiguration.DateFormat, organization.OrganizationConfiguration.NumberFormat, organization.Preferences.PreferredLocale);

            //Logic Implemented to plot starting date and ending date in chart and to show chart connected properly when there is no data present for starting date and ending date

            if (trendModel.Count() > 0)
            {
                // Compares dates only, so a row at 10:00 on the start day still counts as present.
                int checkIfStartingDatePresent = trendModel.Where(x => x.RDate.Date == startDate.Date).Count();
                int checkIfEndingDatePresent = trendModel.Where(x => x.RDate.Date == endDate.Date).Count();

                // Placeholder rows carry only RDate, with other fields at their defaults. They are
                // appended after the service rows, so the list is not in date order.
                if (checkIfStartingDatePresent == 0)
                {
                    TrendChartNewModel tcm = new TrendChartNewModel();
                    tcm.RDate = startDate;
                    trendModel.Add(tcm);
                }
                if (checkIfEndingDatePresent == 0)
                {
                    TrendChartNewModel tcm = new TrendChartNewModel();
                    tcm.RDate = endDate;
                    trendModel.Add(tcm);
                }
                // Padding happens only when the service returned rows. An empty range returns an
                // empty list, and the session entry is cleared.
                Session["TrendChartDetails"] = trendModel;
            }
            else
            {
                Session["TrendChartDetails"] = null;
            }
            return Json(new { list = trendModel, days = totalDays }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Reports

        /// <summary>
        /// To Get Selected Report's values on Edit click
        /// </summary>
        /// <param name="reportId">The Id of the Report whose details is to be fetched</param>
        /// <returns>Returns result in JSON format</returns>
        public JsonResult GetFavoriteReportData(int reportId)
        {
            string exc = string.Empty;
            string message = string.Empty;
            var organization = (UserModel)Session[SessionTokens.LoggedInUser];
            ReportDefinitionModel reports = new ReportDefinitionModel();
            List<int> SelectedLocationIds = new List<int>();

            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
                IReportService clientReport = ServiceHelper.GetServiceChannel<IReportService>();

                reports = clientReport.GetFavoriteReportData(messageDetail, ci.Name, organization.OrganizationConfiguration.TimezoneName, reportId);
               
                // Only locations flagged IsSelected are kept, in MappedLocations order.
                foreach (var location in reports.MappedLocations)
                {
                    if (location.IsSelected == true)
                    {
                        SelectedLocationIds.Add(location.LocationId);
                    }
                }
                reports.SelectedLocationIds = SelectedLocationIds;
                reports.Mode = Resources.Report_Edit;
                Session[SessionTokens.ReportDefinitionDetails] = reports;
            }
            catch (FaultException ex)
            {
                // Service faults reach the client as their message, while other errors are logged
                // and the text from LogException is returned.
                exc = ex.Message;
            }
            catch (Exception ex)
            {
                exc = CommonFunctions.LogException(ex, "ReportController.GetFavoriteReportData");
            }

            return Json(new { exc = exc, reports = message }, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Custome Methods

        /// <summary>
        /// To Get the location Children Location to check if it contains the children or not
        /// </summary>
        /// <param name="Locations">passing the locations</param>
        /// <param name="allLocations">passing all the locations</param>
        /// <returns>returns list of locations</returns>
        public List<LocationModel> GetHasChildrenValueOfLocationModel(List<LocationModel> locations, List<LocationModel> allLocations)
        {
            List<LocationModel> children = new List<LocationModel>();
            foreach (LocationModel location in locations)
            {
                // Children is reset on every call so reruns drop earlier children, but HasChildren
                // is only ever set to true.
                location.Children = new List<LocationModel>();
                // Recurses once per level of the tree, so ParentLocationId links must not form a
                // cycle or the recursion never ends.
                children = allLocations.Where(loc => loc.ParentLocationId == location.LocationId).ToList();
                if (children.Count > 0)
                {
                    location.Children = children;
                    location.HasChildren = true;
                }
                if (children.Count > 0)
                {
                    GetHasChildrenValueOfLocationModel(children, allLocations);
                }
            }
            // Returns the same list it was given, with its items changed in place.
            return locations;
        }

        #endregion
    }
}
