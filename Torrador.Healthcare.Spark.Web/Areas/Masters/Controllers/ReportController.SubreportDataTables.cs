/*
 * Builds the data sets that a local report's subreports bind to, taking nearly every figure from
 * objects that other requests left in ASP.NET session state. SetSubDataSource handles the
 * subreport-processing event. It turns each session entry into a DataTable, either by reflection
 * through ToDataTable or through the Get helpers, and adds twelve named sources to the event
 * arguments, one of them a translated caption list for the user's locale. When a session entry is
 * absent, a table with the expected columns stands in; it has no rows except for the donut and
 * distribution sets, which get a row of zeros. The logo file named by the LogoPath app setting is
 * written by ReadOrganizationConfiguration and read back by getParams, so the logo shows in the
 * report only once that file exists.
 */
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Business;
using Torrador.Healthcare.Spark.Web.Models;
using Torrador.Healthcare.Spark.Business.LanguageTransalation;
using Torrador.Healthcare.Spark.Data.StringTranslation;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class ReportController : BaseController
    {
        private ReportDefinitionModel reportDefinitionSessionObj = new ReportDefinitionModel();

        /// <summary>
        /// Rebuilds all twelve tables and repeats the translation request each time the event is
        /// raised, then adds every source whichever subreport is being processed. Each subreport
        /// binds the data sets it names. Session["LoggedInUser"] must be set and must carry
        /// Preferences, because the translation step below uses it without a null check.
        /// </summary>
        public void SetSubDataSource(object sender, SubreportProcessingEventArgs e)
        {
            DataTable resultDetailsDataTable = new DataTable();
            // The single ReportDetailsModel is wrapped in a one-element list so the generic
            // ToDataTable can turn it into a one-row table whose columns are the model's public
            // properties.
            if (Session["PDF_ReportDetails"] != null)
            {
                var reportDetailsResult = (ReportDetailsModel)Session["PDF_ReportDetails"];
                List<ReportDetailsModel> reportDetailsList = new List<ReportDetailsModel>();
                reportDetailsList.Add(reportDetailsResult);
                resultDetailsDataTable = ToDataTable(reportDetailsList);
            }
            else
            {
                // With no details in session, the twelve string columns are still declared, so the
                // dsReportDetails data set keeps a schema the report can bind to.
                resultDetailsDataTable.Columns.AddRange(new DataColumn[12] { new DataColumn("CreatedBy", typeof(string)),
                                                                                                                new DataColumn("CreatedDate", typeof(string)),
                                                                                                                new DataColumn("SamplePlans", typeof(string)),
                                                                                                                new DataColumn("Locations",typeof(string)),
                                                                                                                new DataColumn("ReportName",typeof(string)),
                                                                                                                new DataColumn("Users",typeof(string)),
                                                                                                                new DataColumn("ResultRange",typeof(string)),
                                                                                                                new DataColumn("TestTypes",typeof(string)),
                                                                                                                new DataColumn("DateRange", typeof(string)),
                                                                                                                new DataColumn("CleaningChemicals", typeof(string)),
                                                                                                                new DataColumn("Results", typeof(string)),
                                                                                                                new DataColumn("Test", typeof(string))});

                // The placeholder row is filled with empty strings and added, then the Clear below
                // removes it, so the table leaves with its columns and zero rows; the same
                // add-then-clear pattern recurs in each fallback in this file.
                DataRow resultDetailsdataRow = resultDetailsDataTable.NewRow();
                resultDetailsdataRow["CreatedBy"] = string.Empty;
                resultDetailsdataRow["CreatedDate"] = string.Empty;
                resultDetailsdataRow["SamplePlans"] = string.Empty;
                resultDetailsdataRow["Locations"] = string.Empty;
                resultDetailsdataRow["ReportName"] = string.Empty;
                resultDetailsdataRow["Users"] = string.Empty;
                resultDetailsdataRow["ResultRange"] = string.Empty;
                resultDetailsdataRow["TestTypes"] = string.Empty;
                resultDetailsdataRow["DateRange"] = string.Empty;
                resultDetailsdataRow["CleaningChemicals"] = string.Empty;
                resultDetailsdataRow["Results"] = string.Empty;
                resultDetailsdataRow["Test"] = string.Empty;

                resultDetailsDataTable.Rows.Add(resultDetailsdataRow);

                resultDetailsDataTable.Rows.Clear();
            }

            DataTable topFailureMiniViewDataTable = new DataTable();
            // Each TopFailuresModel in the list becomes one row, with columns taken from that
            // model's public properties.
            if (Session["PDF_TopFailureMiniView"] != null)
            {
                List<TopFailuresModel> topFailureMiniViewResult = (List<TopFailuresModel>)Session["PDF_TopFailureMiniView"];
                topFailureMiniViewDataTable = ToDataTable(topFailureMiniViewResult);
            }
            else
            {
                // Fallback for a missing mini-view list: seven string columns and, after the
                // Clear, no rows.
                topFailureMiniViewDataTable.Columns.AddRange(new DataColumn[7] { new DataColumn("TestPointName", typeof(string)),
                                                                                                                    new DataColumn("TotalTest", typeof(string)),
                                                                                                                    new DataColumn("FailedCount", typeof(string)),
                                                                                                                    new DataColumn("FailedPercentage", typeof(string)),
                                                                                                                    new DataColumn("TrendValue", typeof(string)),
                                                                                                                    new DataColumn("TestPlanName", typeof(string)),
                                                                                                                    new DataColumn("FailAverage", typeof(string))});

                DataRow topFailureMiniViewDataRow = topFailureMiniViewDataTable.NewRow();
                topFailureMiniViewDataRow["TestPointName"] = string.Empty;
                topFailureMiniViewDataRow["TotalTest"] = string.Empty;
                topFailureMiniViewDataRow["FailedCount"] = string.Empty;
                topFailureMiniViewDataRow["FailedPercentage"] = string.Empty;
                topFailureMiniViewDataRow["TrendValue"] = string.Empty;
                topFailureMiniViewDataRow["TestPlanName"] = string.Empty;
                topFailureMiniViewDataRow["FailAverage"] = string.Empty;
                topFailureMiniViewDataTable.Rows.Add(topFailureMiniViewDataRow);

                topFailureMiniViewDataTable.Rows.Clear();
            }

            DataTable trendDataDataTable = new DataTable();
            // Both helpers read their own session entries (PDF_FailuresOverview and
            // PDF_TestSummary) and do not depend on the trend branch that follows.
            DataTable resultOverviewDataTable = GetResultOverviewData();
            DataTable testSummaryDataTable = GetFirstTestSummaryData();
            // Each TrendChartNewModel becomes a row; without the entry, an empty three-column
            // table is used instead.
            if (Session["TrendChartDetails"] != null)
            {
                var trendData = (List<TrendChartNewModel>)Session["TrendChartDetails"];
                trendDataDataTable = ToDataTable(trendData);
            }
            else
            {
                trendDataDataTable.Columns.AddRange(new DataColumn[3] { new DataColumn("TrendValue", typeof(string)),
                                                                                                        new DataColumn("ResultAvgValue", typeof(string)),
                                                                                                         new DataColumn("RDate", typeof(string))});

                DataRow trendDataRow = trendDataDataTable.NewRow();
                trendDataRow["TrendValue"] = string.Empty;
                trendDataRow["ResultAvgValue"] = string.Empty;
                trendDataRow["RDate"] = string.Empty;
                trendDataDataTable.Rows.Add(trendDataRow);

                trendDataDataTable.Rows.Clear();
            }
            // ResultDetails Final Results
            DataTable resultListDataTable = new DataTable();
            // One row per ResultDetailsGridModel in the stored grid list. The fallback declares
            // fifteen string columns and ends with no rows.
            if (Session["ResultDetailsData"] != null)
            {
                List<ResultDetailsGridModel> resultListResult = (List<ResultDetailsGridModel>)Session["ResultDetailsData"];
                resultListDataTable = ToDataTable(resultListResult);
            }
            else
            {
                resultListDataTable.Columns.AddRange(new DataColumn[15] { new DataColumn("TestPointName", typeof(string)),
                                                                                                        new DataColumn("TestType", typeof(string)),
                                                                                                        new DataColumn("TesterName", typeof(string)),
                                                                                                        new DataColumn("Result", typeof(string)),
                                                                                                        new DataColumn("ResultValue", typeof(string)),
                                                                                                        new DataColumn("ResultDateString", typeof(string)),
                                                                                                        new DataColumn("Comment", typeof(string)),
                                                                                                        new DataColumn("PassThreshold", typeof(string)),
                                                                                                        new DataColumn("FailThreshold", typeof(string)),
                                                                                                        new DataColumn("ThresholdType", typeof(string)),
                                                                                                        new DataColumn("Retest", typeof(string)),
                                                                                                        new DataColumn("ReTestOrder", typeof(string)),
                                                                                                        new DataColumn("Is3MSwab", typeof(string)),
                                                                                                        new DataColumn("TimeZoneShortName", typeof(string)),
                                                                                                        new DataColumn("TestMethodShortName", typeof(string))});

                DataRow resultListRow = resultListDataTable.NewRow();
                resultListRow["TestPointName"] = string.Empty;
                resultListRow["TestType"] = string.Empty;
                resultListRow["TesterName"] = string.Empty;
                resultListRow["Result"] = string.Empty;
                resultListRow["ResultValue"] = string.Empty;
                resultListRow["ResultDateString"] = string.Empty;
                resultListRow["Comment"] = string.Empty;
                resultListRow["PassThreshold"] = string.Empty;
                resultListRow["FailThreshold"] = string.Empty;
                resultListRow["ThresholdType"] = string.Empty;
                resultListRow["Retest"] = string.Empty;
                resultListRow["ReTestOrder"] = string.Empty;
                resultListRow["Is3MSwab"] = string.Empty;
                resultListRow["TimeZoneShortName"] = string.Empty;
                resultListRow["TestMethodShortName"] = string.Empty;
                resultListDataTable.Rows.Add(resultListRow);

                resultListDataTable.Rows.Clear();
            }

            // Both helpers read PDF_FailuresOverview, the same list GetResultOverviewData uses, so
            // one session entry feeds three data sets. Unlike the other fallbacks, these two
            // return a single row of zeros when the list is missing.
            DataTable donutChartData = GetDonutChartData();
            DataTable distributionGridData = GetDistributionGridData();

            DataTable allFailureGridDataTable = new DataTable();
            // Holds TopFailuresModel items, the same type as the mini view, so when data exists
            // both tables get identical reflected columns.
            if (Session["PDF_AllFailuresGrid"] != null)
            {
                List<TopFailuresModel> selectedAllTestResults = (List<TopFailuresModel>)Session["PDF_AllFailuresGrid"];
                allFailureGridDataTable = ToDataTable(selectedAllTestResults);
            }
            else
            {
                allFailureGridDataTable.Columns.AddRange(new DataColumn[7] { new DataColumn("TotalTest", typeof(string)),
                                                                                                        new DataColumn("FailedCount", typeof(string)),
                                                                                                        new DataColumn("FailedPercentage", typeof(string)),
                                                                                                        new DataColumn("TestPointName",typeof(string)),
                                                                                                        new DataColumn("TestTypeName",typeof(string)),
                                                                                                        new DataColumn("TestPlanName", typeof(string)),
                                                                                                        new DataColumn("FailAverage", typeof(string))});

                DataRow allFailureGridDataRow = allFailureGridDataTable.NewRow();
                allFailureGridDataRow["TotalTest"] = string.Empty;
                allFailureGridDataRow["FailedCount"] = string.Empty;
                allFailureGridDataRow["FailedPercentage"] = string.Empty;
                allFailureGridDataRow["TestPointName"] = string.Empty;
                allFailureGridDataRow["TestTypeName"] = string.Empty;
                allFailureGridDataRow["TestPlanName"] = string.Empty;
                allFailureGridDataRow["FailAverage"] = string.Empty;
                allFailureGridDataTable.Rows.Add(allFailureGridDataRow);

                allFailureGridDataTable.Rows.Clear();
            }



            // First Test Pass Rate Trends Datasource

            List<string> months = (List<string>)Session["PDF_Trendmonths"];
            // Both the month labels and the pass rates must be present and non-empty. If either
            // list is missing or empty, the empty two-column fallback is used even though the
            // other list may hold data.
            List<string> monthlyPassrate = (List<string>)Session["PDF_TrendsPassrate"];
            DataTable firstTestPassTrendDataTable = new DataTable();

            if (months != null && months.Count > 0 && monthlyPassrate != null && monthlyPassrate.Count > 0)
            {
                // Months and pass rates are paired by position. Entries past the end of the
                // shorter list find no partner and are dropped.
                var mergerData = months.Zip(monthlyPassrate, (s, i) => new { month = s, passrate = i }).ToList();

                // For example, three months with two pass rates yield two rows, pairing the first
                // two months with the two rates in order.
                firstTestPassTrendDataTable = ToDataTable(mergerData);
            }
            else
            {
                firstTestPassTrendDataTable.Columns.AddRange(new DataColumn[2] { new DataColumn("MonthValue", typeof(string)),
                                                         new DataColumn("PassRate",typeof(string))});

                DataRow firstTestPassTrendDataRow = firstTestPassTrendDataTable.NewRow();
                firstTestPassTrendDataRow["MonthValue"] = string.Empty;
                firstTestPassTrendDataRow["PassRate"] = string.Empty;
                firstTestPassTrendDataTable.Rows.Add(firstTestPassTrendDataRow);

                firstTestPassTrendDataTable.Rows.Clear();
            }



            // Each name must equal a data set name in the report definition; renaming one side
            // without the other leaves that data set unbound.
            ReportDataSource reportDetailsReportDataSource = new ReportDataSource("dsReportDetails", resultDetailsDataTable);
            ReportDataSource topFailureMiniViewReportDataSource = new ReportDataSource("dsTopFailureMiniView", topFailureMiniViewDataTable);
            ReportDataSource trendDataReportDataSource = new ReportDataSource("dsTrendData", trendDataDataTable);
            ReportDataSource testSummaryReportDataSource = new ReportDataSource("dsTestSummary", testSummaryDataTable);
            ReportDataSource resultOverviewDataReportSource = new ReportDataSource("dsResultOverview", resultOverviewDataTable);
            ReportDataSource resultListDataReportSource = new ReportDataSource("dsResultList", resultListDataTable);
            ReportDataSource allFailureReportDataSource = new ReportDataSource("dsAllFailureGrid", allFailureGridDataTable);
            ReportDataSource distributionDataSource = new ReportDataSource("dsDistributionData", distributionGridData);
            // getParams runs on every raise of the event. Unlike the details table above, it has
            // no fallback for a missing PDF_ReportDetails entry.
            ReportDataSource paramListDataSource = new ReportDataSource("dsParamList", getParams());
            ReportDataSource donutDataSource = new ReportDataSource("dsDonutGraph", donutChartData);
            ReportDataSource firstTestTrendDataSource = new ReportDataSource("dsFirstTestPassPer", firstTestPassTrendDataTable);


            // The locale comes from the logged-in user's preferences, so the dsLocale captions
            // follow that user's language.
            var userSession = (UserModel)Session["LoggedInUser"];
            List<ReportEntityForLocale> translatedColumnList = null;
            var languageTransalation = new LanguageTranslationPdfReport();
            var requestObj = new TranslateStringRequest();
            requestObj.UserId = Convert.ToString(userSession.UserId);
            requestObj.RequestedFrom = RequestedFrom.Web;
            requestObj.Locale = userSession.Preferences.PreferredLocale;
            translatedColumnList = languageTransalation.GetTranslatedReportInLocale(requestObj);

            // The translated list is passed as an object collection rather than a DataTable; its
            // items' public properties serve as the data set fields.
            ReportDataSource translatedColumnListReportDataSource = new ReportDataSource("dsLocale", translatedColumnList);

            // Sources are matched by name, so the order in which they are added does not affect
            // binding.
            e.DataSources.Add(reportDetailsReportDataSource);
            e.DataSources.Add(topFailureMiniViewReportDataSource);
            e.DataSources.Add(trendDataReportDataSource);
            e.DataSources.Add(testSummaryReportDataSource);
            e.DataSources.Add(resultOverviewDataReportSource);
            e.DataSources.Add(resultListDataReportSource);
            e.DataSources.Add(allFailureReportDataSource);
            e.DataSources.Add(distributionDataSource);
            e.DataSources.Add(donutDataSource);
            e.DataSources.Add(paramListDataSource);
            e.DataSources.Add(firstTestTrendDataSource);
            e.DataSources.Add(translatedColumnListReportDataSource);


        }

        /// <summary>
        /// Names the table after T and adds one column per public instance property, in the order
        /// GetProperties returns them. Columns are added by name only, so they take the default
        /// string type and each property value is stored as text. An empty list yields the columns
        /// and no rows. Works for anonymous types too, as the pass-rate merge above relies on.
        /// </summary>
        public DataTable ToDataTable<T>(List<T> items)
        {
            var tb = new DataTable(typeof(T).Name);

            PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var prop in props)
            {
                tb.Columns.Add(prop.Name);
            }
            foreach (var item in items)
            {
                var values = new object[props.Length];
                for (var i = 0; i < props.Length; i++)
                {
                    // GetValue with no index arguments reads plain properties only, so T must not
                    // expose a public indexer.
                    values[i] = props[i].GetValue(item, null);
                }

                tb.Rows.Add(values);
            }
            return tb;
        }

        /// <summary>
        /// Produces one row per ResultOverviewModel. TestName goes to TestOrder, PointsCount to
        /// TestCount and PointsPercentage to CumulativePercentage. The pass, caution, fail and
        /// untested figures come from ResultGraph[0], so every entry needs at least one graph
        /// element, and only the first is read.
        /// </summary>
        public DataTable GetResultOverviewData()
        {
            DataTable resultOverviewDataTable = new DataTable();
            DataRow resultOverviewDataRow = null;
            // The columns are declared before the branch so the data and fallback paths return the
            // same schema.
            resultOverviewDataTable.Columns.AddRange(new DataColumn[8] { new DataColumn("TestOrder", typeof(string)),
                                                                                                new DataColumn("TestCount", typeof(string)),
                                                                                                new DataColumn("PassCount",typeof(string)),
                                                                                                new DataColumn("CautionCount",typeof(string)),
                                                                                                new DataColumn("FailCount",typeof(string)),
                                                                                                new DataColumn("UntestedCount",typeof(string)),
                                                                                                new DataColumn("CumulativePercentage", typeof(string)),
                                                                                                new DataColumn("PassRate", typeof(string))});

            if (Session["PDF_FailuresOverview"] != null)
            {
                List<ResultOverviewModel> resultOverviewResult = (List<ResultOverviewModel>)Session["PDF_FailuresOverview"];
                for (int i = 0; i < resultOverviewResult.Count; i++)
                {
                    resultOverviewDataRow = resultOverviewDataTable.NewRow();

                    resultOverviewDataRow["TestOrder"] = resultOverviewResult[i].TestName;
                    resultOverviewDataRow["TestCount"] = resultOverviewResult[i].PointsCount;
                    resultOverviewDataRow["PassCount"] = resultOverviewResult[i].ResultGraph[0].PassedCount;
                    resultOverviewDataRow["CautionCount"] = resultOverviewResult[i].ResultGraph[0].CautionCount;
                    resultOverviewDataRow["FailCount"] = resultOverviewResult[i].ResultGraph[0].FailedCount;
                    resultOverviewDataRow["UntestedCount"] = resultOverviewResult[i].ResultGraph[0].UndefinedCount;
                    resultOverviewDataRow["CumulativePercentage"] = resultOverviewResult[i].PointsPercentage;
                    resultOverviewDataRow["PassRate"] = resultOverviewResult[i].ResultGraph[0].PassedPercentage;
                    resultOverviewDataTable.Rows.Add(resultOverviewDataRow);
                }
            }
            else
            {
                // The placeholder row is added and then cleared, so without session data the
                // overview set has columns but no rows.
                DataRow resultOverviewNewWdataRow = resultOverviewDataTable.NewRow();
                resultOverviewNewWdataRow["TestOrder"] = string.Empty;
                resultOverviewNewWdataRow["TestCount"] = string.Empty;
                resultOverviewNewWdataRow["PassCount"] = string.Empty;
                resultOverviewNewWdataRow["CautionCount"] = string.Empty;
                resultOverviewNewWdataRow["FailCount"] = string.Empty;
                resultOverviewNewWdataRow["UntestedCount"] = string.Empty;
                resultOverviewNewWdataRow["CumulativePercentage"] = string.Empty;
                resultOverviewNewWdataRow["PassRate"] = string.Empty;
                resultOverviewDataTable.Rows.Add(resultOverviewNewWdataRow);

                resultOverviewDataTable.Rows.Clear();
            }

            return resultOverviewDataTable;
        }
        /// <summary>
        /// Builds a one-row first-test summary. The three percentages are computed here from the
        /// counts rather than read from the model.
        /// </summary>
        public DataTable GetFirstTestSummaryData()
        {
            DataTable testSummaryDataTable = new DataTable();
            DataRow testSummaryDataRow = null;
            testSummaryDataTable.Columns.AddRange(new DataColumn[7] { new DataColumn("InitialTestsCount", typeof(string)),
                                                                                           new DataColumn("InitialPassTestsCount", typeof(string)),
                                                                                           new DataColumn("InitialCautionTestsCount",typeof(string)),
                                                                                           new DataColumn("InitialFailTestsCount",typeof(string)),
                                                                                           new DataColumn("PassPercentage",typeof(string)),
                                                                                           new DataColumn("CautionPercentage",typeof(string)),
                                                                                           new DataColumn("FailPercentage",typeof(string))});

            if (Session["PDF_TestSummary"] != null)
            {
                var testsummaryresult = (TestSummaryModel)Session["PDF_TestSummary"];
                testSummaryDataRow = testSummaryDataTable.NewRow();
                testSummaryDataRow["InitialTestsCount"] = testsummaryresult.TestedCount;
                testSummaryDataRow["InitialPassTestsCount"] = testsummaryresult.PasssedCount;
                testSummaryDataRow["InitialCautionTestsCount"] = testsummaryresult.CautionCount;
                testSummaryDataRow["InitialFailTestsCount"] = testsummaryresult.FailedCount;
                // The product is cast to double before dividing, so the quotient keeps its
                // fraction. For example, 45 passed of 60 tested gives 4500 / 60 = 75.0, and 7 of
                // 60 gives 11.666…, which rounds to 11.7 at one decimal place.
                testSummaryDataRow["PassPercentage"] = Math.Round((double)(testsummaryresult.PasssedCount * 100) / testsummaryresult.TestedCount, 1);
                testSummaryDataRow["CautionPercentage"] = Math.Round((double)(testsummaryresult.CautionCount * 100) / testsummaryresult.TestedCount, 1);
                testSummaryDataRow["FailPercentage"] = Math.Round((double)(testsummaryresult.FailedCount * 100) / testsummaryresult.TestedCount, 1);
                testSummaryDataTable.Rows.Add(testSummaryDataRow);
            }
            else
            {
                // Without PDF_TestSummary the table keeps its seven columns but ends with no rows.
                DataRow testSummaryNewDataRow = testSummaryDataTable.NewRow();
                testSummaryNewDataRow["InitialTestsCount"] = string.Empty;
                testSummaryNewDataRow["InitialPassTestsCount"] = string.Empty;
                testSummaryNewDataRow["InitialCautionTestsCount"] = string.Empty;
                testSummaryNewDataRow["InitialFailTestsCount"] = string.Empty;
                testSummaryNewDataRow["PassPercentage"] = string.Empty;
                testSummaryNewDataRow["CautionPercentage"] = string.Empty;
                testSummaryNewDataRow["FailPercentage"] = string.Empty;
                testSummaryDataTable.Rows.Add(testSummaryNewDataRow);

                testSummaryDataTable.Rows.Clear();
            }

            return testSummaryDataTable;
        }
        /// <summary>
        /// Collapses the overview list into one row of three totals for the donut chart: all
        /// results, first-test failures and retest failures.
        /// </summary>
        public DataTable GetDonutChartData()
        {
            DataTable donutChartTable = new DataTable();
            DataRow donutDataRow;
            DataColumn donutColumn;

            if (Session["PDF_FailuresOverview"] != null)
            {
                List<ResultOverviewModel> resultOverviewResult = (List<ResultOverviewModel>)Session["PDF_FailuresOverview"];

                /* Getting Numeric Values */

                int totalResults = 0;
                int firstTestFailResults = 0;
                int retestFailResults = 0;

                for (int i = 0; i < resultOverviewResult.Count; i++)
                {
                    totalResults += resultOverviewResult[i].PointsCount;

                    // The match is on the exact string "First-test". That entry's failed count is
                    // assigned rather than added, so a second such entry would replace the first,
                    // while every other entry adds to the retest total. Example: First-test with
                    // 50 points and 5 failed, plus two others with 10 points and 3 failed and 4
                    // points and 1 failed, gives TotalResults 64, first-test failures 5 and retest
                    // failures 4.
                    if (resultOverviewResult[i].TestName == "First-test")
                        firstTestFailResults = resultOverviewResult[i].ResultGraph[0].FailedCount;
                    else
                        retestFailResults += resultOverviewResult[i].ResultGraph[0].FailedCount;
                }

                /* Creating Datatable with Columns */

                donutColumn = new DataColumn();
                // The columns are created without a type, so they default to string and the
                // integer totals are stored as text.
                donutColumn.ColumnName = "TotalResults";
                donutChartTable.Columns.Add(donutColumn);

                donutColumn = new DataColumn();
                donutColumn.ColumnName = "TotalFirstTestFailResults";
                donutChartTable.Columns.Add(donutColumn);

                donutColumn = new DataColumn();
                donutColumn.ColumnName = "TotalRetestFailResults";
                donutChartTable.Columns.Add(donutColumn);

                /* Creating Datatable Rows */

                donutDataRow = donutChartTable.NewRow();
                donutDataRow["TotalResults"] = totalResults;
                donutDataRow["TotalFirstTestFailResults"] = firstTestFailResults;
                donutDataRow["TotalRetestFailResults"] = retestFailResults;
                donutChartTable.Rows.Add(donutDataRow);
            }
            else
            {

                // Without overview data, the same three columns get one row of "0", so the chart
                // still has a row to draw.
                donutColumn = new DataColumn();
                donutColumn.ColumnName = "TotalResults";
                donutChartTable.Columns.Add(donutColumn);

                donutColumn = new DataColumn();
                donutColumn.ColumnName = "TotalFirstTestFailResults";
                donutChartTable.Columns.Add(donutColumn);

                donutColumn = new DataColumn();
                donutColumn.ColumnName = "TotalRetestFailResults";
                donutChartTable.Columns.Add(donutColumn);

                donutDataRow = donutChartTable.NewRow();
                donutDataRow["TotalResults"] = "0";
                donutDataRow["TotalFirstTestFailResults"] = "0";
                donutDataRow["TotalRetestFailResults"] = "0";
                donutChartTable.Rows.Add(donutDataRow);
            }

            return donutChartTable;
        }

        /// <summary>
        /// Produces one row per overview entry, splitting its points into failed and everything
        /// else for the distribution grid.
        /// </summary>
        public DataTable GetDistributionGridData()
        {
            DataTable distrutionChartTable = new DataTable();
            DataColumn distributionColumn;
            DataRow distributionDataRow;

            if (Session["PDF_FailuresOverview"] != null)
            {
                List<ResultOverviewModel> resultOverviewResult = (List<ResultOverviewModel>)Session["PDF_FailuresOverview"];

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "TestName";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "PointsCount";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "FailedCount";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "OtherCount";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "FailedPercentage";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "OtherPercentage";
                distrutionChartTable.Columns.Add(distributionColumn);


                for (int i = 0; i < resultOverviewResult.Count; i++)
                {
                    distributionDataRow = distrutionChartTable.NewRow();
                    distributionDataRow["TestName"] = resultOverviewResult[i].TestName;
                    distributionDataRow["PointsCount"] = resultOverviewResult[i].PointsCount;
                    distributionDataRow["FailedCount"] = resultOverviewResult[i].ResultGraph[0].FailedCount;
                    // Other counts every non-failed outcome of the first graph element. For
                    // example, 40 passed, 5 caution and 2 untested give OtherCount 47, shown
                    // beside that element's FailedCount.
                    distributionDataRow["OtherCount"] = resultOverviewResult[i].ResultGraph[0].PassedCount + resultOverviewResult[i].ResultGraph[0].CautionCount + resultOverviewResult[i].ResultGraph[0].UndefinedCount;
                    distributionDataRow["FailedPercentage"] = resultOverviewResult[i].ResultGraph[0].FailedPercentage;
                    // Built from the pass, caution and untested percentage fields of the same
                    // first graph element, matching OtherCount above.
                    distributionDataRow["OtherPercentage"] = resultOverviewResult[i].ResultGraph[0].PassedPercentage + resultOverviewResult[i].ResultGraph[0].CautionPercentage + resultOverviewResult[i].ResultGraph[0].UndefinedPercentage;
                    distrutionChartTable.Rows.Add(distributionDataRow);
                }

            }
            else
            {
                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "TestName";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "PointsCount";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "FailedCount";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "OtherCount";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "FailedPercentage";
                distrutionChartTable.Columns.Add(distributionColumn);

                distributionColumn = new DataColumn();
                distributionColumn.ColumnName = "OtherPercentage";
                distrutionChartTable.Columns.Add(distributionColumn);


                // Fallback row: an empty test name with zeros, so the grid has one placeholder row
                // instead of none.
                distributionDataRow = distrutionChartTable.NewRow();
                distributionDataRow["TestName"] = "";
                distributionDataRow["PointsCount"] = "0";
                distributionDataRow["FailedCount"] = "0";
                distributionDataRow["OtherCount"] = "0";
                distributionDataRow["FailedPercentage"] = "0";
                distributionDataRow["OtherPercentage"] = "0";
                distrutionChartTable.Rows.Add(distributionDataRow);
            }

            return distrutionChartTable;
        }
        /// <summary>
        /// Returns one row holding the logo location and the two titles that the report reads as
        /// parameters through dsParamList.
        /// </summary>
        public DataTable getParams()
        {
            DataTable dtParams = new DataTable();
            // Server.MapPath turns the configured virtual path into a physical file path, and
            // Uri.AbsoluteUri renders that as a file URI the report can use to load an external
            // image.
            var applicationPath = new Uri(Server.MapPath(ConfigurationManager.AppSettings["LogoPath"])).AbsoluteUri;
            // If no logo file has been written yet, a transparent image is used instead, so the
            // image always points at a file that exists.
            if (!System.IO.File.Exists(Server.MapPath(ConfigurationManager.AppSettings["LogoPath"])))
            {
                applicationPath = new Uri(Server.MapPath("~/Images/trensparent_img.png")).AbsoluteUri;

            }
            // Session["PDF_ReportDetails"] must be set here; its TestTitle and ResultsTitle are
            // read without a null check.
            var reportdetails = (ReportDetailsModel)Session["PDF_ReportDetails"];
            string TestTitle = Convert.ToString(reportdetails.TestTitle);
            string ResultTitle = Convert.ToString(reportdetails.ResultsTitle);
            dtParams.Columns.AddRange(new DataColumn[3] { new DataColumn("LogoPath", typeof(string)),
                                                          new DataColumn("TestTitle", typeof(string)),
                                                          new DataColumn("ResultTitle", typeof(string)),
                                                        });
            DataRow paramrow = dtParams.NewRow();
            paramrow["LogoPath"] = applicationPath;
            paramrow["TestTitle"] = TestTitle;
            paramrow["ResultTitle"] = ResultTitle;
            dtParams.Rows.Add(paramrow);
            return dtParams;

        }

        /// <summary>
        /// The API call to read the organization configuration.
        /// </summary>
        /// <returns>Organization Configuration model</returns>
        public OrganizationConfigurationModel ReadOrganizationConfiguration()
        {
            // Needs the logged-in user in session, because the language token sent with the
            // service call is built from it.
            var userSession = (UserModel)Session["LoggedInUser"];

            OrganizationConfigurationModel organizationConfiguration = new OrganizationConfigurationModel();
            var serviceChannel = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>();
            // ServicePointManager's callback is static, so this applies to every later HTTPS call
            // in the application domain, not just this one. It accepts a server certificate only
            // when no SSL policy error is reported.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback((sender, cert, chain, error) => error == SslPolicyErrors.None);
            var message = CommonFunctions.GetMessageDetailInstance(false);
            var jsonEncodedJwt = CommonFunctions.GetLanguageInformation(userSession);

            // The service is called with a fresh message detail and the user's language token. The
            // returned model may be null, and is passed back as is.
            organizationConfiguration = serviceChannel.GetOrganizationConfiguration(message, jsonEncodedJwt);

            // When a logo is returned, its bytes overwrite the file at the LogoPath setting, the
            // same path getParams checks, so later reports pick up this logo. With no logo or no
            // configuration, the existing file is left unchanged.
            if (organizationConfiguration != null && organizationConfiguration.OrganizationLogo != null)
            {
                byte[] bytes = organizationConfiguration.OrganizationLogo;
                string filePath = Convert.ToString(ConfigurationManager.AppSettings["LogoPath"]);
                System.IO.File.WriteAllBytes(Server.MapPath(filePath), bytes);
            }
            return organizationConfiguration;
        }
    }
}
