/*
 * Two POST actions keep an in-progress sample plan in session state, under the
 * StaticSessionDataDetails object stored at "SamplePlanDetails". SaveSamplePlanDataInMemory turns
 * posted test point ids into ordered plan entries and merges them into the session plan model. It
 * then copies the posted plan fields onto that model and asks the service whether the plan name is
 * unique. PopulateAllTestPointsToGrid loads every available test point from the service in batches
 * on the first call and caches them in session. On each call it filters and sorts that list, drops
 * points already in the plan, applies the search text and returns one page as JSON.
 */
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    [SessionFilter]
    public partial class SamplePlanController : BaseController
    {
        /// <summary>
        /// this method is to save the selected  test points data in memory
        /// </summary>
        /// <param name="testPointsInPlan">list testpoints</param>
        /// <returns>JsonResult</returns>
        [HttpPost]
        public JsonResult SaveSamplePlanDataInMemory(List<int> testPointsInPlan, [Bind(Include = "TestPlanTypeId,TestPlanVersion,TestPlanName,TestPlanDescription,TestPlanStatus,IsCurrent,IsPlanNameInvalid")]ListSamplePlanModel samplePlanModelToSave)
        {
            // Only one of these two strings is filled in the reply, because the success message is
            // assigned as the last step of the try block and the error message only in a catch.
            string message = string.Empty;
            string errorMessage = string.Empty;
            ListSamplePlanModel existingsamplePlan = new ListSamplePlanModel();
            ListSamplePlanModel samplePlan = new ListSamplePlanModel();
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            try
            {
                // Without a selection list in session, testpointDetails stays empty, so only
                // posted ids that can be matched against it produce entries.
                if (Session["SP_SelectedTestPointResult"] != null)
                {
                    testpointDetails =
                      (List<TestPointTestPlanModel>)Session["SP_SelectedTestPointResult"];
                }
                // When the client posts no ids, every test point in the session selection is kept,
                // in the order it is stored there.
                if (testPointsInPlan == null || testPointsInPlan.Count == 0)
                {
                    testPointsInPlan = new List<int>();
                    testpointDetails.ForEach(x =>
                    {
                        testPointsInPlan.Add(x.TestPointId);
                    });
                }
                ISamplePlanService objSamplePlan = ServiceHelper.GetServiceChannel<ISamplePlanService>();

                MessageDetail objMessageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                List<SamplePlanTestPointModel> samplePlantestPointModelList = new List<SamplePlanTestPointModel>();
                if (testPointsInPlan != null && testPointsInPlan.Count > 0)
                {
                    // Order is 1-based from the position in the posted list: ids [12, 7, 30] give
                    // Order 1, 2 and 3. A posted id missing from the session selection leaves
                    // testPoint null, and the property read then throws into the general catch.
                    for (int tP = 0; tP < testPointsInPlan.Count; tP++)
                    {
                        var testPoint = testpointDetails.FirstOrDefault(ex =>
                     ex.TestPointId == testPointsInPlan[tP]);
                        SamplePlanTestPointModel selectedTestPoint = new SamplePlanTestPointModel();
                        selectedTestPoint.TestPointId = testPoint.TestPointId;
                        selectedTestPoint.Order = tP + 1;
                        selectedTestPoint.IsRandom = false;
                        selectedTestPoint.TestPointName = testPoint.TestPointName;
                        selectedTestPoint.HierarchicalLocationName = testPoint.HierarchicalLocationName;
                        selectedTestPoint.TestPointLocationId = testPoint.LocationId;
                        selectedTestPoint.PlantId = testPoint.PlantId;
                        selectedTestPoint.PlantName = testPoint.PlantName;
                        samplePlantestPointModelList.Add(selectedTestPoint);
                    }
                }
                // This assumes "SamplePlanDetails" is already in session, since a missing entry
                // makes the cast result null and throws. On the first save the empty model becomes
                // the plan and takes the new list as is.
                if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel == null)
                {
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel = existingsamplePlan;
                    ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints = samplePlantestPointModelList;
                }
                else
                {
                    // Merging keeps the existing in-memory entries, so fields such as IsRandom
                    // survive. Only their Order is refreshed; ids no longer posted are removed and
                    // new ids are appended.
                    if (((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints != null)
                    {
                        List<SamplePlanTestPointModel> testPointsListInMemory = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints;
                        // Both difference lists are built before the in-memory list changes.
                        // Example: memory {1,2,3} and posted {2,3,4} give removeTp {1} and addTp
                        // {4}, while 2 and 3 get their new Order.
                        List<SamplePlanTestPointModel> removeTp = testPointsListInMemory.Where(tpInMemory => samplePlantestPointModelList.Exists(tp => tp.TestPointId == tpInMemory.TestPointId) == false).ToList();
                        List<SamplePlanTestPointModel> addTp = samplePlantestPointModelList.Where(tp => testPointsListInMemory.Exists(tpInMemory => tpInMemory.TestPointId == tp.TestPointId) == false).ToList();

                        // Every in-memory entry with a matching id takes the posted position,
                        // including duplicates of the same id.
                        foreach (var testPoint in samplePlantestPointModelList)
                        {
                            ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.Where(tpInMemory => tpInMemory.TestPointId == testPoint.TestPointId).ToList()
                                .ForEach(expression =>
                                {
                                    expression.Order = testPoint.Order;
                                });
                        }

                        foreach (var item in addTp)
                        {
                            // Newly added entries always start as non-random.
                            item.IsRandom = false;
                            ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.Add(item);
                        }
                        // removeTp holds only entries already in memory that were not posted, so
                        // the appends above do not change what is removed here.
                        foreach (var tpItem in removeTp)
                        {
                            ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints.Remove(tpItem);
                        }
                    }
                    else
                    {
                        ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints = samplePlantestPointModelList;
                    }
                }
                ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanName = samplePlanModelToSave.TestPlanName;
                ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanDescription = samplePlanModelToSave.TestPlanDescription;
                ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.IsPlanNameInvalid = samplePlanModelToSave.IsPlanNameInvalid;
                // samplePlan references the session model itself, so every assignment below
                // changes the stored plan directly.
                samplePlan = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel;
                samplePlan.TestPlanId = ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPlanId;
                // All four timestamps are reset to the current UTC time on every save, not only on
                // creation.
                samplePlan.CreatedDate = DateTime.UtcNow;
                samplePlan.LastEditDate = DateTime.UtcNow;
                samplePlan.LastSyncDate = DateTime.UtcNow;
                samplePlan.NextScheduledDate = DateTime.UtcNow;
                samplePlan.TestPlanStatus = samplePlanModelToSave.TestPlanStatus;
                samplePlan.IsCurrent = samplePlanModelToSave.IsCurrent;
                samplePlan.TestPlanVersion = samplePlanModelToSave.TestPlanVersion;
                samplePlan.TestPlanTypeId = samplePlanModelToSave.TestPlanTypeId;
                samplePlan.Locations = null;
                // Counts the entries flagged random after the merge.
                short randomTestPointCount = Convert.ToInt16(samplePlan.TestPoints.Count(x => (x.IsRandom == true)));
                short storedRandomPointCount = samplePlan.RandomPointCount;
                // The stored count is only lowered, never raised, and is set to one less than the
                // random entries, with a floor of zero. Three random entries against a stored 5
                // give 2, and one random against 1 gives 0. Four random against a stored 2 leaves
                // 2 unchanged.
                if (randomTestPointCount <= storedRandomPointCount)
                {
                    samplePlan.RandomPointCount = Convert.ToInt16(randomTestPointCount <= 1 ? 0 : randomTestPointCount - 1);
                }

                // The plant passed is that of the first posted entry. An empty list makes
                // FirstOrDefault null and throws, so no success message is sent. The call's return
                // value is not read here.
                objSamplePlan.IsTestPlanNameUnique(objMessageDetail, culture.Name, samplePlan.TestPlanId, samplePlan.TestPlanName, samplePlantestPointModelList.FirstOrDefault().PlantId);

                message = Resources.CreateSamplePlan_Success;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                // Service faults pass their message straight to the client. Any other exception is
                // logged, and the text LogException returns is sent instead.
                errorMessage = fex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.SaveSamplePlanDataInMemory");
            }

            // DenyGet makes the JSON reply available to POST requests only.
            return Json(new { ErrorMsg = errorMessage, SuccessMsg = message }, JsonRequestBehavior.DenyGet);
        }

        /// <summary>
        /// This method is to populate the Test points to fill the grid in create sample plan page.
        /// </summary>
        /// <param name="isFirstTime">indicates if this the first time we are opeinig the create sample plan page</param>
        /// <returns>test points list</returns>
        [HttpPost]
        public ActionResult PopulateAllTestPointsToGrid(bool isFirstTime, PageModel pageModel)
        {
            string errorMessage = string.Empty;
            List<TestPointTestPlanModel> testpointDetails = new List<TestPointTestPlanModel>();
            List<SamplePlanTestPointModel> samplePlanTestPoints = new List<SamplePlanTestPointModel>();
            List<TestPointTestPlanModel> testPointsToCreateGrid = new List<TestPointTestPlanModel>();
            int[] locationPlantArray = null;
            try
            {
                MessageDetail objMessageDetail = CommonFunctions.GetMessageDetailInstance(false);
                CultureInfo culture = CultureInfo.CurrentCulture;
                // The logged-in user must already be in session, since its DashboardFilter is read
                // without a null check on the user.
                UserModel loggedInuser = (UserModel)Session["LoggedInUser"];

                int count;
                ITestPointService objTestPointService =
                    ServiceHelper.GetServiceChannel<ITestPointService>();
                // The first call clears the cache and rebuilds it from the service; later calls
                // work only from the cached list.
                if (isFirstTime)
                {
                    Session["SP_TestPointResult"] = null;
                    int loopSize = Constants.testPointPerServiceCall;
                    if (loggedInuser.DashboardFilter != null && loggedInuser.DashboardFilter.LocationPlantArray != null && loggedInuser.DashboardFilter.LocationPlantArray.Count() > 0)
                    {
                        // Zero values are dropped from the dashboard's plant filter. With no
                        // dashboard filter, the array stays null and is passed to the service that
                        // way.
                        locationPlantArray = loggedInuser.DashboardFilter.LocationPlantArray.Where(val => val != 0).ToArray();
                    }

                    // The count call takes no plant filter, and it decides how many batches are
                    // fetched. For a count of 2500 and a batch size of 1000, loopCount is 3 and
                    // pages 1 to 3 are requested.
                    count = objTestPointService.GetTestPointCountForSamplePlan(objMessageDetail, culture.Name);
                    double loopCount = Math.Ceiling((double)count / loopSize);
                    for (int i = 1; i <= loopCount; i++)
                    {
                        // Each batch is combined with the batches already accumulated in session
                        // and stored back unsorted. The local list is then sorted by Status and
                        // name, so only the final iteration's sorted result survives.
                        testpointDetails = objTestPointService.GetTestPointsListForTestPlan(objMessageDetail, culture.Name, i, loopSize, locationPlantArray);
                        if (Session["SP_TestPointResult"] != null)
                        {
                            testpointDetails.AddRange((List<TestPointTestPlanModel>)Session["SP_TestPointResult"]);
                        }

                        Session["SP_TestPointResult"] = testpointDetails;
                        testpointDetails =
                            testpointDetails.OrderBy(ex =>
                            ex.Status).ThenBy(ex =>
                            ex.TestPointName).ToList();
                    }

                    // A separate copy of the full sorted list is kept, so later changes to the
                    // cache do not alter it. count then becomes the number actually loaded.
                    Session["SP_AllAvailableTP"] = new List<TestPointTestPlanModel>(testpointDetails);
                    count = testpointDetails.Count();
                }
                else
                {
                    // count is the cached total before any location filter. It is overwritten
                    // below only when plan entries are removed.
                    testpointDetails = (List<TestPointTestPlanModel>)Session["SP_TestPointResult"];
                    count = testpointDetails.Count();
                    if (testpointDetails.Count() > 0)
                    {
                        // The location filter applies only to the list shown, not to the cache,
                        // unless the plan branch below stores the filtered list back.
                        if (pageModel.LocationID != null && pageModel.LocationID.Count() > 0)
                        {
                            testpointDetails =
                          testpointDetails.Where(tp => pageModel.LocationID.Contains(tp.LocationId)).ToList();
                        }

                        // to sort the records on test points
                        if (pageModel.Sorting == "Desc")
                        {
                            testpointDetails =
                          testpointDetails.OrderByDescending(ex =>
                          ex.TestPointName).ToList();
                        }
                        else
                        {
                            testpointDetails =
                           testpointDetails.OrderBy(ex =>
                           ex.TestPointName).ToList();
                        }
                    }
                }

                // Plan entries are removed from the available list only while no selection list is
                // in session and a plan model exists.
                if (Session["SP_SelectedTestPointResult"] == null
                && ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel != null)
                {
                    samplePlanTestPoints =
                        ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints;

                    // Update the plant from the list to be displayed in the selected list
                    if (samplePlanTestPoints != null && samplePlanTestPoints.Count > 0)
                    {
                        // Each plan entry takes the PlantName of the first available point that
                        // matches by id, or by name plus location. With no match, PlantName
                        // becomes null.
                        samplePlanTestPoints.AsParallel().Each(selectedTestPoint =>
                        {
                            selectedTestPoint.PlantName =
                            testpointDetails.Where(allTP =>
                            allTP.TestPointId == selectedTestPoint.TestPointId ||
                            (allTP.TestPointName == selectedTestPoint.TestPointName && allTP.LocationId == selectedTestPoint.TestPointLocationId)).Select(tp => tp.PlantName).FirstOrDefault();
                        });

                        ((StaticSessionDataDetails)Session["SamplePlanDetails"]).SamplePlanModel.TestPoints = samplePlanTestPoints;

                        // These are the plants the plan already uses.
                        List<int> selectedTPPlantIds = new List<int>();
                        selectedTPPlantIds =
                            samplePlanTestPoints.Select(tp => tp.PlantId).Distinct().ToList();
                        // Points already in the plan are removed by the same id or
                        // name-plus-location rule. Points from plants the plan does not use are
                        // dropped too, so a plan using plant 4 is offered only plant 4 points.
                        testpointDetails =
                            testpointDetails.Where(allTP =>
                            samplePlanTestPoints.Exists(tp => tp.TestPointId == allTP.TestPointId ||
                            (tp.TestPointName == allTP.TestPointName && tp.TestPointLocationId == allTP.LocationId)) == false).ToList();
                        testpointDetails.Where(x => !selectedTPPlantIds.Contains(x.PlantId)).ToList().ForEach(x =>
                        {
                            testpointDetails.Remove(x);
                        });
                        // The cache is overwritten with this reduced list, including any location
                        // filter applied above, so later calls start from it.
                        Session["SP_TestPointResult"] = testpointDetails;
                        testpointDetails = testpointDetails.ToList();
                        testPointsToCreateGrid = testpointDetails;
                    }
                    else
                    {
                        testpointDetails = testpointDetails.ToList();
                        testPointsToCreateGrid = testpointDetails;
                    }

                    // The total reported to the grid becomes the number of points still available.
                    count = testpointDetails.Count();
                }
                else
                {
                    testpointDetails = testpointDetails.ToList();
                    if (testpointDetails != null)
                    {
                        testPointsToCreateGrid = testpointDetails;
                    }
                }

                // search the Record
                if (string.IsNullOrEmpty(pageModel.SearchText) == false)
                {
                    // The search compares whole names, ignoring case, so partial text matches
                    // nothing.
                    testPointsToCreateGrid = testPointsToCreateGrid.Where(r => r.TestPointName.Equals(pageModel.SearchText, StringComparison.OrdinalIgnoreCase)).ToList();
                }

                bool disableTestPointSelction = false;

                // If all the testpoints belong to same plant
                if (testPointsToCreateGrid.Select(ex =>
                ex.PlantId).Distinct().Count() == 1)
                {
                    disableTestPointSelction = true;
                }

                var recordCount = testPointsToCreateGrid.Count();
                // More than 4000 rows switches to the large-data page size.
                if (recordCount > 4000)
                {
                    pageModel.PageSize = Constants.PageSizeForLargeData;
                }
                else
                {
                    pageModel.PageSize = Constants.PageSize;
                }

                int take = pageModel.PageSize;
                // A page size of zero returns the whole list as one page.
                take = (take == 0 ? testPointsToCreateGrid.Count() : pageModel.PageSize);
                int page = pageModel.PageNumber;
                // Page 0 is treated as page 1, and a page past the end is clamped to the last one.
                // With 25 rows and a page size of 10, pageCount is 3, so a request for page 5
                // becomes page 3, skips 20 and returns 5 rows.
                page = (page == 0 ? 1 : pageModel.PageNumber);
                double pageCount =
                    Math.Ceiling(
                    (double)testPointsToCreateGrid.Count() / take);

                if (pageCount < page)
                {
                    page = (int)pageCount;
                }

                // With no rows, pageCount and page are 0, so skip is negative; Skip treats that as
                // zero and returns the empty list.
                int skip = (page - 1) * take;

                testPointsToCreateGrid = testPointsToCreateGrid.Skip(skip).Take(take).ToList();

                // totalcount is the cached or remaining total before searching. recordCount is the
                // number after the search but before paging.
                JsonResult resultResponse = Json(new { data = testPointsToCreateGrid, pagecount = pageCount, page, totalcount = count, recordCount = recordCount, pageSize = take, disableTestPoints = disableTestPointSelction }, JsonRequestBehavior.DenyGet);
                // The serializer limit is raised well above its default so that large pages can be
                // returned.
                resultResponse.MaxJsonLength = 2147483644;
                return resultResponse;
            }
            catch (Exception ex)
            {
                // Errors come back under a Result field, unlike the data fields of a successful
                // reply.
                errorMessage = CommonFunctions.LogException(ex, "SamplePlanController.PopulateTAllestPointsToGrid");
                return Json(new { Result = errorMessage });
            }
        }
    }
}
