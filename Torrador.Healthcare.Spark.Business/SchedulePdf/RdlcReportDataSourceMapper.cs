/*
 * Builds a ReportViewer that renders a scheduled PDF from the landscape main RDLC report, with
 * only the sections requested turned on. MapRdlcReportToDataSource stores the schedule entity and
 * locale list in static properties. It also loads trend, first-test pass rate and failure data
 * into static tables and entity lists, sets four section flags as report parameters, and
 * subscribes SetSubDataSource to subreport processing. When the report is later rendered,
 * SetSubDataSource reads that same static state and gives every subreport the same named data
 * sources, using one-row placeholder tables when trend or pass-rate data are empty. Because all of
 * this state is static, MapRdlcReportToDataSource must run before rendering, and a later call
 * overwrites what an earlier one stored.
 */
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.SchedulePdf;
using Torrador.Healthcare.Spark.Data.StringTranslation;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;

namespace Torrador.Healthcare.Spark.Business.SchedulePdf
{
    public partial class RdlcReportDataSourceMapper
    {
        /// <summary>
        /// Rdlc Data SourceMapping will mapped and rendered 
        /// in Pdf Report
        /// </summary>
        /// <returns></returns>
        /// 
        private static SchedulePdfCustomEntity _scheduleEntity;
        /// <summary>
        /// Holds the entity passed to the latest MapRdlcReportToDataSource call; SetSubDataSource
        /// reads it at render time, so it must be set before the report is rendered.
        /// </summary>
        public static SchedulePdfCustomEntity ScheduleEntity { get => _scheduleEntity; set => _scheduleEntity = value; }

        private static List<ReportEntityForLocale> _ReportEntityForLocaleList;
        /// <summary>
        /// Set from the caller's list and bound as the dsLocale data source as it is, without
        /// conversion to a table.
        /// </summary>
        public static List<ReportEntityForLocale> ReportEntityForLocaleList { get => _ReportEntityForLocaleList; set => _ReportEntityForLocaleList = value; }

