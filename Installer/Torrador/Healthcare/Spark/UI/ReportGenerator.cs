/*
 * Builds an HTML summary of verification results and writes it to a timestamped file under a
 * configured folder. createHTMLLogFile picks the title, resolves the folder from the DocumentPath
 * and ReportPath app settings, and hands the results to GenerateHtml. GenerateHtml walks the list
 * once and emits a four-column table, with a bold category row whenever the category changes. Each
 * status comes from the IsFixed and IsSuccess flags and may then be overridden by
 * GetSQLServerInstallationStatus. GetHTMLEncodedString turns the trademark and registered signs
 * into entities before text is written. The static ReportTitle field is the one piece of shared
 * state, and createHTMLLogFile overwrites it on every call.
 */
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System;
using Torrador.Healthcare.Spark.Business;
using System.Configuration;
using CleanTraceInstallerUI.Resources;

namespace Torrador.Healthcare.Spark.UI
{
    /// <summary>
    /// Description    : Class to Generate an HTML report
    /// </summary>
    public class ReportGenerator
    {
        /// <summary>
        /// Holds the title chosen by the last createHTMLLogFile call; it is reset at the start of
        /// every call, so a value never carries over from one report to the next.
        /// </summary>
        private static string ReportTitle = string.Empty;

        #region Public Methods

        /// <summary>
        /// Description    : Method to Generate an HTML report and
        ///                  saves in the local folder
        /// </summary>
        /// <param name="VerificationResults"></param>
        /// <param name="folderName"></param>
        /// <param name="appName"></param>
        /// <returns></returns>
        public static string createHTMLLogFile(List<VerificationResultData> VerificationResults, string folderName, string appName)
        {
            // The default title is replaced only when appName is exactly "MDS"; string.Equals
            // compares ordinally and case-sensitively, so "mds" keeps the default title.
            ReportTitle = Messages.CTHMLogReportTitle;
            if (appName.Equals("MDS")) { ReportTitle = Messages.MDSLogReportTitle; }

            // The [USERPROFILE] token in DocumentPath is swapped for the current user's profile
            // folder, and ReportPath is joined beneath it with a backslash, so a DocumentPath of
            // [USERPROFILE]\Documents and a ReportPath of Reports yield
            // <profile>\Documents\Reports.
            string documentFolder = ConfigurationManager.AppSettings["DocumentPath"].Replace("[USERPROFILE]", Environment.GetEnvironmentVariable("USERPROFILE"));
            string reportFolderPAth = ConfigurationManager.AppSettings["ReportPath"];
            string reportPath = documentFolder + "\\" + reportFolderPAth;

            // CreateDirectory also creates any missing parent folders, so the write below does not
            // fail on a profile where the report folder has never existed.
            if (!Directory.Exists(reportPath))
                Directory.CreateDirectory(reportPath);

            // The name holds month-day-year followed by a 12-hour hhmmss time, giving the form
            // Report-MM-dd-yyyy-hhmmss.html; WriteAllText replaces any existing file with the same
            // name.
            var fileName = @"Report-" + DateTime.Now.ToString("MM-dd-yyyy-hhmmss") +"";
            string reportHtmlString = GenerateHtml(VerificationResults, ReportTitle);
            var ReportFilePath = reportPath + "\\" + fileName + ".html";
            File.WriteAllText(ReportFilePath, reportHtmlString);

            // Returns the full path of the written file, not the HTML itself.
            return ReportFilePath;
        }

