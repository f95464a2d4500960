/*
 * Builds and saves scheduled PDF reports and formats CSV exports for ReportService. SavePdfFile
 * turns a stored report filter into a dashboard filter and, when no test types are chosen or all
 * are selected, fills in every test type and active sample plan. It then passes the filter to
 * SaveRdlcReportToLocalFolder. That method gets the PDF bytes from
 * GetRdlcReportAsByteArrayUsingReportId, which loads report data through MapReportDataFromDb and
 * translated labels, and writes them into the schedule's folder. PrepareCsvString is separate: it
 * turns export rows into CSV text with localized headers.
 */
using FileHelpers;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Business.LanguageTransalation;
using Torrador.Healthcare.Spark.Business.SchedulePdf;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.Masters;
using Torrador.Healthcare.Spark.Data.SchedulePdf;
using Torrador.Healthcare.Spark.Data.StringTranslation;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Both reportFilter and its extracted filter are changed in place, so the caller's
        /// ReportFilterMaster leaves with updated EndDate, TestTypes and SamplePlans.
        /// </summary>
        private bool SavePdfFile(ScheduleDefinitionMaster schedule, ReportFilterMaster reportFilter, OrganizationConfiguration organization, string creatorTz)
        {
            CollectiveDashboardFilter reportFilterOut = ExtractReportFilter(reportFilter, creatorTz, false);
            var res = FetchTotalTestTypes.GetTestTypeIdsForSamplePlanGrid(reportFilterOut.Filter.TestTypeArray, reportFilterOut.Filter.OrganizationId);
            reportFilterOut.Filter.TestTypeArray = res.ToArray();
            // A null EndDate converts to DateTime.MinValue, which never formats as today, so
            // .Value below is reached only when EndDate has a value. When the end is today, the
            // stored EndDate moves one day ahead and the dashboard filter's end moves two days
            // ahead.
            if (Convert.ToDateTime(reportFilter.EndDate).ToString(organization.DateFormat) == DateTime.Now.ToString(organization.DateFormat))
            {
                reportFilter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                reportFilterOut.Filter.EndDate = reportFilter.EndDate.Value.AddDays(1);
            }
            // An empty test type list or the select-all flag means every test type the
            // organization has set up or has results for.
            if (reportFilterOut.Filter.TestTypeArray == null || reportFilterOut.Filter.TestTypeArray.Length == 0 || reportFilterOut.Filter.SelectdAllTestTypes)
            {
                List<int> testMethodIds = new List<int>();
                List<int> plantids = new List<int>();
                if (reportFilterOut.Filter.LocationPlantArray != null && reportFilterOut.Filter.LocationPlantArray.Length > 0)
                    plantids = reportFilterOut.Filter.LocationPlantArray.ToList();
                CustomParameter customRepo = new CustomParameter();
                List<OrganizationTestMethodMasterModel> allTestMethods = new List<OrganizationTestMethodMasterModel>();
                allTestMethods = customRepo.GetAllTestTypes(reportFilter.OrganizationId, plantids);
                // Keeps selected, undeleted methods with a name, and keeps only the first entry
                // for each name regardless of case. So "pH" and "PH" give one id.
                var allTestTypes = allTestMethods.Where(x => x.TestMethodSelected && x.TestMethodDeleted != true)
                 .Where(p => p.TestMethodName != null)
                 .GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase)
                 .Select(grp => grp.FirstOrDefault())
                 .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList();
                // The range ends one second before the midnight after EndDate. An EndDate of
                // midnight on a day gives 23:59:59 that same day. A missing start or end falls
                // back to today.
                var allResultTestTypes = customRepo.GetResultTestTypes(reportFilter.OrganizationId, plantids, reportFilter.CreatedBy, reportFilterOut.Filter.StartDate.HasValue ? reportFilterOut.Filter.StartDate : DateTime.Today, reportFilterOut.Filter.EndDate.HasValue ? reportFilterOut.Filter.EndDate.Value.AddDays(1).AddSeconds(-1) : (DateTime.Today.AddDays(1).AddSeconds(-1)));
                // Union removes only pairs with an equal id and name. The later GroupBy then drops
                // result-only entries whose name matches one already taken, so configured methods
                // win. Each OrderByDescending on a bool puts matches first, so Visual inspection
                // leads, then the three ATP types, pH, Temperature and Allergens. The rest keep
                // their earlier order because LINQ ordering is stable.
                var orderedTestTypes = allTestTypes
                    .Union(allResultTestTypes
                   .Select(x => new KeyValuePair<int, string>(x.Key, x.Value))
                   .ToList())
                   .Where(p => p.Value != null)
                   .GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                   .Select(grp => grp.FirstOrDefault())
                   .ToList().OrderByDescending(x => x.Value.ToUpper() == ("Visual inspection").ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == ("UXL 100 (Surface ATP)").ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == ("AQF 100 (Water free ATP)").ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == ("AQT 200 (Water total ATP)").ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == ("pH").ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == ("Temperature").ToUpper())
                   .ThenByDescending(x => x.Value.ToUpper() == ("Allergens").ToUpper());

                foreach (var eachItem in orderedTestTypes)
                {
                    testMethodIds.Add(eachItem.Key);
                }

                reportFilterOut.Filter.TestTypeArray = testMethodIds.ToArray();


                // Writes the resolved ids back as comma-separated text, for example "4,9,12".
                reportFilter.TestTypes = string.Join(",", reportFilterOut.Filter.TestTypeArray);
                // load all sample plans                
                if (reportFilterOut.Filter.SamplePlanArray == null)
                {
                    Dashboard dashboardRepo = new Dashboard();
                    reportFilterOut.Filter.SamplePlanArray = dashboardRepo.GetActiveSamplePlantNameList(reportFilter.OrganizationId, reportFilter.CreatedBy, reportFilterOut.Filter.LocationPlantArray)
                        .Select(x => x.Key)
                        .ToArray();
                    reportFilter.SamplePlans = string.Join(",", reportFilterOut.Filter.SamplePlanArray);
                }

                if (Convert.ToDateTime(reportFilter.EndDate).ToString(organization.DateFormat) == DateTime.Now.ToString(organization.DateFormat))
                {
                    reportFilter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                    reportFilterOut.Filter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                }
            }
            var failed = false;

            if (Convert.ToDateTime(reportFilter.EndDate).ToString(organization.DateFormat) == DateTime.Now.ToString(organization.DateFormat))
            {
                reportFilter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                reportFilterOut.Filter.EndDate = reportFilter.EndDate.Value.AddDays(1);
            }

            SaveRdlcReportToLocalFolder(schedule, reportFilter, organization, reportFilterOut.Filter, reportFilterOut.AdditionalFilter);
            return failed;
        }

        /// <summary>
        /// build rdlc report
        /// Render rdlc report as pdf byte array
        /// Check if server directory exist
        /// Save byte array in local folder
        /// </summary>
        /// <param name="schedule"></param>
        /// <param name="reportFilter"></param>
        /// <param name="orgConfig"></param>
        /// <param name="dashboardFilter"></param>
        /// <param name="additionalFilter"></param>
        private void SaveRdlcReportToLocalFolder(ScheduleDefinitionMaster schedule, ReportFilterMaster reportFilter, OrganizationConfiguration orgConfig, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter)
        {
            Organization organizationRepo = new Organization();
            string schName = string.Empty;

            var orgDetails = organizationRepo.GetOrganizationDetails(schedule.OrganizationId);
            schName = orgDetails.OrganizationName;

            byte[] fileBytes = this.GetRdlcReportAsByteArrayUsingReportId(schedule, reportFilter, orgConfig, dashboardFilter, additionalFilter);

            if (fileBytes != null)
            {
                if (string.IsNullOrEmpty(schName))
                {
                    schName = ConfigurationManager.AppSettings["DefaultOrganization"];
                }

                // The "hh" and "tt" parts give a 12-hour clock with an AM/PM mark, so 14:07:09 is
                // written as 020709PM. A report saved in the same second with the same names gets
                // the same file name.
                var fileNameComplete = schName + "_" + reportFilter.FilterName + "_" + DateTime.Now.ToString("ddMMyyyyhhmmsstt") + "_CleanTrace_ScheduleReport.pdf";

                // If the folder is missing, the rendered PDF is dropped without any error. If a
                // file with the same name exists, WriteAllBytes overwrites it.
                if (Directory.Exists(schedule.ScheduleReportPath))
                {
                    // Path.GetFileName keeps only the part after the last path separator, so a
                    // filter name containing a slash cannot point the file at another folder.
                    File.WriteAllBytes(Path.Combine(schedule.ScheduleReportPath, Path.GetFileName(fileNameComplete)), fileBytes);
                }
            }
        }

        private byte[] GetRdlcReportAsByteArrayUsingReportId(ScheduleDefinitionMaster schedule, ReportFilterMaster reportFilter,
               OrganizationConfiguration org, DashboardFilter dashboardFilter, AdditionalDashboardFilter additionalFilter)
        {
            LanguageTranslationPdfReport localeRepo = new LanguageTranslationPdfReport();
            TranslateStringRequest translateStringRequest = new TranslateStringRequest();
            translateStringRequest.ReportId = Convert.ToString(reportFilter.ReportFilterId);
            translateStringRequest.UserId = Convert.ToString(reportFilter.CreatedBy);
            translateStringRequest.RequestedFrom = RequestedFrom.SchedulePdfReport;
            var localeData = localeRepo.GetTranslatedReportInLocale(translateStringRequest);
            // The report data is loaded for the resolved test type ids, passed as comma-joined
            // text.
            SchedulePdfCustomEntity objReport = MapReportDataFromDb(reportFilter.ReportFilterId, string.Join(",", dashboardFilter.TestTypeArray));

            ReportViewer viewer = RdlcReportDataSourceMapper.MapRdlcReportToDataSource(objReport, schedule.PdfSection, localeData, dashboardFilter, additionalFilter);
            // This overwrites the date format on the caller's OrganizationConfiguration object, so
            // code that runs afterwards formats dates with the report's format.
            org.DateFormat = objReport.dataFilter.dateFormat;
            string devinfo = "";
            // The page is 13.5in wide by 11.69in high. The one margin value is used for all four
            // sides.
            string pageHeight = "11.69in", pageWidth = "13.50in", leftMargin = "0.25in";
            devinfo = "<DeviceInfo><OutputFormat>PDF</OutputFormat>" + "<PageWidth>" + pageWidth + "</PageWidth>" + "<PageHeight>" + pageHeight + "</PageHeight>" + "<MarginTop>" + leftMargin + "</MarginTop>" + "<MarginLeft>" + leftMargin + "</MarginLeft>" + "<MarginRight>" + leftMargin + "</MarginRight>" + "<MarginBottom>" + leftMargin + "</MarginBottom></DeviceInfo>";
            Warning[] warnings;
            string[] streamIds;
            string mime, encod, extension;
            // The MIME type, encoding, extension, stream ids and render warnings are discarded;
            // only the PDF bytes are returned.
            byte[] renderByte = viewer.LocalReport.Render("pdf", devinfo, out mime, out encod, out extension, out streamIds, out warnings);
            return renderByte;
        }

        private SchedulePdfCustomEntity MapReportDataFromDb(int reportId, string testTypes)
        {
            Report reportRepo = new Report();
            SchedulePdfCustomEntity objReport = new SchedulePdfCustomEntity();
            objReport = reportRepo.MapReportUsingReportId(reportId, testTypes);
            return objReport;
        }
        
        private string PrepareCsvString(List<DataExportModel> exportData, List<OrganizationCategoryMaster> categories)
        {
            // Print using filehelpers
            var dataExportEngine = new FileHelperEngine(typeof(DataExportModel));
            // Headers come from the DataExportModel fields found by reflection, public and
            // non-public, in the order GetFields returns them.
            var headerFields = Array.ConvertAll(typeof(DataExportModel).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public), field => field.Name);

            // A field whose name contains "Category" must end in a number after its first eight
            // characters, the length of "Category". For example, "Category12" is replaced by the
            // name of the category with id 12, which must be in the list.
            headerFields = headerFields.Select(x => x.Contains("Category") ? categories.FirstOrDefault(y => y.OrganizationCategoryId == Convert.ToInt32(x.Substring(8))).CategoryName : x).ToArray();
            var resourceManager = new ResourceManager();
            // Each header is looked up as a resource key after removing spaces, so a category
            // named "Zone A" uses the key "FileExport_ZoneA".
            dataExportEngine.HeaderText = string.Join(",", headerFields.Select(x => resourceManager.GetInfoResourceKeyValue("FileExport_" + x.Replace(" ", ""))).ToArray());
            var textWriter = new StringWriter();
            // With rows, the engine writes its HeaderText followed by one line per record. With
            // null or empty data, only the header line is written, so the CSV always has column
            // names.
            if (exportData != null && exportData.Count > 0)
            {
                dataExportEngine.WriteStream(textWriter, exportData);
            }
            else
            {
                textWriter.WriteLine(dataExportEngine.HeaderText);
            }

            var resultString = textWriter.ToString();

            textWriter.Close();
            return resultString;
        }
    }
}
