/*
 * Serves the JSON endpoints of the sample plan screens and moves plan state between the service,
 * TempData and session. The two Populate actions flatten the plan cached in TempData under
 * "SamplePlan" into one grid row per test method, or one placeholder row per test point that has
 * no methods. They fetch the plan from ISamplePlanService when the cache is empty, holds another
 * plan, or a refresh is asked for. SaveSamplePlanModelDetails sends the model gathered in session
 * "SamplePlanDetails" to the service and clears the cached state on success.
 * GetDatesForSchedulePreview converts organisation-local schedule input to UTC, asks the schedule
 * service for dates and stores the merged preview in that same session model. Exceptions go to
 * CommonFunctions.LogException, and its text comes back inside the JSON rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System.ServiceModel;
using Torrador.Healthcare.Spark.Services.Interfaces;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class SamplePlanController : BaseController
    {
        /// <summary>
        /// Builds the plan name, the assigned-user data and the test point grid rows for
        /// samplePlanId. The session user and its NumberFormat are read before the try, so an
        /// exception there is not handled by the catch below.
        /// </summary>
        public JsonResult PopulateAssignedUsersForSamplePlan(int samplePlanId)
        {
            string errorMessage = string.Empty;
            string traceMessage = string.Empty;
            string message = string.Empty;
            string testPlanName = string.Empty;
            List<string> allAssignedUserslist = new List<string>();
            List<ListTestMethodModel> assignedTestPointsList = new List<ListTestMethodModel>();
            UserModel currentUserDetails = (UserModel)Session["LoggedInUser"];
            // A value of 1 makes non-integer thresholds use '.' as the decimal separator; any
            // other value makes them use ','.
            int numberFormat = currentUserDetails.OrganizationConfiguration.NumberFormat.Value;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo ci = CultureInfo.CurrentCulture;
                ISamplePlanService objSample = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                // Peek reads TempData without marking the entry for removal, so the plan stays
                // cached for later requests. The service is called only when nothing is cached or
                // the cached plan has a different TestPlanId.
                if (TempData.Peek("SamplePlan") == null)
                {
                    TempData["SamplePlan"] = objSample.GetSamplePlanDetails(messageDetail, ci.Name, currentUserDetails.OrganizationConfiguration.TimezoneName, samplePlanId);
                }
                else
                {
                    if (((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanId != samplePlanId)
                    {
                        TempData["SamplePlan"] = objSample.GetSamplePlanDetails(messageDetail, ci.Name, currentUserDetails.OrganizationConfiguration.TimezoneName, samplePlanId);
                    }
                }

                // Every read below peeks the entry again; all of them see the plan that was just
                // ensured above.
                testPlanName = ((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanName;
                allAssignedUserslist = ((ListSamplePlanModel)TempData.Peek("SamplePlan")).AllAssignedUsers;
                message = ((ListSamplePlanModel)TempData.Peek("SamplePlan")).AssignUserList;

                ((List<SamplePlanTestPointModel>)((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPoints).ForEach(testPoint =>
                {
                    // A test point with methods adds one row per method. A test point with none
                    // adds a single row whose method and threshold columns show "-".
                    if (testPoint.TestMethods.Count > 0)
                    {
                        // ToList gathers the parallel query into a list, and ForEach then runs on
                        // the calling thread, so the shared list is never added to concurrently.
                        testPoint.TestMethods.AsParallel().ToList().ForEach(testMethod =>
                        {
                            // For methods 1 to 3, thresholds lose every ".00" or ",00", so "10.00"
                            // becomes "10". For other methods, the literal "Pass"/"Fail" becomes
                            // the localized resource text. Otherwise the separator is swapped:
                            // "2,5" becomes "2.5" when numberFormat is 1, and "2.5" becomes "2,5"
                            // otherwise.
                            assignedTestPointsList.Add(new ListTestMethodModel
                            {
                                TestPointId = testPoint.TestPointId,
                                TestMethodId = testMethod.TestMethodId,
                                TestMethodName = testMethod.TestMethodName,
                                IsThresholdOverridden = testMethod.IsThresholdOverridden,
                                TestPointName = testPoint.TestPointName,
                                PassThreshold = (testMethod.TestMethodId == 1 || testMethod.TestMethodId == 2 || testMethod.TestMethodId == 3) ? testMethod.PassThreshold.Replace(".00", "").Replace(",00", "") : (testMethod.PassThreshold == "Pass") ? Resources.SamplePlan_TestType_Pass : (numberFormat == 1 ? testMethod.PassThreshold.Replace(",", ".") : testMethod.PassThreshold.Replace(".", ",")),
                                FailThreshold = (testMethod.TestMethodId == 1 || testMethod.TestMethodId == 2 || testMethod.TestMethodId == 3) ? testMethod.FailThreshold.Replace(".00", "").Replace(",00", "") : (testMethod.FailThreshold == "Fail") ? Resources.SamplePlan_TestType_Fail : (numberFormat == 1 ? testMethod.FailThreshold.Replace(",", ".") : testMethod.FailThreshold.Replace(".", ",")),
                            });
                        });
                    }
                    else
                    {
                        // TestMethodId and IsThresholdOverridden keep their default values in this
                        // placeholder row.
                        assignedTestPointsList.Add(new ListTestMethodModel
                        {
                            TestPointId = testPoint.TestPointId,
                            TestMethodName = "-",
                            TestPointName = testPoint.TestPointName,
                            PassThreshold = "-",
                            FailThreshold = "-",
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                // Rows added before the failure are still returned, together with this trace text.
                traceMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateAssignedUsersForSamplePlan");
            }

            var dataToBeReturned = this.Json(
               new
               {
                   traceErrorMsg = traceMessage,
                   errorMsg = errorMessage,
                   allAssignedUserslist = allAssignedUserslist,
                   msg = message,
                   planName = testPlanName,
                   testPoints = assignedTestPointsList,
               },
               JsonRequestBehavior.AllowGet);
            // Raises the JsonResult length limit to just under int.MaxValue so that large plans
            // still serialize.
            dataToBeReturned.MaxJsonLength = 2147483644;
            return dataToBeReturned;
        }

        /// <summary>
        /// Builds the same grid rows from the plan already cached in TempData. When the flag is
        /// true, it first reloads that plan from the service so thresholds reflect any saved edits.
        /// </summary>
        public JsonResult PopulateTestPointsForSamplePlan(bool isToRefreshThePassAndFailValuesIngrid = false)
        {
            string errorMessage = string.Empty;
            string traceMessage = string.Empty;
            string testPlanName = string.Empty;
            List<ListTestMethodModel> assignedTestPointsList = new List<ListTestMethodModel>();
            try
            {
                // Unlike PopulateAssignedUsersForSamplePlan, the session read sits inside the try,
                // so a missing user returns an empty grid plus trace text.
                UserModel currentUserDetails = (UserModel)Session["LoggedInUser"];
                int numberFormat = currentUserDetails.OrganizationConfiguration.NumberFormat.Value;

                if (isToRefreshThePassAndFailValuesIngrid)
                {
                    MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                    CultureInfo ci = CultureInfo.CurrentCulture;
                    ISamplePlanService objSample = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                    // The reload reuses the cached plan's TestPlanId, so a plan must already be in
                    // TempData. Without one, the cast result is null and the catch returns no
                    // rows.
                    TempData["SamplePlan"] = objSample.GetSamplePlanDetails(messageDetail, ci.Name, currentUserDetails.OrganizationConfiguration.TimezoneName, ((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanId);
                }

                var testPoints = ((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPoints;
                testPlanName = ((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanName;

                foreach (SamplePlanTestPointModel testPoint in testPoints)
                {
                    if (testPoint.TestMethods.Count > 0)
                    {
                        // No "Pass"/"Fail" localization happens here. A non-numeric threshold
                        // contains no separator to swap, so it passes through unchanged.
                        testPoint.TestMethods.ForEach(testMethod =>
                        {
                            assignedTestPointsList.Add(new ListTestMethodModel
                            {
                                TestPointId = testPoint.TestPointId,
                                TestMethodId = testMethod.TestMethodId,
                                TestMethodName = testMethod.TestMethodName,
                                IsThresholdOverridden = testMethod.IsThresholdOverridden,
                                TestPointName = testPoint.TestPointName,
                                PassThreshold = (testMethod.TestMethodId == 1 || testMethod.TestMethodId == 2 || testMethod.TestMethodId == 3) ? testMethod.PassThreshold.Replace(".00", "").Replace(",00", "") : (numberFormat == 1 ? testMethod.PassThreshold.Replace(",", ".") : testMethod.PassThreshold.Replace(".", ",")),
                                FailThreshold = (testMethod.TestMethodId == 1 || testMethod.TestMethodId == 2 || testMethod.TestMethodId == 3) ? testMethod.FailThreshold.Replace(".00", "").Replace(",00", "") : (numberFormat == 1 ? testMethod.FailThreshold.Replace(",", ".") : testMethod.FailThreshold.Replace(".", ",")),
                            });
                        });
                    }
                    else
                    {
                        assignedTestPointsList.Add(new ListTestMethodModel
                        {
                            TestPointId = testPoint.TestPointId,
                            TestMethodName = "-",
                            TestPointName = testPoint.TestPointName,
                            PassThreshold = "-",
                            FailThreshold = "-",
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                traceMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateTestPointsForSamplePlan");
            }

            var dataToBeReturned = this.Json(
               new
               {
                   traceErrorMsg = traceMessage,
                   errorMsg = errorMessage,
                   planName = testPlanName,
                   testPoints = assignedTestPointsList,
               },
               JsonRequestBehavior.AllowGet);
            dataToBeReturned.MaxJsonLength = 2147483644;
            return dataToBeReturned;
        }

        /// <summary>
        /// Copies each test point field by field into the randomization model, keeping the order
        /// and count. Description maps to TestPointDescription and LocationStatus maps to
        /// TestPointLocationStatus. Test methods are not carried over.
        /// </summary>
        private List<RandomizationTestPointModel> ConvertSamplePlanTPToRandomizationSamplePlanModel(List<SamplePlanTestPointModel> data)
        {
            List<RandomizationTestPointModel> convertedData = new List<RandomizationTestPointModel>();
            foreach (var row in data)
            {
                RandomizationTestPointModel item = new RandomizationTestPointModel();
                item.OrganizationId = row.OrganizationId;
                item.TestPointId = row.TestPointId;
                item.TestPointVersion = row.TestPointVersion;
                item.TestPointName = row.TestPointName;
                item.TestPointDescription = row.Description;
                item.TestPointLocationId = row.TestPointLocationId;
                item.TestPointLocationName = row.TestPointLocationName;
                item.IsRandom = row.IsRandom;
                item.Status = row.Status;
                item.Order = row.Order;
                item.TestPointLocationStatus = row.LocationStatus;
                item.HierarchicalLocationName = row.HierarchicalLocationName;
                item.SamplePlanName = row.SamplePlanName;
                convertedData.Add(item);
            }

            return convertedData;
        }

        /// <summary>
        /// Inverse of ConvertSamplePlanTPToRandomizationSamplePlanModel over the same fields, so a
        /// round trip keeps all of them. The resulting items get no test methods from the source.
        /// </summary>
        private List<SamplePlanTestPointModel> ConvertRandomizationSamplePlanToSamplePlanTPModel(List<RandomizationTestPointModel> testPoints)
        {
            List<SamplePlanTestPointModel> convertedData = new List<SamplePlanTestPointModel>();
            foreach (var row in testPoints)
            {
                SamplePlanTestPointModel item = new SamplePlanTestPointModel();
                item.OrganizationId = row.OrganizationId;
                item.TestPointId = row.TestPointId;
                item.TestPointVersion = row.TestPointVersion;
                item.TestPointName = row.TestPointName;
                item.Description = row.TestPointDescription;
                item.TestPointLocationId = row.TestPointLocationId;
                item.TestPointLocationName = row.TestPointLocationName;
                item.IsRandom = row.IsRandom;
                item.Status = row.Status;
                item.Order = row.Order;
                item.LocationStatus = row.TestPointLocationStatus;
                item.HierarchicalLocationName = row.HierarchicalLocationName;
                item.SamplePlanName = row.SamplePlanName;
                convertedData.Add(item);
            }

            return convertedData;
        }

        /// <summary>
        /// Bind limits the posted fields to the five listed. Only AssignedUserIDsList is used here;
        /// everything else saved comes from the session model.
        /// </summary>
        [HttpPost]
        public JsonResult SaveSamplePlanModelDetails([Bind(Include = "AssignedUserIDsList,TestPlanTypeId,TestPlanStatus,IsCurrent,TestPlanVersion")] ListSamplePlanModel samplePlanModelToSave)
        {
            string message = string.Empty;
            string errorMessage = string.Empty;
            string planName = string.Empty;

            int[] customerFilteredLocationList = null;
            UserModel currentUserDetails = (UserModel)Session["LoggedInUser"];
            ListSamplePlanModel combinedSamplePlanModel = new ListSamplePlanModel();
            try
            {
                // The posted user list fills the session model only when it has none yet, so a
                // list already chosen in session wins over the posted one.
                if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.AssignedUserIDsList == null)
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.AssignedUserIDsList = samplePlanModelToSave.AssignedUserIDsList;
                }

                // Zero entries are dropped from the dashboard location filter. With no filter,
                // null is passed to the service.
                if (currentUserDetails.DashboardFilter != null && currentUserDetails.DashboardFilter.LocationPlantArray != null && currentUserDetails.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    customerFilteredLocationList = currentUserDetails.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                }

                // This is the session's own model instance, so the assignments below change what
                // the session holds for this request.
                combinedSamplePlanModel = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel;

                ISamplePlanService objCS = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo ci = CultureInfo.CurrentCulture;

                // All four timestamps get the same current UTC time before the save.
                combinedSamplePlanModel.CreatedDate = DateTime.UtcNow;
                combinedSamplePlanModel.LastEditDate = DateTime.UtcNow;
                combinedSamplePlanModel.LastSyncDate = DateTime.UtcNow;
                combinedSamplePlanModel.NextScheduledDate = DateTime.UtcNow;

                // When a plan is cached in TempData, its id is applied to the model being saved.
                // Otherwise the id already held in the session model is kept.
                if ((ListSamplePlanModel)TempData.Peek("SamplePlan") != null)
                {
                    combinedSamplePlanModel.TestPlanId = ((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanId;
                }

                // On success, the session model and the three TempData keys are cleared so the
                // next plan starts fresh. If the service returns false, nothing is cleared and
                // both messages stay empty.
                if (objCS.SaveSamplePlanMappingDetails(messageDetail, ci.Name, combinedSamplePlanModel, customerFilteredLocationList))
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel = null;
                    TempData["SamplePlan"] = null;
                    TempData["IsSamplePlanToEdit"] = null;
                    TempData["TestPlanID"] = null;
                    message = Resources.CreateSamplePlan_Success;
                    // The local reference still holds the model after the session field has been
                    // set to null.
                    planName = combinedSamplePlanModel.TestPlanName;
                }
            }
            catch (Exception ex)
            {
                // Here the logged exception text goes to errorMsg, where the Populate actions use
                // traceErrorMsg.
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.SaveSamplePlanModelDetails");
            }

            return this.Json(
                     new
                     {
                         Name = planName,
                         errorMsg = errorMessage,
                         successMsg = message,
                     }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the preview dates for a schedule, sorted ascending. The posted StartDate and
        /// EndDate are wall-clock times in the organisation's time zone. When an existing schedule
        /// is being edited, its past dates are merged in.
        /// </summary>
        [HttpPost]
        public JsonResult GetDatesForSchedulePreview([Bind(Include = "AllowedNoOfOccurrances,DailyInterval,DayOfWeek,EndDate,IsEnabled,NumOfExecutions,OrganizationId,ScheduleFrequencyId,ScheduleId,StartDate,OccuranceCount")] ScheduleDefinitionModel scheduleData)
        {
            string message = string.Empty;
            string errorMessage = string.Empty;
            List<DateTime> scheduleDates = new List<DateTime>();
            List<DateTime> newScheduleDates = new List<DateTime>();
            List<DateTime> combinedScheduleDates = new List<DateTime>();
            try
            {
                UserModel currentUserDetails = (UserModel)Session["LoggedInUser"];

                IScheduleService objCS = ServiceHelper.GetServiceChannel<IScheduleService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                // The organisation is always taken from the session user, replacing any posted
                // OrganizationId.
                scheduleData.OrganizationId = currentUserDetails.OrganizationConfiguration.OrganizationId;

                // ConvertTimeToUtc throws when a Local-kind or Utc-kind value does not match the
                // source zone, so the kind is cleared first and the value is read as wall-clock
                // time in orgTimezone.
                scheduleData.StartDate = DateTime.SpecifyKind(scheduleData.StartDate, DateTimeKind.Unspecified);
                TimeZoneInfo orgTimezone = TimeZoneInfo.FindSystemTimeZoneById(currentUserDetails.OrganizationConfiguration.TimezoneName);
                scheduleData.StartDate = TimeZoneInfo.ConvertTimeToUtc(scheduleData.StartDate, orgTimezone);

                // ExecutionTime is the UTC time of day. For example, 09:00 in a zone at UTC+2
                // becomes 07:00.
                scheduleData.ExecutionTime = scheduleData.StartDate.TimeOfDay;

                if (scheduleData.EndDate != null)
                {
                    scheduleData.EndDate = DateTime.SpecifyKind(scheduleData.EndDate.Value, DateTimeKind.Unspecified);
                    scheduleData.EndDate = TimeZoneInfo.ConvertTimeToUtc(scheduleData.EndDate.Value, orgTimezone);
                }

                // Produces the current time as organisation-local wall-clock time, which the
                // filters below compare schedule dates against.
                DateTime currDate = DateTime.UtcNow;
                currDate = DateTime.SpecifyKind(currDate, DateTimeKind.Unspecified);
                currDate = TimeZoneInfo.ConvertTimeFromUtc(currDate, orgTimezone);

                // The service generates the candidate dates from the converted schedule
                // definition.
                scheduleDates = objCS.GenerateScheduleForPreview(messageDetail, scheduleData);

                // With no old schedule dates, every generated date is kept. Otherwise only dates
                // whose day is on or after today's organisation-local date are kept.
                if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.OldScheduleDates == null)
                {
                    newScheduleDates = scheduleDates;
                }
                else if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.OldScheduleDates != null)
                {
                    newScheduleDates = scheduleDates.Where(dateExpression => dateExpression.Date >= currDate.Date).ToList();
                }

                ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.NewScheduleDates = new List<DateTime>(newScheduleDates);

                // If the plan has no schedule, or a schedule without dates, the preview is just
                // the new dates.
                if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan == null)
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleDatesForPreview = newScheduleDates;
                    combinedScheduleDates = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleDatesForPreview;
                }

                // If the existing schedule has dates, the preview is the new dates plus the
                // earlier existing ones.
                if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan != null)
                {
                    if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan.ScheduleDates == null)
                    {
                        ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleDatesForPreview = newScheduleDates;
                        combinedScheduleDates = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleDatesForPreview;
                    }
                    else if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan.ScheduleDates != null)
                    {
                        ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleDatesForPreview = newScheduleDates;
                        // The filter compares each date's midnight with the current local time. An
                        // existing date on the current day therefore passes whenever the current
                        // time is past midnight.
                        List<DateTime> oldScheduleDates = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleForSamplePlan.ScheduleDates.Where(dateExpression => dateExpression.Date < currDate).ToList();
                        ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleDatesForPreview.AddRange(oldScheduleDates);
                        combinedScheduleDates = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.ScheduleDatesForPreview;
                    }
                }

                // combinedScheduleDates is the session preview list itself. OrderBy creates a new
                // sorted list and leaves the stored one in its original order.
                List<DateTime> finalScheduleDates = new List<DateTime>();
                finalScheduleDates = combinedScheduleDates.OrderBy(orderDate => orderDate).ToList();
                // This success text is a fixed string, not a localized resource.
                message = "Dates fetched successfully";

                var dataToBeReturned = this.Json(
                new
                {
                    successMsg = message,
                    errorMsg = errorMessage,
                    ScheduleForSamp = finalScheduleDates,
                },
                JsonRequestBehavior.AllowGet);

                // Lets long schedules serialize past the default JSON length limit.
                dataToBeReturned.MaxJsonLength = 2147483644;

                return dataToBeReturned;                
            }
            catch (Exception ex)
            {
                // The error response has no dates key. Any session fields already updated before
                // the failure keep their new values.
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.GetDatesForSchedulePreview");
                return this.Json(
                     new
                     {
                         successMsg = message,
                         errorMsg = errorMessage,
                     }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