        /// <summary>
        /// Description    : Method to Generate the Html structure
        /// Parameters     : VerificationResults
        /// Returns        : HTML string
        /// </summary>
        /// <param name="VerificationResults"></param>
        /// <param name="ReportTitle"></param>
        /// <returns></returns>
        public static string GenerateHtml(List<VerificationResultData> VerificationResults, string ReportTitle)
        {

            // Builds the whole document in one pass by appending markup in order; it writes
            // nothing to disk, so it can also be called on its own to get the HTML string.
            var sb = new StringBuilder();
            // Start the html structure string
            sb.Append("<!DOCTYPE><html >");

            // Append the head tag
            sb.Append("<head><meta charset='UTF-8' />");
            // End the head tag
            sb.Append("</head>");

            // Start the body tag
            sb.Append("<body>");

            // Start the table header with the title
            sb.Append("<div style='font-size:20;text-align:center;margin-bottom:-10px;font-family:Calibri;' width='95%'>");
            // Only the title and each result's description and recommended fix go through
            // GetHTMLEncodedString; the column headers, category labels and status texts are
            // appended as they come from the resources.
            sb.Append("<u>" + GetHTMLEncodedString(ReportTitle) + "</u>");
            sb.Append("</div> <br>");

            sb.Append("<label style='font-size:14; padding-left:28 ;font-family:Calibri;margin-top:0px;'>");
            // The machine name follows the ComputerName resource text directly with no separator
            // added here, and the right-hand div shows the local time at generation, formatted
            // with the current culture.
            sb.Append("<b>" + Resource.ComputerName + Environment.MachineName + "</b>");
            sb.Append("</label>");

            sb.Append("<div style='font-size:14; padding-right:50;font-family:Calibri;float: right;margin-top:0px;'>");
            sb.Append("<b>" + DateTime.Now.ToString() + "</b>");
            sb.Append("</div>");
            // Start the table body
            sb.Append("<table border='0px' cellpadding='2' cellspacing='2' style='margin-left: 28; font-family:Calibri;' width='95%'>");


            // Create a header row for the table
            sb.Append("<tr bgcolor='#3261C5' style='font-size:12px;color:white'>");
            sb.Append("<th width='10%'>");
            sb.Append(Messages.ReportCategoryTitle);
            sb.Append("</th>");
            sb.Append("<th width='20%'>");
            sb.Append(Messages.ReportDescriptionTitle);
            sb.Append("</th>");
            sb.Append("<th width='10%'>");
            sb.Append(Messages.ReportFixedStatusTitle);
            sb.Append("</th>");
            sb.Append("<th width='30%'>");
            sb.Append(Messages.ReportRecommendedFixTitle);
            sb.Append("</th>");
            sb.Append("</tr>");

            // currentCategory starts empty, so the first result gets a category row unless its
            // Category is an empty string; rowCount drives the alternating row colours and counts
            // category rows as well as item rows.
            string currentCategory = string.Empty;
            int rowCount = 0;
            string backGroundColor = string.Empty;
            foreach (VerificationResultData VerificationResult in VerificationResults)
            {
                // A category row is written each time Category differs from the previous result's,
                // so the list needs to be grouped by category; results of one category that are
                // split apart get a second heading.
                if (currentCategory != VerificationResult.Category)
                {
                    string Category = string.Empty;
                    // Categories other than the four listed leave the label empty, which produces
                    // a blank bold cell.
                    switch (VerificationResult.Category)
                    {
                        case "Hardware":
                            Category = Resource.hardwareText;
                            break;
                        case "Software":
                            Category = Resource.softwareText;
                            break;
                        case "Database":
                            Category = Resource.databaseText;
                            break;
                        case "User":
                            Category = Resource.User_text;
                            break;
                    }

                    // rowCount is post-incremented for both category and item rows, so the colours
                    // alternate across all rows: a category row at 0 gets #F2F3F4, its first item
                    // at 1 gets #D4E6F1, and the next item at 2 gets #F2F3F4 again.
                    backGroundColor = (rowCount++ % 2 == 0) ? "#F2F3F4" : "#D4E6F1";
                    sb.Append("<tr style='background-color:" + backGroundColor + "'>");
                    currentCategory = VerificationResult.Category;
                    sb.Append("<td >");
                    sb.Append("<b>" + Category + "</b>");
                    sb.Append("</td>");
                    sb.Append("<td >");
                    sb.Append(string.Empty);
                    sb.Append("</td>");
                    sb.Append("<td >");
                    sb.Append(string.Empty);
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
                backGroundColor = (rowCount++ % 2 == 0) ? "#F2F3F4" : "#D4E6F1";
                sb.Append("<tr style='background-color:" + backGroundColor + "'>");
                sb.Append("<td >");
                sb.Append(string.Empty);
                sb.Append("</td>");
                sb.Append("<td >");
                sb.Append(GetHTMLEncodedString(VerificationResult.Description));
                sb.Append("</td>");

                string statusMessage = "";
                // IsFixed is checked first, so a result marked fixed reads Fixed even when
                // IsSuccess is false; only unfixed results fall back to the OK or Action Required
                // text.
                if (VerificationResult.IsFixed)
                {
                    statusMessage = Messages.ReportData_Fixed;
                }
                else if (VerificationResult.IsSuccess)
                {
                    statusMessage = Messages.ReportData_StatusOK;
                }
                else
                {
                    statusMessage = Messages.ReportData_ActionRequired;
                }

                //Methods Added to modify the status of SQL Server Status based on flags
                statusMessage = GetSQLServerInstallationStatus(VerificationResult, statusMessage);

                sb.Append($"<td >{statusMessage}</td>");

                // The recommended-fix cell is filled only for unsuccessful results; [Download] is
                // checked before [DownloadMS], and only the first marker found is turned into a
                // link.
                if (VerificationResult.IsSuccess == false)
                {
                    sb.Append("<td >");
                    if (VerificationResult.RecommendedSolution.Contains("[Download]"))
                    {
                        string iEPath = string.Empty;
                        // When IEBrowserPath is absent the href stays empty, but the anchor is
                        // still written with [Download] as its text.
                        if (ConfigurationManager.AppSettings["IEBrowserPath"] != null)
                        {
                            iEPath = ConfigurationManager.AppSettings["IEBrowserPath"];
                        }
                        // Encoding runs before the replace so the inserted anchor markup is not
                        // altered, and the marker itself becomes the visible link text.
                        string value = GetHTMLEncodedString(VerificationResult.RecommendedSolution).Replace("[Download]", $"<a href='{iEPath}' target='_blank'>{"[Download]"} </a>");
                        sb.Append(value);
                    }
                    else if (VerificationResult.RecommendedSolution.Contains("[DownloadMS]"))
                    {
                        string microsoftSuitePath = ConfigurationManager.AppSettings["MicrosoftSuitePath"];
                        // Without a MicrosoftSuitePath setting nothing is appended and the fix
                        // cell stays empty; with one, the marker is replaced by a link whose text
                        // is the URL itself.
                        if (!string.IsNullOrEmpty(microsoftSuitePath))
                        {
                            string s = $"<a href='{microsoftSuitePath}' target='_blank'>{microsoftSuitePath} </a>";
                            string HTML_Msg = GetHTMLEncodedString(VerificationResult.RecommendedSolution).Replace("[DownloadMS]", s);
                            sb.Append(HTML_Msg);
                        }
                    }
                    else
                    {
                        string HTML_Msg = GetHTMLEncodedString(VerificationResult.RecommendedSolution);
                        sb.Append(HTML_Msg);
                    }
                    sb.Append("</td>");
                }
                else
                {
                    // Successful results get an empty fourth cell so that every item row keeps
                    // four columns.
                    sb.Append("<td >");
                    sb.Append(string.Empty);
                    sb.Append("</td>");
                }
                sb.Append("</tr>");
            }

            // Table end.
            sb.Append("</table>");

            // Body end.
            sb.Append("</body>");

            // Html end.
            sb.Append("</html>");

            return sb.ToString();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Description    : Method to Encode the HTML string for Display in HTML Report
        /// </summary>
        /// <param name="recommendedFix"></param>
        /// <returns></returns>
        private static string GetHTMLEncodedString(string recommendedFix)
        {
            // Replaces only the trademark and registered signs with named entities; every other
            // character passes through unchanged, and null or empty input is returned as it came
            // in.
            string Recovery = recommendedFix;
            if (!string.IsNullOrEmpty(Recovery) && Recovery.Contains("™"))
            {
                Recovery = Recovery.Replace("™", "&trade;");
            }
            if (!string.IsNullOrEmpty(Recovery) && Recovery.Contains("®"))
            {
                Recovery = Recovery.Replace("®", "&reg;");
            }
            return Recovery;
        }

        /// <summary>
        /// Description    : Method to Update the SQL Server Installation status
        /// Parameters     : VerificationResultData, actualStatus
        /// Returns        : Modified Status
        /// </summary>
        /// <param name="sqlVerificationData"></param>
        /// <param name="actualStatus"></param>
        /// <returns></returns>
        private static string GetSQLServerInstallationStatus(VerificationResultData sqlVerificationData, string actualStatus)
        {
            string status = actualStatus;
            // Only results whose Code is DATABASE_01 are forced to the OK text, overriding Fixed
            // or Action Required; every other code keeps the status computed by the caller.
            if (sqlVerificationData.Code == "DATABASE_01")
            {
                status = Messages.ReportData_StatusOK;
            }
            return status;

        }

        /// <summary>
        /// Description    : Method to get application user specific path
        /// Returns        : Document path with the user profile resolved
        /// </summary>
        /// <returns></returns>
        private static string GetApplicationUserSpecificPath()
        {
            string reportURL = ConfigurationManager.AppSettings["DocumentPath"];

            if (reportURL.Contains("[USERPROFILE]"))
            {
                reportURL = reportURL.Replace("[USERPROFILE]", Environment.GetEnvironmentVariable("USERPROFILE"));
            }

            return reportURL;

        }

        #endregion Private Methods
    }
}
