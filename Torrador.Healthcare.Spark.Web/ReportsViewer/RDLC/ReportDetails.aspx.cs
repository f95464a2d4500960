/*
 * Builds a PDF of a saved report from data held in session state and sends it to the browser as a
 * download, an inline print view, or bytes kept in session for email. On the first load, Page_Load
 * fetches the user's translated strings and result rows from services. It then picks a portrait or
 * landscape RDLC layout from the selected column count, sets the section flags from the query
 * string and renders locally. Rendering raises SubreportProcessing, which SetSubDataSource answers
 * by turning session lists into DataTables through ToDataTable and the Get... builders, and
 * attaching them under fixed dataset names. When a session value is missing, the fallback branches
 * return a table with the expected columns but no rows, so the report still binds.
 */
#region Namespace
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Business.LanguageTransalation;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Data.StringTranslation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Globalization;
using Torrador.Healthcare.Spark.Web.App_Code;
#endregion

namespace Torrador.Healthcare.Spark.Web.ReportsViewer.RDLC
{
    /// <summary>
    /// Renders the report details as a PDF document
    /// </summary>


    public partial class ReportDetails : System.Web.UI.Page
    {
        #region local variables
        /// <summary>
        /// Holds listForLocale converted by ToDataTable in Page_Load; it is filled only when a user
        /// is logged in.
        /// </summary>
        DataTable repLocale;
        /// <summary>
        /// Translated report strings for the user's preferred locale. Page_Load sets this field,
        /// and SetSubDataSource passes it to the report as dsLocale during the same request. It
        /// stays null when no user is in session.
        /// </summary>
        List<ReportEntityForLocale> listForLocale;

        #endregion

