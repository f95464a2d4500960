/*
 * Turns a period choice into a start and end date, keyed "startDate" and "endDate". Calendar
 * periods numbered 1 to 10 give whole-day dates, while dashboard filter periods stretch the end to
 * the last millisecond of a day. The private report method takes the report bytes from
 * GetSSRSReportBytes and writes them as a PDF file under the folder named by the
 * ReportDownloadPath app setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Configuration;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Microsoft.Reporting.WebForms;
using Microsoft.Reporting.WinForms;
using System.ServiceModel;

namespace Torrador.Healthcare.Spark.Business
{
	public partial class ReportService : IReportService
	{
		/// <summary>
		/// A selection outside 1 to 10 matches no case and returns today for both dates. Every
		/// result is a midnight date with no time part.
		/// </summary>
		public Dictionary<string, DateTime> GetSelectedDateRange(int userSelection)
		{
			DateTime fromDate = DateTime.Today;
			DateTime toDate = DateTime.Today;
			Dictionary<string, DateTime> dateRange = new Dictionary<string, DateTime>();
			switch (userSelection)
			{
				case 1: //Today
						fromDate = DateTime.Today;
						toDate = DateTime.Today;
					break;
				case 2: // Yesterday
						fromDate = DateTime.Today.AddDays(-1);
						toDate = DateTime.Today.AddDays(-1);
					break;
				case 3: // Current Week
						// Counts days since Monday, since DayOfWeek puts Sunday at 0. Wednesday
						// (3) gives (3+6)%7 = 3, and Sunday (0) gives 6, so Sunday counts as the
						// last day of the week.
						int daysSinceMonday = ((int)DateTime.Today.DayOfWeek + 6) % 7;
						fromDate = DateTime.Today.AddDays(-daysSinceMonday);
						toDate = DateTime.Today;
					break;
				case 4: // Previous Week
						// Steps back to this week's Monday and then seven more days, so the range
						// runs from Monday to Sunday of the week before.
						var lastWeek = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 7);
						fromDate = lastWeek;
						toDate = lastWeek.AddDays(6);
					break;
				case 5: // Current Month
						fromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
						toDate = DateTime.Today;
					break;
				case 6: // Previous Month
						DateTime firstOfThisMonth = DateTime.Today;
						var firstOfCurrentMonth = new DateTime(firstOfThisMonth.Year, firstOfThisMonth.Month, 1); 
						var firstOfPreviousMonth = firstOfCurrentMonth.AddMonths(-1); 
						// One day before the first of this month is the previous month's last day,
						// whatever its length. For example, March 1 gives February 28 or 29.
						var lastOfPreviousMonth = firstOfCurrentMonth.AddDays(-1);
						fromDate = firstOfPreviousMonth; 
						toDate = lastOfPreviousMonth;
					break;
				case 7: // Current Quarter
						// To get the current quarter we take the current month and subtract 1 from it, then we divide it by 3 and add 1 which the give us the current quarter.
						// The multiplication by three (after subtracting 2 from it) give us the starting month of that quarter. 
						DateTime currentQuarter = DateTime.Now;
						// August (8) gives (8-1)/3+1 = 3 and 3*3-2 = 7, so the quarter starts on
						// July 1.
						int quarterNumberToday = (currentQuarter.Month - 1) / 3 + 1;
						fromDate = new DateTime(currentQuarter.Year, 3 * quarterNumberToday - 2, 1);
						toDate = DateTime.Today;
					break;
				case 8: // Previous Quarter
						DateTime prevQuarter = DateTime.Now;
						// This is the previous quarter's number within the same year. May gives
						// (5-1)/3 = 1, so the range is January 1 to the day before April 1.
						// January to March gives 0, which is mapped to October to December of last
						// year.
						int quarterNumberTillDate = (prevQuarter.Month - 1) / 3;
						if (quarterNumberTillDate == 0)
						{
							quarterNumberTillDate = 4;
							fromDate = new DateTime(prevQuarter.Year - 1, 3 * quarterNumberTillDate - 2, 1);
							toDate = new DateTime(prevQuarter.Year, 1, 1).AddDays(-1);
						}
						else
						{
							fromDate = new DateTime(prevQuarter.Year, 3 * quarterNumberTillDate - 2, 1);
							toDate = new DateTime(prevQuarter.Year, 3 * quarterNumberTillDate + 1, 1).AddDays(-1);
						}
					break;
				case 9: // Year To Date
						DateTime currentYear = DateTime.Now;
						fromDate = new DateTime(currentYear.Year,1,1);
						toDate = DateTime.Today;
					break;
				case 10: //Previous Year
						DateTime prevYear = DateTime.Now.AddYears(-1);
						fromDate = new DateTime(prevYear.Year,1,1);
						toDate = new DateTime(prevYear.Year,12,31);
					break;
			}
			dateRange.Add("startDate", fromDate);
			dateRange.Add("endDate", toDate);
			return dateRange;
		}

		private void GenerateSSRSReport(DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, short requestedData)
		{
			// A file is written only when bytes come back. A null result saves nothing.
			byte[] SSRSReportBytes = GetSSRSReportBytes(dashboardFilter, additionalFilter, requestedData, "en-us");
			if (SSRSReportBytes != null)
			{
				string fileName = string.Empty;
				User user = new User();
				var userName = user.GetUserName(dashboardFilter.OrganizationId, dashboardFilter.UserId);
				// Underscores replace spaces in the file name. The current tick count keeps names
				// from repeated calls apart.
				userName = userName.Replace(" ","_");
				ReportType selectedReport  = (ReportType)requestedData;
				fileName = selectedReport.GetDescription() + "_" + userName + "_" + DateTime.Now.Ticks + ".pdf";
                string path = System.Configuration.ConfigurationManager.AppSettings["ReportDownloadPath"].ToString();
                File.WriteAllBytes(System.IO.Path.Combine(path, fileName), SSRSReportBytes);
			}
		}

		private Dictionary<string, DateTime> GetDateRange(DashboardFilter dashboardFilter)
		{
			Dictionary<string, DateTime> dateRange = new Dictionary<string, DateTime>();
			DateTime dtIncreaseTimePeriodEndDateToEnd = DateTime.Now;
			// Today at 23:59:59.999, the last millisecond of the day.
			DateTime currentDate = dtIncreaseTimePeriodEndDateToEnd.Date.AddDays(1).AddMilliseconds(-1);
			switch (dashboardFilter.TimePeriod)
			{
				case (short)FilterTimePeriod.CUSTOM:
					dateRange.Add("startDate", dashboardFilter.StartDate.Value);
					// The custom end date is pushed to the last millisecond of its day, so the
					// whole end day is included. Both StartDate and EndDate must have values here.
					dateRange.Add("endDate", dashboardFilter.EndDate.Value.AddDays(1).AddMilliseconds(-1));
					break;
				case (short)FilterTimePeriod.TODAY:
					// A rolling 24 hours ending now, not the calendar day.
					dateRange.Add("startDate", DateTime.Now.AddHours(-24));
					dateRange.Add("endDate", DateTime.Now);
					break;
				case (short)FilterTimePeriod.PAST_7_DAYS:
					// Going back 7 days from tonight's last millisecond and adding one millisecond
					// lands on midnight six days ago. That gives seven whole days, today included.
					dateRange.Add("startDate", currentDate.AddDays(-7).AddMilliseconds(1));
					dateRange.Add("endDate", currentDate);
					break;
				case (short)FilterTimePeriod.PAST_30_DAYS:
					dateRange.Add("startDate", currentDate.AddDays(-30).AddMilliseconds(1));
					dateRange.Add("endDate", currentDate);
					break;
				case (short)FilterTimePeriod.PAST_60_DAYS:
					dateRange.Add("startDate", currentDate.AddDays(-60).AddMilliseconds(1));
					dateRange.Add("endDate", currentDate);
					break;
			}
			// Any other TimePeriod returns an empty dictionary.
			return dateRange;
		}
	}
}
