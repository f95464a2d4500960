/*
 * Turns dashboard result rows into export rows for a delimited text file. Organization settings
 * are read once from the first row: its time zone, its date format, its custom parameters and the
 * category mappings of the rows' results. The rows are then grouped per result, test point, plan
 * and method, reordered and flattened. Each row is mapped to a DataExportModel, with text fields
 * quoted and embedded quotes doubled, and numbers optionally given a decimal comma. The list must
 * be non-empty, since the first row is dereferenced for the organization id.
 */
using FileHelpers;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Web.UI.WebControls;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class ReportService : IReportService
    {
        #region Private Method for Data Export

        /// <summary>
        /// commaSeperated swaps '.' for ',' in PassThreshold, FailThreshold and ResultValue, so 2.5
        /// is written as "2,5"; userId is used only to pick the date format.
        /// </summary>
        private List<DataExportModel> GetExportData(List<DashBoardView> dashboardView, int userId, bool commaSeperated)
        {
            // Report supplies both the organization's custom parameters and the per-measurement
            // category mappings used below.
            Report m_Report = new Report();
            // Supplies the organization's time zone id.
            var orgConfigManager = new OrganizationConfigurationManager();

            // Every row is treated as belonging to the first row's organization; the time zone,
            // parameters and date format all come from that id.
            string orgTimezone = orgConfigManager.GetTimezoneOfOrganization(dashboardView.FirstOrDefault().OrganizationId);
            // FindSystemTimeZoneById throws if the stored id is not known on the host; the zone is
            // used only to convert LastEditDate from UTC.
            TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(orgTimezone);
            // The short name is passed to getDateString for ResultDate and RetestDate, alongside
            // each row's own zone short name.
            string orgTimeZoneShortName = CommonFunctions.getTimeZoneShortName(orgTimezone);

            // Loaded for the whole organization and narrowed to the latest versions below.
            var orgCustomParameters = m_Report.GetOrganizationCustomParameters(dashboardView.FirstOrDefault().OrganizationId);
            // Mappings are requested by the smallest and largest ResultId plus the full id list.
            // Each one later gives a row up to eight category parameter ids, matched on ResultId,
            // MeasurementId and category numbers 1 to 8.
            var mappings = m_Report.GetResultMappings(dashboardView.Min(x => (long)x.ResultId), dashboardView.Max(x => (long)x.ResultId), dashboardView.Select(x => (long)x.ResultId).ToList());

            // Resolves localized names for the known test method short names in TestMethodName;
            // "OT" and any other short name keep the row's own TestMethodName.
            ResourceManager resourceMgr = new ResourceManager();

            // Keeps one entry per category and parameter id, the one with the highest
            // ParameterVersion: versions 1, 2 and 3 of the same pair leave only version 3; ties
            // keep the first in list order.
            orgCustomParameters = orgCustomParameters.GroupBy(x => new { x.OrganizationCategoryId, x.ParameterId }).Select(x => x.FirstOrDefault(y => y.ParameterVersion == x.Max(z => z.ParameterVersion))).ToList();

            // Format for this organization and user, shared by LastEditDate, ResultDate and
            // RetestDate.
            var dateTimeFormat = CommonFunctions.getDateAndTimeFormat(dashboardView.FirstOrDefault().OrganizationId, userId);

            // Groups are first sorted by ResultId descending, rows inside each group by
            // MeasurementId ascending, then groups by the ResultDate of their last row descending;
            // the sort is stable, so equal dates keep the ResultId order. The groups are then
            // flattened row by row. Only cat1 to cat3 feed Category1 to Category3. Location levels
            // come from splitting the hierarchical name, and missing levels become an empty quoted
            // field. ResultId is written as its absolute value. Retest fields are filled only for
            // retest rows and reuse the row's own date and value.
            return dashboardView.GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestPlanId, x.TestMethodId }).OrderByDescending(x => x.FirstOrDefault().ResultId).Select(x => x.OrderBy(y => y.MeasurementId)).OrderByDescending(x => x.LastOrDefault().ResultDate).ToList().SelectMany(x => x).Select(x => new
            {
                item = x,
                cat1 = !mappings.Any(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 1) ? (short?)null : mappings.First(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 1).ParameterId,
                cat2 = !mappings.Any(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 2) ? (short?)null : mappings.First(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 2).ParameterId,
                cat3 = !mappings.Any(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 3) ? (short?)null : mappings.First(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 3).ParameterId,
                cat4 = !mappings.Any(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 4) ? (short?)null : mappings.First(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 4).ParameterId,
                cat5 = !mappings.Any(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 5) ? (short?)null : mappings.First(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 5).ParameterId,
                cat6 = !mappings.Any(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 6) ? (short?)null : mappings.First(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 6).ParameterId,
                cat7 = !mappings.Any(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 7) ? (short?)null : mappings.First(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 7).ParameterId,
                cat8 = !mappings.Any(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 8) ? (short?)null : mappings.First(y => y.ResultId == x.ResultId && y.MeasurementId == x.MeasurementId && y.OrganizationCategoryId == 8).ParameterId,
            }).Select(x => new DataExportModel()
            {
                CapaComments = !string.IsNullOrWhiteSpace(x.item.CapaComments) ? "\"" + RemoveLineFeed(x.item.CapaComments).Replace("\"", "\"\"") + "\"" : "",
                FailThreshold = "\"" + (!commaSeperated ? x.item.FailThreshold.ToString() : x.item.FailThreshold.ToString().Replace('.', ',')) + "\"",
                Is3MSwab = x.item.Is3MSwab,
                LastEditDate = CommonFunctions.getDateString(x.item.LastEditDate != null ? TimeZoneInfo.ConvertTimeFromUtc((DateTime)x.item.LastEditDate, timeZone) : (DateTime?)null, dateTimeFormat, "", false, ""),
                LastEditedBy = x.item.LastEditedBy,
                LocationName = "\"" + (SplitHierarchicalLocationName(x.item.HierarchicalLocationName).Length >= 1 ? SplitHierarchicalLocationName(x.item.HierarchicalLocationName)[0] : "") + "\"",
                PassThreshold = "\"" + (!commaSeperated ? x.item.PassThreshold.ToString() : x.item.PassThreshold.ToString().Replace('.', ',')) + "\"",
                Result = GetTestResultString((short)x.item.Result),
                ResultDate = CommonFunctions.getDateString(x.item.ResultDate, dateTimeFormat, x.item.TimeZoneShortName, x.item.TimeZoneName == null ? true : false, orgTimeZoneShortName),
                ResultId = Math.Abs((long)x.item.ResultId),
                ResultValue = "\"" + (!commaSeperated ? x.item.ResultValue.ToString() : x.item.ResultValue.ToString().Replace('.', ',')) + "\"",
                TesterName = "\"" + (x.item.TesterName ?? "").Replace("\"", "\"\"") + "\"",
                TestMethodName = "\"" + (x.item.TestMethodShortName == "OT" ? x.item.TestMethodName : x.item.TestMethodShortName == "UXL100" ? resourceMgr.GetResourceKeyValue("TestMethod_1") : x.item.TestMethodShortName == "AQF" ? resourceMgr.GetResourceKeyValue("TestMethod_2") : x.item.TestMethodShortName == "AQT" ? resourceMgr.GetResourceKeyValue("TestMethod_3") : x.item.TestMethodShortName == "VI" ? resourceMgr.GetResourceKeyValue("TestMethod_4") : x.item.TestMethodShortName == "pH" ? resourceMgr.GetResourceKeyValue("TestMethod_5") : x.item.TestMethodShortName == "Temp" ? resourceMgr.GetResourceKeyValue("TestMethod_6") : x.item.TestMethodShortName == "Chemical" ? resourceMgr.GetResourceKeyValue("TestMethod_7") : x.item.TestMethodName) + "\"",
                TestPlanId = x.item.TestPlanId,
                TestPlanName = "\"" + (x.item.TestPlanName ?? "").Replace("\"", "\"\"") + "\"",
                TestPointId = x.item.TestPointId,
                TestPointName = "\"" + (x.item.TestPointName ?? "").Replace("\"", "\"\"") + "\"",
                Category1 = x.cat1 != null ? "\"" + orgCustomParameters.FirstOrDefault(y => y.ParameterId == x.cat1).ParameterName.Replace("\"", "\"\"") + "\"" : "",
                Category2 = x.cat2 != null ? "\"" + orgCustomParameters.FirstOrDefault(y => y.ParameterId == x.cat2).ParameterName.Replace("\"", "\"\"") + "\"" : "",
                Category3 = x.cat3 != null ? "\"" + orgCustomParameters.FirstOrDefault(y => y.ParameterId == x.cat3).ParameterName.Replace("\"", "\"\"") + "\"" : "",
                TestPointDescription = "\"" + (x.item.TestPointDescription ?? "").Replace("\"", "\"\"") + "\"",
                RetestDate = x.item.Retest ? CommonFunctions.getDateString(x.item.ResultDate, dateTimeFormat, x.item.TimeZoneShortName, x.item.TimeZoneName == null ? true : false, orgTimeZoneShortName) : null,
                RetestValue = x.item.Retest ? x.item.ResultValue : (double?)null,
                Level2 = "\"" + (SplitHierarchicalLocationName(x.item.HierarchicalLocationName).Length >= 2 ? SplitHierarchicalLocationName(x.item.HierarchicalLocationName)[1] : "") + "\"",
                Level3 = "\"" + (SplitHierarchicalLocationName(x.item.HierarchicalLocationName).Length >= 3 ? SplitHierarchicalLocationName(x.item.HierarchicalLocationName)[2] : "") + "\"",
                Level4 = "\"" + (SplitHierarchicalLocationName(x.item.HierarchicalLocationName).Length >= 4 ? SplitHierarchicalLocationName(x.item.HierarchicalLocationName)[3] : "") + "\"",
                Level5 = "\"" + (SplitHierarchicalLocationName(x.item.HierarchicalLocationName).Length >= 5 ? SplitHierarchicalLocationName(x.item.HierarchicalLocationName)[4] : "") + "\""
            }).ToList();
        }

        #endregion Private Method for Data Export
    }
}