        /// <summary>
        /// Returns a configured but unrendered viewer. Trend data, pass-rate data and failure lists
        /// are each loaded in their own try block with the exception discarded, so one failing
        /// source leaves its data empty and the report is still produced.
        /// </summary>
        public static ReportViewer MapRdlcReportToDataSource(SchedulePdfCustomEntity schedulePdfCustomEntity,
                                                            string pdfSection,
                                                            List<ReportEntityForLocale> reportEntityLocaleList,
                                                            DashboardFilter reportFilter,
                                                            AdditionalDashboardFilter additionalFilter)
        {
            ScheduleEntity = schedulePdfCustomEntity;
            ReportViewer cReportViewer = new ReportViewer();
            ReportEntityForLocaleList = reportEntityLocaleList;
            // The ReportBasePath setting must name the folder that holds
            // Landscape_MainReport.rdlc; the file name is joined with a backslash.
            cReportViewer.LocalReport.ReportPath = Convert.ToString(ConfigurationManager.AppSettings["ReportBasePath"] + @"\Landscape_MainReport.rdlc");
            cReportViewer.ProcessingMode = ProcessingMode.Local;
            // Required for the report to show images referenced outside it; getParams puts a file
            // URI in the LogoPath column.
            cReportViewer.LocalReport.EnableExternalImages = true;
            cReportViewer.LocalReport.DataSources.Clear();

            // The flags are kept as the strings "true" and "false" because each is passed as a
            // string value to a ReportParameter.
            string isSummary = "false";
            string isResultList = "false";
            string isFail = "false";
            string isTrendSection = "false";

            

            // Each section is turned on by its digit appearing anywhere in pdfSection. Example:
            // "1,3" sets isSummary and isTrend to "true" and leaves isFailures and isResultList
            // "false".
            if (pdfSection.Contains("1"))
            {
                isSummary = "true";
            }
            if (pdfSection.Contains("2"))
            {
                isFail = "true";
            }
            if (pdfSection.Contains("3"))
            {
                isTrendSection = "true";
            }
            if (pdfSection.Contains("4"))
            {
                isResultList = "true";
            }


            // These names must match parameters declared in the main report, or SetParameters
            // rejects them.
            ReportParameter rptIsSummary = new ReportParameter("isSummary", isSummary);
            ReportParameter rptResultList = new ReportParameter("isResultList", isResultList);
            ReportParameter rptIsFailures = new ReportParameter("isFailures", isFail);
            ReportParameter rptIsTrend = new ReportParameter("isTrend", isTrendSection);

            // Both tables are shared by every report, so each starts empty and keeps no rows of
            // an earlier report when this one finds none or fails to load them.
            trendsChartData = new DataTable();
            firstTestDataCount = new DataTable();
            try
            {
                // The result replaces the empty table only when it has rows; GetTrendDetailChart
                // returns null when loading fails, and the null check covers that case.
                List<TrendChartNewModel> Data = GetTrendDetailChart(ScheduleEntity.dataFilter);

                if (Data != null && Data.Count > 0)
                {
                    trendsChartData = ToDataTable(Data);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // GetFirstPassPercentageData returns a table and not null even when it fails,
                // which lets SetSubDataSource read Rows without a null check.
                firstTestDataCount = GetFirstPassPercentageData(ScheduleEntity.resultFilterData, ScheduleEntity.dataFilter);

            }
            catch (Exception)
            {
            }

            try
            {
                Dashboard dash = new Dashboard();
                int[] testtypeArray = reportFilter.TestTypeArray;
                int[] samplePlanArray = reportFilter.SamplePlanArray;
                int[] locationPlantArray = reportFilter.LocationPlantArray;
                int[] usersArray = reportFilter.UsersArray;

                // One dashboard query for the organisation, date range and filter arrays feeds
                // both the top-five and the full failure lists below.
                var data = dash.GetCustomDashboardView(reportFilter.OrganizationId, reportFilter.StartDate, reportFilter.EndDate, testtypeArray, samplePlanArray, locationPlantArray, usersArray);
                // topFailures keeps only the first five entries of GetTopFailures, while
                // AllTopFail keeps the full list from GetReportTopFailures.
                var topFailures = GetTopFailures(data, true, additionalFilter, true, reportFilter).Take(5).ToList();
                var AllTopFail = GetReportTopFailures(data, additionalFilter, reportFilter);
                // The plan name shown is the first sample plan name plus a count of the others.
                // Example: SpNames [A, B, C] gives "A (+2)". An empty SpNames throws, and the
                // catch then leaves AllFailureResult and TopFailureResults holding whatever the
                // entity already had.
                foreach (var item in AllTopFail)
                {
                    item.TestPlanName = item.SpNames[0];
                    if (item.SpNames.Count > 1)
                    {
                        item.TestPlanName = item.TestPlanName + " (+" + (item.SpNames.Count - 1).ToString() + ")";
                    }
                }
                // GetTrendValue is called once for each failure, with the same filters as the
                // query.
                foreach (var item in AllTopFail)
                {
                    item.TrendValue = GetTrendValue(item.TestPointName, item.TestTypeName, reportFilter, true, additionalFilter);
                }


                foreach (var item in topFailures)
                {
                    item.TestPlanName = item.SpNames[0];
                    if (item.SpNames.Count > 1)
                    {
                        item.TestPlanName = item.TestPlanName + " (+" + (item.SpNames.Count - 1).ToString() + ")";
                    }
                }

                foreach (var item in topFailures)
                {
                    item.TrendValue = GetTrendValue(item.TestPointName, item.TestTypeName, reportFilter, true, additionalFilter);
                }


                // The failures are copied into the row types that the report binds. Only the full
                // grid keeps TestTypeName. Both lists are filled only when AllTopFail has entries;
                // otherwise both stay empty.
                var allFailGridEntity = new List<FailureGridEntity>();
                var topFailRreportHead = new List<TopFailureResults>();

                if (AllTopFail.Count > 0)
                {
                    for (int i = 0; i < AllTopFail.Count; i++)
                    {
                        var obj1 = new FailureGridEntity();
                        obj1.FailAverage = AllTopFail[i].FailAverage;
                        obj1.TestPlanName = AllTopFail[i].TestPlanName;
                        obj1.TestPointName = AllTopFail[i].TestPointName;
                        obj1.TotalTest = AllTopFail[i].TotalTest;
                        obj1.TrendValue = AllTopFail[i].TrendValue;
                        obj1.FailAverage = AllTopFail[i].FailAverage;
                        obj1.FailedPercentage = AllTopFail[i].FailedPercentage;
                        obj1.TestTypeName = AllTopFail[i].TestTypeName;
                        obj1.FailedCount = AllTopFail[i].FailedCount;
                        allFailGridEntity.Add(obj1);
                    }

                    for (int i = 0; i < topFailures.Count; i++)
                    {
                        var obj = new TopFailureResults();
                        obj.FailAverage = topFailures[i].FailAverage;
                        obj.TestPlanName = topFailures[i].TestPlanName;
                        obj.TestPointName = topFailures[i].TestPointName;
                        obj.TotalTest = topFailures[i].TotalTest;
                        obj.TrendValue = topFailures[i].TrendValue;
                        obj.FailAverage = topFailures[i].FailAverage;
                        obj.FailedPercentage = topFailures[i].FailedPercentage;
                        obj.FailedCount = topFailures[i].FailedCount;
                        topFailRreportHead.Add(obj);
                    }
                }

                // Both lists are assigned even when empty, so the subreports get tables with
                // columns and no rows.
                ScheduleEntity.AllFailureResult = allFailGridEntity;
                ScheduleEntity.TopFailureResults = topFailRreportHead;
            }
            catch (Exception)
            {
            }

            // The handler runs once for each subreport while the report renders, not during this
            // call, so it sees the static state as it stands at render time.
            cReportViewer.LocalReport.SubreportProcessing += SetSubDataSource;
            cReportViewer.LocalReport.SetParameters(rptIsSummary);
            cReportViewer.LocalReport.SetParameters(rptResultList);
            cReportViewer.LocalReport.SetParameters(rptIsFailures);
            cReportViewer.LocalReport.SetParameters(rptIsTrend);
            return cReportViewer;
        }

        /// <summary>
        /// Will load the Required Subreport in PDF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SetSubDataSource(object sender, SubreportProcessingEventArgs e)
        {
            // The single objects on the entity are wrapped in one-element lists so that
            // ToDataTable turns each into a one-row table. All twelve data sources are added on
            // every call, whichever subreport is being processed, and each subreport picks its own
            // by name.
            List<ReportDetailsEntity> lstReportDetail = new List<ReportDetailsEntity>();
            lstReportDetail.Add(ScheduleEntity.ReportDetails);

            List<FirstTestSummaryEntity> lstFirstTestSummary = new List<FirstTestSummaryEntity>();
            lstFirstTestSummary.Add(ScheduleEntity.TestSummary);

            List<ResultsOverviewEntity> lstResultOverView = new List<ResultsOverviewEntity>();
            lstResultOverView.Add(ScheduleEntity.ResultOverView);

            List<FailureDoughnutChart> lstFailDoghnut = new List<FailureDoughnutChart>();
            lstFailDoghnut.Add(ScheduleEntity.FailureDoughnutChart);

            List<FailureDistributionChart> lstFailDistributionChart = new List<FailureDistributionChart>();
            lstFailDistributionChart.Add(ScheduleEntity.FailureDistribution);

            ReportDataSource trendDataSource = null;
            ReportDataSource firstTestPassPer = null;

            
            // Each data source name must match a dataset name in the RDLC files for the subreport
            // to find its rows.
            ReportDataSource dsReportDetails = new ReportDataSource("dsReportDetails", ToDataTable(lstReportDetail));

            ReportDataSource dsTestSummary = new ReportDataSource("dsTestSummary", ToDataTable(lstFirstTestSummary));

            ReportDataSource dsResultOverview = new ReportDataSource("dsResultOverview", ToDataTable(lstResultOverView));

            ReportDataSource dsTopFailureMiniView = new ReportDataSource("dsTopFailureMiniView", ToDataTable(ScheduleEntity.TopFailureResults));

            // When no trend rows were loaded, a single row of empty strings is bound instead of an
            // empty table.
            if (trendsChartData != null && trendsChartData.Rows.Count > 0)
            {
                trendDataSource = new ReportDataSource("dsTrendData", trendsChartData);
            }
            else
            {
                trendDataSource = new ReportDataSource("dsTrendData", getTrendData());
            }

            // ToDataTable iterates its list, so AllTestResults, AllFailureResult and
            // TopFailureResults must be non-null lists when this runs.
            ReportDataSource dsResultList = new ReportDataSource("dsResultList", ToDataTable(ScheduleEntity.AllTestResults));
            ReportDataSource dsDonutGraph = new ReportDataSource("dsDonutGraph", ToDataTable(lstFailDoghnut));
            ReportDataSource dsDistributionData = new ReportDataSource("dsDistributionData", ToDataTable(lstFailDistributionChart));
            ReportDataSource dsAllFailureGrid = new ReportDataSource("dsAllFailureGrid", ToDataTable(ScheduleEntity.AllFailureResult));

            var reportDetail = lstReportDetail[0];
            // The test and results titles from the report details become a one-row parameter
            // table, along with the logo URI.
            DataTable paramsDt = getParams(Convert.ToString(reportDetail.TestTitle), Convert.ToString(reportDetail.ResultsTitle));
            // firstTestDataCount is never null here, because MapRdlcReportToDataSource sets it to
            // a new table and GetFirstPassPercentageData returns a table; an empty one falls back
            // to getFirstTestPassPer.
            if (firstTestDataCount.Rows.Count > 0)
            {
                firstTestPassPer = new ReportDataSource("dsFirstTestPassPer", firstTestDataCount);
            }
            else
            {
                firstTestPassPer = new ReportDataSource("dsFirstTestPassPer", getFirstTestPassPer());
            }

            ReportDataSource dsParamList = new ReportDataSource("dsParamList", paramsDt);
            ReportDataSource dsLocale = new ReportDataSource("dsLocale", ReportEntityForLocaleList);

            e.DataSources.Add(dsReportDetails);
            e.DataSources.Add(dsTopFailureMiniView);
            e.DataSources.Add(trendDataSource);
            e.DataSources.Add(dsTestSummary);
            e.DataSources.Add(dsResultOverview);
            e.DataSources.Add(dsResultList);
            e.DataSources.Add(dsAllFailureGrid);
            e.DataSources.Add(dsDistributionData);
            e.DataSources.Add(dsDonutGraph);
            e.DataSources.Add(dsParamList);
            e.DataSources.Add(firstTestPassPer);
            e.DataSources.Add(dsLocale);
        }

        /// <summary>
        /// Will generated Blank DataTable
        /// </summary>
        /// <returns></returns>
        /// 
        public static DataTable getTrendData()
        {
            // Builds the trend placeholder: a single row with empty strings in the TrendValue,
            // ResultAvgValue, RDate and dateDiff columns.
            DataTable dt = new DataTable();

            string trendVal = string.Empty;
            string resAvg = string.Empty;
            string date = string.Empty;
            string diff = string.Empty;


            dt.Columns.AddRange(new DataColumn[4] { new DataColumn("TrendValue", typeof(string)),
                                                       new DataColumn("ResultAvgValue", typeof(string)),
                                                       new DataColumn("RDate", typeof(string)),
                                                       new DataColumn("dateDiff", typeof(string))});

            DataRow dr1 = dt.NewRow();
            dr1["TrendValue"] = trendVal;
            dr1["ResultAvgValue"] = resAvg;
            dr1["RDate"] = date;
            dr1["dateDiff"] = diff;
            dt.Rows.Add(dr1);

            return dt;
        }

        /// <summary>
        /// Builds the pass-rate placeholder: a single row with MonthValue "0" and PassRate "1", in
        /// the same column names that GetFirstPassPercentageData uses for an empty result.
        /// </summary>
        public static DataTable getFirstTestPassPer()
        {
            DataTable dt = new DataTable();

            string monthVal = "0";
            string passRate = "1";


            dt.Columns.AddRange(new DataColumn[2] { new DataColumn("MonthValue", typeof(string)),
                                                       new DataColumn("PassRate", typeof(string))});

            DataRow dr1 = dt.NewRow();
            dr1["MonthValue"] = monthVal;
            dr1["PassRate"] = passRate;
            dt.Rows.Add(dr1);

            return dt;
        }

        /// <summary>
        /// Will generate the Data table from passed object
        /// </summary>
        /// <param name="testTitles"></param>
        /// <param name="resultTitles"></param>
        /// <returns></returns>
        public static DataTable getParams(string testTitles, string resultTitles)
        {
            string imageUri = string.Empty;
            if (!System.IO.File.Exists(ConfigurationManager.AppSettings["ImagePath"]))
            {
                imageUri = new Uri(ConfigurationManager.AppSettings["TransparentImg"]).AbsoluteUri;
            }
            else
            {
                imageUri = new Uri(ConfigurationManager.AppSettings["ImagePath"]).AbsoluteUri;
            }


            string testTitle = testTitles;
            string resultTitle = resultTitles;

            DataTable dt = new DataTable();
            dt.Columns.AddRange(new DataColumn[3] { new DataColumn("LogoPath", typeof(string)),
                                                       new DataColumn("TestTitle", typeof(string)),
                                                       new DataColumn("ResultTitle", typeof(string))});

            DataRow dr1 = dt.NewRow();
            dr1["LogoPath"] = imageUri;
            dr1["TestTitle"] = testTitle;
            dr1["ResultTitle"] = resultTitle;
            dt.Rows.Add(dr1);
            return dt;
        }

        /// <summary>
        /// Common Method to convert List to Data Table    
        /// </summary>
        public static DataTable ToDataTable<T>(List<T> items)
        {
            // The table is named after the element type, and it gets one column per public
            // instance property, in the order GetProperties returns. Columns are added by name
            // only, so each is a string column, and property values are stored in that form, with
            // null properties stored as DBNull. The same properties array gives both the column
            // order and the value order, so values land in the matching columns. An empty list
            // yields columns and no rows; items itself must not be null.
            DataTable dataTable = new DataTable(typeof(T).Name);

            //Get all the properties 
            System.Reflection.PropertyInfo[] properties = typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (System.Reflection.PropertyInfo prop in properties)
            {
                //Setting column names as Property names  
                dataTable.Columns.Add(prop.Name);
            }

            foreach (T item in items)
            {
                var values = new object[properties.Length];
                for (int i = 0; i < properties.Length; i++)
                {
                    //inserting property values to datatable rows  
                    values[i] = properties[i].GetValue(item, null);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        /// <summary>
        /// Will get the Trend Data based on passed filter
        /// </summary>
        /// <param name="trend"></param>
        /// <returns></returns>
        public static List<TrendChartNewModel> GetTrendDetailChart(Data.SchedulePdf.TrendDataFilter trend)
        {
            // Passes an empty string as the final argument to GetTrendChartDetails. The result is
            // null if the service call throws, and an empty list is returned as it is.
            List<TrendChartNewModel> trendData = null;
            try
            {
                DashboardService cDashboardService = new DashboardService();
                trendData = cDashboardService.GetTrendChartDetails(trend.StartDate, trend.EndDate, trend.dateOptionSelected, trend.dateFormat, trend.numberFormat, "");
                // When data exists but has no entry on the start or end day, a blank entry with
                // only RDate set is appended for that day. Example: results only on days 5 and 20
                // of a range from day 1 to day 31 gain entries for day 1 and day 31, added at the
                // end of the list and not in date order.
                if (trendData.Count() > 0)
                {
                    int checkResultPresent = trendData.Where(x => x.RDate.Date == trend.StartDate.Date).ToList().Count();
                    int checkResultPresentForEndDate = trendData.Where(x => x.RDate.Date == trend.EndDate.Date).ToList().Count();
                    if (checkResultPresent == 0)
                    {
                        TrendChartNewModel dummyResult = new TrendChartNewModel();
                        dummyResult.RDate = trend.StartDate;
                        trendData.Add(dummyResult);
                    }
                    if (checkResultPresentForEndDate == 0)
                    {
                        TrendChartNewModel dummyResultForEndDate = new TrendChartNewModel();
                        dummyResultForEndDate.RDate = trend.EndDate;
                        trendData.Add(dummyResultForEndDate);
                    }
                }
                return trendData;
            }
            catch (Exception)
            {

            }
            return trendData;
        }

        /// <summary>
        /// Will get the first test pass percentage data based on passed results and filter
        /// </summary>
        /// <param name="ResultDetails"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static DataTable GetFirstPassPercentageData(List<ResultListFilterData> ResultDetails, Data.SchedulePdf.TrendDataFilter filter)
        {
            // start and end start at the current time but are replaced from the filter before any
            // use.
            DataTable cDatatable = new DataTable();
            string dateOptionSelected = string.Empty;
            DateTime start = DateTime.Now;
            DateTime end = DateTime.Now;
            try
            {
                List<string> testPointNames = new List<string>();
                List<string> testTypeNames = new List<string>();
                List<long> resultids = new List<long>();
                if (ResultDetails != null)
                {
                    // Only first tests (Retest "0") whose test type contains "ATP" are counted,
                    // and a leading "*" is removed from the test point name, so "*Sink" becomes
                    // "Sink".
                    testPointNames = ResultDetails.Where(x => x.Retest == "0" && x.TestType.Contains("ATP")).Select(t => t.TestPointName.StartsWith("*") ? t.TestPointName.Remove(0, 1) : t.TestPointName).ToList();
                    resultids = ResultDetails.Where(x => x.Retest == "0" && x.TestType.Contains("ATP")).Select(t => t.ResultId).ToList();
                }

                start = filter.StartDate;
                end = filter.EndDate;
                dateOptionSelected = filter.dateOptionSelected;
                // With no date option on the filter, the user's saved filter string is used
                // instead, and "9" is used when nothing is saved. A saved value beginning "11" is
                // split on '_', with parts 1 and 2 parsed as the start and end dates; a value with
                // fewer parts or unparsable dates throws into the catch.
                if (dateOptionSelected == null || dateOptionSelected == "")
                {
                    string applySection = GetUserTestPointFilter(Convert.ToInt32(filter.CreatedBy));
                    if (applySection != null && applySection != "" && applySection != string.Empty)
                    {
                        if (applySection.StartsWith("11"))
                        {
                            string[] dates = applySection.Split('_');
                            start = Convert.ToDateTime(dates[1]);
                            end = Convert.ToDateTime(dates[2]);
                        }
                        dateOptionSelected = applySection;
                    }
                    else
                    {
                        dateOptionSelected = "9";
                    }
                }
                // A reversed range only changes the option to "9"; start and end keep their
                // values, so the day difference below is negative.
                if (end < start)
                {
                    dateOptionSelected = "9";
                }

                // When start equals end, a numeric option other than "11" is replaced by the range
                // from GetSelectedDateRange. A non-numeric option beginning "11" is switched to
                // "9" and its range. An option of exactly "11" keeps the equal dates.
                if (start == end)
                {
                    int type;
                    bool isNumeric = int.TryParse(dateOptionSelected, out type);
                    if (isNumeric)
                    {
                        if (dateOptionSelected != "11")
                        {
                            Dictionary<string, DateTime> dateTimeRange = GetSelectedDateRange(Convert.ToInt32(dateOptionSelected));
                            start = dateTimeRange["startDate"];
                            end = dateTimeRange["endDate"];
                        }
                    }
                    else if (dateOptionSelected.StartsWith("11"))
                    {
                        dateOptionSelected = "9";
                        Dictionary<string, DateTime> dateTimeRange = GetSelectedDateRange(Convert.ToInt32(dateOptionSelected));
                        start = dateTimeRange["startDate"];
                        end = dateTimeRange["endDate"];
                    }
                }
                List<string> monthPassrate = new List<string>();
                // The labels built below are paired with these pass rates by position.
                monthPassrate = GetmonthlyPassRate(filter, start, end, testPointNames, dateOptionSelected, testTypeNames, resultids);
                var startDate = start;
                var endDate = end;
                List<string> months = new List<string>();
                // The whole days between start and end choose among the label branches for options
                // beginning "11".
                int getDateDifferenceDays = (end - start).Days;
                if (dateOptionSelected == "3" || dateOptionSelected == "4")
                {
                    endDate = new DateTime(endDate.Year, endDate.Month, DateTime.DaysInMonth(endDate.Year, endDate.Month));
                    // A week's pass rates are one a day from Monday, so they get the seven day
                    // labels, Monday first.
                    months = new List<string> { Resources.Messages.Monday_Abbreviation_MSS_Report, Resources.Messages.Tuesday_Abbreviation_MSS_Report, Resources.Messages.Wednesday_Abbreviation_MSS_Report, Resources.Messages.Thursday_Abbreviation_MSS_Report, Resources.Messages.Friday_Abbreviation_MSS_Report, Resources.Messages.Saturday_Abbreviation_MSS_Report, Resources.Messages.Sunday_Abbreviation_MSS_Report };
                }
                else if (dateOptionSelected == "5" || dateOptionSelected == "6" || (dateOptionSelected.StartsWith("11") && getDateDifferenceDays >= 7 && getDateDifferenceDays < 31))
                {
                    // Weeks run Monday to Sunday, because DayOfWeek counts Sunday as 0 and
                    // weekling is the number of days to the next Sunday. Example: starting on
                    // Wednesday the 10th gives weekling 4 and the label "WK 1 (10-14)", and the
                    // next week starts Monday the 15th. A Sunday start gives a one-day label and
                    // moves on by one day. A week that runs past the end is cut at endDate's day,
                    // and the strict comparison means no week starts on endDate itself.
                    List<string> weeks = new List<string>();
                    int count = 0;
                    while (startDate < endDate)
                    {
                        count = count + 1;
                        int weekling = (7 - (int)startDate.DayOfWeek);
                        if (startDate.AddDays(weekling) > endDate)
                        { weeks.Add("WK " + count.ToString() + " (" + startDate.Day.ToString() + "-" + endDate.Day.ToString() + ")"); }
                        else
                        {
                            if (weekling == 7)
                            { weeks.Add("WK " + count.ToString() + " (" + startDate.Day.ToString() + "-" + startDate.Day.ToString() + ")"); }
                            else
                            { weeks.Add("WK " + count.ToString() + " (" + startDate.Day.ToString() + "-" + startDate.AddDays(weekling).Day.ToString() + ")"); }
                        }
                        if (weekling == 7)
                        {
                            startDate = startDate.AddDays(1);
                        }
                        else
                        {
                            startDate = startDate.AddDays(weekling + 1);
                        }
                    }
                    months = weeks;
                }
                else if (dateOptionSelected.StartsWith("11") && getDateDifferenceDays < 7)
                {
                    // Short ranges get one label per day including the end day, using the current
                    // culture's abbreviated day name, so Monday through Wednesday gives three
                    // labels.
                    while (startDate <= endDate)
                    {
                        months.Add(startDate.ToString("ddd"));
                        startDate = startDate.AddDays(1);
                    }
                }
                else if (dateOptionSelected.StartsWith("11") && getDateDifferenceDays > 366)
                {
                    // Over a year long, the labels are one "yyyy" label for each yearly step from
                    // start that does not pass the end of endDate's month. Example: a start in
                    // June and an end in February two years later gives two labels, because the
                    // third June step falls after February.
                    endDate = new DateTime(endDate.Year, endDate.Month, DateTime.DaysInMonth(endDate.Year, endDate.Month));
                    months = Enumerable.Range(0, int.MaxValue).Select(e => startDate.AddYears(e)).TakeWhile(e => e <= endDate).Select(e => e.ToString("yyyy")).ToList();
                }
                else
                {
                    // Moving endDate to its month's last day keeps the end month when the start
                    // day is later than the end day. Example: 20 January to 5 March becomes 20
                    // January to 31 March, and the monthly steps give Jan, Feb and Mar. Without
                    // the move, 20 March would exceed 5 March and only two labels would result.
                    // The Range call is lazy, and TakeWhile stops it.
                    endDate = new DateTime(endDate.Year, endDate.Month, DateTime.DaysInMonth(endDate.Year, endDate.Month));
                    months = Enumerable.Range(0, int.MaxValue).Select(e => startDate.AddMonths(e)).TakeWhile(e => e <= endDate).Select(e => e.ToString("MMM")).ToList();
                }

                // Labels and pass rates are paired by position, so extra items on either side get
                // no row. Example: labels [a, b, c] and rates [x, y] give (a, x) and (b, y).
                var result = months.Zip(monthPassrate, (s, i) => new MonthPassRate<string, string>(s, i)).ToList();

                cDatatable = ToDataTable(result);
                // An empty pairing gets MonthValue and PassRate columns, and the row added is then
                // cleared, so the returned table has no rows and SetSubDataSource binds
                // getFirstTestPassPer in its place.
                if (cDatatable.Rows.Count == 0)
                {

                    cDatatable.Columns.AddRange(new DataColumn[2] { new DataColumn("MonthValue", typeof(string)),
                                                       new DataColumn("PassRate", typeof(string))});
                    DataRow cDarow = cDatatable.NewRow();
                    cDarow["MonthValue"] = string.Empty;
                    cDarow["PassRate"] = string.Empty;
                    cDatatable.Rows.Add(cDarow);
                    cDatatable.Rows.Clear();
                }

            }
            catch (Exception)
            {
            }
            // Any exception above is discarded, and the table built so far is returned, which may
            // have no columns or rows; the result is never null.
            return cDatatable;
        }

        /// <summary>
        /// Returns the user's saved filter string from the data layer; GetFirstPassPercentageData
        /// reads its leading option and, for values beginning "11", the dates after the
        /// underscores.
        /// </summary>
        public static string GetUserTestPointFilter(int userId)
        {
            Data.Dashboard cDashboard = new Data.Dashboard();
            return cDashboard.GetUserTestPointFilter(userId);
        }
    }
}
