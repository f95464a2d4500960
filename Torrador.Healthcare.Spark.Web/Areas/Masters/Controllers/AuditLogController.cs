/*
 * Serves the audit log screen of the web application, reading all data through an audit log
 * service channel and the logged-in user kept in session. Index checks the user's permission for
 * the audit log feature and resets several session entries before rendering the page. GetAuditLog
 * returns every entry and lets Kendo page, sort and filter the list in memory. GetAuditLogDetails
 * loads the rows of one entry and rewrites their values for display, using number format, enum
 * names, date format and time zone. For role-permission, test-point and user-mapping entries it
 * also stores before/after lists in session, which must be in place before the popup actions or
 * GetRandomAuditDetails are requested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using System.Xml.Linq;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.Models;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// This controller handles all actions related to Audit Log  
    /// </summary>
    [SessionFilter]
    public class AuditLogController : BaseController
    {
        /// <summary>
        /// Action Method to Return View
        /// </summary>
        /// <returns>Audit Log view</returns>
        public ActionResult Index()
        {
            // A role with no permission for the audit log feature gets the LogOn view instead of
            // the page; read-only and full access both continue.
            if (CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.AuditLog) == PermissionLevel.None)
            {
                return View("LogOn");
            }

            // These session entries are set to null every time the page is opened, before the view
            // is rendered.
            Session["AfterUploaderror"] = null;
            Session["NG3Level"] = null;
            Session["NG3RadioButton"] = null;
            Session["IsNG3Checked"] = null;
            Session["MDBConvertedFileName"] = null;
            Session["NoSampleID"] = null;
            Session["IsALreadyConverted"] = null;

            return this.View();
        }

        /// <summary>
        /// This method is used to render "Activity Log Test Plan Test Point" Pop Up 
        /// </summary>
        /// <returns>Test Plan Test Point Audit</returns>
        public ActionResult TestPlanTestPoint()
        {
            // This action passes no model; newTestPointAudit, oldTestPointAudit and AuditTestPoint
            // in session are filled by GetAuditLogDetails for TestPlanTestPointMapping entries, so
            // that call has to come first.
            return this.View();
        }

        /// <summary>
        /// This method is used to render "Activity Log Role Permissions" Pop Up 
        /// </summary>
        /// <returns>Role Permissions Audit</returns>
        public ActionResult RolePermissions()
        {
            // This action passes no model; newNRARolePermissions, oldNRARolePermissions and
            // AuditRolePermission in session are filled by GetAuditLogDetails for
            // RolePermissionsForAudit entries.
            return this.View();
        }

        /// <summary>
        /// This method is used to render "Activity Log User Name" Pop Up 
        /// </summary>
        /// <returns>User Name Audit</returns>
        public ActionResult TestPlanUser()
        {
            // This action passes no model; newUserAudit, oldUserAudit and AuditUser in session are
            // filled by GetAuditLogDetails for TestPlanUserMapping entries.
            return this.View();
        }

        /// <summary>
        /// This method is used to Get the Audit Logs
        /// </summary>
        /// <param name="request">Kendo Grid Request</param>
        /// <returns>Returns the Audit Logs</returns>
        [HttpPost]
        public JsonResult GetAuditLog([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")]
                    [DataSourceRequest]
                    DataSourceRequest request)
        {
            // Stays null if the service call throws, but every catch block returns, so the
            // conversion after the try block only runs on a successful result.
            List<AuditLogModel> result = null;
            try
            {
                // The session user supplies the organization's time zone name; if the session has
                // no user, the property access throws NullReferenceException and its handler below
                // answers.
                var user = (UserModel)Session["LoggedInUser"];
                IAuditLogService service = ServiceHelper.GetServiceChannel<IAuditLogService>();

                MessageDetail messageDetails = CommonFunctions.GetMessageDetailInstance(false);

                CultureInfo languageCode = System.Globalization.CultureInfo.CurrentCulture;
                // The service is given the current thread culture name, for example "en-US", plus
                // the organization time zone name, and returns the whole list; nothing is paged on
                // the server side here.
                result = service.GetAuditLogList(messageDetails, languageCode.Name, user.OrganizationConfiguration.TimezoneName);
            }
            catch (System.ServiceModel.EndpointNotFoundException exception)
            {
                // All four handlers log the exception under this method's tag and return the
                // message in the Errors field of a Kendo DataSourceResult, which the grid shows.
                // The specific handlers have to stay above the general Exception one, because C#
                // rejects a catch clause placed after a clause for its base type.
                string errorMessage = CommonFunctions.LogException(exception, "AuditLogController.GetAuditLog");
                return Json(new DataSourceResult { Errors = errorMessage });
            }
            catch (System.ServiceModel.FaultException exception)
            {
                string errorMessage = CommonFunctions.LogException(exception, "AuditLogController.GetAuditLog");
                return Json(new DataSourceResult { Errors = errorMessage });
            }
            catch (NullReferenceException exception)
            {
                string errorMessage = CommonFunctions.LogException(exception, "AuditLogController.GetAuditLog");
                return Json(new DataSourceResult { Errors = errorMessage });
            }
            catch (Exception exception)
            {
                string errorMessage = CommonFunctions.LogException(exception, "AuditLogController.GetAuditLog");
                return Json(new DataSourceResult { Errors = errorMessage });
            }

            // Applies the grid's paging, sorting, filtering, grouping and aggregates, which are
            // the only request fields the Bind attribute admits, to the list in memory; for
            // example, page 2 with page size 20 returns items 21 to 40 along with the total count.
            var data = result.ToDataSourceResult(request);
            var jsonResult = Json(data, JsonRequestBehavior.AllowGet);
            // Raises the serializer's length limit above its default, so a long audit list does
            // not fail during JSON serialization.
            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        /// <summary>
        /// This method is used to Get the Audit Log details
        /// </summary>
        /// <param name="auditLogId">Audit Log ID </param>
        /// <returns>Returns the Audit Log details</returns>
        [HttpPost]
        public JsonResult GetAuditLogDetails(int auditLogId)
        {
            List<AuditLogDetailModel> result = null;
            try
            {
                var user = (UserModel)Session["LoggedInUser"];

                // A time suffix is appended to the organization's date format: " H:mm" gives a
                // 24-hour time such as 14:05, and " h:mmtt" gives 2:05PM. The leading space
                // separates the time from the date part.
                string format = "";
                if (((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.IsMilitaryTime)
                {
                    format = " H:mm";
                }
                else
                {
                    format = " h:mmtt";
                }

                IAuditLogService service = ServiceHelper.GetServiceChannel<IAuditLogService>();

                MessageDetail messageDetails = CommonFunctions.GetMessageDetailInstance(false);

                CultureInfo languageCode = System.Globalization.CultureInfo.CurrentCulture;
                // Returns the detail rows for the given entry. The branches below decide the
                // entity kind from the first row only, so they treat every row as belonging to
                // that one entity.
                result = service.GetAuditLogDetail(auditLogId, messageDetails, languageCode.Name, user.OrganizationConfiguration.TimezoneName);
                string primaryFieldColumn = string.Empty;
                float tempVariable = 0;
                // For organizations set to comma decimals, an old or new value that parses as a
                // float and contains '.' has each '.' replaced by ','. For example, "12.5" becomes
                // "12,5", while "12" and plain text stay as they are. tempVariable only receives
                // the parsed number.
                result.Each(element =>
                {
                    element.OldValue = user.OrganizationConfiguration.NumberFormat == (int)NumberFormatOptions.CommaDecimal && float.TryParse(element.OldValue, out tempVariable) && (element.OldValue.Contains('.')) ? element.OldValue.Replace('.', ',') : element.OldValue;
                    element.NewValue = user.OrganizationConfiguration.NumberFormat == (int)NumberFormatOptions.CommaDecimal && float.TryParse(element.NewValue, out tempVariable) && (element.NewValue.Contains('.')) ? element.NewValue.Replace('.', ',') : element.NewValue;
                });
                foreach (var auditResulteach in result)
                {
                    // EnumMapping.xml is read from the application base directory on each pass of
                    // this loop. Its Element nodes are matched by TableName and FieldName against
                    // the row's entity and field.
                    var mappingXML = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory + "\\EnumMapping.xml");

                    var values = mappingXML.Root.Elements("Element")
                    .Where(element => (string)element.Attribute("TableName") == auditResulteach.EntityName && (string)element.Attribute("FieldName") == auditResulteach.FieldName)
                    .Select(element => new
                    {
                        mappedEnum = (string)element.Attribute("EnumName"),
                        resourceMapping = (string)element.Attribute("UseResource")
                    });
                    if (values.ToList().Count > 0)
                    {
                        // When several Element nodes match, only the first one's EnumName is used.
                        // That name is resolved as a type inside Torrador.Healthcare.Spark.Common.
                        string mappedEnum = values.ToList().First().mappedEnum;
                        if (!string.IsNullOrEmpty(auditResulteach.OldValue))
                        {
                            // Enum.Parse accepts either the stored number or a member name, and
                            // ToString returns the member name. A value with no named member comes
                            // back as its digits, so a ThresholdTypeDisplay value that remains "0"
                            // is shown as "Numeric". Text that is neither a number nor a member
                            // name throws ArgumentException, which is handled by the general catch
                            // block.
                            auditResulteach.OldValue = Enum.Parse(CommonFunctions.GetEnumType("Torrador.Healthcare.Spark.Common." + mappedEnum), auditResulteach.OldValue).ToString();
                            if (mappedEnum == "ThresholdTypeDisplay" && auditResulteach.OldValue == "0")
                            {
                                auditResulteach.OldValue = "Numeric";
                            }
                        }

                        if (!string.IsNullOrEmpty(auditResulteach.NewValue))
                        {
                            // Same conversion as for OldValue, including the "Numeric"
                            // substitution for a ThresholdTypeDisplay value of "0".
                            auditResulteach.NewValue = Enum.Parse(CommonFunctions.GetEnumType("Torrador.Healthcare.Spark.Common." + mappedEnum), auditResulteach.NewValue).ToString();
                            if (mappedEnum == "ThresholdTypeDisplay" && auditResulteach.NewValue == "0")
                            {
                                auditResulteach.NewValue = "Numeric";
                            }
                        }
                    }

                    // Obtaining the primary field column name
                    if (string.IsNullOrEmpty(primaryFieldColumn))
                    {
                        // PrimaryField holds "column~value". The first row with a non-empty
                        // PrimaryField sets the column name from the part before '~', for example
                        // "Name" from "Name~Alpha", and later rows leave it unchanged. It is
                        // returned to the caller as primaryField.
                        primaryFieldColumn = !string.IsNullOrEmpty(auditResulteach.PrimaryField) && auditResulteach.PrimaryField.Split('~').Count() > 0 ? auditResulteach.PrimaryField.Split('~')[0] : string.Empty;
                    }

                    // Each row keeps only the part after the first '~', so "Name~Alpha" is shown
                    // as "Alpha".
                    auditResulteach.PrimaryField = !string.IsNullOrEmpty(auditResulteach.PrimaryField) && auditResulteach.PrimaryField.Split('~').Count() > 0 ? auditResulteach.PrimaryField.Split('~')[1] : string.Empty;
                    // ActionDate is formatted as the service returned it, using the organization's
                    // date format followed by the time suffix chosen above.
                    auditResulteach.DisplayDate = auditResulteach.ActionDate.ToString(user.OrganizationConfiguration.DateFormat + format);
                }

                // An empty result makes FirstOrDefault return null, so this property access throws
                // NullReferenceException, and the caller gets an error response instead of empty
                // rows.
                if (result.FirstOrDefault().EntityName == "ArchivalMaster")
                {
                    foreach (var item in result)
                    {
                        // Start Date and End Date values are read as UTC text, converted into the
                        // organization's time zone, and shown as a date only; the time part is
                        // dropped by .Date and the date-only format.
                        if (item.FieldName == "Start Date" || item.FieldName == "End Date")
                        {
                            if (!string.IsNullOrEmpty(item.NewValue))
                            {
                                item.NewValue = TimeZoneInfo.ConvertTimeFromUtc(Convert.ToDateTime(item.NewValue, CultureInfo.InvariantCulture), TimeZoneInfo.FindSystemTimeZoneById(user.OrganizationConfiguration.TimezoneName)).Date.ToString(user.OrganizationConfiguration.DateFormat);
                            }

                            if (!string.IsNullOrEmpty(item.OldValue))
                            {
                                item.OldValue = TimeZoneInfo.ConvertTimeFromUtc(Convert.ToDateTime(item.OldValue), TimeZoneInfo.FindSystemTimeZoneById(user.OrganizationConfiguration.TimezoneName)).Date.ToString(user.OrganizationConfiguration.DateFormat);
                            }
                        }

                        // Schedule On keeps its time of day: after the same UTC-to-local
                        // conversion, it is formatted with the date format plus the time suffix.
                        if (item.FieldName == "Schedule On")
                        {
                            if (!string.IsNullOrEmpty(item.NewValue))
                            {
                                item.NewValue = TimeZoneInfo.ConvertTimeFromUtc(Convert.ToDateTime(item.NewValue, CultureInfo.InvariantCulture), TimeZoneInfo.FindSystemTimeZoneById(user.OrganizationConfiguration.TimezoneName)).ToString(user.OrganizationConfiguration.DateFormat + format);
                            }

                            if (!string.IsNullOrEmpty(item.OldValue))
                            {
                                item.OldValue = TimeZoneInfo.ConvertTimeFromUtc(Convert.ToDateTime(item.OldValue, CultureInfo.InvariantCulture), TimeZoneInfo.FindSystemTimeZoneById(user.OrganizationConfiguration.TimezoneName)).ToString(user.OrganizationConfiguration.DateFormat + format);
                            }
                        }
                    }
                }

                if (result.FirstOrDefault().EntityName == "ScheduleDefinitionMaster")
                {
                    foreach (var item in result)
                    {
                        // For schedule definitions, Start Date and End Date are converted from UTC
                        // like the archival dates, but they keep the time suffix instead of being
                        // cut to the date.
                        if (item.FieldName == "Start Date" || item.FieldName == "End Date")
                        {
                            if (!string.IsNullOrEmpty(item.NewValue))
                            {
                                item.NewValue = Convert.ToString(TimeZoneInfo.ConvertTimeFromUtc(Convert.ToDateTime(item.NewValue), TimeZoneInfo.FindSystemTimeZoneById(user.OrganizationConfiguration.TimezoneName)).ToString(user.OrganizationConfiguration.DateFormat + format));
                            }

                            if (!string.IsNullOrEmpty(item.OldValue))
                            {
                                item.OldValue = Convert.ToString(TimeZoneInfo.ConvertTimeFromUtc(Convert.ToDateTime(item.OldValue), TimeZoneInfo.FindSystemTimeZoneById(user.OrganizationConfiguration.TimezoneName)).ToString(user.OrganizationConfiguration.DateFormat + format));
                            }
                        }
                    }
                }

                if (result.FirstOrDefault().EntityName == "RolePermissionsForAudit")
                {
                    // Both lists are cleared first, so an entry with only added or only deleted
                    // rows leaves null in the other key and no list from an earlier entry.
                    Session["oldNRARolePermissions"] = null;
                    Session["newNRARolePermissions"] = null;
                    List<FeaturePermissionMapping> newPermissions = new List<FeaturePermissionMapping>();
                    // The role comes from the RoleId row of an "Added" operation (in NewValue).
                    // Failing that, it comes from the RoleId row of a "Deleted" operation (in
                    // OldValue). That row's ActionDate then picks which permission set is loaded.
                    var addAuditDetail = result.Where(x => x.FieldName == "RoleId" && x.OperationType == "Added").FirstOrDefault();
                    var roleAuditDetail = addAuditDetail;
                    string roleId = string.Empty;

                    if (addAuditDetail != null)
                    {
                        roleId = addAuditDetail.NewValue;
                    }
                    else
                    {
                        var deleteAuditDetail = result.Where(x => x.FieldName == "RoleId" && x.OperationType == "Deleted").FirstOrDefault();
                        roleAuditDetail = deleteAuditDetail;
                        roleId = deleteAuditDetail.OldValue;
                    }

                    // Convert.ToInt16 requires the role id to fit in a short (-32768 to 32767); a
                    // larger value throws OverflowException, which is handled by the general catch
                    // block.
                    var roleID = Convert.ToInt16(roleId);
                    // The permission set for the role is loaded twice with the same arguments: one
                    // result receives the added rows and the other receives the deleted rows.
                    var newPermissionValue = RetrieveFeaturePermission(roleID, roleAuditDetail.ActionDate);
                    var oldPermissionvalue = RetrieveFeaturePermission(roleID, roleAuditDetail.ActionDate);
                    var newPermissionsUpdated = result.Where(x => x.OperationType == "Added" && x.Display).ToList();
                    var oldPermissionsUpdated = result.Where(x => x.OperationType == "Deleted" && x.Display).ToList();

                    if (newPermissionsUpdated.Count() > 0)
                    {
                        // Displayed added rows come in groups of three per feature. The row at
                        // counter+1 is FeatureGroupKey and holds the feature id, and the row at
                        // counter+2 holds the permission level. For example, six rows give counter
                        // 0 and 3, so two features. Indexes counter+1 and counter+2 are read
                        // without a bounds check, so the count must be a multiple of three.
                        for (int counter = 0; counter < newPermissionsUpdated.Count(); counter = counter + 3)
                        {
                            if (newPermissionsUpdated[counter + 1].FieldName == "FeatureGroupKey")
                            {
                                var featureId = Convert.ToInt16(newPermissionsUpdated[counter + 1].NewValue);
                                var permissionLevel = Convert.ToInt16(newPermissionsUpdated[counter + 2].NewValue);

                                // A feature id that is missing from the loaded set is skipped
                                // without error.
                                var currentPermission = newPermissionValue.FeaturePermissions.Where(x => x.FeatureId == featureId).FirstOrDefault();
                                if (currentPermission != null)
                                {
                                    // All three flags are cleared and then at most one is set. A
                                    // level other than FullAccess, None or ReadOnly leaves all
                                    // three false.
                                    currentPermission.IsAdminAccess = false;
                                    currentPermission.IsReadAccess = false;
                                    currentPermission.IsNoAccess = false;

                                    if (permissionLevel == (int)PermissionLevel.FullAccess)
                                    {
                                        currentPermission.IsAdminAccess = true;
                                    }
                                    else if (permissionLevel == (int)PermissionLevel.None)
                                    {
                                        currentPermission.IsNoAccess = true;
                                    }
                                    else if (permissionLevel == (int)PermissionLevel.ReadOnly)
                                    {
                                        currentPermission.IsReadAccess = true;
                                    }
                                }
                            }
                        }

                        // The stored list is the role's complete feature set, including features
                        // this entry did not touch, with the added levels applied on top.
                        newPermissions = newPermissionValue.FeaturePermissions;
                        Session["newNRARolePermissions"] = newPermissions;
                    }

                    var oldPermissions = new List<FeaturePermissionMapping>();

                    if (oldPermissionsUpdated.Count() > 0)
                    {
                        // Same three-row grouping for deleted rows, except that feature id and
                        // level are read from OldValue.
                        for (int counter = 0; counter < oldPermissionsUpdated.Count(); counter = counter + 3)
                        {
                            if (oldPermissionsUpdated[counter + 1].FieldName == "FeatureGroupKey")
                            {
                                var featureId = Convert.ToInt16(oldPermissionsUpdated[counter + 1].OldValue);
                                var permissionLevel = Convert.ToInt16(oldPermissionsUpdated[counter + 2].OldValue);

                                var currentPermission = oldPermissionvalue.FeaturePermissions.Where(x => x.FeatureId == featureId).FirstOrDefault();
                                if (currentPermission != null)
                                {
                                    currentPermission.IsAdminAccess = false;
                                    currentPermission.IsReadAccess = false;
                                    currentPermission.IsNoAccess = false;

                                    if (permissionLevel == (int)PermissionLevel.FullAccess)
                                    {
                                        currentPermission.IsAdminAccess = true;
                                    }
                                    else if (permissionLevel == (int)PermissionLevel.None)
                                    {
                                        currentPermission.IsNoAccess = true;
                                    }
                                    else if (permissionLevel == (int)PermissionLevel.ReadOnly)
                                    {
                                        currentPermission.IsReadAccess = true;
                                    }
                                }
                            }
                        }

                        oldPermissions = oldPermissionvalue.FeaturePermissions;
                        Session["oldNRARolePermissions"] = oldPermissions;
                    }

                    // Holds the first displayed row of this entity, or null if there is none.
                    Session["AuditRolePermission"] = result.Where(f => f.EntityName == "RolePermissionsForAudit" && f.Display == true).ToList().FirstOrDefault();
                }

                if (result.FirstOrDefault().EntityName == "TestPlanTestPointMapping")
                {
                    var newTestPointAudit = new List<TestPointAudit>();
                    var oldTestPointAudit = new List<TestPointAudit>();
                    // Added rows come in pairs: the first row's NewValue is "testpoint~location"
                    // and the second holds a random flag that Convert.ToBoolean accepts, such as
                    // "True" or "False". Deleted rows use the same pattern in OldValue.
                    var newValue = result.Where(x => x.OperationType == "Added" && x.Display).ToList();
                    var oldValue = result.Where(x => x.OperationType == "Deleted" && x.Display).ToList();
                    var primaryUpdateAudit = result.Where(x => x.OperationType == "Modified" && x.Display).ToList();
                    // Modified rows are saved only when present, together with the column name,
                    // for GetRandomAuditDetails. Otherwise the two session values set by an
                    // earlier call remain.
                    if (primaryUpdateAudit.Count() > 0)
                    {
                        Session["primaryFieldColumn"] = primaryFieldColumn;
                        Session["randomAuditDetail"] = primaryUpdateAudit;
                    }

                    TestPointAudit testPointAudit = null;
                    // RowId numbers each list from 1; it is reset to 0 before the deleted list is
                    // built.
                    int rowId = 0;
                    for (int value = 0; value < newValue.Count(); value = value + 2)
                    {
                        string newTestPointName = string.Empty;
                        string newLocationName = string.Empty;
                        Boolean newIsRandom = false;

                        if (newValue[value].NewValue.Split('~').Count() > 0)
                        {
                            // For example, "Inlet~Room 2" followed by "True" gives TestPointName
                            // "Inlet", LocationName "Room 2" and IsRandom true.
                            newTestPointName = newValue[value].NewValue.Split('~')[0];
                            newLocationName = newValue[value].NewValue.Split('~')[1];
                            newIsRandom = Convert.ToBoolean(newValue[value + 1].NewValue);
                        }

                        testPointAudit = new TestPointAudit();
                        testPointAudit.RowId = rowId = rowId + 1;
                        testPointAudit.TestPointName = newTestPointName;
                        testPointAudit.LocationName = newLocationName;
                        testPointAudit.IsRandom = newIsRandom;
                        newTestPointAudit.Add(testPointAudit);
                    }

                    Session["newTestPointAudit"] = newTestPointAudit;

                    rowId = 0;
                    for (int value = 0; value < oldValue.Count(); value = value + 2)
                    {
                        string oldTestPointName = string.Empty;
                        string oldLocationName = string.Empty;
                        Boolean oldIsRandom = false;

                        if (oldValue[value].OldValue.Split('~').Count() > 0)
                        {
                            // Deleted pairs are read the same way from OldValue: name and location
                            // from the first row, random flag from the second.
                            oldTestPointName = oldValue[value].OldValue.Split('~')[0];
                            oldLocationName = oldValue[value].OldValue.Split('~')[1];
                            oldIsRandom = Convert.ToBoolean(oldValue[value + 1].OldValue);
                        }

                        testPointAudit = new TestPointAudit();
                        testPointAudit.RowId = rowId = rowId + 1;
                        testPointAudit.TestPointName = oldTestPointName;
                        testPointAudit.LocationName = oldLocationName;
                        testPointAudit.IsRandom = oldIsRandom;
                        oldTestPointAudit.Add(testPointAudit);
                    }

                    Session["oldTestPointAudit"] = oldTestPointAudit;
                }

                if (result.FirstOrDefault().EntityName == "TestPlanUserMapping")
                {
                    var newUserAudit = new List<UserAudit>();
                    var oldUserAudit = new List<UserAudit>();
                    // Each displayed added row is one user name, taken from NewValue; each deleted
                    // row is one user name, taken from OldValue. Both lists are numbered from 1.
                    var newValues = result.Where(x => x.OperationType == "Added" && x.Display).ToList();
                    var oldValues = result.Where(x => x.OperationType == "Deleted" && x.Display).ToList();

                    UserAudit userAudit = null;
                    int rowId = 0;
                    for (int value = 0; value < newValues.Count(); value++)
                    {
                        userAudit = new UserAudit();
                        userAudit.RowId = rowId = rowId + 1;
                        userAudit.userName = newValues[value].NewValue;
                        newUserAudit.Add(userAudit);
                    }

                    Session["newUserAudit"] = newUserAudit;

                    rowId = 0;
                    for (int value = 0; value < oldValues.Count(); value++)
                    {
                        userAudit = new UserAudit();
                        userAudit.RowId = rowId = rowId + 1;
                        userAudit.userName = oldValues[value].OldValue;
                        oldUserAudit.Add(userAudit);
                    }

                    Session["oldUserAudit"] = oldUserAudit;
                }

                // Both keys are written on every call, whatever the entity. They hold null when no
                // row matches, so values from an earlier entry do not carry over. AuditUser is
                // chosen by the "User Name" field rather than by Display.
                Session["AuditTestPoint"] = result.Where(f => f.EntityName == "TestPlanTestPointMapping" && f.Display == true).ToList().FirstOrDefault();
                Session["AuditUser"] = result.Where(f => f.EntityName == "TestPlanUserMapping" && f.FieldName == "User Name").ToList().FirstOrDefault();

                // Rows go back in full along with the primary field column name; unlike
                // GetAuditLog, no Kendo paging or filtering is applied.
                var jsonResult = Json(new { rows = result, primaryField = primaryFieldColumn }, JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (System.ServiceModel.EndpointNotFoundException exception)
            {
                // Same pattern as GetAuditLog: the error is logged under this method's tag and
                // returned in the Errors field of a DataSourceResult instead of the rows object.
                string errorMessage = CommonFunctions.LogException(exception, "AuditLogController.GetAuditLogDetails");
                return Json(new DataSourceResult { Errors = errorMessage });
            }
            catch (System.ServiceModel.FaultException exception)
            {
                string errorMessage = CommonFunctions.LogException(exception, "AuditLogController.GetAuditLogDetails");
                return Json(new DataSourceResult { Errors = errorMessage });
            }
            catch (NullReferenceException exception)
            {
                string errorMessage = CommonFunctions.LogException(exception, "AuditLogController.GetAuditLogDetails");
                return Json(new DataSourceResult { Errors = errorMessage });
            }
            catch (Exception exception)
            {
                string errorMessage = CommonFunctions.LogException(exception, "AuditLogController.GetAuditLogDetails");
                return Json(new DataSourceResult { Errors = errorMessage });
            }
        }

        /// <summary>
        /// This method is used to Get the Random Audit Logs for work order message
        /// </summary>
        /// <returns>Random type audit logs data</returns>
        public JsonResult GetRandomAuditDetails()
        {
            List<AuditLogDetailModel> result = null;
            var loginUserData = (UserModel)Session["LoggedInUser"];

            // Both values exist only after GetAuditLogDetails has handled a test-point entry that
            // had modified rows. Without them, the action returns null, which MVC sends as an
            // empty response.
            if (Session["randomAuditDetail"] != null && Session["primaryFieldColumn"] != null)
            {
                result = (List<AuditLogDetailModel>)Session["randomAuditDetail"];
                string format = string.Empty;
                if (((UserModel)Session["LoggedInUser"]).OrganizationConfiguration.IsMilitaryTime)
                {
                    format = " H:mm";
                }
                else
                {
                    format = " h:mmtt";
                }

                // Only rows whose DisplayDate is already set are reformatted from ActionDate,
                // using the organization's current date format and time suffix.
                for (int counter = 0; counter < result.Count; counter++)
                {
                    if (result[counter].DisplayDate != null)
                    {
                        DateTime auditLogDisplayDate = result[counter].ActionDate;
                        result[counter].DisplayDate = auditLogDisplayDate.ToString(loginUserData.OrganizationConfiguration.DateFormat + format);
                    }
                }

                string primaryFieldColumn = (string)Session["primaryFieldColumn"];
                // The serializer's default length limit applies here, because MaxJsonLength is not
                // raised.
                var jsonResult = Json(new { rows = result, primaryField = primaryFieldColumn }, JsonRequestBehavior.AllowGet);
                return jsonResult;
            }

            return null;
        }

        #region private methods

        /// <summary>
        /// This method to retrieve feature permission functions
        /// </summary>
        /// <param name="roleId">passing the role id</param>
        /// <param name="actionDate">passing the action date</param>
        /// <returns>Returns the FeaturePermissionModel</returns>
        private FeaturePermissionModel RetrieveFeaturePermission(short roleId, DateTime actionDate)
        {
            // Loads the role's feature permissions for the language from GetLanguageInformation.
            // The service call used depends on how the audited action's date compares with the
            // installation date the service reports.
            IFeaturePermissionService serviceclient = ServiceHelper.GetServiceChannel<IFeaturePermissionService>();

            UserModel user = (UserModel)Session["LoggedInUser"];
            MessageDetail messageDetails = CommonFunctions.GetMessageDetailInstance(false);
            string languageCode = CommonFunctions.GetLanguageInformation(user);
            // This empty model is always replaced by one of the two branches below.
            FeaturePermissionModel featurePermissionModel = new FeaturePermissionModel();

            // If the role created before 1.4 implementation(no permission for new features) then execute the
            // following if. To get the permission for already existing features.
            if (serviceclient.GetApplicationInstallationDate(messageDetails, languageCode) < actionDate)
            {
                // Used when the action date is later than the installation date.
                featurePermissionModel = serviceclient.GetNewFeaturePermissions(messageDetails, roleId, languageCode);
            }
            else
            {
                // Used when the action date is on or before the installation date.
                featurePermissionModel = serviceclient.GetFeaturePermissions(messageDetails, roleId, languageCode);
            }

            return featurePermissionModel;
        }
        #endregion
    }
}