        #region Private Method

        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            {
                // Rendering runs only on the first request; a postback to this page does nothing,
                // so each PDF must be requested by a fresh navigation that carries its query
                // string.
                if (!IsPostBack)
                {
                    try
                    {
                        ReportDetailsModel repDetails;
                        
                        // Only a logged-in user gets fresh data. The translation and
                        // GetResultDetailsData calls fill listForLocale and the ResultListData and
                        // PDF_ReportDetails session keys that later lines read. Without a user,
                        // whatever those keys already hold is used.
                        if (Session["LoggedInUser"] != null)
                        {
                            UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                            LanguageTranslationPdfReport lt = new LanguageTranslationPdfReport();
                            // Asks for the Reports string set in the user's preferred locale, with
                            // the user id sent as text.
                            TranslateStringRequest translateReportRequest = new TranslateStringRequest
                            {
                                UserId = Convert.ToString(loggedInUser.UserId),
                                RequestedFrom = RequestedFrom.Reports,
                                Locale = loggedInUser.Preferences.PreferredLocale
                            };
                            listForLocale = lt.GetTranslatedReportInLocale(translateReportRequest);
                            repLocale = ToDataTable(listForLocale);
                            // Must run before the session copy and the PDF_ReportDetails read
                            // below, because it stores both values.
                            GetResultDetailsData();
                        }
                        // SetSubDataSource reads result rows from ResultDetailsData, so the list
                        // fetched above is copied under that key.
                        Session["ResultDetailsData"] = Session["ResultListData"];                     
                        // repDetails supplies the file name in the download, Email and Print
                        // branches below, so PDF_ReportDetails must be set by this point.
                        repDetails = (ReportDetailsModel)Session["PDF_ReportDetails"];
                        // A request without reportId is redirected to the logon page.
                        if (string.IsNullOrEmpty(Request.QueryString["reportId"]))
                        {
                            Response.Redirect("/LogOn/LogOn");
                        }                                               
                        // Any non-empty ReportOption writes a window-closing script into the
                        // buffered response here.
                        if (!string.IsNullOrEmpty(Request.QueryString["ReportOption"]))
                        {
                            Response.Write("<script language='javascript'> { window.close(); }</script>");
                        }
                        // Local mode renders the RDLC files in this process from the data sources
                        // supplied here, instead of asking a report server.
                        ReportViewer1.ProcessingMode = ProcessingMode.Local;
                        // A missing column count defaults to 7, which selects the portrait layout.
                        if (Session["PDF_SelectedColumnsCount"] == null)
                        {
                            Session["PDF_SelectedColumnsCount"] = "7";
                        }
                        int selectedColumnsCount = Convert.ToInt32(Session["PDF_SelectedColumnsCount"]);
                        // A non-zero count of at most 7 selects portrait; 0 and counts above 7
                        // select landscape. For example, 7 gives portrait and 8 gives landscape.
                        // The same test picks the page size further down, so layout and page
                        // dimensions stay matched.
                        if (selectedColumnsCount != 0 && selectedColumnsCount <= 7)
                        {
                            ReportViewer1.LocalReport.ReportPath = Server.MapPath("~/ReportsViewer/RDLC/Portrait_MainReport.rdlc");
                        }
                        else
                        {
                            ReportViewer1.LocalReport.ReportPath = Server.MapPath("~/ReportsViewer/RDLC/Landscape_MainReport.rdlc");
                        }

                        
                        
                        // Needed because getParams passes the logo as a file URI, which the report
                        // loads as an external image.
                        ReportViewer1.LocalReport.EnableExternalImages = true;
                        // Leaves the main report with no data sources of its own; its subreports
                        // get their data through SetSubDataSource.
                        ReportViewer1.LocalReport.DataSources.Clear();                         
                        // The four flags are taken raw from the query string and switch report
                        // sections on or off; a missing flag passes null as the parameter value.
                        string Summary = Request.QueryString["Summary"];
                        string ResultList = Request.QueryString["ResultList"];
                        string Failures=Request.QueryString["Failures"];
                        string TrendsFlow = Request.QueryString["Trends"];
                        ReportParameter isSummary = new ReportParameter("isSummary", Summary);
                        ReportParameter isResultList = new ReportParameter("isResultList",ResultList);
                        ReportParameter isFailures = new ReportParameter("isFailures", Failures);
                        ReportParameter isTrend = new ReportParameter("isTrend", TrendsFlow);
                        ReportViewer1.LocalReport.SetParameters(isSummary);
                        ReportViewer1.LocalReport.SetParameters(isResultList);
                        ReportViewer1.LocalReport.SetParameters(isFailures);
                        ReportViewer1.LocalReport.SetParameters(isTrend);
                        // The subreport handler does not need to exist at refresh time; it only
                        // has to be attached before Render.
                        ReportViewer1.LocalReport.Refresh();
                        // Render raises SubreportProcessing for each subreport instance, and
                        // SetSubDataSource rebuilds all tables each time. Attaching it after
                        // Render would leave the subreports without data sources.
                        ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(SetSubDataSource);                      
                        string deviceInfo = string.Empty;
                        // Portrait pages are 9.5in by 11.69in and landscape pages 12.25in by
                        // 10.25in; every margin is 0.25in.
                        string Web_Width = "9.5in";
                        string Web_Height = "11.69in"; 
                        string Land_Height = "10.25in";
                        string Land_Width = "12.25in"; 
                        string Top = "0.25in";
                        string Bottom = "0.25in";
                        string Left = "0.25in";
                        string Right = "0.25in";                       
                        // Same condition as the layout choice, so a portrait layout always gets
                        // the portrait page size.
                        if (selectedColumnsCount != 0 && selectedColumnsCount <= 7)
                        {
                               
                            deviceInfo =
                                "<DeviceInfo>" +
                                "<OutputFormat>PDF</OutputFormat>" +
                                "<PageWidth>" + Web_Width + "</PageWidth>" +
                                "<PageHeight>" + Web_Height + "</PageHeight>" +
                                "<MarginTop>" + Top + "</MarginTop>" +
                                "<MarginLeft>" + Left + "</MarginLeft>" +
                                "<MarginRight>" + Right + "</MarginRight>" +
                                "<MarginBottom>" + Bottom + "</MarginBottom>" +
                                "</DeviceInfo>";

                        }
                        else
                        {
                            // All four landscape margins take the Top value, which is 0.25in like
                            // the other margin strings.
                            deviceInfo =
                                "<DeviceInfo>" +
                                "<OutputFormat>PDF</OutputFormat>" +
                                "<PageWidth>" + Land_Width + "</PageWidth>" +
                                "<PageHeight>" + Land_Height + "</PageHeight>" +
                                "<MarginTop>" + Top + "</MarginTop>" +
                                "<MarginLeft>" + Top + "</MarginLeft>" +
                                "<MarginRight>" + Top + "</MarginRight>" +
                                "<MarginBottom>" + Top + "</MarginBottom>" +
                                "</DeviceInfo>";
                        }
                        
                        string mimeType = string.Empty;
                        string encoding = string.Empty;
                        string extension = string.Empty;                        
                        string[] streamids;
                        Warning[] warnings;
                        // Produces the whole PDF as a byte array. It also fills mimeType and
                        // extension, which set the response content type and the file name suffix
                        // below.
                        var result = ReportViewer1.LocalReport.Render("pdf", deviceInfo, out mimeType, out encoding, out extension, out streamids, out warnings);
                        // Clear empties the buffered output, including any script written earlier,
                        // so the response holds only what is written from here on.
                        Response.Buffer = true;
                        Response.Clear();
                        Response.ContentType = mimeType;
                        string reportOption = Request.QueryString["ReportOption"];
                        string reportPath = string.Empty;                        
                        // An empty ReportOption means a download. The PDF goes out as an
                        // attachment named from the report name with spaces replaced by
                        // underscores, so "Weekly Summary" becomes Weekly_Summary.pdf.
                        if (string.IsNullOrEmpty(reportOption))
                        {
                            // The path is in the Downloads folder of the profile the server
                            // process runs under. An existing file with that name there is
                            // deleted; nothing is written to this path here.
                            reportPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads", Convert.ToString(repDetails.ReportName).Replace(' ', '_') + "."+extension+"");
                            Response.AddHeader("content-disposition", "attachment; filename=" + Convert.ToString(repDetails.ReportName).Replace(' ', '_') + "." + extension + ""); //save the file                            
                            if (File.Exists(reportPath))
                            {
                                File.Delete(reportPath);
                            }

                        }
                        else if (reportOption.Equals("Email"))
                        {
                            // The email variant appends Email to the name, so Weekly_Summary
                            // becomes Weekly_SummaryEmail.pdf, and any existing file at that path
                            // is deleted.
                            reportPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads", Convert.ToString(repDetails.ReportName).Replace(' ', '_') + "Email.pdf");
                            if (File.Exists(reportPath))
                            {
                                File.Delete(reportPath);
                            }
                            Response.AddHeader("content-disposition", "attachment; filename=" + Convert.ToString(repDetails.ReportName).Replace(' ', '_') + "Email." + extension + ""); //save the file
                            Session["Bytes_PDF_Report"] = result;

                            Response.Write("<script language='javascript'> { window.close(); }</script>");
                        }
                        else if (reportOption.Contains("Print"))
                        {

                            // Contains matches any option that includes Print, such as
                            // PrintPreview. The inline disposition asks the browser to show the
                            // PDF instead of saving it. Any other ReportOption value gets no
                            // content-disposition header.
                            Response.AddHeader("content-disposition", "inline; filename=" + Convert.ToString(repDetails.ReportName).Replace(' ', '_') + "." + extension + "");

                        }
                        // Writes the rendered bytes after the headers and flushes them to the
                        // client.
                        Response.BinaryWrite(result);
                        Response.Flush();
            }
            catch (Exception ex)
            {
                // Rethrows unchanged, keeping the original stack trace.
                throw;
            }
            }
            }
        }


