/*
 * Works out report date ranges and serves the report-viewing pages for the report controller.
 * GetDateRange turns a dashboard filter's period code into UTC start and end instants, anchored to
 * the last millisecond of the current day in the filter's time zone.
 * GetSelectedDateRangeForDateChange maps a menu selection to midnight-based dates on the server's
 * local clock. Both view actions render the ViewReport view, and the dashboard one copies print,
 * mail and name settings from the session user's report filter into ViewBag. SetPDF copies
 * rendered PDF bytes page by page into a file, adding an auto-print script for print operations.
 */
using ImageResizer;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Mvc;

using Microsoft.Reporting.WebForms;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;
using System.Net.Mail;
using System.Web;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class ReportController : BaseController
    {
        /// <summary>
        /// Returns UTC instants under the keys "startDate" and "endDate"; a TimePeriod code outside
        /// 1 to 5 returns an empty dictionary.
        /// </summary>
        private Dictionary<string, DateTime> GetDateRange(DashboardFilter dashboardFilter)
        {
            Dictionary<string, DateTime> param = new Dictionary<string, DateTime>();
            DateTime dateTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, dashboardFilter.TimeZone);
            // Takes the last millisecond of today in the filter's zone and turns it back into UTC;
            // in a UTC+2 zone, local 23:59:59.999 becomes 21:59:59.999 UTC.
            DateTime localDateTime = TimeZoneInfo.ConvertTimeToUtc(dateTime.Date.AddDays(1).AddMilliseconds(-1), dashboardFilter.TimeZone);
            switch (dashboardFilter.TimePeriod)
            {
                // Custom range: .Value throws if either filter date is null, and the end is pushed
                // to the final millisecond of its own day.
                case 5:
                    param.Add("startDate", (dashboardFilter.UtcStartDate).Value);
                    param.Add("endDate", (dashboardFilter.UtcEndDate).Value.AddDays(1).AddMilliseconds(-1));
                    break;
                case 1:
                    // Starts 24 hours before now but ends at the end of today, so the window is
                    // usually wider than 24 hours.
                    param.Add("startDate", DateTime.UtcNow.AddHours(-24));
                    param.Add("endDate", localDateTime);
                    break;
                case 2:
                    // Subtracting 7 days and adding 1 ms lands on midnight six days back, so the
                    // range covers seven whole local days including today; cases 3 and 4 do the
                    // same for 30 and 60 days.
                    param.Add("startDate", localDateTime.AddDays(-7).AddMilliseconds(1));
                    param.Add("endDate", localDateTime);
                    break;
                case 3:
                    param.Add("startDate", localDateTime.AddDays(-30).AddMilliseconds(1));
                    param.Add("endDate", localDateTime);
                    break;
                case 4:
                    param.Add("startDate", localDateTime.AddDays(-60).AddMilliseconds(1));
                    param.Add("endDate", localDateTime);
                    break;
            }
            return param;
        }

        public ActionResult ViewDashboardReport(int reportType, string chartType)
        {
            this.ViewBag.IsDownloadData = false;
            this.ViewBag.ReportType = reportType;
            this.ViewBag.IsDashboardReport = true;

            if (!string.IsNullOrEmpty(chartType))
            {
                this.ViewBag.ChartTypeForSummaryRpt = chartType;
            }

            // Expects a UserModel under "LoggedInUser"; when none is stored, the cast yields null
            // and reading ReportFilter throws.
            if (((UserModel)(this.Session["LoggedInUser"])).ReportFilter != null)
            {
                this.ViewBag.IsReportToPrint = ((UserModel)(this.Session["LoggedInUser"])).ReportFilter.IsReportToPrint;
                this.ViewBag.ReportName = ((UserModel)(this.Session["LoggedInUser"])).ReportFilter.ReportName;
                this.ViewBag.IsToAttachWithMail = ((UserModel)(this.Session["LoggedInUser"])).ReportFilter.IsToAttachWithMail;
            }

            return View("ViewReport");
        }

        public ActionResult ViewReport()
        {
            if (this.Session["ReportDefinitionDetails"] != null)
            {
                // Stores the numeric ReportType as the ReportType enum and shows its description
                // as the report name.
                this.ViewBag.ReportName = ((ReportType)((ReportDefinitionModel)this.Session["ReportDefinitionDetails"]).ReportType).GetDescription();
            }

            this.ViewBag.IsDashBoardReport = false;
            return View();
        }

        /// <summary>
        /// Writes every page of the PDF in file to outputPath; reportOperation decides whether a
        /// print script is embedded.
        /// </summary>
        private void SetPDF(byte[] file, string outputPath, short reportOperation)
        {
            PdfReader reader = new PdfReader(file);
            int noOfPages = reader.NumberOfPages;
            // The first page's size is used for the new document, so every imported page sits on a
            // page of that size.
            Document document = new Document(reader.GetPageSize(1));

            PdfWriter writer = PdfWriter.GetInstance(document,
               new FileStream(outputPath, FileMode.OpenOrCreate, FileAccess.ReadWrite));

            document.Open();

            if (reportOperation == (short)ReportOperations.Print)
            {
                // Document-level JavaScript runs when the file opens in a viewer, and print(true)
                // shows the print dialog.
                PdfAction action = PdfAction.JavaScript("this.print(true);\r", writer);
                writer.AddJavaScript(action);
            }

            for (int i = 0; i < noOfPages; i++)
            {
                document.NewPage();
                // iText numbers pages from 1, hence i + 1.
                PdfImportedPage importedPage = writer.GetImportedPage(reader, i + 1);
                // Places each page at the origin without scaling.
                writer.DirectContent.AddTemplate(importedPage, 0, 0);
            }

            document.Close();
        }

        /// <summary>
        /// Uses the server's local date, and every value is at midnight; an unmatched selection
        /// leaves both dates as today.
        /// </summary>
        private Dictionary<string, DateTime> GetSelectedDateRangeForDateChange(int userSelection)
        {
            DateTime startDate = DateTime.Today;
            DateTime endDate = DateTime.Today;
            Dictionary<string, DateTime> rangeDate = new Dictionary<string, DateTime>();

            switch (userSelection)
            {
                case 1:
                    // For Today 
                    startDate = DateTime.Today;
                    endDate = DateTime.Today;
                    break;
                case 2:
                    // For Yesterday
                    startDate = DateTime.Today.AddDays(-1);
                    endDate = DateTime.Today.AddDays(-1);
                    break;
                case 3:
                    // For This Week                    
                    startDate = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
                    endDate = DateTime.Today;
                    break;
                case 4:
                    // For Last Week 
                    int LastWeek = -(((int)DateTime.Now.DayOfWeek + 6) % 7) - 7;
                    startDate = DateTime.Today.AddDays(LastWeek);
                    endDate = startDate.AddDays(6);
                    break;
                case 5:
                    // For This Month                     
                    startDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    endDate = DateTime.Today;
                    break;
                case 6:
                    // For Last Month
                    DateTime Last30Days = DateTime.Today;
                    DateTime first = new DateTime(Last30Days.Year, Last30Days.Month, 1);
                    DateTime results = first.AddMonths(-1);
                    // The day before this month's first day is the last day of the previous month,
                    // which may have 28 to 31 days.
                    DateTime Last = first.AddDays(-1);
                    startDate = results;
                    endDate = Last;
                    break;
                case 7:
                    // For This Quarter
                    int Quarter;
                    DateTime QTR;
                    QTR = DateTime.Now;
                    // Month 8 gives (7 / 3) + 1 = 3, so the quarter starts in month 3 * 3 - 2 = 7.
                    Quarter = ((QTR.Month - 1) / 3) + 1;
                    startDate = new DateTime(QTR.Year, (3 * Quarter) - 2, 1);
                    endDate = DateTime.Today;
                    break;
                case 8:
                    // For Last Quarter
                    DateTime qtr;
                    int quarter;
                    qtr = DateTime.Now;
                    // Gives the previous quarter's number; month 5 gives 1, so the range runs from
                    // the first of month 1 to the day before the first of month 4.
                    quarter = (qtr.Month - 1) / 3;

                    // In months 1 to 3 the previous quarter is quarter 4 of last year, running
                    // from the first of month 10 to the last day of month 12.
                    if (quarter == 0)
                    {
                        quarter = 4;
                        startDate = new DateTime(qtr.Year - 1, (3 * quarter) - 2, 1);
                        endDate = new DateTime(qtr.Year, 1, 1).AddDays(-1);
                    }
                    else
                    {
                        startDate = new DateTime(qtr.Year, (3 * quarter) - 2, 1);
                        endDate = new DateTime(qtr.Year, (3 * quarter) + 1, 1).AddDays(-1);
                    }

                    break;
                case 9:
                    // For This Year
                    DateTime greg = DateTime.Now;
                    startDate = new DateTime(greg.Year, 1, 1);
                    endDate = DateTime.Today;
                    break;
                case 10:
                    // For Last Year
                    DateTime greg1 = DateTime.Now.AddYears(-1);
                    startDate = new DateTime(greg1.Year, 1, 1);
                    endDate = new DateTime(greg1.Year, 12, 31);
                    break;
            }

            rangeDate.Add("startDate", startDate);
            rangeDate.Add("endDate", endDate);

            return rangeDate;
        }
    }
}
