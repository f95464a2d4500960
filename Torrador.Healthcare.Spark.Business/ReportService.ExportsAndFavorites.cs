/*
 * Serves the website's report exports, saved favorites and report history for one organization at
 * a time. Each service method looks up the workflow named by messageDetails.Source and takes the
 * organization, and where needed the user, from it; most also authenticate that id first. It then
 * does its work through the Dashboard and Report data classes and this class's converters. On
 * failure it logs through ExceptionManager, rewrites messageDetails and throws a WebFaultException
 * with HTTP 400. GetCSVFileString narrows dashboard rows by the additional filter before building
 * CSV, and GetExportedPdfReport renders a server report to PDF and mails it. LocalizeReport
 * rewrites a local report definition with translated text.
 */
namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.ServiceModel;
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Data;
    using System.IO;
    using Torrador.Healthcare.Spark.Entities;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;
    using System.Xml.Linq;
    using System.Globalization;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using System.Configuration;
    using System.Net;
    using Torrador.Healthcare.Spark.Services.Interfaces;

    /// <summary>
    /// This class contains all report data services for the Website.
    /// </summary>
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns CSV file string.
        /// <param name="messageDetails">Object containing service message details</param>
        /// <param name="language">Language to get the data </param>
        /// <param name="dashboardFilter">Dashboard Filter applied</param>
        /// <param name="additionalFilter">Additional filter details</param>
        /// <param name="commaSeperated">Comma seperation check</param>
        /// <returns>CSV file string</returns>
        public string GetCSVFileString(MessageDetail messageDetails, string language, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter, bool commaSeperated)
        {
            // These lists are filled only inside the additional-filter branch. Each stays null
            // when its source array is null, and the predicates below then skip that clause by
            // testing the additionalFilter array, not the list.
            List<int> testerList;
            List<int> locationList;
            List<short> resultList;
            WorkFlowMaster workflowMaster = null;
            // Stays 0 unless a check or the missing-workflow branch sets it; at the end, 0 is
            // turned into ResponseCodes.Failure so every fault carries a non-zero code.
            short statusCode = 0;
            string error = string.Empty;
            List<DashBoardView> dashBoardView = new List<DashBoardView>();
            try
            {
                // The locale is set first so that any localized text produced later in this call
                // uses the requested language.
                KeyValueExtractor.SetLocaleInformation(language);
                // statusCode is passed by ref so that any code this check sets is the one reported
                // in the fault below.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                // A missing workflow becomes InvalidSource plus a FaultException, which the catch
                // below logs and turns into the BadRequest fault.
                if (workflowMaster == null)
                {
                    statusCode = (short)ResponseCodes.InvalidSource;
                    throw new FaultException("Provided workflow id not exist.");
                }

                // Replaces any client-sent organization, so every query below runs against the
                // workflow's organization.
                dashboardFilter.OrganizationId = (int)workflowMaster.OrganizationId;

                Dashboard dashboardData = new Dashboard();

                //// Get start enddate
                Dictionary<string, DateTime> dateRange = GetDateRange(dashboardFilter);

                // Needs the date range computed just above, read through the "startDate" and
                // "endDate" keys. The caller's test types are replaced by the ids GetTestTypeIds
                // returns for this organization, user and range.
                dashboardFilter.TestTypeArray = new Dashboard().GetTestTypeIds(dashboardFilter.OrganizationId, dashboardFilter.TestTypeArray, dashboardFilter.UserId, dateRange["startDate"],  dateRange["endDate"]);

                //// Call the business class with parameter.
                DashboardCustomEntity dashboardCustomEntity = dashboardData.GetDashboardView(dashboardFilter.OrganizationId, dateRange["startDate"], dateRange["endDate"], dashboardFilter.TestTypeArray, dashboardFilter.SamplePlanArray, dashboardFilter.LocationPlantArray, null, additionalFilter != null ? additionalFilter.TesterId : null);

                // Holds every row for the dashboard filters; without an additional filter this
                // whole list is exported.
                dashBoardView = dashboardCustomEntity.DashBoardView;
                if (additionalFilter != null)
                {
                    testerList = null;
                    if (additionalFilter.TesterId != null)
                    {
                        testerList = additionalFilter.TesterId.ToList();
                    }

                    resultList = null;
                    if (additionalFilter.ResultFilter != null)
                    {
                        resultList = additionalFilter.ResultFilter.ToList();
                    }

                    locationList = null;
                    if (additionalFilter.LocationId != null)
                    {
                        locationList = additionalFilter.LocationId.ToList();
                        // When the plant filter includes 0, a 0 is put at the front of the
                        // location list so rows with location 0 still pass. Example: LocationId
                        // [5, 7] with 0 in LocationPlantArray gives [0, 5, 7].
                        if (dashboardFilter.LocationPlantArray.Contains(0))
                        {
                            locationList.Insert(0, 0);
                        }
                    }
                   
                    // Stays empty unless IncludeOnlyFinalTest is set, so the Any check below skips
                    // the union.
                    List<DashBoardView> dashboardViewFinalTest = new List<DashBoardView>();
                    // Overwrites the caller's LocationId with the dashboard's location hierarchy.
                    // ToArray never returns null, so from here on the LocationId null test in both
                    // predicates is false and the location clause always checks locationList.
                    additionalFilter.LocationId = dashboardCustomEntity.LocationHierarchy.ToArray();
                    // Without locations of its own, the additional filter takes those of the plants.
                    locationList = locationList ?? additionalFilter.LocationId.ToList();
                    //// Get the final tests for the results matching the additional filter conditions.
                    if (additionalFilter.IncludeOnlyFinalTest)
                    {
                        // Keeps rows passing the tester, location, result and inclusive min/max
                        // value clauses, with no retest clause. It then groups them by result,
                        // test point and test method and keeps the last row of each group in list
                        // order. Example: a first test and two retests sharing one key leave only
                        // the row listed last.
                        dashboardViewFinalTest = dashBoardView.Where(x =>
                                (additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                                && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                                && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))
                                && (!additionalFilter.ResultMin.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value >= additionalFilter.ResultMin.Value))
                                && (!additionalFilter.ResultMax.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value <= additionalFilter.ResultMax.Value)))
                            .GroupBy(x => new { x.ResultId, x.TestPointUniqueId, x.TestMethodId }).Select(grp => grp.LastOrDefault()).ToList();
                    }
                    // Applies the same clauses plus a retest rule. IncludeFirstTest alone keeps
                    // non-retests, IncludeOnlyRTestFilter alone keeps retests, and both keep all
                    // rows. With neither set, all rows are kept only if IncludeOnlyFinalTest is
                    // off; with only final tests requested nothing passes here, and the final-test
                    // rows become the whole result. Whenever a min or max is set, rows with no
                    // ResultValue are dropped.
                    dashBoardView = dashBoardView.Where(x => ((additionalFilter.TesterId == null || (x.TesterId.HasValue && testerList.Contains(x.TesterId.Value)))
                                && ((additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyRTestFilter && !x.Retest)
                                    || (!additionalFilter.IncludeFirstTest && additionalFilter.IncludeOnlyRTestFilter && x.Retest)
                                    || (additionalFilter.IncludeOnlyRTestFilter && additionalFilter.IncludeFirstTest)
                                    || (!additionalFilter.IncludeOnlyRTestFilter && !additionalFilter.IncludeFirstTest && !additionalFilter.IncludeOnlyFinalTest))
                                && (additionalFilter.LocationId == null || (x.LocationId.HasValue && locationList.Contains(x.LocationId.Value)))
                                && (additionalFilter.ResultFilter == null || (x.Result.HasValue && resultList.Contains(x.Result.Value)))
                                && (!additionalFilter.ResultMin.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value >= additionalFilter.ResultMin.Value))
                                && (!additionalFilter.ResultMax.HasValue || (x.ResultValue.HasValue && x.ResultValue.Value <= additionalFilter.ResultMax.Value)))
                            ).ToList();

                    // Both lists hold instances taken from the same source list, so a row kept by
                    // both filters is one object and Union emits it once. Main-filter rows come
                    // first, then the remaining final-test rows.
                    if (dashboardViewFinalTest.Any())
                    {
                        dashBoardView = dashBoardView.Union(dashboardViewFinalTest).ToList();
                    }
                }

                Report report = new Report();
                // Categories are read even when no rows remain; PrepareCsvString receives them
                // together with the possibly empty export list.
                List<OrganizationCategoryMaster> orgCategories = report.GetOrganizationCategories(dashboardFilter.OrganizationId);

                List<DataExportModel> exportData = new List<DataExportModel>();
                if (dashBoardView.Any())
                {
                    // GetExportData runs only for a non-empty list, and the comma choice is passed
                    // straight through to it.
                    exportData = GetExportData(dashBoardView, dashboardFilter.UserId, commaSeperated);
                }

                return PrepareCsvString(exportData, orgCategories);
            }
            catch (FaultException fex)
            {
                error = fex.Message;
                // The message read on the line above is replaced by whatever LogException returns.
                // If that return is empty, no fault is thrown and the method falls through to
                // return an empty string.
                error = ExceptionManager.LogException(fex, workflowMaster != null ? workflowMaster.OrganizationName : string.Empty, "DashboardService.GetReportDashboardData");
            }
            catch (Exception ex)
            {
                error = ExceptionManager.LogException(ex, workflowMaster != null ? workflowMaster.OrganizationName : string.Empty, "ReportService.GetCSVFileString");
                // Falls back to a resource message so that a failed call still reaches the fault
                // branch with text.
                if (string.IsNullOrEmpty(error))
                {
                    error = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(error))
            {
                // The caller's Source moves to Destination and this service names itself as
                // Source. The whole MessageDetail travels as the body of the HTTP 400 fault.
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCodes.Failure : statusCode;
                messageDetails.ErrorMessage = error;
                throw new System.ServiceModel.Web.WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when a caught exception left error empty; on success the method returns
            // from inside the try.
            return string.Empty;
        }

        /// <summary>
        /// Method to Export PDF Report
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Langauage</param>
        /// <param name="DbFiltersInSession">Session values containing the dashboard filters and report filters</param>
        /// <param name="addsnlDBFltrsInSession">Session values containing the additional filters in Dashboard</param>
        /// <returns>True or False based on result</returns>
        public bool GetExportedPdfReport(MessageDetail messageDetails, string language, UserModel DbFiltersInSession, AdditionalDashboardFilter addsnlDBFltrsInSession)
        {
            short statusCode = 0;
            string error = string.Empty;
            bool result = false;
            string organizationName = string.Empty;

            // Read outside the try, so a missing or failing connection-string entry surfaces as a
            // plain exception, not as the logged BadRequest fault.
            string ServiceUrl = System.Configuration.ConfigurationManager.ConnectionStrings["ReportServerConnection"].ConnectionString;

            EmailService emailService = new EmailService();
            
            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    // Here a missing workflow reports InvalidWorkflowId, where the CSV and
                    // favorite reads use InvalidSource.
                    statusCode = (short)ResponseCodes.InvalidWorkflowId;
                    throw new FaultException("Provided workflow id not exist.");
                }
                // Captured as soon as it is known so that both catch blocks can log against the
                // organization.
                organizationName = workflowMaster.OrganizationName;

                Dictionary<string, string> reportParameters = new Dictionary<string, string>();
                reportParameters.Add("Locale", language);

                ReportDefinitionModel reportDefinitionModel = new ReportDefinitionModel();

                // Merges the session's dashboard filter, additional filter and report type into
                // one definition, which then drives both the report path and its parameters.
                reportDefinitionModel = ConvertFiltersToReportDefinitionModel(DbFiltersInSession.DashboardFilter,
                                                                              addsnlDBFltrsInSession,DbFiltersInSession.ReportFilter.ReportType);

                Microsoft.Reporting.WebForms.ReportViewer viewer = new Microsoft.Reporting.WebForms.ReportViewer();

                viewer.ProcessingMode = Microsoft.Reporting.WebForms.ProcessingMode.Remote;
                viewer.ServerReport.ReportServerUrl = new Uri(ServiceUrl);
                // The server path is "/" plus the report type's description with every space
                // removed. Example: a description "Test Summary" gives "/TestSummary".
                viewer.ServerReport.ReportPath = @"/" + ((ReportType)reportDefinitionModel.ReportType).GetDescription().Replace(" ", string.Empty);

                ArrayList paramList = new ArrayList();
                // GetFilter returns an untyped ArrayList. Each element is cast into the typed
                // array that SetParameters needs, so a non-ReportParameter element throws
                // InvalidCastException into the general catch.
                paramList = this.GetFilter(reportDefinitionModel, messageDetails, DbFiltersInSession.ReportFilter.ReportName);

                Microsoft.Reporting.WebForms.ReportParameter[] parameters = new Microsoft.Reporting.WebForms.ReportParameter[paramList.Count];

                for (int i = 0; i < paramList.Count; i++)
                {
                    parameters[i] = (Microsoft.Reporting.WebForms.ReportParameter)paramList[i];
                }

                viewer.ServerReport.SetParameters(parameters);
                // Parameters must be set before Render, which asks the remote server for the
                // report as PDF bytes.
                byte[] bytes = viewer.ServerReport.Render("PDF");

                // Attachments is not set in this initializer; the Add call below relies on
                // EmailModel creating that collection.
                EmailModel emailModel = new EmailModel
                {
                    Mailto=new List<string>(){"report.recipient@mail.example"},
                    MessageBody = "This is to just to send the Exported Reports",
                    Subject = "Reports attached"
                };

                // Wraps the rendered bytes so they can be attached as "Report.pdf" with the
                // application/pdf content type.
                MemoryStream memoryStream = new MemoryStream(bytes, 0, bytes.Length);
                
                emailModel.Attachments.Add(new System.Net.Mail.Attachment(memoryStream, "Report.pdf", "application/pdf"));
                emailService.SendMail(emailModel);
                // Set only after SendMail returns without throwing.
                result = true;
            }
            catch (FaultException fex)
            {
                error = ExceptionManager.LogException(fex, organizationName, "ReportService.GetExportedPdfReport");
            }
            
            catch (Exception ex)
            {
                error = ExceptionManager.LogException(ex, organizationName, "ReportService.GetExportedPdfReport");

                if (string.IsNullOrEmpty(error))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    error = resourceManager.GetResourceKeyValue("");
                }
            }

            if (!string.IsNullOrEmpty(error))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCodes.Failure : statusCode;
                messageDetails.ErrorMessage = error;
                throw new System.ServiceModel.Web.WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // True on success. False is returned only when an exception was caught and logging
            // produced no message; other failures throw.
            return result;
        }

        /// <summary>
        /// Method to get favorite model from database
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Language</param>
        /// <param name="timezoneName">Time Zone Name</param>
        /// <param name="reportId"> ReportId = Report Filter Id </param>
        /// <returns>ReportDefinitionModel details</returns>
        public ReportDefinitionModel GetFavoriteReportData(MessageDetail messageDetails, string language, string timezoneName, int reportId)
        {
            short statusCode = 0;
            string error = string.Empty;
            int organizationId;
            WorkFlowMaster workflowMaster = null;

            // Resolved before the try, so an unknown or null zone id throws straight to the caller
            // without logging or the BadRequest wrapping.
            TimeZoneInfo TimezoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);

            // Starts as an empty model, but failures throw, so the caller only ever sees the
            // converted one.
            ReportDefinitionModel reportDefinitionModel = new ReportDefinitionModel();
            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = (short)ResponseCodes.InvalidSource;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organizationId = (int)workflowMaster.OrganizationId;

                // The saved definition is read by organization and report filter id together with
                // its location mapping.
                ReportDefinitionEntity reportDefinitionEntity = new Report().GetFavoriteReportDataWithLocationMapping(organizationId, reportId);

                // Passes the resolved time zone on to the conversion of the stored entity into the
                // editable model.
                reportDefinitionModel = ConvertEntityToReportDefinitionModelForUpdate(reportDefinitionEntity, TimezoneInfo);
            }
            catch (FaultException fex)
            {
                error = fex.Message;
                error = ExceptionManager.LogException(fex, workflowMaster != null ? workflowMaster.OrganizationName : string.Empty, "ReportService.GetFavoriteReportData");
            }
            catch (Exception ex)
            {
                error = ExceptionManager.LogException(ex, workflowMaster != null ? workflowMaster.OrganizationName : string.Empty, "ReportService.GetFavoriteReportData");
                if (string.IsNullOrEmpty(error))
                {
                    error = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(error))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCodes.Failure : statusCode;
                messageDetails.ErrorMessage = error;
                throw new System.ServiceModel.Web.WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return reportDefinitionModel;
        }
        
        /// <summary>
        /// Method to get all favorite and history reports
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Language</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <returns>List of Report History Models</returns>
        public List<ReportHistoryModel> GetFavoriteReportsListForUser(MessageDetail messageDetails, string language, string timezoneName)
        {
            short statusCode = 0;
            string error = string.Empty;
            int organizationId, userId;
            WorkFlowMaster workflowMaster = null;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workflowManager = new WorkflowManager();
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = (short)ResponseCodes.InvalidSource;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organizationId = (int)workflowMaster.OrganizationId;
                // The user comes from the workflow as well, so the list is scoped to the
                // workflow's organization and user, not to caller input.
                userId = (int)workflowMaster.UserId;

                List<ReportFilterMaster> reportHistoryList = new Report().GetReportFilterList(organizationId, userId, true);

                // FilterName becomes Name and ReportId becomes ReportType in each history entry.
                return reportHistoryList.Select(x => new ReportHistoryModel { IsFavorite = x.IsFavorite, Name = x.FilterName, ReportFilterId = x.ReportFilterId, ReportType = x.ReportId }).ToList(); ;
            }
            catch (FaultException fex)
            {
                error = fex.Message;
                error = ExceptionManager.LogException(fex, workflowMaster != null ? workflowMaster.OrganizationName : string.Empty, "ReportService.GetFavoriteReportsListForUser");
            }
            catch (Exception ex)
            {
                error = ExceptionManager.LogException(ex, workflowMaster != null ? workflowMaster.OrganizationName : string.Empty, "ReportService.GetFavoriteReportsListForUser");
                if (string.IsNullOrEmpty(error))
                {
                    error = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(error))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCodes.Failure : statusCode;
                messageDetails.ErrorMessage = error;
                throw new System.ServiceModel.Web.WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // Reached only when a caught exception left error empty.
            return null;
        }

        /// <summary>
        /// Method to get ReportFilter from My Report(favorite or history).
        /// </summary>
        /// <param name="reportFilterId">Report Filter Id</param>
        /// <param name="timezoneName">Timezone Name</param>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="language">Language</param>
        /// <param name="organizationId">Organization Id</param>
        /// <returns>Dashboard Filter And Additional filter values</returns>
        public CollectiveDashboardFilter GetReportFilter(MessageDetail messageDetails, string language, int organizationId, int reportFilterId, string timezoneName)
        {
            WorkFlowMaster workflowMaster = null;
            short statusCode = 0;
            string error = string.Empty;

            try
            {
                KeyValueExtractor.SetLocaleInformation(language);
                WorkflowManager workflowManager = new WorkflowManager();
                // This method resolves the workflow without the authentication check the other
                // service methods make.
                workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = (short)ResponseCodes.InvalidSource;
                    throw new FaultException("Provided workflow id not exist.");
                }

                Report report = new Report();
                // The lookup is scoped by the workflow's organization id.
                ReportFilterMaster reportFilterMaster = report.GetReportFilter((int)workflowMaster.OrganizationId, reportFilterId);

                // Turns the saved filter row into the dashboard and additional filter pair, using
                // the caller's time zone name.
                return ExtractReportFilter(reportFilterMaster, timezoneName, true);
            }
            catch (FaultException fex)
            {
                error = fex.Message;
                error = ExceptionManager.LogException(fex, workflowMaster != null ? workflowMaster.OrganizationName : string.Empty, "DashboardFilter.GetReportFilter");
            }

            catch (Exception ex)
            {
                error = ExceptionManager.LogException(ex, workflowMaster != null ? workflowMaster.OrganizationName : string.Empty, "DashboardFilter.GetReportFilter");
                if (string.IsNullOrEmpty(error))
                {
                    error = Resources.Messages.ApplicationData_GetApplicationData;
                }
            }

            if (!string.IsNullOrEmpty(error))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCodes.Failure : statusCode;
                messageDetails.ErrorMessage = error;
                throw new System.ServiceModel.Web.WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            return null;
        }

        /// <summary>
        /// Localize report values.
        /// </summary>
        /// <param name="report">report object to localize</param>
        public void LocalizeReport(Microsoft.Reporting.WinForms.LocalReport report) 
        {
            XmlDocument document = new XmlDocument();

            try
            {
                // Malformed XML leaves the report untouched and ends the method quietly; other
                // load failures, such as a missing file, propagate.
                document.Load(report.ReportPath);
            }
            catch (XmlException)
            {
                return;
            }

            // Get all values from report, and if value has a LocID, get translation from resource file.
            XmlNodeList values = document.GetElementsByTagName("Value");
            // Walks every Value element in the definition and touches only those that carry an
            // rd:LocID attribute.
            for (int count = 0; count < values.Count; count++)
            {
                if (values[count].Attributes["rd:LocID"] != null)
                {
                    string locID = values[count].Attributes["rd:LocID"].Value;
                    // Expression LocIDs beginning with "=" are skipped; only plain keys, or empty
                    // ones, are looked up.
                    if (string.IsNullOrEmpty(locID) || !locID.StartsWith("="))
                    {
                        try
                        {
                            ResourceManager resourceManager = new ResourceManager();
                            var result = resourceManager.GetResourceKeyValue(locID);

                            // An empty translation leaves the element's text as it is.
                            if (!(string.IsNullOrEmpty(result)))
                            {
                                // Label text ending in ":" is replaced by the translation plus "
                                // :". Example: "Tester:" with translation "Operator" becomes
                                // "Operator :".
                                if (values[count].InnerText.EndsWith(":"))
                                {
                                    values[count].InnerText = result + " :";
                                }
                                else if (values[count].InnerText.StartsWith("="))
                                {
                                    // For an expression, the first double-quoted run of letters
                                    // and spaces is swapped for a quote, a space, the translation
                                    // and a quote. Example: ="Total" & X with translation "Sum"
                                    // becomes =" Sum" & X. With no quoted run, the failed match
                                    // has index 0 and length 0, so the quoted translation is
                                    // inserted at the very start.
                                    System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex("\"[a-z A-Z]+\"");
                                    System.Text.RegularExpressions.Match match = regEx.Match(values[count].InnerText);
                                    values[count].InnerText = values[count].InnerText.Remove(match.Index, match.Length).Insert(match.Index, "\" " + result + "\"");
                                }
                                else
                                {
                                    // Any other text is replaced whole by the translation.
                                    values[count].InnerText = result;
                                }
                            }
                        }
                        catch (InvalidCastException)
                        {
                        }
                    }
                }
            }

            // Clear report path so that report path doesn't get loaded.
            report.ReportPath = string.Empty;
            // Only the in-memory definition changes; its root element's XML is fed back through
            // LoadReportDefinition, and the file on disk is left as it was.
            using (System.IO.StringReader reader = new System.IO.StringReader(document.DocumentElement.OuterXml))
            {
                // Load report definition from modified string variable. 
                report.LoadReportDefinition(reader);
            }
        }

        /// <summary>
        /// Method to remove favorite
        /// </summary>
        /// <param name="organizationId">Organization Id</param>
        /// <param name="reportFilterId">Report filter Id</param>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="cultureInfo">Culture Info</param>
        public void RemoveFavorite(int organizationId, int reportFilterId, MessageDetail messageDetails, CultureInfo cultureInfo)
        {
            string error = string.Empty;
            string organizationName = string.Empty;
            short statusCode = 0;

            try
            {
                // The workflow id is authenticated before the workflow lookup that the rest of the
                // method depends on.
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = (short)ResponseCodes.InvalidWorkflowId;
                    throw new FaultException("Provided workflow id not exist.");
                }
                // The locale is set only after the workflow check, so the missing-workflow path
                // runs before this setting.
                KeyValueExtractor.SetLocaleInformation(cultureInfo.Name);

                organizationName = workflowMaster.OrganizationName;
                Report report = new Report();
                // The favorite is removed within the workflow's organization.
                report.RemoveFavorite((int)workflowMaster.OrganizationId, reportFilterId);
            }
            catch (FaultException fex)
            {
                error = ExceptionManager.LogException(fex, organizationName, "ReportService.RemoveFavorite");
            }
            catch (Exception ex)
            {
                error = ExceptionManager.LogException(ex, organizationName, "ReportService.RemoveFavorite");

                if (string.IsNullOrEmpty(error))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    error = resourceManager.GetResourceKeyValue("");
                }
            }

            if (!string.IsNullOrEmpty(error))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCodes.Failure : statusCode;
                messageDetails.ErrorMessage = error;
                throw new System.ServiceModel.Web.WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }
        }
        
        /// <summary>
        /// Method to save or update report data
        /// </summary>
        /// <param name="messageDetails">Message Details</param>
        /// <param name="ReportData">Report Definition Data</param>
        /// <param name="language">Language </param>
        /// <param name="timezoneName">Time Zone</param>
        /// <returns>true or false value if success</returns>
        public bool SaveReportData(MessageDetail messageDetails, string language, string timezoneName, ReportDefinitionModel ReportData)
        {
            short statusCode = 0;
            string error = string.Empty;
            string organizationName = string.Empty;
            int OrganizationId, userId;
            bool result = false;

            try
            {
                CommonHelper.CheckWorkflowIdAuthenticated(messageDetails.Source, ref statusCode);
                // Inside the try here, so an unknown zone id is logged and reported through the
                // BadRequest fault.
                TimeZoneInfo TimezoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timezoneName);
                WorkflowManager workflowManager = new WorkflowManager();
                WorkFlowMaster workflowMaster = workflowManager.GetWorkflowDetail(messageDetails.Source);

                if (workflowMaster == null)
                {
                    statusCode = (short)ResponseCodes.InvalidWorkflowId;
                    throw new FaultException("Provided workflow id not exist.");
                }

                organizationName = workflowMaster.OrganizationName;
                Dictionary<string, string> reportParameters = new Dictionary<string, string>();
                reportParameters.Add("Locale", language);
                reportParameters.Add("OrganizationName", organizationName);

                OrganizationId = (int)workflowMaster.OrganizationId;
                userId = (int)workflowMaster.UserId;

                // A ReportId of 0 means a new report definition; any other value updates an
                // existing one.
                if (ReportData.ReportId == 0)
                {
                    // The insert returns the new report filter id, which is then used to attach
                    // user-defined locations.
                    int reportFilterId = ConvertReportDefinitionModelToEntity(OrganizationId, userId, ReportData, TimezoneInfo);
                    result = true;
                    // Mapped locations are stored only when the test point selection is
                    // UserDefinedLocations.
                    if (ReportData.ReportTestPointSelection == (short)ReportTestPointType.UserDefinedLocations)
                    {
                        if (ConvertMappedLocationsToEntity(reportFilterId, ReportData.MappedLocations))
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                            // A failed mapping save throws with a localized message, so the caller
                            // gets a fault, not a false result.
                            throw new FaultException(Resources.Messages.Report_AddLocationMappingError);
                        }
                    }
                }
                else if (ReportData.ReportId != 0)
                {
                    // For an update, the result is whatever the update conversion reports.
                    result = ConvertReportDefinitionModeltoEntityForUpdate(ReportData, TimezoneInfo);
                }
            }
            catch (FaultException fex)
            {
                error = ExceptionManager.LogException(fex, organizationName, "ReportService.SaveReportData");
            }

            catch (Exception ex)
            {
                error = ExceptionManager.LogException(ex, organizationName, "ReportService.SaveReportData");

                if (string.IsNullOrEmpty(error))
                {
                    ResourceManager resourceManager = new ResourceManager();
                    error = resourceManager.GetResourceKeyValue("");
                }
            }
            if (!string.IsNullOrEmpty(error))
            {
                messageDetails.Destination = messageDetails.Source;
                messageDetails.Source = "SPARK_WEBAPP";
                messageDetails.StatusCode = statusCode == 0 ? (short)ResponseCodes.Failure : statusCode;
                messageDetails.ErrorMessage = error;
                throw new System.ServiceModel.Web.WebFaultException<MessageDetail>(messageDetails, HttpStatusCode.BadRequest);
            }

            // False only when no branch set it or when a caught exception left error empty.
            return result;
        }
    }
}