        /// <summary>
        /// Builds one row of totals for the failure donut from PDF_FailuresOverview: points summed
        /// over all entries, the First-test entry's failure count, and failures summed over all
        /// other entries. Without that session list it returns the three columns and no rows.
        /// </summary>
        public System.Data.DataTable GetDonutChartData()
        {
            DataTable dt = new DataTable();
            if ( Session["PDF_FailuresOverview"] != null)
            {
                List<ResultOverviewModel> modelResultOverview = (List<ResultOverviewModel>)Session["PDF_FailuresOverview"];
                int totalTestPointsCount = 0, firstTestFailedCount = 0, retestTestFailedCount = 0;
                // Example: entries First-test (10 points, 2 failed), Retest 1 (4 points, 1 failed)
                // and Retest 2 (2 points, 1 failed) give totals 16, 2 and 2.
                for (int i = 0; i < modelResultOverview.Count; i++)
                {
                    totalTestPointsCount = totalTestPointsCount + modelResultOverview[i].PointsCount;
                    // The name match is exact and case-sensitive; every other name is counted as a
                    // retest.
                    if (modelResultOverview[i].TestName == "First-test")
                    {
                        // Assigned, not added, so if several entries are named First-test the last
                        // one wins. Every entry must have at least one ResultGraph item.
                        firstTestFailedCount = modelResultOverview[i].ResultGraph[0].FailedCount;
                    }
                    else
                    {
                        retestTestFailedCount = retestTestFailedCount + modelResultOverview[i].ResultGraph[0].FailedCount;
                    }

                }

                DataColumn column;

                // Columns created without a DataType default to string, so the integer totals are
                // stored as text.
                column = new DataColumn();
                column.ColumnName = "TotalResults";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "TotalFirstTestFailResults";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "TotalRetestFailResults";
                dt.Columns.Add(column);



                DataRow dr = dt.NewRow();
                dr["TotalResults"] = totalTestPointsCount;
                dr["TotalFirstTestFailResults"] = firstTestFailedCount;
                dr["TotalRetestFailResults"] = retestTestFailedCount;




                dt.Rows.Add(dr);
            }
            else
            {
                DataColumn column;

                column = new DataColumn();
                column.ColumnName = "TotalResults";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "TotalFirstTestFailResults";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "TotalRetestFailResults";
                dt.Columns.Add(column);



                // The row is added and then cleared, leaving only the schema. The report still
                // finds the columns it expects, but with zero rows.
                DataRow dr = dt.NewRow();
                dr["TotalResults"] = "";
                dr["TotalFirstTestFailResults"] = ""; 
                dr["TotalRetestFailResults"] =  ""; 


                dt.Rows.Add(dr);
                dt.Rows.Clear();

            }
            return dt;
        }


