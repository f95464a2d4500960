/*
 * Builds the dashboard grid model behind the MSS widget. GetMSSWidgetData first keeps the latest
 * view row for each day, result, test point and test method. It then makes one column per day of
 * the filter's date range and one row per test point, method and location, with a cell for each
 * day. Last, it overwrites cells with "M" wherever a missed schedule for the row's test plan falls
 * on that day.
 */
namespace Torrador.Healthcare.Spark.Business
{
  #region Namespaces

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Torrador.Healthcare.Spark.Business.Resources;
  using Torrador.Healthcare.Spark.Data;
  using Torrador.Healthcare.Spark.Entities;
  using Torrador.Healthcare.Spark.Entities.CustomEntities;
  using Torrador.Healthcare.Spark.Model;
  using Torrador.Healthcare.Spark.Services.Interfaces;

  #endregion

  public partial class DashboardService : IDashboardService
  {
    /// <summary>
    /// Get MSS Grid Data
    /// </summary>
    /// <param name="dashboardFilter">dashboardFilter</param>
    /// <param name="dashboardView">dashboardView from database</param>
    /// <param name="additionalFilter">additional dashboard filter</param>
    /// <returns>
    /// DashBoard model
    /// </returns>
    private MSSGridModel GetMSSWidgetData(DashboardFilter dashboardFilter, List<ReportDashBoardView> dashboardView, AdditionalDashboardFilter additionalFilter)
    {
      Dashboard dataDashboard = new Dashboard();
      MSSGridModel mssGridModel = new MSSGridModel();
      List<OrganizationTestMethodVersions> testMethodVersions = dataDashboard.GetOrganizationTestMethodVersions(dashboardFilter.OrganizationId);
      // True only when a filter is given with first-test and R-test both off and final-test on. A
      // null filter gives false.
      bool onlyFinalTestSelected = additionalFilter != null ? ((additionalFilter.IncludeFirstTest == false) && additionalFilter.IncludeOnlyRTestFilter == false && additionalFilter.IncludeOnlyFinalTest == true) : false;
      // When only final tests are selected, both retest values pass the predicate; otherwise
      // retests are dropped. Each group keeps the first row carrying its latest ResultDate. A null
      // ResultDate would throw on Value.
      var distinctRetestGroups = dashboardView.Where(x => { return onlyFinalTestSelected ? x.Retest == false || x.Retest == true : x.Retest == false; }).AsParallel().Select(x => new { convertedDate = x.ResultDate.Value.Date, result = x }).GroupBy(x => new { date = x.convertedDate, resultId = x.result.ResultId, testPointUniqueId = x.result.TestPointUniqueId, testMethodId = x.result.TestMethodId }).Select(x => x.Where(y => y.result.ResultDate == x.Max(z => z.result.ResultDate)).FirstOrDefault()).ToList();

      Dictionary<string, DateTime> dateRange = this.GetDateRange(dashboardFilter);
      DateTime startDate = dateRange["startDate"];
      DateTime endDate = dateRange["endDate"];
      // The day count is inclusive: a range from the 1st to the 7th gives 6 + 1 = 7 days.
      int numberOfDays = ((endDate - startDate).Days) + 1;
      List<DateTime> dateRangeList = Enumerable.Range(0, numberOfDays).Select(x => endDate.AddDays(-x).Date).OrderBy(x => x).ToList();
      // The final OrderBy leaves the dates ascending, oldest first.
      dateRangeList = dateRangeList.OrderByDescending(x => x).OrderBy(x => x).ToList();
      int counter = 0;
      // Every column gets the same DayDifference, the total number of days in the range.
      mssGridModel.ColumnList = dateRangeList.Select(x => new { date = x, counter = counter++ }).Select(x => new MSSColumnModel { Date = x.date, DayDifference = numberOfDays }).ToList();
      TimeZoneInfo organizationTimeZone = dashboardFilter.TimeZone;
      List<MissedScheduleDetailEntity> missedSchedulesEntities = new Schedule().GetMissedScheduleData(dashboardFilter.OrganizationId, startDate, endDate, organizationTimeZone);
      foreach (var item in missedSchedulesEntities)
      {
        // The stored times are UTC. Converting them lets the .Date comparison below match the
        // organization's local calendar days.
        item.ScheduleDate = TimeZoneInfo.ConvertTimeFromUtc(item.ScheduleDate, organizationTimeZone);
      }

      // A day with no result gives Result -1 and empty text. Otherwise the text is Pass or Fail
      // when there is no value or ThresholdType is 1; if not, it is the value, plus the unit's
      // first letter for "Temp". A "*" is appended unless Is3MSwab.
      mssGridModel.Rows = distinctRetestGroups.GroupBy(x => new { x.result.TestPointUniqueId, x.result.TestMethodId, x.result.LocationId }).Select(x => new MSSRowModel
      {
        TestPointName = x.FirstOrDefault().result.TestPointName,
        TestTypeName = testMethodVersions.FirstOrDefault(y => y.TestMethodId == x.FirstOrDefault().result.TestMethodId).TestMethodName,
        TestPointId = x.FirstOrDefault().result.TestPointUniqueId,
        TestPlanId = Convert.ToInt32(x.FirstOrDefault().result.TestPlanId),
        HierarchicalLocationName = x.FirstOrDefault().result.HierarchicalLocationName,
        ResultData = dateRangeList.Select(y => new { date = y, item = x.Any(z => z.convertedDate == y) ? x.FirstOrDefault(z => z.convertedDate == y).result : null }).OrderBy(y => y.date).ToList().Select(y => new MSSResultDetails
        {
          Result = y.item != null ? y.item.Result.Value : (short)-1,
          ResultValue = y.item != null ? ((y.item.ResultValue == null || y.item.ThresholdType == 1) ? y.item.Result == passValue ? Messages.Legend_Pass : y.item.Result == failValue ? Messages.FailText : "" : y.item.ResultValue + (y.item.TestMethodShortName == "Temp" && !string.IsNullOrEmpty(y.item.UnitName) ? y.item.UnitName.Substring(0, 1) : "")) + (y.item.Is3MSwab ? string.Empty : "*") : string.Empty
        }).ToList()
      }).OrderBy(x => x.TestPointName).ThenBy(x => x.TestTypeName).ThenBy(x => x.HierarchicalLocationName).ToList();

      // ResultData is built from dateRangeList, like ColumnList, so index j addresses the same day
      // in both. Matching rows get Result 4 and "M", replacing any result already in that cell.
      for (int i = 0; i < missedSchedulesEntities.Count; i++)
      {
        for (int j = 0; j < mssGridModel.ColumnList.Count; j++)
        {
          if (mssGridModel.ColumnList[j].Date.Date == missedSchedulesEntities[i].ScheduleDate.Date)
          {
            for (int k = 0; k < mssGridModel.Rows.Count; k++)
            {
              if (missedSchedulesEntities[i].SamplePlanId == mssGridModel.Rows[k].TestPlanId)
              {
                mssGridModel.Rows[k].ResultData[j].Result = 4;
                mssGridModel.Rows[k].ResultData[j].ResultValue = "M";
              }
            }
          }
        }
      }

      return mssGridModel;
    }
  }
}
