/*
 * Builds a CSV export of dashboard test results for one scheduled report and writes it into the
 * schedule's report folder, returning true only when the file is written. ExtractReportFilter
 * first turns the saved report filter into a dashboard filter. The test types are then resolved,
 * and when none or all are chosen, an ordered list is built from the configured and the completed
 * test types. The dashboard view is fetched and narrowed by the optional additional filter, then
 * turned into export rows and passed through PrepareCsvString. The caller's reportFilter is
 * changed along the way (EndDate, TestTypes, SamplePlans), and any exception is logged instead of
 * thrown.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.Masters;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using FileHelpers;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System.Net.Mail;
using Torrador.Healthcare.Spark.Common;
namespace Torrador.Healthcare.Spark.Business
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns false when the target folder is missing or any step throws; both cases are
        /// logged, so callers see only the flag.
        /// </summary>
        private bool SaveCsvFile(ScheduleDefinitionMaster schedule, ReportFilterMaster reportFilter,OrganizationConfiguration org,List<OrganizationCategoryMaster> categories,
            Logger logManager, DateTime currentLocalTime, string creatorTz)
        {
            logManager.Log(Category.Timing, string.Format("SaveCsvFile starts for report id - {0}.", reportFilter.ReportFilterId));
            // Set to true only right after File.WriteAllBytes succeeds.
            bool filecreated = false;
            Dashboard dashboard = new Dashboard();
            Organization organization = new Organization();
            string orgName = string.Empty;
            CollectiveDashboardFilter dashboardFilter = ExtractReportFilter(reportFilter,creatorTz,false);
            List<int> testTypeIds = FetchTotalTestTypes.GetTestTypeIdsForSamplePlanGrid(dashboardFilter.Filter.TestTypeArray, dashboardFilter.Filter.OrganizationId);
            dashboardFilter.Filter.TestTypeArray = testTypeIds.ToArray();
            // Kept in step with the filter array because the dashboard query below parses
            // TestTypes back from this comma-joined string.
            reportFilter.TestTypes = string.Join<int>(",", testTypeIds.ToArray());
            List<DashBoardView> reports = new List<DashBoardView>();
            // A null EndDate converts to DateTime.MinValue, which never formats as today's date,
            // so the .Value calls below only run on a real date. Comparing formatted strings
            // matches on whatever parts org.DateFormat shows.
            if (Convert.ToDateTime(reportFilter.EndDate).ToString(org.DateFormat) == DateTime.Now.ToString(org.DateFormat))
            {
                reportFilter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                dashboardFilter.Filter.EndDate = reportFilter.EndDate.Value.AddDays(1);
            }
            // Taken when no test type is chosen or the filter marks all as selected; the array is
            // then rebuilt from the organization's data.
            if (dashboardFilter.Filter.TestTypeArray == null || dashboardFilter.Filter.TestTypeArray.Length == 0 || dashboardFilter.Filter.SelectdAllTestTypes)
            {
                List<int> orderedTestTypeIds = new List<int>();
                CustomParameter customParameter = new CustomParameter();
                var allTestTypes = new List<OrganizationTestMethodMasterModel>();
                allTestTypes = customParameter.GetAllTestTypes(reportFilter.OrganizationId,
                        dashboardFilter.Filter.LocationPlantArray.ToList());
                // A null start counts as today. A null end becomes the end of today, and a set end
                // date is pushed to its last second: an end of midnight on one day becomes
                // 23:59:59 that same day.
                var allCompletedTestTypes = customParameter.GetResultTestTypes(reportFilter.OrganizationId,
                    dashboardFilter.Filter.LocationPlantArray.ToList(), reportFilter.CreatedBy, dashboardFilter.Filter.StartDate == null ? DateTime.Today : dashboardFilter.Filter.StartDate, dashboardFilter.Filter.EndDate == null ? DateTime.Today.AddDays(1).AddSeconds(-1) : dashboardFilter.Filter.EndDate.Value.AddDays(1).AddSeconds(-1));
                // Configured, not deleted test methods come first, de-duplicated by name ignoring
                // case. Completed test types are appended, and names are de-duplicated again, so
                // the first id seen for a name wins. The boolean sort puts the seven fixed names
                // first in the listed order. OrderBy is stable, so the rest keep their earlier
                // order: [pH, Custom, Visual inspection] becomes [Visual inspection, pH, Custom].
                foreach (var testType in
                    allTestTypes
                        .Where(p => p.TestMethodSelected && p.TestMethodDeleted != true).Where(p => p.TestMethodName != null)
                            .GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase).Select(grp => grp.First()).Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList()
                        .Union(allCompletedTestTypes.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList()).Where(p => p.Value != null).GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase).Select(grp => grp.First())
                        .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper()).ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper()).ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                        .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper()).ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper()).ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper()))
                {
                    orderedTestTypeIds.Add(testType.Key);
                }
                dashboardFilter.Filter.TestTypeArray = orderedTestTypeIds.ToArray();
                reportFilter.TestTypes = string.Join<int>(",", dashboardFilter.Filter.TestTypeArray);
                // Fills in the keys of the active sample plans only when no plan was chosen; a
                // chosen list is left as it is.
                if (dashboardFilter.Filter.SamplePlanArray == null)
                {
                    Dashboard dashboard1 = new Dashboard();
                    dashboardFilter.Filter.SamplePlanArray = dashboard1.GetActiveSamplePlantNameList(reportFilter.OrganizationId, reportFilter.CreatedBy, dashboardFilter.Filter.LocationPlantArray).Select(x => x.Key).ToArray();
                    reportFilter.SamplePlans = string.Join<int>(",", dashboardFilter.Filter.SamplePlanArray);
                }
                // Runs the same today check again, now on an end date that the first check may
                // already have moved.
                if (Convert.ToDateTime(reportFilter.EndDate).ToString(org.DateFormat) == DateTime.Now.ToString(org.DateFormat))
                {
                    reportFilter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                    dashboardFilter.Filter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                }
                
            }
            
            // From here on, a failure such as a bad integer in a comma-separated list lands in the
            // catch below.
            try
            {
                orgName = organization.GetOrganizationDetails(schedule.OrganizationId).OrganizationName;
                // Any NumberFormat other than 1 gives US-style dates in the export.
                bool isDateFormatUS = org.NumberFormat != 1;
                // With no testers saved, only the schedule's creator is used; otherwise each
                // comma-separated entry must parse as an int.
                int[] testerIds = string.IsNullOrEmpty(reportFilter.Testers) ? new int[1] { schedule.CreatedBy } : Array.ConvertAll<string, int>(reportFilter.Testers.Split(','), s => int.Parse(s));
                CommonFunctions.GetSelectedDateRange((short)reportFilter.DateOptionSelected.Value, currentLocalTime);
                // TestTypes and Locations must be comma-separated integers. An empty or null value
                // makes the parse throw, which is logged, and the method returns false. The plans
                // go as the filter's list: none chosen (null) is every plan.
                DashboardCustomEntity dashboardCustomEntity = dashboard.GetDashboardView(schedule.OrganizationId, reportFilter.StartDate, reportFilter.EndDate, Array.ConvertAll<string, int>(reportFilter.TestTypes.Split(','), s => int.Parse(s)), dashboardFilter.Filter.SamplePlanArray, Array.ConvertAll<string, int>(reportFilter.Locations.Split(','), s => int.Parse(s)), null, testerIds);
                if (string.IsNullOrEmpty(orgName))
                {
                    // Used when the organization has no name, so the file name still gets a
                    // prefix.
                    orgName = System.Configuration.ConfigurationManager.AppSettings["DefaultOrganization"];
                }
                reports = dashboardCustomEntity.DashBoardView;
                if (dashboardFilter.AdditionalFilter != null)
                {
                    // Copied onto the inner filter first, because the tester and result lists
                    // below are read through Filter.AdditionalFilter.
                    dashboardFilter.Filter.AdditionalFilter = dashboardFilter.AdditionalFilter;
                    List<int> testerList = null;
                    if (dashboardFilter.AdditionalFilter.TesterId != null)
                    {
                        testerList = dashboardFilter.Filter.AdditionalFilter.TesterId.ToList();
                    }

                    List<short> resultList = null;
                    if (dashboardFilter.AdditionalFilter.ResultFilter != null)
                    {
                        resultList = dashboardFilter.Filter.AdditionalFilter.ResultFilter.ToList();
                    }

                    List<int> locationList = null;
                    if (dashboardFilter.AdditionalFilter.LocationId != null)
                    {
                        locationList = dashboardFilter.AdditionalFilter.LocationId.ToList();
                        // When the plant list holds 0, 0 is also allowed as a location id, so rows
                        // with location 0 still pass the location test.
                        if (dashboardFilter.Filter.LocationPlantArray.Contains(0))
                        {
                            locationList.Insert(0, 0);
                        }
                    }

                    List<DashBoardView> firstTestAfterCleaning = new List<DashBoardView>();
                    // Final-test rows pass the same tester, location, result and min/max tests.
                    // They are grouped per result, test point and test method, and the last row of
                    // each group in view order is kept.
                    if (dashboardFilter.AdditionalFilter.IncludeOnlyFinalTest)
                    {
                        firstTestAfterCleaning =
                            reports
                            .Where(x => (dashboardFilter.AdditionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value))) &&
                                (dashboardFilter.AdditionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value))) &&
                                (dashboardFilter.AdditionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))
                                && (!dashboardFilter.AdditionalFilter.ResultMin.HasValue || (x.ResultValue.HasValue && x.ResultValue >= dashboardFilter.AdditionalFilter.ResultMin))
                                && (!dashboardFilter.AdditionalFilter.ResultMax.HasValue || (x.ResultValue.HasValue && x.ResultValue <= dashboardFilter.AdditionalFilter.ResultMax)))
                            .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodId })
                            .Select(grp => grp.LastOrDefault())
                            .ToList();
                    }

                    // Retest rules: first test only keeps non-retests, retest only keeps retests,
                    // and both keep all. Neither keeps all unless final-test only is set. In that
                    // case this pass keeps nothing, and only the final-test rows merged below
                    // remain.
                    reports = reports
                            .Where(x => (dashboardFilter.AdditionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value))) &&
                                (dashboardFilter.AdditionalFilter.IncludeFirstTest && !dashboardFilter.AdditionalFilter.IncludeOnlyRTestFilter && !x.Retest || !dashboardFilter.AdditionalFilter.IncludeFirstTest && dashboardFilter.AdditionalFilter.IncludeOnlyRTestFilter && x.Retest || dashboardFilter.AdditionalFilter.IncludeOnlyRTestFilter && dashboardFilter.AdditionalFilter.IncludeFirstTest || !dashboardFilter.AdditionalFilter.IncludeOnlyRTestFilter && !dashboardFilter.AdditionalFilter.IncludeFirstTest && !dashboardFilter.AdditionalFilter.IncludeOnlyFinalTest) &&
                                (dashboardFilter.AdditionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value))) &&
                                (dashboardFilter.AdditionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))
                                && (!dashboardFilter.AdditionalFilter.ResultMin.HasValue || (x.ResultValue.HasValue && x.ResultValue >= dashboardFilter.AdditionalFilter.ResultMin))
                                && (!dashboardFilter.AdditionalFilter.ResultMax.HasValue || (x.ResultValue.HasValue && x.ResultValue <= dashboardFilter.AdditionalFilter.ResultMax))
                                ).ToList();
                    if (firstTestAfterCleaning.Any())
                    {
                        // Union adds the final-test rows and drops any row equal to one already
                        // kept under DashBoardView's default equality.
                        reports = reports.Union(firstTestAfterCleaning).ToList();
                    }
                }

                // Passed to PrepareCsvString together with the rows.
                var categoriesList = new Torrador.Healthcare.Spark.Data.Report().GetOrganizationCategories(dashboardFilter.Filter.OrganizationId);

                List<DataExportModel> exportResultData = new List<DataExportModel>();
                // Checks the unfiltered view. When it is empty, the export list stays empty and a
                // CSV is still built and written from it.
                if (dashboardCustomEntity.DashBoardView.Count > 0)
                {
                    exportResultData = GetExportData(reports, schedule.CreatedBy, isDateFormatUS);

                }
                // Encoding.UTF8.GetBytes writes no byte order mark.
                byte[] outArray = Encoding.UTF8.GetBytes(PrepareCsvString(exportResultData,categoriesList));
                // The timestamp is day, month and year, then 12-hour time with an AM/PM marker, so
                // two runs in the same second get the same name.
                string fileName = orgName + "_" + reportFilter.FilterName + "_" + DateTime.Now.ToString("ddMMyyyyhhmmsstt") + "_CleanTrace_ScheduleReport.csv";

                if (Directory.Exists(schedule.ScheduleReportPath))
                {
                    // Path.GetFileName keeps only the text after the last separator, so a
                    // separator in the org or filter name cuts off the part before it. An existing
                    // file with the same name is overwritten.
                    File.WriteAllBytes(Path.Combine(schedule.ScheduleReportPath, Path.GetFileName(fileName)), outArray);
                    filecreated = true;
                }
                else
                {
                    // A missing folder is logged but not created, and the method returns false
                    // without throwing.
                    logManager.Log(Category.Error, string.Format("Path doesn't exist - {0}.", schedule.ScheduleReportPath));
                }

                logManager.Log(Category.Timing, string.Format("SaveCsvFile ends for report id - {0}.", reportFilter.ReportFilterId));
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not ex.Message.
                logManager.Log(Category.Error, string.Format("SaveCsvFile report id - {0} Exception - {1}", reportFilter.ReportFilterId, ex.StackTrace));
            }
            return filecreated;
        }
    }
}