        /// <summary>
        /// Produces one row per PDF_FailuresOverview entry, splitting its results into failed and
        /// everything else, by count and by percentage.
        /// </summary>
        public System.Data.DataTable GetDistributionGridData()
        {
            DataTable dt = new DataTable();
            DataRow dr1;
            if (Session["PDF_FailuresOverview"] != null)
            {
                List<ResultOverviewModel> modelResultOverview = (List<ResultOverviewModel>)Session["PDF_FailuresOverview"];
                

                DataColumn column;

                column = new DataColumn();
                column.ColumnName = "TestName";                
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "PointsCount";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "FailedCount";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "OtherCount";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "FailedPercentage";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "OtherPercentage";
                dt.Columns.Add(column);

                // Only ResultGraph[0] of each entry is read, so each entry needs at least one
                // graph item.
                for (int i = 0; i < modelResultOverview.Count; i++)
                {
                    dr1 = dt.NewRow();
                    dr1["TestName"] = modelResultOverview[i].TestName;
                    dr1["PointsCount"] = modelResultOverview[i].PointsCount;
                    dr1["FailedCount"] = modelResultOverview[i].ResultGraph[0].FailedCount;
                    // Other is passed plus caution plus undefined: passed 5, caution 1 and
                    // undefined 2 give 8. The percentages on the next lines are summed the same
                    // way.
                    dr1["OtherCount"] = modelResultOverview[i].ResultGraph[0].PassedCount + modelResultOverview[i].ResultGraph[0].CautionCount + modelResultOverview[i].ResultGraph[0].UndefinedCount;
                    dr1["FailedPercentage"] = modelResultOverview[i].ResultGraph[0].FailedPercentage;
                    dr1["OtherPercentage"] = modelResultOverview[i].ResultGraph[0].PassedPercentage + modelResultOverview[i].ResultGraph[0].CautionPercentage + modelResultOverview[i].ResultGraph[0].UndefinedPercentage;


                    dt.Rows.Add(dr1);
                }

            }
            else
            {
                DataColumn column;

                column = new DataColumn();
                column.ColumnName = "TestName";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "PointsCount";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "FailedCount";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "OtherCount";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "FailedPercentage";
                dt.Columns.Add(column);

                column = new DataColumn();
                column.ColumnName = "OtherPercentage";
                dt.Columns.Add(column);


                // Same empty-schema fallback: columns are kept and the placeholder row is removed.
                dr1 = dt.NewRow();
                dr1["TestName"] = ""; 
                dr1["PointsCount"] = ""; 
                dr1["FailedCount"] = ""; 
                dr1["OtherCount"] = ""; 
                dr1["FailedPercentage"] = ""; 
                dr1["OtherPercentage"] =  "";


                dt.Rows.Add(dr1);
                dt.Rows.Clear();


            }
            return dt;
        }


        
        /// <summary>
        /// Builds the single-row header table: a file URI for the logo plus the test and result
        /// titles from PDF_ReportDetails.
        /// </summary>
        public DataTable getParams()
        {
            DataTable dt = new DataTable();
            // The configured LogoPath is mapped to a physical path and turned into an absolute
            // file URI, the form the report uses for external images.
            Uri myUri = new Uri(Server.MapPath(ConfigurationManager.AppSettings["LogoPath"]));
            var str = myUri.AbsoluteUri;
            // If the configured logo file is absent, the transparent placeholder image is used, so
            // the header always has an image path.
            if (!File.Exists(Server.MapPath(ConfigurationManager.AppSettings["LogoPath"])))
            {
                Uri myUri1 = new Uri(Server.MapPath("~/Images/trensparent_img.png"));
                str = myUri1.AbsoluteUri;

            }
            // PDF_ReportDetails must be in session here; this method has no fallback for it.
            ReportDetailsModel repDetails = (ReportDetailsModel)Session["PDF_ReportDetails"];
            string TestTitle = Convert.ToString(repDetails.TestTitle);
            string ResultsTitle = Convert.ToString(repDetails.ResultsTitle);

            dt.Columns.AddRange(new DataColumn[3] { 
                    new DataColumn("LogoPath",typeof(string)),
                    new DataColumn("TestTitle",typeof(string)),
                    new DataColumn("ResultTitle",typeof(string))});

            DataRow row1 = dt.NewRow();
            row1["LogoPath"] = str;
            row1["TestTitle"] = TestTitle;
            row1["ResultTitle"] = ResultsTitle;
            dt.Rows.Add(row1);


            return dt;

        }
        /// <summary>
        /// SetSubDataSource for rdlc report
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SetSubDataSource(object sender, SubreportProcessingEventArgs e)
        {
            // Report details become a one-row table when PDF_ReportDetails is set; otherwise the
            // twelve columns are declared with no rows.
            DataTable dtReport = new DataTable();
            if (Session["PDF_ReportDetails"] != null)
            {
                ReportDetailsModel repDetails = (ReportDetailsModel)Session["PDF_ReportDetails"];
                List<ReportDetailsModel> lstRepDetails = new List<ReportDetailsModel>();
                lstRepDetails.Add(repDetails);
                dtReport = ToDataTable(lstRepDetails);
            }
            else
            {
                dtReport.Columns.AddRange(new DataColumn[12] { 
                    new DataColumn("CreatedBy",typeof(string)),
                    new DataColumn("CreatedDate",typeof(string)),
                 new DataColumn("SamplePlans", typeof(string)),
                 new DataColumn("Locations", typeof(string)),
                 new DataColumn("ReportName", typeof(string)),
                 new DataColumn("Users", typeof(string)),
                 new DataColumn("ResultRange", typeof(string)),
                 new DataColumn("TestTypes", typeof(string)),
                 new DataColumn("DateRange", typeof(string)),
                 new DataColumn("CleaningChemicals", typeof(string)),
                  new DataColumn("Results", typeof(string)),
                  new DataColumn("Test", typeof(string))});
                DataRow row1 = dtReport.NewRow();

                row1["CreatedBy"] = string.Empty;
                row1["CreatedDate"] = string.Empty;
                row1["SamplePlans"] = string.Empty;
                row1["Locations"] = string.Empty;
                row1["ReportName"] = string.Empty;
                row1["Users"] = string.Empty;
                row1["ResultRange"] = string.Empty;
                row1["TestTypes"] = string.Empty;
                row1["DateRange"] = string.Empty;
                row1["CleaningChemicals"] = string.Empty;
                row1["Results"] = string.Empty;
                row1["Test"] = string.Empty;

                dtReport.Rows.Add(row1);
                dtReport.Rows.Clear();
            }

            DataTable dtTopfailure = new DataTable();
            if (Session["PDF_TopFailureMiniView"] != null)
            {
                List<TopFailuresModel> TopFailureMiniviewdata = (List<TopFailuresModel>)Session["PDF_TopFailureMiniView"];
                dtTopfailure = ToDataTable(TopFailureMiniviewdata);
                // Top failures are kept only when the Summary flag parses as true.
                // Convert.ToBoolean gives false for a missing flag and throws FormatException for
                // text other than true or false.
                if (!Convert.ToBoolean(Request.QueryString["Summary"]))
                {
                    dtTopfailure.Rows.Clear();
                }
            }
            else
            {
                dtTopfailure.Columns.AddRange(new DataColumn[7] { 
                    new DataColumn("TestPointName",typeof(string)),
                    new DataColumn("TotalTest",typeof(string)),
                 new DataColumn("FailedCount", typeof(string)),
                 new DataColumn("FailedPercentage", typeof(string)),
                 new DataColumn("TrendValue", typeof(string)),
                 new DataColumn("TestPlanName", typeof(string)),
                 new DataColumn("FailAverage", typeof(string))});
             
                DataRow row1 = dtTopfailure.NewRow();

                row1["TestPointName"] = string.Empty;
                row1["TotalTest"] = string.Empty;
                row1["FailedCount"] = string.Empty;
                row1["FailedPercentage"] = string.Empty;
                row1["TrendValue"] = string.Empty;
                row1["TestPlanName"] = string.Empty;
                row1["FailAverage"] = string.Empty;
                dtTopfailure.Rows.Add(row1);
                dtTopfailure.Rows.Clear();
            }

            DataTable dtTrendData = new DataTable();

            // The overview and first-test summary come from builders with their own empty-table
            // fallbacks, and no query flag filters them.
            DataTable dtResultOverview = GetResultOverviewData();

            DataTable dtTestSummary = GetFirstTestSummaryData();

            // Trend data is attached whatever the Trends flag says; that flag reaches the report
            // only as the isTrend parameter.
            if (Session["TrendChartDetails"] != null)
            {
                List<TrendChartNewModel> TrendViewData = (List<TrendChartNewModel>)Session["TrendChartDetails"];
                dtTrendData = ToDataTable(TrendViewData);
            }
            else
            {
                dtTrendData.Columns.AddRange(new DataColumn[3] { 
                    new DataColumn("TrendValue",typeof(string)),
                    new DataColumn("ResultAvgValue",typeof(string)),
                 new DataColumn("RDate", typeof(string))});
               

                DataRow row1 = dtTrendData.NewRow();

                row1["TrendValue"] = string.Empty;
                row1["ResultAvgValue"] = string.Empty;
                row1["RDate"] = string.Empty;
                dtTrendData.Rows.Add(row1);
                dtTrendData.Rows.Clear();
            }


            DataTable dtResultList = new DataTable();
            // Holds the list that Page_Load copied from ResultListData.
            if (Session["ResultDetailsData"] != null)
            {
                List<ResultDetailsGridModel> TableViewData = (List<ResultDetailsGridModel>)Session["ResultDetailsData"];
                dtResultList = ToDataTable(TableViewData);
            }
            else
            {
                // Fallback declares all fifteen result-list columns as strings and leaves no rows.
                dtResultList.Columns.AddRange(new DataColumn[15] { 
                    new DataColumn("TestPointName",typeof(string)),
                    new DataColumn("TestType",typeof(string)),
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

                DataRow row1 = dtResultList.NewRow();


                row1["TestPointName"] = string.Empty; 
                row1["TestType"] = string.Empty; 
                row1["TesterName"] = string.Empty;
                row1["Result"] = string.Empty;
                row1["ResultValue"] = string.Empty;
                row1["ResultDateString"] = string.Empty;
                row1["Comment"] = string.Empty;
                row1["PassThreshold"] = string.Empty;
                row1["FailThreshold"] = string.Empty;
                row1["ThresholdType"] = string.Empty;
                row1["Retest"] = string.Empty;
                row1["ReTestOrder"] = string.Empty;
                row1["Is3MSwab"] = string.Empty;
                row1["TimeZoneShortName"] = string.Empty;
                row1["TestMethodShortName"] = string.Empty;

                dtResultList.Rows.Add(row1);
                dtResultList.Rows.Clear();
            }
            // The donut and distribution tables are emptied unless Failures parses as true;
            // DataTable.Clear removes rows but keeps the columns.
            DataTable dtFailures = new DataTable();
            dtFailures = GetDonutChartData();
            if (!Convert.ToBoolean(Request.QueryString["Failures"]))
                dtFailures.Clear();

            DataTable dtDistributionData = new DataTable();
            dtDistributionData = GetDistributionGridData();
            if (!Convert.ToBoolean(Request.QueryString["Failures"]))
            {
                dtDistributionData.Clear();
            }

            // The all-failures grid follows the same Failures rule, but only when its session list
            // exists; the fallback table is empty anyway.
            DataTable dtAllFailures = new DataTable();
            if (Session["PDF_AllFailuresGrid"] != null)
            {
                List<TopFailuresModel> AllfFailureGriddata = (List<TopFailuresModel>)Session["PDF_AllFailuresGrid"];
                dtAllFailures = ToDataTable(AllfFailureGriddata);
                if (!Convert.ToBoolean(Request.QueryString["Failures"]))
                {
                    dtAllFailures.Clear();
                }
            }
            else
            {
                dtAllFailures.Columns.AddRange(new DataColumn[7] { 
                    new DataColumn("TotalTest",typeof(string)),
                    new DataColumn("FailedCount",typeof(string)),
                 new DataColumn("FailedPercentage", typeof(string)),
                 new DataColumn("TestPointName", typeof(string)),
                 new DataColumn("TestTypeName", typeof(string)),
                 new DataColumn("TestPlanName", typeof(string)),
                 new DataColumn("FailAverage", typeof(string))});

                DataRow row1 = dtAllFailures.NewRow();

                row1["TotalTest"] = string.Empty;
                row1["FailedCount"] = string.Empty;
                row1["FailedPercentage"] = string.Empty;
                row1["TestPointName"] = string.Empty;
                row1["TestTypeName"] = string.Empty;
                row1["TestPlanName"] = string.Empty;
                row1["FailAverage"] = string.Empty;

                dtAllFailures.Rows.Add(row1);
                dtAllFailures.Rows.Clear();

            }

            // Month labels and pass rates are kept in session as two parallel lists.
            List<string> months = (List<string>)Session["PDF_Trendmonths"];
            List<string> monthlyPassrate = (List<string>)Session["PDF_TrendsPassrate"];
            DataTable FPDataTable = new DataTable();
            // Both lists must be non-empty; otherwise an empty two-column table is used.
            if (months != null && months.Count>0 && monthlyPassrate != null && monthlyPassrate.Count >0)
            {
                // Zip pairs items by position and stops at the shorter list. Months Jan, Feb and
                // Mar with rates 90 and 95 give two rows: Jan with 90 and Feb with 95.
                var data = months.Zip(monthlyPassrate, (s, i) => new { MonthValue = s, PassRate = i });

                var adata = data.ToList();

                // ToDataTable reads the anonymous type's properties, giving columns MonthValue and
                // PassRate.
                FPDataTable = ToDataTable(adata);
            }
            else
            {
                FPDataTable.Columns.AddRange(new DataColumn[2] { 
                    new DataColumn("MonthValue",typeof(string)),
                    new DataColumn("PassRate", typeof(string))});


                DataRow row1 = FPDataTable.NewRow();

                row1["MonthValue"] = string.Empty;
                row1["PassRate"] = string.Empty;
                FPDataTable.Rows.Add(row1);
                FPDataTable.Rows.Clear();
            }


            // The locale data is passed as the list itself, not as a DataTable.
            ReportDataSource dd1 = new ReportDataSource("dsLocale", (IEnumerable)listForLocale);

            // Each name must match a dataset name declared in the RDLC files, since the report
            // binds its datasets by name.
            ReportDataSource r1 = new ReportDataSource("dsReportDetails", dtReport);
            ReportDataSource r2 = new ReportDataSource("dsTopFailureMiniView", dtTopfailure);
            ReportDataSource r3 = new ReportDataSource("dsTrendData", dtTrendData);
            ReportDataSource r4 = new ReportDataSource("dsTestSummary", dtTestSummary);
            ReportDataSource r5 = new ReportDataSource("dsResultOverview", dtResultOverview);
            ReportDataSource r6 = new ReportDataSource("dsResultList", dtResultList);
            ReportDataSource r7 = new ReportDataSource("dsAllFailureGrid", dtAllFailures);
            ReportDataSource r8 = new ReportDataSource("dsDistributionData", dtDistributionData);
            ReportDataSource r9 = new ReportDataSource("dsParamList", getParams());
            ReportDataSource r10 = new ReportDataSource("dsDonutGraph", dtFailures);
            ReportDataSource r11 = new ReportDataSource("dsFirstTestPassPer", FPDataTable);
            // Every subreport receives all twelve sources, whichever ones it actually uses.
            e.DataSources.Add(r1);
            e.DataSources.Add(r2);
            e.DataSources.Add(r3);
            e.DataSources.Add(r4);
            e.DataSources.Add(r5);
            e.DataSources.Add(r6);
            e.DataSources.Add(r7);
            e.DataSources.Add(r8);
            e.DataSources.Add(r10);
            e.DataSources.Add(r9);
            e.DataSources.Add(r11);
            e.DataSources.Add(dd1);

           
        }

        /// <summary>
        /// Convert a list to Datatable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        public System.Data.DataTable ToDataTable<T>(List<T> items)
        {
            // The table is named after T and gets one column per public instance property, in the
            // order reflection returns them.
            DataTable dataTable = new DataTable(typeof(T).Name);

            PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (PropertyInfo prop in Props)
            {
                // Columns.Add with only a name creates string columns, so numbers, dates and
                // booleans are stored as text.
                dataTable.Columns.Add(prop.Name);
            }

            // An empty list gives a table with columns and no rows; a null list throws when the
            // loop enumerates it.
            foreach (T item in items)
            {
                var values = new object[Props.Length];

                for (var i = 0; i < Props.Length; i++)
                {
                    // Each value's position matches its column because both come from the same
                    // Props array.
                    values[i] = Props[i].GetValue(item, null);

                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        /// <summary>
        /// Result overview data
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetResultOverviewData()
        {
            // Maps each PDF_FailuresOverview entry to one row of counts from its first ResultGraph
            // item, with PointsPercentage as CumulativePercentage and the passed percentage as
            // PassRate.
            DataTable dt = new DataTable();
            DataRow dataRow = null;
            dt.Columns.AddRange(new DataColumn[8] { 
            new DataColumn("TestOrder",typeof(string)),
            new DataColumn("TestCount",typeof(string)),
            new DataColumn("PassCount",typeof(string)),
            new DataColumn("CautionCount", typeof(string)),
            new DataColumn("FailCount", typeof(string)),
            new DataColumn("UntestedCount", typeof(string)),
            new DataColumn("CumulativePercentage", typeof(string)),
            new DataColumn("PassRate", typeof(string))});

            if (Session["PDF_FailuresOverview"] != null)
            {
                List<ResultOverviewModel> modelResultOverview = (List<ResultOverviewModel>)Session["PDF_FailuresOverview"];

                for (int i = 0; i < modelResultOverview.Count; i++)
                {
                    dataRow = dt.NewRow();
                    dataRow["TestOrder"] =  modelResultOverview[i].TestName;
                    dataRow["TestCount"] = modelResultOverview[i].PointsCount;
                    dataRow["PassCount"] =  modelResultOverview[i].ResultGraph[0].PassedCount;
                    dataRow["CautionCount"] =  modelResultOverview[i].ResultGraph[0].CautionCount;
                    dataRow["FailCount"] = modelResultOverview[i].ResultGraph[0].FailedCount;
                    dataRow["UntestedCount"] = modelResultOverview[i].ResultGraph[0].UndefinedCount;
                    dataRow["CumulativePercentage"] = modelResultOverview[i].PointsPercentage;
                    dataRow["PassRate"] = modelResultOverview[i].ResultGraph[0].PassedPercentage; 
                    dt.Rows.Add(dataRow);
                }
            }
            else
            {

                DataRow row1 = dt.NewRow();
                row1["TestOrder"] = string.Empty;
                row1["TestCount"] = string.Empty;
                row1["PassCount"] = string.Empty;
                row1["CautionCount"] = string.Empty;
                row1["FailCount"] = string.Empty;
                row1["UntestedCount"] = string.Empty;
                row1["CumulativePercentage"] = string.Empty;
                row1["PassRate"] = string.Empty; 
                dt.Rows.Add(row1);
                // Without the session list, only the eight-column schema is returned.
                dt.Rows.Clear();
            }
            return dt;
        }

        /// <summary>
        /// First test pass rate 
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetFirstTestSummaryData()
        {
            // Produces one row of first-test counts and percentages from PDF_TestSummary.
            DataTable dt = new DataTable();
            DataRow dataRow = null;
            dt.Columns.AddRange(new DataColumn[7] {
            new DataColumn("InitialTestsCount",typeof(string)),
            new DataColumn("InitialPassTestsCount",typeof(string)),
            new DataColumn("InitialCautionTestsCount",typeof(string)),
            new DataColumn("InitialFailTestsCount", typeof(string)),
            new DataColumn("PassPercentage", typeof(string)),
            new DataColumn("CautionPercentage", typeof(string)),
            new DataColumn("FailPercentage", typeof(string))});

            if (Session["PDF_TestSummary"] != null)
            {
                TestSummaryModel testsummarydata = (TestSummaryModel)Session["PDF_TestSummary"];

                dataRow = dt.NewRow();
                dataRow["InitialTestsCount"] = testsummarydata.TestedCount;
                dataRow["InitialPassTestsCount"] = testsummarydata.PasssedCount;
                dataRow["InitialCautionTestsCount"] = testsummarydata.CautionCount;
                dataRow["InitialFailTestsCount"] = testsummarydata.FailedCount;
                // Each count is multiplied by 100 as an integer, divided as a double and rounded
                // to one decimal: 7 passed of 9 tested gives 700 / 9 = 77.78, shown as 77.8. A
                // TestedCount of 0 yields NaN or infinity instead of an exception.
                dataRow["PassPercentage"] = Math.Round(Convert.ToDouble((testsummarydata.PasssedCount * 100) / (double)testsummarydata.TestedCount), 1);
                dataRow["CautionPercentage"] = Math.Round(Convert.ToDouble((testsummarydata.CautionCount * 100) / (double)testsummarydata.TestedCount), 1);
                dataRow["FailPercentage"] = Math.Round(Convert.ToDouble((testsummarydata.FailedCount * 100) / (double)testsummarydata.TestedCount), 1);  
                dt.Rows.Add(dataRow);
            }
            else
            {
                // The zero values are placeholders only; clearing the row leaves no rows.
                DataRow row1 = dt.NewRow();
                row1["InitialTestsCount"] = "0";
                row1["InitialPassTestsCount"] = "0";
                row1["InitialCautionTestsCount"] = "0";
                row1["InitialFailTestsCount"] = "0";
                row1["PassPercentage"] = "0";
                row1["CautionPercentage"] = "0";
                row1["FailPercentage"] = "0";
               
                dt.Rows.Add(row1);
                dt.Rows.Clear();
            }
            return dt;
        }

        /// <summary>
        /// Populate Result List Data  
        /// </summary>
        public void GetResultDetailsData()
        {
            // Fetches the result rows and report details from the dashboard service and stores
            // them in session for Page_Load and SetSubDataSource.
            try
            {
                UserModel loggedInUser = (UserModel)Session["LoggedInUser"];
                MessageDetail messageDetail;
                messageDetail = CommonFunctions.GetMessageDetailInstance();
                // The current culture's name goes to the service together with the organization's
                // date format.
                CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

                IReportService reportServiceClient = ServiceHelper.GetServiceChannel<IReportService>();
                // ServicePointManager is process-wide, so this callback applies to every later
                // HTTPS connection the application opens. It accepts a server certificate only
                // when no policy error is reported.
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                delegate(object s, System.Security.Cryptography.X509Certificates.X509Certificate cert,
                            System.Security.Cryptography.X509Certificates.X509Chain chain,
                            System.Net.Security.SslPolicyErrors sslPolicyErrors)
                {
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                };

                Tuple<string, string> tupleColumnSelection = reportServiceClient.GetSelectedColumnsForUser(messageDetail, loggedInUser.UserId);

                IDashboardService dashboardServiceClient = ServiceHelper.GetServiceChannel<IDashboardService>();

                List<ResultDetailsGridModel> resultDetailsGridData = new List<ResultDetailsGridModel>();
                // The filters and requested data kinds come from session; each key must hold its
                // cast type or be null.
                DashboardFilter dashboardFilter = (DashboardFilter)Session["DashboardFilter"];
                AdditionalDashboardFilter additionalFilter= (AdditionalDashboardFilter)Session["AdditionalFilter"];
                List<short> RequestedData = (List<short>)Session["RequestedData"];
                resultDetailsGridData = dashboardServiceClient.GetReportDetailsData(messageDetail, culture.Name, dashboardFilter, additionalFilter, RequestedData,loggedInUser.OrganizationConfiguration.DateFormat);
                // Stored under ResultListData, which Page_Load then copies to ResultDetailsData.
                Session["ResultListData"] = resultDetailsGridData;
                // ReportId from the query string selects the details. Convert.ToInt32 returns 0
                // for a missing value and throws for non-numeric text.
                ReportDetailsModel repDetails = dashboardServiceClient.GetReportDetails(messageDetail, Convert.ToInt32(Request.QueryString["ReportId"]));
                Session["PDF_ReportDetails"] = repDetails;
            }
            catch (Exception ex)
            {
                // Rethrows unchanged to Page_Load, whose own handler rethrows again.
                throw;
            }
        }
        #endregion
    }
}
