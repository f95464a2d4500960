/*
 * Serves the JSON endpoints behind the sample plan screen: type-ahead suggestions for test point
 * names, resets of the plan state, merging newly created test points into the selected list, and
 * loading one plan's details. These actions share state through Session (mainly
 * "SP_SelectedTestPointResult", "SamplePlanDetails" and "Sp_AssignedUsers") and through TempData
 * keys "SamplePlan", "IsSamplePlanToEdit" and "TestPlanID". The suggestion actions only read test
 * point lists already stored in Session, and return an empty list when the entry is missing.
 * GetNewlyCreatedTestPoints and PopulateDetailsOfSamplePlan fill that state, while ResetSession
 * and CancelSavedSamplePlanDataInMemory clear it. Every action catches its exceptions and reports
 * them in an ErrorMessage property instead of throwing.
 */
namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using Torrador.Healthcare.Spark.Model;
    using Torrador.Healthcare.Spark.Services.Interfaces;
    using Torrador.Healthcare.Spark.Web.App_Code;
    using System.ServiceModel;
    using System.Globalization;
    using System.Web;
    using Torrador.Healthcare.Spark.Web.App_LocalResources;

    /// <summary>
    /// Description :To perform Sample PLan related tasks
    /// </summary>
    public partial class SamplePlanController : BaseController
    {
        #region CONTROLLER CLASS METHODS

        /// <summary>
        /// Description : To Get Search Sugession 
        /// </summary>
        /// <param name="pageModel"></param>
        /// <returns></returns>
        public JsonResult GetSearchSuggestion(PageModel pageModel, short SearchControl)
        {
            // Only the catch block fills this; a successful call never sends it back.
            string errorMessage = string.Empty;
            try
            {
                List<TestPointTestPlanModel> testPointItems = new List<TestPointTestPlanModel>();
                List<string> testPointSuggestions = new List<string>();

                // A null or empty search text skips the lookup entirely, so the response is an
                // empty Suggestions array rather than an error.
                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {
                    // SearchControl picks which cached list to search: 0 is SP_TestPointResult, 1
                    // the selected points, 2 the list before randomization, 3 the points selected
                    // for scheduling. Any other value leaves the list empty, so no suggestions
                    // come back.
                    switch (SearchControl)
                    {
                        case 0:
                            if (Session["SP_TestPointResult"] != null)
                            {
                                testPointItems = (List<TestPointTestPlanModel>)Session["SP_TestPointResult"];
                            }
                            break;
                        case 1:
                            if (Session["SP_SelectedTestPointResult"] != null)
                            {
                                testPointItems = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"];
                            }
                            break;
                        case 2:
                            if (Session["SP_TestPointBeforeRandomization"] != null)
                            {
                                testPointItems = (List<TestPointTestPlanModel>)Session["SP_TestPointBeforeRandomization"];
                            }
                            break;
                        case 3:
                            if (Session["SP_SelectedTestPointForSchedule"] != null)
                            {
                                testPointItems = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointForSchedule"];
                            }
                            break;
                    }

                    // The location filter applies only when at least one LocationID is supplied; a
                    // null or empty LocationID means every location is searched. It matches on
                    // TestPointLocationId, not LocationId.
                    if (testPointItems.Count() > 0 && pageModel.LocationID != null && pageModel.LocationID.Count() > 0)
                    {
                        testPointItems = testPointItems.Where(m => pageModel.LocationID.Contains(m.TestPointLocationId)).ToList();
                    }

                    if (testPointItems.Count() > 0)
                    {
                        // Each name gets the position of the search text in it, compared after
                        // ToLower on both sides. Names without a match get -1 and are dropped. The
                        // rest are ordered by how early the match starts, then by name. For
                        // example, "pu" puts "Pump A" (index 0) ahead of "Input" (index 2). A test
                        // point with a null name throws here, and the catch block handles it.
                        foreach (TestPointTestPlanModel eachTestPoint in (from q in testPointItems.Select(item => new { ItemData = item, Index = item.TestPointName.ToLower().IndexOf(pageModel.SearchText.ToLower()) })
                                                                          where q.Index >= 0
                                                                          orderby q.Index, q.ItemData.TestPointName
                                                                          select q.ItemData))
                        {
                            testPointSuggestions.Add(eachTestPoint.TestPointName);
                        }

                        // Distinct keeps the first occurrence of each name, so the ranking
                        // survives. Take then caps the suggestions at five.
                        testPointSuggestions = testPointSuggestions.Distinct().Take(5).ToList();
                    }
                }

                // AllowGet lets this JSON be returned to GET requests.
                JsonResult result = Json(new { Suggestions = testPointSuggestions }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit far above its default, so a large payload
                // is not rejected.
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.GetSearchSuggestion");
                // On failure the payload holds only ErrorMessage and no Suggestions, so the caller
                // has to check which property is present.
                return Json(new { ErrorMessage = errorMessage });
            }
        }

        /// <summary>
        /// Description : To Get Search Sugession 
        /// </summary>
        /// <param name="pageModel"></param>
        /// <returns></returns>
        public JsonResult GetSelectTPSearchSuggestionInPlan(PageModel pageModel)
        {
            // Same as the error holder above; it is only set when an exception is caught.
            string errorMessage = string.Empty;

            try
            {
                List<TestPointTestPlanModel> testPointItems = new List<TestPointTestPlanModel>();
                List<string> testPointSuggestions = new List<string>();

                // Same ranking as GetSearchSuggestion, but it always searches the selected test
                // point list, just as SearchControl 1 does there.
                if (!string.IsNullOrEmpty(pageModel.SearchText))
                {                    
                    if (Session["SP_SelectedTestPointResult"] != null)
                    {
                        testPointItems = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"];
                    }

                    // A missing or empty LocationID leaves the list unfiltered; otherwise only
                    // points whose TestPointLocationId is listed are kept.
                    if (testPointItems.Count() > 0 && pageModel.LocationID != null && pageModel.LocationID.Count() > 0)
                    {
                        testPointItems = testPointItems.Where(m => pageModel.LocationID.Contains(m.TestPointLocationId)).ToList();
                    }

                    if (testPointItems.Count() > 0)
                    {
                        // Case-insensitive substring match, ordered by match position and then by
                        // name; non-matching names (index -1) are excluded.
                        foreach (TestPointTestPlanModel eachTestPoint in (from q in testPointItems.Select(item => new { ItemData = item, Index = item.TestPointName.ToLower().IndexOf(pageModel.SearchText.ToLower()) })
                                                                          where q.Index >= 0
                                                                          orderby q.Index, q.ItemData.TestPointName
                                                                          select q.ItemData))
                        {
                            testPointSuggestions.Add(eachTestPoint.TestPointName);
                        }

                        // Duplicate names collapse to one, and at most five suggestions are
                        // returned.
                        testPointSuggestions = testPointSuggestions.Distinct().Take(5).ToList();
                    }
                }

                JsonResult result = Json(new { Suggestions = testPointSuggestions }, JsonRequestBehavior.AllowGet);
                // Lifts the JSON length limit exactly as in GetSearchSuggestion.
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateTAllestPointsToGrid");
                return Json(new { ErrorMessage = errorMessage });
            }
        }

        /// <summary>
        /// Description :To Convert Sample Plan Test Point Model To Test Point Model
        /// </summary>
        /// <param name="samplePlanTestPoints">sample plan Test Points</param>
        /// <returns>List containing Test Point Model</returns>
        private List<TestPointModel> ConvertSamplePlanTstPtModelToTestPtModel(List<SamplePlanTestPointModel> samplePlanTestPoints)
        {
            // A null or empty input gives an empty list, never null, so callers can iterate the
            // result without checking.
            List<TestPointModel> testPoints = new List<TestPointModel>();
            if (samplePlanTestPoints != null && samplePlanTestPoints.Count > 0)
            {
                // Each source item maps to exactly one new TestPointModel in the same order, so
                // the output count equals the input count.
                for (int index = 0; index < samplePlanTestPoints.Count; index++)
                {
                    TestPointModel eachTestPoint = new TestPointModel();
                    eachTestPoint.TestPointId = samplePlanTestPoints[index].TestPointId;
                    eachTestPoint.TestPointName = samplePlanTestPoints[index].TestPointName;
                    eachTestPoint.Description = samplePlanTestPoints[index].Description;
                    // The location fields change names here: TestPointLocationId becomes
                    // LocationId and TestPointLocationName becomes LocationName.
                    eachTestPoint.LocationId = samplePlanTestPoints[index].TestPointLocationId;
                    eachTestPoint.LocationName = samplePlanTestPoints[index].TestPointLocationName;
                    eachTestPoint.Order = samplePlanTestPoints[index].Order;
                    eachTestPoint.LocationStatus = samplePlanTestPoints[index].LocationStatus;
                    eachTestPoint.HierarchicalLocationName = samplePlanTestPoints[index].HierarchicalLocationName;
                    eachTestPoint.SamplePlanName = samplePlanTestPoints[index].SamplePlanName;
                    testPoints.Add(eachTestPoint);
                }
            }

            return testPoints;
        }

        /// <summary>
        /// Description : To reset the session TestPointResult
        /// </summary>
        /// <returns>List containing success message</returns>
        public JsonResult ResetSession()
        {
            // Exactly one of the two messages ends up non-empty, depending on whether the body ran
            // to the end.
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                // A full reset: the whole SamplePlanDetails container and the assigned-user ids
                // are dropped, along with the selected test point list.
                // CancelSavedSamplePlanDataInMemory, by contrast, only empties the container's
                // SamplePlanModel.
                this.Session["SP_SelectedTestPointResult"] = null;
                Session["SamplePlanDetails"] = null;
                Session["Sp_AssignedUsers"] = null;
                // These TempData keys are the ones PopulateDetailsOfSamplePlan also clears before
                // it loads a plan.
                TempData["SamplePlan"] = null;
                TempData["IsSamplePlanToEdit"] = null;
                TempData["TestPlanID"] = null;
                // The plan name goes back to the shared default and the description to none.
                ViewBag.PlanName = CommonFunctions.DefaultPlanName;
                ViewBag.PlanDesc = null;
                successMessage = "Sucessfully Reset!";
            }
            catch (FaultException exception)
            {
                // A service fault's message is passed through as is; any other exception goes
                // through LogException first.
                errorMessage = exception.Message;
            }
            catch (Exception exception)
            {
                errorMessage = CommonFunctions.LogException(exception, "SamplePlanController.ResetSession");
            }

            return Json(new { ErrorMessage = errorMessage, SuccessMessage = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Description : To Cancel Saved SamplePlan Data
        /// </summary>
        /// <returns>The success message</returns>
        public JsonResult CancelSavedSamplePlanDataInMemory()
        {
            // Only one of these two messages is filled, and the client can tell the outcome from
            // which one is empty.
            string successMessage = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                // The SamplePlanDetails container and the selected test point list stay in place;
                // only the loaded plan model inside the container is cleared.
                if (Session["SamplePlanDetails"] != null)
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel = null;
                }

                // Clears the same TempData keys as ResetSession, so a later load starts from
                // nothing.
                TempData["SamplePlan"] = null;
                TempData["IsSamplePlanToEdit"] = null;
                TempData["TestPlanID"] = null;
                // The success text reuses the CreateSamplePlan_Success resource.
                successMessage = Resources.CreateSamplePlan_Success;
                ViewBag.PlanName = CommonFunctions.DefaultPlanName;
                ViewBag.PlanDesc = null;
            }
            catch (FaultException exception)
            {
                // Fault messages from the service go straight to the client without logging.
                errorMessage = exception.Message;
            }
            catch (Exception exception)
            {
                errorMessage = CommonFunctions.LogException(exception, "SamplePlanController.CancelSavedSamplePlanDataInMemory");
            }

            return Json(new { ErrorMessage = errorMessage, SuccessMessage = successMessage }, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Description: To Get Newly Created TestPoints
        /// </summary>
        /// <returns> Action result</returns>
        public ActionResult GetNewlyCreatedTestPoints()
        {
            string errorMessageTestPlan = string.Empty;
            string successMessageTestPlan = string.Empty;
            // Created before the try block so the response always carries a list, even an empty
            // one when the service call fails.
            List<TestPointTestPlanModel> testPointslist = new List<TestPointTestPlanModel>();
            try
            {
                // Opens a channel to the test point service; the call below is passed the message
                // details and the current culture's name.
                ITestPointService testPointServiceChannel = ServiceHelper.GetServiceChannel<ITestPointService>();
                MessageDetail message = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                // The service items are projected field by field into TestPointTestPlanModel, the
                // type every action of this controller keeps in this session entry.
                testPointslist = (from item in testPointServiceChannel.GetNewlyCreatedTestPointDetails(message, culture.Name) select new TestPointTestPlanModel { TestPointId = item.TestPointId, TestPointName = item.TestPointName, TestPointDescription = item.Description, LocationId = item.LocationId, TestPointLocationId = item.LocationId, Status = item.Status, HierarchicalLocationName = item.HierarchicalLocationName, SamplePlanName = item.SamplePlanName, AssociatedTestTypeName = item.AssociatedTestTypeName }).ToList();
                // Set before the session merge, so a failure in the merge still sends this success
                // text along with the ErrorMessage.
                successMessageTestPlan = Resources.CreateSamplePlan_Success;

                // When no selection is cached yet, an empty list stands in, so the merge below
                // needs no null check.
                List<TestPointTestPlanModel> sessionValue = new List<TestPointTestPlanModel>();
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    sessionValue = (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"];
                }

                // The new points come first and the previously selected ones follow. Duplicates
                // are not removed, so a point that was already selected appears twice.
                testPointslist.AddRange(sessionValue);

                // The merged list replaces the cached selection; the suggestion endpoints
                // searching the selected list now see the new points too.
                Session["SP_SelectedTestPointResult"] = testPointslist;
            }
            catch (FaultException exception)
            {
                // If the service call fails, the session entry is left as it was and the response
                // carries an empty list.
                errorMessageTestPlan = exception.Message;
            }
            catch (Exception exception)
            {
                errorMessageTestPlan = CommonFunctions.LogException(exception, "SamplePlanController.GetNewlyCreatedTestPoints");
            }

            return this.Json(new { TestPoints = testPointslist, ErrorMessage = errorMessageTestPlan, SuccessMessage = successMessageTestPlan }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Description : To load the details of a sample plan into the session
        /// </summary>
        /// <param name="samplePlanId">sample plan id</param>
        /// <returns>The success or error message</returns>
        [HttpPost]
        public JsonResult PopulateDetailsOfSamplePlan(int samplePlanId)
        {
            string errorMessagSamplePlan = string.Empty;
            string successMessageSamplePlan = string.Empty;
            // The logged-in user is read outside the try block. If none is stored, user is null,
            // and the first use below throws a NullReferenceException that the catch block
            // reports.
            UserModel user = (UserModel)Session["LoggedInUser"];

            try
            {
                // Remembers which plan was opened, under its own session key.
                this.Session["SamplePlanIdForBackButton"] = samplePlanId;
                if (Session["SamplePlanDetails"] != null)
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel = null;
                }

                // These TempData entries are cleared first, so the Peek below finds null and the
                // plan details are always fetched from the service.
                TempData["SamplePlan"] = null;
                TempData["IsSamplePlanToEdit"] = null;
                TempData["TestPlanID"] = null;
                // Message details and the culture name are passed to the service call, along with
                // the user's organization time zone.
                MessageDetail message = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                ISamplePlanService samplePlanService = ServiceHelper.GetServiceChannel<ISamplePlanService>();
                if (TempData.Peek("SamplePlan") == null)
                {
                    // The fetched plan is stored in TempData, and Peek then reads it without
                    // marking it for removal at the end of the request.
                    TempData["SamplePlan"] = samplePlanService.GetSamplePlanDetails(message, culture.Name, user.OrganizationConfiguration.TimezoneName, samplePlanId);
                }
                else if (((ListSamplePlanModel)TempData.Peek("SamplePlan")).TestPlanId != samplePlanId)
                {
                    TempData["SamplePlan"] = samplePlanService.GetSamplePlanDetails(message, culture.Name, user.OrganizationConfiguration.TimezoneName, samplePlanId);
                }

                // The existing details container is reused when present; otherwise a new one is
                // created, so the SamplePlanModel assignment always has a target.
                if ((StaticSessionDataDetails)Session["SamplePlanDetails"] != null)
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel = (ListSamplePlanModel)TempData.Peek("SamplePlan");
                }
                else
                {
                    Session["SamplePlanDetails"] = new StaticSessionDataDetails();
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel = (ListSamplePlanModel)TempData.Peek("SamplePlan");
                }

                // Caches the ids of the plan's assigned users. A null AssignedUsers collection
                // throws here and the catch block reports it.
                Session["Sp_AssignedUsers"] = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.AssignedUsers.Select(x => x.UserId).ToList();

                ViewBag.Title = Resources.SamplePlan_Management;
                // A plain "success" literal, unlike the resource text the other actions send back.
                successMessageSamplePlan = "success";
            }
            catch (FaultException exception)
            {
                // Service faults are returned as plain text; other exceptions are logged and the
                // logged message is returned.
                errorMessagSamplePlan = exception.Message;
            }
            catch (Exception exception)
            {
                errorMessagSamplePlan = CommonFunctions.LogException(exception, "SamplePlanController.PopulateDetailsOfSamplePlan");
            }

            // The payload carries only the two messages; the plan itself stays in Session and
            // TempData for later requests.
            return this.Json(new { ErrorMessage = errorMessagSamplePlan, SuccessMessage = successMessageSamplePlan }, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
