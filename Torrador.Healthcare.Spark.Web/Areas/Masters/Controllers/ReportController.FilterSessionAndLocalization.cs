/*
 * Loads a saved report filter into the user's session and localizes report definition files before
 * they are rendered. LoadFilterToSession fetches the saved filter from the report service and may
 * rebuild its test-type list. It then copies the user's current dashboard filter into
 * OldDashboardFilter with CopyDashboardFilter, and after that replaces DashboardFilter with the
 * saved one through CopyReportFilter. CopyOldDashboardFilter restores that backup but keeps the
 * current plant selection when one is set. LocalizeReport rewrites Value nodes in the report XML
 * from Resources properties and reloads the definition from memory.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Web.UI;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System.Web.UI.WebControls;
using System.IO;
using System.Net.Security;
using System.Text.RegularExpressions;
using System.Xml;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class ReportController : BaseController
    {
        #region Get methods

        /// <summary>
        /// Returns the location list cached under Session["LocationData"] as JSON. A missing key
        /// casts to null and is serialized as null. The empty list created first is discarded.
        /// </summary>
        public JsonResult GetRefreshedTree()
        {
            string errormessage = string.Empty;
            try
            {
                List<LocationModel> locs = new List<LocationModel>();
                locs = (List<LocationModel>)Session["LocationData"];
                return Json(locs, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                errormessage = CommonFunctions.LogException(ex, "LocationController.GetRefreshedTree");
                return Json(new { errormessage });
            }
        }

        #endregion

        #region Load Report Filter to session

        /// <summary>
        /// Applies saved filter reportFilterId to the session and returns JSON holding
        /// errormessage, an always-empty dateSelected, UserId, reportName and ReportFilterId. If
        /// anything fails, the last three keep their defaults. A FaultException's message is passed
        /// through unchanged, while any other exception is logged and replaced by the logger's
        /// message.
        /// </summary>
        public JsonResult LoadFilterToSession(int reportFilterId, short reportType = 4)
        {
            string errormessage = string.Empty;
            string dateSelected = string.Empty;
            string reportName = string.Empty;
            var userModel = new DashboardFilter();
            var reportModel = new CollectiveDashboardFilter();
            try
            {
                var userData = (UserModel)Session["LoggedInUser"];
                var msg = CommonFunctions.GetMessageDetailInstance(false);
                var culture = CultureInfo.CurrentCulture;
                var serviceReportFilter = ServiceHelper.GetServiceChannel<IReportService>();
                // Resolves the saved filter for the user's default organization and time zone. The
                // timezone name and culture travel with the request.
                var reportFilter = serviceReportFilter.GetReportFilter(msg, culture.Name, userData.DefaultOrganization, reportFilterId, userData.OrganizationConfiguration.TimezoneName);
                // Rebuilds the test types only when the filter is not flagged as updated and has
                // an array. In that case the stored values 1, 2 and 3 are read below as group
                // selectors, not as test method ids.
                if (!reportFilter.Filter.isReportTestTypeUpdated && reportFilter.Filter.TestTypeArray != null)
                {
                    List<KeyValuePair<int, string>> values = new List<KeyValuePair<int, string>>();
                    var serviceCustomParameter = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                    List<int> plantList = new List<int>();
                    // Uses the plants of the user's current dashboard filter. When there are none,
                    // an empty list is passed to both service calls.
                    if (userData != null && userData.DashboardFilter != null && userData.DashboardFilter.LocationPlantArray != null && userData.DashboardFilter.LocationPlantArray.Length > 0)
                    {
                        plantList = userData.DashboardFilter.LocationPlantArray.ToList();
                    }
                    var testTypes = new List<OrganizationTestMethodMasterModel>();
                    testTypes = serviceCustomParameter.GetAllTestTypes(msg, culture.Name, plantList);
                    // The end date is stretched to the last second of its day. For example, an
                    // EndDate at midnight becomes 23:59:59 of that same day. A missing start or
                    // end falls back to today.
                    var resultvalue = serviceCustomParameter.GetResultTestTypes(msg, culture.Name, plantList, userData.UserId, reportFilter.Filter.StartDate ?? DateTime.Today, reportFilter.Filter.EndDate != null ? ((DateTime)reportFilter.Filter.EndDate).AddDays(1).AddSeconds(-1) : DateTime.Today.AddDays(1).AddSeconds(-1));
                    // Merges catalog test types with result test types, catalog entries first.
                    // Pairs with a null name are dropped. Names are de-duplicated
                    // case-insensitively, keeping the first pair. The stable sort then moves the
                    // seven listed names to the front in that fixed order, because
                    // OrderByDescending on a bool puts true first. All other entries keep their
                    // merged order.
                    foreach (KeyValuePair<int, string> keyvalue in testTypes.Select(x => new KeyValuePair<int,string>((int)x.TestMethodId, x.TestMethodName)).ToList().Union(resultvalue.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList()).Where(p => p.Value != null)
                          .GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                          .Select(grp => grp.FirstOrDefault())
                          .ToList()
                          .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                          .ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                          .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper())
                          .ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                          .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper())
                          .ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper())
                          .ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper()))
                    {
                        values.Add(new KeyValuePair<int,string>(keyvalue.Key, keyvalue.Value));
                    }
                    // Entries with ids above 14 are sorted alphabetically by name and appended
                    // after the entries with ids up to 14, which keep their priority order. For
                    // example, ids 3, 20, 7 and 16 become 3, 7, followed by 16 and 20 in name
                    // order.
                    var testType = values.Where(x => x.Key > 14).OrderBy(y => y.Value).ToList();
                    var testTypedd = values.Where(x => x.Key < 15).Union(testType).ToList();
                    List<int> TypeId = new List<int>();
                    // Selector 1 maps to the ids of the three ATP test names. Names are compared
                    // upper-cased, so case differences still match.
                    if (reportFilter.Filter.TestTypeArray.Contains(1))
                    {
                        var chemistry = testTypedd.Where(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper() || x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper() || x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper()).Select(x => x.Key).ToList();
                        TypeId.AddRange(chemistry);
                    }
                    // Selector 2 maps only to the "Visual inspection" id.
                    if (reportFilter.Filter.TestTypeArray.Contains(2))
                    {
                        var Micro = testTypedd.Where(x => x.Value.ToUpper() == "Visual inspection".ToUpper()).Select(x => x.Key).ToList();
                        TypeId.AddRange(Micro);
                    }
                    // Selector 3 maps to every name not matched by selectors 1 and 2, including
                    // pH, Temperature and Allergens.
                    if (reportFilter.Filter.TestTypeArray.Contains(3))
                    {
                        var Type3 = testTypedd.Where(x => x.Value.ToUpper() != "Visual inspection".ToUpper() && x.Value.ToUpper() != "UXL 100 (Surface ATP)".ToUpper() && x.Value.ToUpper() != "AQF 100 (Water free ATP)".ToUpper() && x.Value.ToUpper() != "AQT 200 (Water total ATP)".ToUpper()).Select(x => x.Key).ToList();
                        TypeId.AddRange(Type3);
                    }

                    // Replaces the selectors with real test method ids. Distinct drops any id that
                    // was added twice.
                    reportFilter.Filter.TestTypeArray = TypeId.Distinct().ToArray();
                }

                // The order matters here. CopyDashboardFilter must back up the current filter
                // before CopyReportFilter replaces userData.DashboardFilter; otherwise
                // OldDashboardFilter would hold the saved filter instead.
                CopyDashboardFilter();
                CopyReportFilter(reportFilter.Filter);
                // When a location hierarchy is cached, the plant selection becomes the top-level
                // locations (ParentLocationId 0) listed in the saved additional filter, and the
                // select-all flags are cleared. The hierarchy is set to null further down, so this
                // override applies once per cached hierarchy.
                if (Session["LocationHierarchy"] != null)
                {
                    List<LocationModel> locations = (List<LocationModel>)Session["LocationHierarchy"];
                    userData.DashboardFilter.LocationPlantArray = locations.Where(x => reportFilter.AdditionalFilter.LocationId.Contains(x.LocationId) && x.ParentLocationId == 0).ToList().Select(y => y.LocationId).ToArray();
                    userData.DashboardFilter.SelectedAllPlants = false;
                    userData.DashboardFilter.SelectAllSamplePlans = false;
                }

                // Enum.GetName returns null when reportType is not a defined ReportType value, so
                // the tab key would then hold null.
                Session["selectedDashboardTab"] = Enum.GetName(typeof(ReportType), reportType);
                Session["AdditionalFilter"] = reportFilter.AdditionalFilter;
                Session["FilterInfo"] = reportFilter;
                Session["ReportType"] = reportType;
                Session["LocationHierarchy"] = null;
                Session["ReportName"] = reportFilter.ReportName;
                Session["ReportFilterId"] = reportFilter.ReportFilterId;

                userModel.UserId = reportFilter.Filter.UserId;
                reportModel.ReportFilterId = reportFilter.ReportFilterId;
                reportName = reportFilter.ReportName;
                // Runs after all session keys are written. If it throws, the session already holds
                // the new filter, but errormessage is still returned.
                UpdateLastviewedDateOfReportFilter(reportFilter.ReportFilterId);
            }
            catch (FaultException ex)
            {
                errormessage = ex.Message;
            }
            catch (Exception ex)
            {
                errormessage = CommonFunctions.LogException(ex, "ReportController.LoadFilterToSession");
            }
            return Json(new { errormessage, dateSelected, userModel.UserId, reportName, reportModel.ReportFilterId }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Installs a fresh DashboardFilter built from the saved filter as the user's active
        /// filter. Arrays are assigned by reference, not copied. Fields not listed here, such as
        /// SelectAllUser, FinalStartDate and FinalEndDate, keep the new object's defaults.
        /// </summary>
        private void CopyReportFilter(DashboardFilter saveReportFilter)
        {
            var userData = (UserModel)Session["LoggedInUser"];
            var dashboardfilter = new DashboardFilter();
            dashboardfilter.StartDate = saveReportFilter.StartDate;
            dashboardfilter.EndDate = saveReportFilter.EndDate;
            dashboardfilter.OrganizationId = saveReportFilter.OrganizationId;
            dashboardfilter.ResultFilter = saveReportFilter.ResultFilter;
            dashboardfilter.UserId = saveReportFilter.UserId;
            dashboardfilter.SamplePlanArray = saveReportFilter.SamplePlanArray;
            dashboardfilter.TestTypeArray = saveReportFilter.TestTypeArray;
            dashboardfilter.LocationPlantArray = saveReportFilter.LocationPlantArray;
            dashboardfilter.TimePeriod = saveReportFilter.TimePeriod;
            dashboardfilter.TimeZoneName = saveReportFilter.TimeZoneName;
            dashboardfilter.SelectedAllPlants = saveReportFilter.SelectedAllPlants;
            dashboardfilter.SelectAllSamplePlans = saveReportFilter.SelectAllSamplePlans;
            dashboardfilter.SelectdAllTestTypes = saveReportFilter.SelectdAllTestTypes;
            dashboardfilter.UsersArray = saveReportFilter.UsersArray;
            dashboardfilter.DateOptionSelected = saveReportFilter.DateOptionSelected;
            dashboardfilter.isSelectedNone = saveReportFilter.isSelectedNone;
            userData.DashboardFilter = dashboardfilter;
        }

        /// <summary>
        /// Snapshots the active dashboard filter into OldDashboardFilter so it can be restored
        /// later. This requires userData.DashboardFilter to be non-null. The snapshot shares the
        /// same array instances as the active filter.
        /// </summary>
        private void CopyDashboardFilter()
        {
            var userData = (UserModel)Session["LoggedInUser"];
            var dashboardfilter = new DashboardFilter();
            dashboardfilter.StartDate = userData.DashboardFilter.StartDate;
            dashboardfilter.EndDate = userData.DashboardFilter.EndDate;
            dashboardfilter.OrganizationId = userData.DashboardFilter.OrganizationId;
            dashboardfilter.ResultFilter = userData.DashboardFilter.ResultFilter;
            dashboardfilter.UserId = userData.DashboardFilter.UserId;
            dashboardfilter.SamplePlanArray = userData.DashboardFilter.SamplePlanArray;
            dashboardfilter.TestTypeArray = userData.DashboardFilter.TestTypeArray;
            dashboardfilter.LocationPlantArray = userData.DashboardFilter.LocationPlantArray;
            dashboardfilter.UsersArray = userData.DashboardFilter.UsersArray;
            dashboardfilter.TimePeriod = userData.DashboardFilter.TimePeriod;
            dashboardfilter.TimeZoneName = userData.DashboardFilter.TimeZoneName;
            dashboardfilter.SelectedAllPlants = userData.DashboardFilter.SelectedAllPlants;
            dashboardfilter.SelectAllSamplePlans = userData.DashboardFilter.SelectAllSamplePlans;
            dashboardfilter.SelectdAllTestTypes = userData.DashboardFilter.SelectdAllTestTypes;
            dashboardfilter.SelectAllUser = userData.DashboardFilter.SelectAllUser;
            dashboardfilter.FinalStartDate = userData.DashboardFilter.FinalStartDate;
            dashboardfilter.FinalEndDate = userData.DashboardFilter.FinalEndDate;
            dashboardfilter.DateOptionSelected = userData.DashboardFilter.DateOptionSelected;
            dashboardfilter.isSelectedNone = userData.DashboardFilter.isSelectedNone;
            userData.OldDashboardFilter = dashboardfilter;
        }

        /// <summary>
        /// Rebuilds the active filter from OldDashboardFilter. It needs both the old and the
        /// current filter to be non-null, because the current one is read for the plant selection.
        /// </summary>
        private void CopyOldDashboardFilter()
        {
            var userData = (UserModel)Session["LoggedInUser"];
            var dashboardfilter = new DashboardFilter();
            dashboardfilter.StartDate = userData.OldDashboardFilter.StartDate;
            dashboardfilter.EndDate = userData.OldDashboardFilter.EndDate;
            dashboardfilter.OrganizationId = userData.OldDashboardFilter.OrganizationId;
            dashboardfilter.ResultFilter = userData.OldDashboardFilter.ResultFilter;
            dashboardfilter.UserId = userData.OldDashboardFilter.UserId;
            dashboardfilter.SamplePlanArray = userData.OldDashboardFilter.SamplePlanArray;
            dashboardfilter.TestTypeArray = userData.OldDashboardFilter.TestTypeArray;
            // A non-null current plant selection wins over the backup, and SelectedAllPlants
            // follows the same choice, so the restore does not undo a newer plant choice.
            dashboardfilter.LocationPlantArray = (userData.DashboardFilter.LocationPlantArray != null) ? (userData.DashboardFilter.LocationPlantArray) : (userData.OldDashboardFilter.LocationPlantArray);
            dashboardfilter.TimePeriod = userData.OldDashboardFilter.TimePeriod;
            dashboardfilter.TimeZoneName = userData.OldDashboardFilter.TimeZoneName;
            dashboardfilter.SelectedAllPlants = (userData.DashboardFilter.LocationPlantArray != null) ? (userData.DashboardFilter.SelectedAllPlants) : (userData.OldDashboardFilter.SelectedAllPlants);
            dashboardfilter.SelectAllSamplePlans = userData.OldDashboardFilter.SelectAllSamplePlans;
            dashboardfilter.SelectdAllTestTypes = userData.OldDashboardFilter.SelectdAllTestTypes;
            dashboardfilter.UsersArray = userData.OldDashboardFilter.UsersArray;
            dashboardfilter.DateOptionSelected = userData.OldDashboardFilter.DateOptionSelected;
            dashboardfilter.isSelectedNone = userData.OldDashboardFilter.isSelectedNone;
            userData.DashboardFilter = dashboardfilter;
        }

        #endregion

        #region Report Localization

        /// <summary>
        /// NonAction keeps MVC from routing requests to this method, so it is only called from
        /// server code with a LocalReport whose ReportPath points to a file.
        /// </summary>
        [NonAction]
        public void LocalizeReport([Bind(
            Include =
                "DataSources,EnableExternalImages,EnableHyperlinks,MapTileServerConfiguration,OriginalParametersToDrillthrough,ReportEmbeddedResource,ReportPath,ShowDetailedSubreportMessages,SubreportProcessing")] LocalReport report)
        {
            var xDoc = new XmlDocument();
            // With a null resolver, no external DTDs or entities are fetched while the report file
            // is parsed.
            xDoc.XmlResolver = null;
            try
            {
                xDoc.Load(report.ReportPath);
            }
            catch (XmlException)
            {
                // A report file that is not well-formed XML is left as is, and ReportPath keeps
                // pointing at the file.
                return;
            }

            var nodes = xDoc.GetElementsByTagName("Value");
            for (var j = 0; j < nodes.Count; j++)
            {
                // Only Value elements with an rd:LocID attribute are localized. Value elements
                // without that attribute are left unchanged.
                if (nodes[j].Attributes["rd:LocID"] != null)
                {
                    var locId = nodes[j].Attributes["rd:LocID"].Value;
                    // LocIDs starting with "=" are skipped. The condition lets an empty LocID
                    // through to the lookup.
                    if (string.IsNullOrEmpty(locId) || !locId.StartsWith("="))
                    {
                        try
                        {
                            var resources = new Resources();
                            // Looks up the LocID, by reflection, as a public property name on
                            // Resources. A missing property or an empty value leaves the node
                            // unchanged.
                            var property = resources.GetType().GetProperty(locId);
                            var val = property != null ? Convert.ToString(property.GetValue(resources, null)) : null;
                            if (!string.IsNullOrEmpty(val))
                            {
                                // There are three cases. Text ending in ":" becomes the value
                                // followed by " :". An expression starting with "=" has its first
                                // quoted literal replaced. Any other text becomes the value plus a
                                // trailing space.
                                if (nodes[j].InnerText.EndsWith(":"))
                                {
                                    nodes[j].InnerText = val + " :";
                                }
                                else if (nodes[j].InnerText.StartsWith("="))
                                {
                                    // Only a literal made of letters, digits and spaces matches.
                                    // For example, ="Count" & Fields!N.Value with the value Total
                                    // becomes =" Total " & Fields!N.Value. A literal containing
                                    // punctuation does not match, so the node is left unchanged.
                                    var regex = new Regex("\"[a-zA-Z0-9 ]+\"");
                                    var match = regex.Match(nodes[j].InnerText);
                                    if (match.Success)
                                    {
                                        nodes[j].InnerText = nodes[j].InnerText.Remove(match.Index, match.Length)
                                            .Insert(match.Index, "\" " + val + " \"");
                                    }
                                }
                                else
                                {
                                    nodes[j].InnerText = val + " ";
                                }
                            }
                        }
                        catch (InvalidCastException)
                        {
                        }
                    }
                }
            }

            // Clears the path and loads the edited XML from memory, so the report renders the
            // localized text rather than the original file. OuterXml of the document element
            // leaves out any XML declaration.
            report.ReportPath = string.Empty;
            using (var stringReader = new StringReader(xDoc.DocumentElement.OuterXml))
            {
                report.LoadReportDefinition(stringReader);
            }
        }

        #endregion
    }
}
