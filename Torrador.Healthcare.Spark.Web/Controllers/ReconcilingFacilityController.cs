/*
 * Serves the facility reconciliation page and its AJAX endpoints, which forward requests to the
 * reconciling facility WCF service along with the current culture name.
 * GetTesttypesForReconciledFacility asks the service for test type values for the posted
 * locations, stores the resulting list in session under ReconciledFaciltyDetails, and reports
 * which locations need their criteria changed. One of the two save actions then reads that same
 * session list, may apply posted thresholds to it, and sends it to the service upgrade call. It
 * also records the boolean outcome in session under ReconciledFaciltyDone, so the test type
 * request must come first in the same session. A separate action renders an explanatory PNG with
 * localized labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
#pragma warning disable SA1650 // Element documentation must be spelled correctly
namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// Reconciling Facility Controller.
    /// </summary>
    [SessionFilter]
    public class ReconcilingFacilityController : BaseController
    {
        /// <summary>
        /// View.
        /// </summary>
        /// <returns>view.</returns>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Get the building values.
        /// </summary>
        /// <returns>The buildings.</returns>
        public ActionResult GetBuildings()
        {
            string message = string.Empty;
            List<KeyValuePair<int, string>> buildings = new List<KeyValuePair<int, string>>();
            try
            {
                //// Create WCF client for calling reconciling facility service methods
                IReconcilingFacilityService facilityClient = ServiceHelper.GetServiceChannel<IReconcilingFacilityService>();
                // A fresh message detail built with false and the culture name go with each
                // service call in this controller.
                MessageDetail locationModel = CommonFunctions.GetMessageDetailInstance(false);
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                // The service returns pairs of integer keys and string values, which are put into
                // a list and serialised as a JSON array.
                buildings = facilityClient.GetBuildings(locationModel, culture.Name).ToList();
                return Json(buildings);
            }
            catch (Exception exception)
            {
                message = CommonFunctions.LogException(exception, "LocationController.GetBuildings");
                // On failure the response is an object with statusMessage rather than an array, so
                // the caller has to check which shape it received.
                return Json(new { statusMessage = message });
            }
        }

        /// <summary>
        /// Gets the testtypes for reconciled facility.
        /// </summary>
        /// <param name="locations">The locations.</param>
        /// <returns> Json for testtype for reconciled facility.</returns>
        [HttpPost]
        public ActionResult GetTesttypesForReconciledFacility(List<ReconcilingFacilityModel> locations)
        {
            string message = string.Empty;
            try
            {
                MessageDetail locationModel = CommonFunctions.GetMessageDetailInstance(false);
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                //// Create WCF client for calling reconciling facility service methods
                IReconcilingFacilityService facilityClient = ServiceHelper.GetServiceChannel<IReconcilingFacilityService>();
                List<ReconcilingFacilityModel> facilityDetails = facilityClient.GetTestTypeValuesForNewLocations(locationModel, culture.Name, locations);
                // The list is cached so the later save actions can send it back to the service
                // without the client posting it again; both save actions read this key.
                Session["ReconciledFaciltyDetails"] = facilityDetails;
                var criteriaChangeRequired = false;
                List<KeyValuePair<string, List<string>>> tempdata = new List<KeyValuePair<string, List<string>>>();
                foreach (var location in facilityDetails)
                {
                    // The OR makes the flag true if at least one location needs a criteria change.
                    // For example, three locations with only the second flagged give true and one
                    // tempdata entry, pairing that location's name with its
                    // TestTypesToChangeCriteria.
                    criteriaChangeRequired |= location.CriteriaChangeRequired;
                    if (location.CriteriaChangeRequired)
                    {
                        tempdata.Add(new KeyValuePair<string, List<string>>(location.LocationName, location.TestTypesToChangeCriteria));
                    }
                }

                // With an empty result, testTypes is an empty array and criteriaChangeRequired
                // stays false.
                return Json(new { testTypes = tempdata, criteriaChangeRequired = criteriaChangeRequired }, System.Web.Mvc.JsonRequestBehavior.AllowGet);
            }
            catch (Exception exception)
            {
                message = CommonFunctions.LogException(exception, "ReconcilingFacilityController.GetTesttypesForReconciledFacility");
                // If the service call itself threw, the session key keeps whatever value it held
                // before.
                return Json(new { statusMessage = message });
            }
        }

        /// <summary>
        /// Saves the reconciled facility.
        /// </summary>
        /// <returns>Save the facility.</returns>
        [HttpPost]
        public ActionResult SaveReconciledFacility()
        {
            string message = string.Empty;
            try
            {
                MessageDetail locationModel = CommonFunctions.GetMessageDetailInstance(false);
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                //// Create WCF client for calling reconciling facility service methods
                IReconcilingFacilityService facilityClient = ServiceHelper.GetServiceChannel<IReconcilingFacilityService>();
                // Reads the list cached by GetTesttypesForReconciledFacility; if that action has
                // not run in this session, the cast yields null and null is what the service
                // receives.
                List<ReconcilingFacilityModel> clientFacilityDetails = (List<ReconcilingFacilityModel>)Session["ReconciledFaciltyDetails"];
                // The localised Location label is passed to the service as the facility name text.
                string facilityNameText = Resources.Location;
                var result = facilityClient.UpgradeWithNewLocationData(locationModel, culture.Name, facilityNameText, clientFacilityDetails);
                // The service result is stored so the session records whether reconciliation
                // succeeded, and saveAsSuccess sends the same value to the client.
                if (result)
                {
                    Session["ReconciledFaciltyDone"] = true;
                }
                else
                {
                    Session["ReconciledFaciltyDone"] = false;
                }

                return Json(new { saveAsSuccess = result });
            }
            catch (Exception exception)
            {
                message = CommonFunctions.LogException(exception, "ReconcilingFacilityController.SaveReconciledFacility");
                // An exception leaves ReconciledFaciltyDone unchanged.
                return Json(new { statusMessage = message });
            }
        }

        /// <summary>
        /// Updates the facility with test type details.
        /// </summary>
        /// <param name="facilityModels">The facility models.</param>
        /// <returns>Update the facility with test type.</returns>
        [HttpPost]
        public ActionResult SaveFacilityWithTestTypeDetails(List<ReconcilingFacilityModel> facilityModels)
        {
            string message = string.Empty;
            try
            {
                MessageDetail locationModel = CommonFunctions.GetMessageDetailInstance(false);
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                //// Create WCF client for calling reconciling facility service methods
                IReconcilingFacilityService facilityClient = ServiceHelper.GetServiceChannel<IReconcilingFacilityService>();
                // This is the same session list that SaveReconciledFacility sends, but here it is
                // edited before the upgrade call.
                List<ReconcilingFacilityModel> clientFacilityDetails = (List<ReconcilingFacilityModel>)Session["ReconciledFaciltyDetails"];
                foreach (var record in facilityModels)
                {
                    // Each posted record is matched to a cached location by exact LocationName. A
                    // name that is not in the cache gives null, so the inner loop throws, and the
                    // catch turns that into a statusMessage.
                    ReconcilingFacilityModel location = clientFacilityDetails.Where(x => x.LocationName == record.LocationName).FirstOrDefault();
                    foreach (var testmethod in record.TestTypes)
                    {
                        // A cached test type matches when either its ShortName or its
                        // TestMethodName equals the posted TestMethodName, so the client may send
                        // either form; the first match wins.
                        OrganizationTestMethodMasterModel testType = location.TestTypes.Where(y => (y.ShortName == testmethod.TestMethodName || y.TestMethodName == testmethod.TestMethodName)).FirstOrDefault();
                        // Only the pass threshold, fail threshold and threshold type are copied;
                        // other posted fields are ignored.
                        testType.PassThreshold = testmethod.PassThreshold;
                        testType.FailThreshold = testmethod.FailThreshold;
                        testType.ThresholdType = testmethod.ThresholdType;
                    }
                }

                string facilityNameText = Resources.Location;
                // The upgrade runs once, after all edits, so a lookup failure partway through the
                // loops sends nothing to the service.
                var result = facilityClient.UpgradeWithNewLocationData(locationModel, culture.Name, facilityNameText, clientFacilityDetails);
                if (result)
                {
                    Session["ReconciledFaciltyDone"] = true;
                }
                else
                {
                    Session["ReconciledFaciltyDone"] = false;
                }

                return Json(new { saveAsSuccess = result });
            }
            catch (Exception exception)
            {
                message = CommonFunctions.LogException(exception, "ReconcilingFacilityController.SaveFacilityWithTestTypeDetails");
                return Json(new { statusMessage = message });
            }
        }

        /// <summary>
        /// Loads the location optimization image.
        /// </summary>
        /// <returns>The location image as PNG.</returns>
        public FileContentResult LoadLocationOptimizationImage()
        {
            try
            {
                // Path.Combine with one argument returns the mapped path unchanged. A missing or
                // unreadable file throws and ends in the null return below.
                Image baseimage = Image.FromFile(Path.Combine(this.Server.MapPath("/Images/location_group.jpg")));
                using (Graphics graph = Graphics.FromImage(baseimage))
                {
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Center;
                    // Centering on both axes makes each Point the middle of its text, not its
                    // top-left corner.
                    stringFormat.LineAlignment = StringAlignment.Center;
                    Font fontHeading = new Font("3MCircularTT-Bold", 14, FontStyle.Bold, GraphicsUnit.Pixel);
                    // Sizes are in pixels, so text size is fixed relative to the base image's
                    // pixels.
                    Font fontContent = new Font("3MCircularTT-Book", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    // Both brushes use the same colour, parsed from an HTML hex string.
                    SolidBrush solidBrushHeading = new SolidBrush(ColorTranslator.FromHtml("#323234"));
                    SolidBrush solidBrushContent = new SolidBrush(ColorTranslator.FromHtml("#323234"));
                    string locationText = Resources.Location;
                    // Each of the first two example resources must contain a comma. The part
                    // before it is drawn with the comma added back, and the part after is drawn 20
                    // pixels lower; for example, "A,B" draws "A," at y 265 and "B" at y 285 under
                    // Location 1. Without a comma, index 1 throws and the method returns null.
                    string location1Example1 = Resources.LocationExample_1.Split(',')[0];
                    string location1Example2 = Resources.LocationExample_1.Split(',')[1];
                    string location2Example1 = Resources.LocationExample_2.Split(',')[0];
                    string location2Example2 = Resources.LocationExample_2.Split(',')[1];
                    // Each heading is the localised Location label followed by 1, 2 or 3. The
                    // first column is centred at x 75, the other two at x 430.
                    graph.DrawString($"{locationText} 1", fontHeading, solidBrushHeading, new Point(75, 125), stringFormat);
                    graph.DrawString($"{location1Example1},", fontContent, solidBrushContent, new Point(75, 265), stringFormat);
                    graph.DrawString($"{location1Example2}", fontContent, solidBrushContent, new Point(75, 285), stringFormat);
                    graph.DrawString($"{locationText} 2", fontHeading, solidBrushHeading, new Point(430, 35), stringFormat);
                    graph.DrawString($"{location2Example1},", fontContent, solidBrushContent, new Point(430, 175), stringFormat);
                    graph.DrawString($"{location2Example2}", fontContent, solidBrushContent, new Point(430, 195), stringFormat);
                    graph.DrawString($"{locationText} 3", fontHeading, solidBrushHeading, new Point(430, 290), stringFormat);
                    // The third example is drawn whole, without splitting.
                    graph.DrawString(Resources.LocationExample_3, fontContent, solidBrushContent, new Point(430, 430), stringFormat);
                }

                MemoryStream memoryStream = new MemoryStream();
                // The JPEG base is re-encoded as PNG to match the declared content type.
                baseimage.Save(memoryStream, ImageFormat.Png);
                return File(memoryStream.ToArray(), "image/png");
            }
            catch (Exception exception)
            {
                CommonFunctions.LogException(exception, "ReconcilingFacilityController.LoadLocationOptimizationImage");
                // On any failure the error is logged and the action returns null instead of an
                // image.
                return null;
            }
        }
    }
}
