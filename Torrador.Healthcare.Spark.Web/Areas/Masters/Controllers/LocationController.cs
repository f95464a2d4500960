/*
 * Serves the screens that build and edit an organisation's location tree and its named levels,
 * keeping the working copy in session state between requests. Load actions fetch flat location and
 * level lists from ILocationService, store them in session, and link them into a tree through
 * ParentLocationId. Edit actions reload those lists from session, change them in memory, mark each
 * touched row with a LocationModelState, and push everything through SaveLocationHierarchy. That
 * method saves, clears the pending level audit list and reloads fresh data from the service. Most
 * edit actions end by rebuilding the user-filtered tree with GetBindableModel and returning it as
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// Each action rebuilds its working lists from session before using them, because the fields
    /// below start empty on every new controller instance; the session entries are the only state
    /// carried from one request to the next.
    /// </summary>
    [SessionFilter]
    public class LocationController : BaseController
    {
        /// <summary>
        /// Root locations of the displayed tree, each with Children filled in by
        /// GetHasChildrenValueOfLocationModel; mirrored in the LocationMasterData session entry and
        /// searched by the subtree finders further down.
        /// </summary>
        private List<LocationModel> locationMasterData = new List<LocationModel>();
        /// <summary>
        /// Flat list of every location row, including rows marked LevelDeleted and rows added but
        /// not yet stored; mirrored in the AllLocations session entry and sent whole to the service
        /// on each hierarchy save.
        /// </summary>
        private List<LocationModel> allLocations = new List<LocationModel>();
        /// <summary>
        /// Level definitions mirrored in the AllLevels session entry; the code treats a LevelId as
        /// the same number as LocationModel.Level, since DeleteLevel uses one value for both.
        /// </summary>
        private List<LocationLevelModel> allLevels = new List<LocationLevelModel>();
        /// <summary>
        /// Pending level change records collected by MakeLevelAuditTrackEntry until
        /// SaveLocationHierarchy sends them to the service and clears them.
        /// </summary>
        private List<LocationLevelAuditModel> levelAuditTrack = new List<LocationLevelAuditModel>();

        /// <summary>
        /// Set Location Data into Session
        /// </summary>
        /// <param name="data"></param>
        private void SetLocationMasterDataInSession(List<LocationModel> data)
        {
            // Overwrites whatever tree was stored before; GetLocationMasterDataFromSession reads
            // it back.
            this.Session["LocationMasterData"] = data;
        }

        /// <summary>
        /// Loads locationMasterData from session. With editLocation true and the user's
        /// configuration complete, it narrows the root list to the user's dashboard plant filter
        /// when that filter has entries, otherwise to the level-one locations the service reports
        /// as assigned to the user. Any other call returns the stored list unfiltered.
        /// </summary>
        private void GetLocationMasterDataFromSession(bool editLocation = false)
        {
            // The session user decides through IsConfigurationComplete whether filtering applies
            // at all, and supplies the dashboard filter.
            UserModel user = (UserModel)Session["LoggedInUser"];
            if (editLocation && user.IsConfigurationComplete)
            {
                List<int> levelOneLocationIdsAssignedToUser = new List<int>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

                // A failing service call is only logged, leaving the assigned id list empty; if
                // the fallback filter below is then used, it removes every root location.
                try
                {
                    ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                    // Replaces the application-wide ServicePointManager callback with one that
                    // accepts a server certificate only when the SSL policy check reports no
                    // errors; later HTTPS calls in the process use whichever callback was set
                    // last.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback =
                                                                        new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                                  {
                                      return error == System.Net.Security.SslPolicyErrors.None;
                                  });
                    // The service returns id/name pairs; only the Key (the location id) is kept
                    // for the Contains checks below.
                    levelOneLocationIdsAssignedToUser = locationService.GetLevelOneLocationsAssignedToUser(
                                                                                        messageDetail,
                                                                                        currentCulture.Name).Select(ex => ex.Key).ToList();
                }
                catch (Exception e)
                {
                    CommonFunctions.LogException(e, "LocationController.GetLocationMasterDataFromSession");
                }

                locationMasterData = (List<LocationModel>)this.Session["LocationMasterData"];
                // The dashboard filter wins over the assignment list only when it holds at least
                // one id; a null filter, a null array or an empty array falls through to the
                // assigned-location filter.
                if ((user.DashboardFilter != null) && (user.DashboardFilter.LocationPlantArray != null)
                    && (user.DashboardFilter.LocationPlantArray.Length > 0))
                {
                    // Example: stored roots 1, 2 and 5 with LocationPlantArray {2, 5} leaves roots
                    // 2 and 5; their descendants stay attached through each root's Children.
                    locationMasterData = locationMasterData.Where(loc => user.DashboardFilter.LocationPlantArray.Contains(loc.LocationId)).ToList();
                }
                else
                {
                    locationMasterData = locationMasterData.Where(loc => levelOneLocationIdsAssignedToUser.Contains(loc.LocationId)).ToList();
                }
            }
            else
            {
                // No filtering: returns exactly what was last stored, which is null when nothing
                // has been stored in this session yet.
                locationMasterData = (List<LocationModel>)this.Session["LocationMasterData"];
            }
        }

        /// <summary>
        /// Set all Locations into Session
        /// </summary>
        /// <param name="locations"></param>
        private void SetAllLocationsInSession(List<LocationModel> locations)
        {
            this.Session["AllLocations"] = locations;
        }

        /// <summary>
        /// Retrieve All Location from Session 
        /// </summary>
        private void RetrieveAllLocationsFromSession()
        {
            // Replaces the field with the session list; callers change that list in place and then
            // store it again with SetAllLocationsInSession before saving.
            allLocations = (List<LocationModel>)this.Session["AllLocations"];
        }

        /// <summary>
        /// Set all Levels into Session
        /// </summary>
        /// <param name="levels"></param>
        private void SetAllLevelsInSession(List<LocationLevelModel> levels)
        {
            this.Session["AllLevels"] = levels;
        }

        /// <summary>
        /// Retreive all levels from session
        /// </summary>
        private void RetreiveAllLevelsFromSession()
        {
            // Replaces the field with the stored level list; null if no tree page has loaded
            // levels in this session.
            allLevels = (List<LocationLevelModel>)this.Session["AllLevels"];
        }

        /// <summary>
        /// Set Levels into session for audit trail log
        /// </summary>
        /// <param name="levelAuditLog"></param>
        private void SetLevelsTrackInSession(List<LocationLevelAuditModel> levelAuditLog)
        {
            this.Session["AllLevelsAuditLog"] = levelAuditLog;
        }

        /// <summary>
        /// Retreive levels track from session
        /// </summary>
        private void RetreiveLevelsTrackFromSession()
        {
            // Sets the field to null when nothing has been logged since the last save or page
            // load; MakeLevelAuditTrackEntry handles that case by starting a new list.
            levelAuditTrack = (List<LocationLevelAuditModel>)this.Session["AllLevelsAuditLog"];
        }

        /// <summary>
        /// Returns Location Data
        /// </summary>
        /// <returns></returns>
        public ActionResult GetLocationDetails()
        {
            // Users denied the Configuration feature get the LogOn view instead of the tree; any
            // other permission level is passed to the view through ViewBag.Permission.
            var permissionLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.Configuration); if (permissionLevel == PermissionLevel.Deny) { return View("LogOn"); }; ViewBag.Permission = permissionLevel;

            List<LocationModel> rootLocations = new List<LocationModel>();
            string errorMessage = string.Empty;
            // These session entries are reset to null on each load of the tree page.
            Session["AfterUploaderror"] = null;
            Session["NG3Level"] = null;
            Session["NG3RadioButton"] = null;
            Session["IsNG3Checked"] = null;
            Session["MDBConvertedFileName"] = null;
            Session["NoSampleID"] = null;
            Session["IsALreadyConverted"] = null;
            try
            {
                CommonFunctions.RedirectToStep(4);
                // Drops level audit records left from earlier unsaved edits, since the level list
                // is reloaded from the service just below.
                Session["AllLevelsAuditLog"] = null;
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                                  {
                                      return error == System.Net.Security.SslPolicyErrors.None;
                                  });

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

                // The fresh flat list from the service replaces the field and the session copy;
                // SaveLocationHierarchy and DeleteMidOrLastLevelFacility call this action after a
                // write to refresh state in the same way.
                allLocations = locationService.GetLocationDetail(messageDetail, currentCulture.Name).ToList();

                this.SetAllLocationsInSession(allLocations);

                // A ParentLocationId of 0 marks a top-level location.
                rootLocations =
                    allLocations.FindAll(
                        delegate(LocationModel current) { return current.ParentLocationId == 0; });         // total location

                allLevels = locationService.GetLevelName(messageDetail, currentCulture.Name);              //// total 4 level from DB 

                this.SetAllLevelsInSession(allLevels);

                // Links every root to its non-deleted descendants in place, so the returned roots
                // carry the whole tree used by the view and by later session reads.
                locationMasterData = this.GetHasChildrenValueOfLocationModel(rootLocations, allLocations);

                ViewBag.locations = locationMasterData;
                this.SetLocationMasterDataInSession(locationMasterData);

                return View("LocationTreeView");
            }
            catch (Exception e)
            {
                // Any failure returns a JSON error object instead of a view, so the caller has to
                // handle both result shapes.
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetLocationDetails");
                return Json(new { Error = errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Loads the same data as GetLocationDetails for the create screen, except that once the
        /// user's configuration is complete it drops root locations not assigned to the user before
        /// the list is stored and the tree is built.
        /// </summary>
        public ActionResult AddNewLocationDetails()
        {
            if (CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.Configuration) == PermissionLevel.Deny) { return View("LogOn"); };
           
            List<LocationModel> rootLocations = new List<LocationModel>();
            List<KeyValuePair<int, string>> levelOneLocationsAssignedToUser = new List<KeyValuePair<int, string>>();
            string errorMessage = string.Empty;
            try
            {
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                                  {
                                      return error == System.Net.Security.SslPolicyErrors.None;
                                  });

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                var user = (UserModel)Session["LoggedInUser"]; ;
                allLocations = locationService.GetLocationDetail(messageDetail, currentCulture.Name);

                if (user.IsConfigurationComplete)
                {
                    levelOneLocationsAssignedToUser = locationService.GetLevelOneLocationsAssignedToUser(
                                                                                    messageDetail,
                                                                                    currentCulture.Name);
                    // Removes only roots; descendants of a removed root stay in the flat list but
                    // no longer appear in the tree, because no kept root links to them. Example:
                    // roots 1 and 2 with assigned key 1 removes location 2 only.
                    allLocations.RemoveAll(ex =>
                                ex.ParentLocationId == 0 &&
                                !levelOneLocationsAssignedToUser.Select(x => x.Key).Contains(ex.LocationId));
                }

                this.SetAllLocationsInSession(allLocations);

                rootLocations =
                    allLocations.FindAll(
                        delegate(LocationModel current) { return current.ParentLocationId == 0; });         // total location

                allLevels = locationService.GetLevelName(messageDetail, currentCulture.Name);              //// total 4 level from DB 

                this.SetAllLevelsInSession(allLevels);

                locationMasterData = GetHasChildrenValueOfLocationModel(rootLocations, allLocations);

                ViewBag.locations = locationMasterData;
                this.SetLocationMasterDataInSession(locationMasterData);

                return View("CreateLocationTree");
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetLocationDetails");
                return Json(new { Error = errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Get Location Data from Session for Searching
        /// </summary>
        /// <returns></returns>
        public ActionResult GetLocationDataFromSession(bool editLocation = false)
        {
            // Returns the stored tree, filtered by user when editLocation is true, together with
            // the stored level list; locations are not reloaded from the service here.
            string errorMessage = string.Empty;
            try
            {
                GetLocationMasterDataFromSession(editLocation);
                RetreiveAllLevelsFromSession();

                var jsonResult = (Json(new { locationMasterData = locationMasterData, allLevels = allLevels }, JsonRequestBehavior.AllowGet));
                // Raises the serializer's length limit above its default so a large tree with all
                // its nested Children does not fail serialization.
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetLocationDataFromSession");
                return Json(new { Error = errorMessage });
            }
        }

        /// <summary>
        /// Get Refreshed Tree Data
        /// </summary>
        /// <returns></returns>
        public JsonResult GetRefreshedTree()
        {
            string errorMessage = string.Empty;
            try
            {
                // Passing false skips user filtering, so the tree comes back exactly as last
                // stored.
                GetLocationMasterDataFromSession(false);

                var jsonResult = Json(

                            new
                            {
                                locationMasterData = this.locationMasterData
                            },
                            JsonRequestBehavior.AllowGet);
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetRefreshedTree");
                return Json(new { Error = errorMessage });
            }
        }

        /// <summary>
        /// Get Bindable Model
        /// </summary>
        /// <returns></returns>
        private List<LocationModel> GetBindableModel()
        {

            // Builds the tree the editor shows from the session lists: non-deleted roots, narrowed
            // for users whose organisation configuration is complete, then linked to their
            // descendants and stored back as LocationMasterData.
            this.RetrieveAllLocationsFromSession();
            this.RetreiveAllLevelsFromSession();

            // Roots marked LevelDeleted are left out, which is how a deleted top-level location
            // disappears from the returned tree.
            List<LocationModel> locationPublicHierarchy = allLocations.FindAll(
                delegate (LocationModel current) { return (current.ParentLocationId == 0 && current.State != LocationModelState.LevelDeleted); });

            var user = (UserModel)Session["LoggedInUser"];
            List<int> levelOneLocationIdsAssignedToUser = new List<int>();
            // Filtering applies only when the organisation configuration is complete; otherwise
            // every non-deleted root is kept.
            if (user.OrganizationConfiguration.IsConfigurationComplete == true)
            {

                // This service call has been added for getting level one tree
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

                // A service failure is only logged and leaves the assigned id list empty, which
                // changes the result of both branches below.
                try
                {
                    ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                    System.Net.ServicePointManager.ServerCertificateValidationCallback =
                                                                        new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                                  {
                                      return error == System.Net.Security.SslPolicyErrors.None;
                                  });
                    levelOneLocationIdsAssignedToUser = locationService.GetLevelOneLocationsAssignedToUser(
                                                                                        messageDetail,
                                                                                        currentCulture.Name).Select(ex => ex.Key).ToList();
                }
                catch (Exception e)
                {
                    CommonFunctions.LogException(e, "LocationController.GetLocationMasterDataFromSession");
                }
                // end of service call
                if ((user.DashboardFilter != null) && (user.DashboardFilter.LocationPlantArray != null)
                   && (user.DashboardFilter.LocationPlantArray.Length > 0))
                {
                    // Roots the user is not assigned to are kept alongside the dashboard plants.
                    // Example: roots 1, 2 and 3, assigned 1 and 2, plant filter {1}: the
                    // unassigned set is {3}, the union is {1, 3}, so roots 1 and 3 remain and 2 is
                    // hidden.
                    var LocationsInFirstLevelNotInAssignedPlant = locationPublicHierarchy
                            .Select(loc => loc.LocationId)
                            .ToList()
                            .Except(levelOneLocationIdsAssignedToUser).ToList();
                    locationPublicHierarchy = locationPublicHierarchy.Where(loc =>
                        user.DashboardFilter.LocationPlantArray.Union(LocationsInFirstLevelNotInAssignedPlant).Contains(loc.LocationId)).ToList();
                }
                else
                {
                    // Without a usable dashboard filter only assigned roots remain; an empty
                    // assigned list leaves no roots at all.
                    locationPublicHierarchy = locationPublicHierarchy.Where(loc => levelOneLocationIdsAssignedToUser.Contains(loc.LocationId)).ToList();
                }
            }
            // Passes the full flat list so each kept root still finds all its descendants even
            // though the roots themselves were filtered.
            List<LocationModel> locationMasterList = this.GetHasChildrenValueOfLocationModel(locationPublicHierarchy, allLocations);

            // Stored so later reads through GetLocationMasterDataFromSession, such as the subtree
            // searches in update and delete, see this same tree.
            this.SetLocationMasterDataInSession(locationMasterList);

            return locationMasterList;

        }

        /// <summary>
        /// Check and update has children property of each location in data structure
        /// </summary>
        /// <param name="locations"></param>
        /// <param name="allLocations"></param>
        /// <returns></returns>
        public List<LocationModel> GetHasChildrenValueOfLocationModel(
            List<LocationModel> locations,
            List<LocationModel> allLocations)
        {
            // Recursively attaches to each given location the rows in allLocations whose
            // ParentLocationId equals its LocationId and whose state is not LevelDeleted, then
            // descends into those children. Nodes are changed in place and the same list is
            // returned, so the result shares its objects with allLocations.
            var children = new List<LocationModel>();
            // The parameter named allLocations hides the field, so the field refreshed here is not
            // the list searched below.
            this.RetrieveAllLocationsFromSession();

            foreach (var location in locations)
            {
                // Children is reset on every visit so repeated builds do not pile up duplicates;
                // HasChildren is only set to true here and is never cleared.
                location.Children = new List<LocationModel>();
                children =
                    (allLocations.Where(delegate (LocationModel loc) { return ((loc.ParentLocationId == location.LocationId) && (loc.State != LocationModelState.LevelDeleted)); }).ToList());
                // Example: rows 1 (root), 4 (parent 1) and 9 (parent 4): root 1 gets [4], the
                // recursive call gives 4 the list [9], and 9 keeps an empty list.
                if (children.Count > 0)
                {
                    location.Children = children;
                    location.HasChildren = true;
                }
                if (children.Count > 0)
                {
                    this.GetHasChildrenValueOfLocationModel(children, allLocations);
                }
            }
            return locations;
        }

        /// <summary>
        /// Update Location Details Data
        /// </summary>
        /// <param name="locationId"></param>
        /// <param name="locationName"></param>
        /// <returns></returns>
        public JsonResult UpdateLocationData(
            int locationId,
            string locationName,
            string description,
            string countryName,
            string timeZone,
            int stateId,
            string stateName,
            int cityId,
            string cityName,
            LocationPreferenceModel locationPreference,
            int countryId)
        {
            // Renames a location and copies its address and preference fields, rewriting the
            // matching segment in the '>'-joined Description path of the location and its active
            // descendants, then saves the whole hierarchy. When the edited location is a root that
            // is also the user's primary location, its preferences are copied into the session
            // user's settings.
            bool updatedSuccessfully = false, mappedWithLuminometer = false;
            string operationSuccessful = string.Empty;
            string errorMessage = string.Empty;

            try
            {
                var userModelForValidation = (UserModel)Session["LoggedInUser"];
                this.RetrieveAllLocationsFromSession();

                // Find returns null for an id that is not in the list, and the next line then
                // throws; the catch turns that into the response's Error text.
                LocationModel modelLocation = allLocations.Find(
                        delegate (LocationModel expression) { return expression.LocationId == locationId; });
                // Holds the edited location's own Level, which selects the path segment to
                // replace: level n is segment n - 1.
                var parentOfUpdatedLocationModel = modelLocation.Level;

                // The stored tree is needed because FindLocationsToDelete walks Children links
                // from the roots; without this call locationMasterData would still be the empty
                // list from the field initialiser.
                this.GetLocationMasterDataFromSession();

                //// Update the locations and all the child locations
                foreach (LocationModel locationToUpdate in this.FindLocationsToDelete(locationMasterData, locationId))
                {
                    //Need to update the facility in Chart Dashboard View
                    mappedWithLuminometer = mappedWithLuminometer || CheckMappingWithLuminometer(locationToUpdate.LocationId);

                    // The loop covers the edited location and its active descendants. The
                    // luminometer check above stops calling the service after the first true
                    // result, because || short-circuits. Each Description holds the full path with
                    // segments joined by '>'.
                    var str = locationToUpdate.Description; // full path already present
                    if ((str != null) && (str.Length > 0))
                    {
                        // Example: renaming a level-2 location to 'B2' splits the child path
                        // 'A>B>C' into A, B, C, replaces index 1 and joins back to 'A>B2>C'. A
                        // path with fewer segments than the level is left as it was.
                        string[] locationStringArray = str.Split('>');
                        for (int i = 0; i < locationStringArray.Length; i++)
                        {
                            if (i == parentOfUpdatedLocationModel - 1)
                            {
                                locationStringArray[i] = locationName;
                            }
                        }
                        // Written to the row in allLocations, because that flat list is what
                        // SaveLocationHierarchy sends to the service.
                        allLocations.Find(delegate (LocationModel expression) { return expression.LocationId == locationToUpdate.LocationId; }).Description = string.Join(">", locationStringArray);
                        // Rows already marked added or deleted keep that state; only unchanged
                        // rows become LevelUpdated. Rows with an empty Description skip both the
                        // rename and the state change.
                        if (locationToUpdate.State == LocationModelState.Nochange)
                        {
                            allLocations.Find(delegate (LocationModel expression) { return expression.LocationId == locationToUpdate.LocationId; }).State = LocationModelState.LevelUpdated;
                        }
                    }
                }
                // update top selected locationModel Name
                // update full path name from updated node each children path
                modelLocation.LocationName = locationName;
                modelLocation.text = locationName;
                modelLocation.LastEditedBy = userModelForValidation.UserId;
                // Edit times are recorded in UTC, as in the add and delete actions.
                modelLocation.LastEditDate = DateTime.UtcNow;

                modelLocation.TimeZone = timeZone;
                modelLocation.CountryName = countryName;
                modelLocation.StateId = stateId;
                modelLocation.CityId = cityId;
                modelLocation.LocationPreference = locationPreference;
                modelLocation.CountryId = countryId;
                modelLocation.StateName = stateName;
                modelLocation.CityName = cityName;

                if (modelLocation.State == LocationModelState.Nochange)
                {
                    modelLocation.State = LocationModelState.LevelUpdated;
                }

                // SaveLocationHierarchy rethrows failures as FaultException, which the catch below
                // turns into the Error text while Success stays empty.
                updatedSuccessfully = true;
                if (updatedSuccessfully)
                {
                    updatedSuccessfully = this.SaveLocationHierarchy();
                }

                if (updatedSuccessfully == true)
                {
                    this.RetreiveAllLevelsFromSession();

                    // The success message names the first level in the level list when one exists
                    // and leaves the level name out otherwise.
                    if (allLevels != null && allLevels.Count > 0)
                    {
                        operationSuccessful = Resources.Loc_Update_Your + " " + allLevels[0].LevelName
                                                 + " " + Resources.Location_SaveHierarchySuccess;
                    }
                    else
                    {
                        operationSuccessful = Resources.Loc_Update_Your + " " + Resources.Location_SaveHierarchySuccess;
                    }

                    //update session locatioDetails if level is 0 

                    int? parentLocationId = allLocations.Find(ex => ex.LocationId == locationId).ParentLocationId;
                    // The lookup runs on allLocations as reloaded by the save. Only a root
                    // location with preferences supplied can change the logged-in user's settings.
                    if (parentLocationId == 0 && locationPreference != null)
                    {
                        IUserService userService = ServiceHelper.GetServiceChannel<IUserService>();
                        System.Net.ServicePointManager.ServerCertificateValidationCallback =
                            new System.Net.Security.RemoteCertificateValidationCallback(
                                (sender, cert, chain, error) =>
                                          {
                                              return error == System.Net.Security.SslPolicyErrors.None;
                                          });
                        MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                        System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

                        // The service reports the user's primary location; preferences are copied
                        // only when it is the edited location. The session UserModel is changed in
                        // place, so later requests in this session read the new values.
                        int userLocationId = userService.GetUserPrimaryLocation(messageDetail, currentCulture.Name, userModelForValidation.UserId);
                        if (userLocationId == locationId)
                        {
                            userModelForValidation.OrganizationConfiguration.DateFormat = locationPreference.DateFormat;
                            userModelForValidation.OrganizationConfiguration.IsMilitaryTime = locationPreference.IsMilitaryTime;
                            userModelForValidation.OrganizationConfiguration.NumberFormat = locationPreference.NumberFormat;
                            userModelForValidation.OrganizationConfiguration.TemperatureUnit = locationPreference.TemperatureUnit;
                            userModelForValidation.OrganizationConfiguration.SessionTimeout = locationPreference.SessionTimeout;
                            userModelForValidation.SessionTimeout = locationPreference.SessionTimeout;
                            userModelForValidation.OrganizationConfiguration.MobileDataStoragePeriod = (int)locationPreference.MobileDataStoragePeriod;
                            userModelForValidation.OrganizationConfiguration.RequirePasswordforDevice = locationPreference.RequirePasswordForDevice;
                        }

                    }

                }
            }
            catch (Exception e)
            {
                // Failures are logged and reported in Error, but the method still rebuilds and
                // returns the tree below.
                errorMessage = CommonFunctions.LogException(e, "LocationController.UpdateLocationDetails");
            }
            //// Changing the return model to the new datastructure
            locationMasterData = this.GetBindableModel();
            // This part runs after success or failure, so the client receives the tree as
            // currently held in session even when the save failed.
            this.SetLocationMasterDataInSession(locationMasterData);
            this.RetreiveAllLevelsFromSession();
            ViewBag.locations = locationMasterData;

            // Requires the NotificationPopupStatus session entry to be present; this line runs
            // outside the try block.
            var notificationPopupStatus = (NotificationModelForUser)Session["NotificationPopupStatus"];
            bool showLMManageSectionPopup = notificationPopupStatus.DisplayLMManageSectionPopup;

            var jsonResult = Json(
                        new
                        {
                            Error = errorMessage,
                            Success = operationSuccessful,
                            locationMasterData = locationMasterData,
                            allLevels = allLevels,
                            mappedWithLuminometer = mappedWithLuminometer,
                            ShowLMManageSectionPopup = showLMManageSectionPopup
                        },
                        JsonRequestBehavior.AllowGet);
            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        /// <summary>
        /// Depth-first search of the tree for a location id: checks the current list first, then
        /// each node's children in order, returning the first match or null when the id is absent.
        /// </summary>
        private LocationModel FindLocationToUpdate(List<LocationModel> locationMasterList, int locationId)
        {
            LocationModel locationToUpdate = null;
            locationToUpdate = locationMasterList.FirstOrDefault(x => x.LocationId == locationId);
            if (locationToUpdate != null)
            {
                return locationToUpdate;
            }
            else
            {
                foreach (var item in locationMasterList)
                {
                    // Children must be non-null on each node visited;
                    // GetHasChildrenValueOfLocationModel sets it to a list on every node it
                    // processes.
                    if (item.Children.Count > 0)
                    {
                        locationToUpdate = FindLocationToUpdate(item.Children.ToList(), locationId);
                        if (locationToUpdate != null)
                        {
                            return locationToUpdate;
                        }
                    }
                }
            }
            return locationToUpdate;
        }

        /// <summary>
        /// Add an entry in the json for the sibling location to the existing tree
        /// </summary>
        /// <param name="locationId"></param>
        /// <param name="locationName"></param>
        /// <returns></returns>
        public JsonResult AddLocationSibling(
            int locationId,
            string locationName,
            string countryName,
            string timeZone,
            int stateId,
            string stateName,
            int cityId,
            string cityName,
            int countryId,
            LocationPreferenceModel locationPreference)
        {
            // Adds a new location under the given parent, or as a new root when locationId is 0,
            // gives it an id one above the largest in the flat list, saves the hierarchy, and
            // reports back the new id and its parent so the client can select it.
            string operationSuccessful = string.Empty;
            string errorMessage = string.Empty;
            string parentDescription = string.Empty;
            bool dataSavedSuccessfully;
            var maxLocationId = 0;
            var parentLocationCheck = 0;
            short newLocationLevel = 0;
            NotificationModelForUser notificationPopupStatus;
            try
            {
                var user = (UserModel)Session["LoggedInUser"];
                this.RetrieveAllLocationsFromSession();
                // Example: existing ids 3, 7 and 12 give 13. Max throws on an empty list, which
                // the catch reports as an error; AddLocationChildren starts at 1 in that case.
                var maximumIdOfModel = allLocations.Max(expression => expression.LocationId) + 1;

                LocationModel parentLocationModel = new LocationModel();
                LocationModel newLocationModel = new LocationModel();
                if (locationId != 0)
                {
                    parentLocationModel = allLocations.Find(delegate (LocationModel expression) { return expression.LocationId == locationId; });
                    parentDescription = parentLocationModel.Description;
                    // The new level is the parent's level plus one; a level-4 parent gives 5
                    // through the second branch. A new root starts at level 1.
                    if (parentLocationModel.Level != 4)
                    {
                        newLocationLevel = parentLocationModel.Level;
                        newLocationLevel++;
                    }
                    else if (parentLocationModel.Level == 4)
                    {
                        newLocationLevel = 5;
                    }
                }
                else
                {
                    // For a new root the parent object is a blank model with LocationId 0, so
                    // ParentLocationId becomes 0 below.
                    parentLocationModel.LocationId = 0;
                    newLocationLevel = 1;
                }
                maxLocationId = maximumIdOfModel;
                // Kept before the save so the response reports 0 for a new root and the parent id
                // otherwise.
                parentLocationCheck = parentLocationModel.LocationId;

                //// Adding the new location to the existing tree
                newLocationModel.LocationId = maximumIdOfModel;
                newLocationModel.ParentLocationId = parentLocationModel.LocationId;
                newLocationModel.LocationName = locationName;
                newLocationModel.text = locationName;
                newLocationModel.CountryName = countryName;
                newLocationModel.TimeZone = timeZone;
                newLocationModel.StateId = stateId;
                newLocationModel.CityId = cityId;
                newLocationModel.LocationPreference = locationPreference;
                newLocationModel.CountryId = countryId;
                newLocationModel.StateName = stateName;
                newLocationModel.CityName = cityName;
                if (locationId == 0)
                {
                    newLocationModel.Description = locationName;
                }
                else
                {
                    newLocationModel.Description = parentDescription + ">" + locationName;
                }
                newLocationModel.Level = newLocationLevel;               //// from DB update level needed
                // The LevelAdded state marks the row as not yet stored; DeleteLocation and
                // DeleteLevel remove such rows from the list outright instead of marking them
                // deleted.
                newLocationModel.Status = LocationModelStatus.LocationAdded;
                newLocationModel.State = LocationModelState.LevelAdded;
                newLocationModel.CreatedBy = user.UserId;
                newLocationModel.CreatedDate = DateTime.UtcNow;
                newLocationModel.LastEditedBy = user.UserId;
                newLocationModel.LastEditDate = DateTime.UtcNow;

                allLocations.Add(newLocationModel);
                dataSavedSuccessfully = true;
                // Stored before saving because SaveLocationHierarchy reads the list back from
                // session rather than from the field.
                this.SetAllLocationsInSession(allLocations);

                ////Need to retrieve id from db for Level one after save
                if (dataSavedSuccessfully)
                {
                    dataSavedSuccessfully = this.SaveLocationHierarchy();
                }

                if (dataSavedSuccessfully == true)
                {
                    // After the save, allLocations is the list reloaded by GetLocationDetails, so
                    // its largest id is taken as the id the store gave the new location.
                    maxLocationId = allLocations.Max(expression => expression.LocationId);
                    // A new root is appended to the user's dashboard plant filter, when one
                    // exists, so it passes the plant filter that GetBindableModel applies.
                    if (user.IsConfigurationComplete && parentLocationCheck == 0
                            && user.DashboardFilter != null
                            && user.DashboardFilter.LocationPlantArray != null)
                    {
                        List<int> locationPlantArray = user.DashboardFilter.LocationPlantArray.ToList();
                        locationPlantArray.Add(maxLocationId);
                        user.DashboardFilter.LocationPlantArray = locationPlantArray.ToArray();
                    }
                    operationSuccessful = locationName + " " + Resources.Loc_Add;
                }
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.AddLocationSibling");
            }

            //// Changing the return model to the new datastructure
            locationMasterData = GetBindableModel();
            // Runs after success or failure, returning the tree from session with the ids above;
            // SiblingLocationId keeps the computed id if the save failed.
            this.SetLocationMasterDataInSession(locationMasterData);
            this.RetreiveAllLevelsFromSession();
            notificationPopupStatus = (NotificationModelForUser)Session["NotificationPopupStatus"];

            var jsonResult = Json(
                        new
                        {
                            Error = errorMessage,
                            Success = operationSuccessful,
                            locationMasterData = locationMasterData,
                            SiblingLocationId = maxLocationId,
                            ParentLocationId = parentLocationCheck,
                            allLevels = allLevels,
                            DisplayLocationPopup = notificationPopupStatus.DisplayLocationPopup
                        },
                        JsonRequestBehavior.AllowGet);
            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        /// <summary>
        /// Add an entry in the json for the child location to the existing tree
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult AddLocationChildren(
            int LocationId,
            string LocationName,
            string TimeZone,
            string countryName,
            LocationPreferenceModel locationPreference,
            int stateId = 0,
            int cityId = 0,
            string stateName = "",
            string cityName = "",
            int countryId = 0)
        {
            // Same flow as AddLocationSibling, except that the level is the parent's level plus
            // one for any parent, a root parent gives level 1, and an empty location list starts
            // ids at 1 instead of failing.
            string operationSuccessful = string.Empty;
            string errorMessage = string.Empty;
            string parentDescription = string.Empty;
            bool dataSavedSuccessfully;
            var chldMaxLocationId = 0;
            var chldParentLocationCheck = 0;
            NotificationModelForUser notificationPopupStatus;

            try
            {
                var user = (UserModel)Session["LoggedInUser"];
                this.RetrieveAllLocationsFromSession();
                var chldMaximumIdOfModel = 0;
                // Example: no locations gives id 1; ids 1 to 5 give 6.
                if (allLocations.Count == 0)
                {
                    chldMaximumIdOfModel = 1;
                }
                else
                {
                    chldMaximumIdOfModel = allLocations.Max(expression => expression.LocationId) + 1;
                }

                LocationModel parentLocationModel = new LocationModel();
                LocationModel newLocationModel = new LocationModel();
                if (LocationId != 0)
                {
                    // Find returns the object held in allLocations, so setting HasChildren below
                    // changes that stored row.
                    parentLocationModel = allLocations.Find(delegate (LocationModel expression) { return expression.LocationId == LocationId; });
                    parentDescription = parentLocationModel.Description;
                }
                else if (LocationId == 0)
                {
                    parentLocationModel.LocationId = 0;
                    // Level 0 on the blank parent makes the new location level 1 below.
                    parentLocationModel.Level = 0;
                }
                chldMaxLocationId = chldMaximumIdOfModel;
                chldParentLocationCheck = parentLocationModel.LocationId;

                newLocationModel.LocationId = chldMaximumIdOfModel;
                newLocationModel.ParentLocationId = parentLocationModel.LocationId;
                newLocationModel.LocationName = LocationName;
                newLocationModel.text = LocationName;
                newLocationModel.CountryName = countryName;
                newLocationModel.TimeZone = TimeZone;
                newLocationModel.StateId = stateId;
                newLocationModel.CityId = cityId;
                newLocationModel.LocationPreference = locationPreference;
                newLocationModel.CountryId = countryId;
                newLocationModel.StateName = stateName;
                newLocationModel.CityName = cityName;

                if (LocationId == 0)
                {
                    newLocationModel.Description = LocationName;
                }
                else
                {
                    newLocationModel.Description = parentDescription + ">" + LocationName;
                }
                // Cast back to short because adding an int to a short yields an int.
                newLocationModel.Level = (short)(parentLocationModel.Level + 1);               //// from DB update level needed
                newLocationModel.Status = LocationModelStatus.LocationAdded;
                newLocationModel.State = LocationModelState.LevelAdded;
                newLocationModel.CreatedBy = user.UserId;
                newLocationModel.CreatedDate = DateTime.UtcNow;
                newLocationModel.LastEditedBy = user.UserId;
                newLocationModel.LastEditDate = DateTime.UtcNow;

                // For a real parent this flags the row in allLocations; for a new root it only
                // touches the blank model.
                parentLocationModel.HasChildren = true;

                allLocations.Add(newLocationModel);
                dataSavedSuccessfully = true;
                this.SetAllLocationsInSession(allLocations);

                ////Need to retrieve id from db for Level one after save
                if (dataSavedSuccessfully)
                {
                    dataSavedSuccessfully = this.SaveLocationHierarchy();
                }

                if (dataSavedSuccessfully == true)
                {
                    // Same as in AddLocationSibling: the reloaded list's largest id is taken as
                    // the new location's stored id.
                    chldMaxLocationId = allLocations.Max(expression => expression.LocationId);
                    if (user.IsConfigurationComplete && chldParentLocationCheck == 0
                            && user.DashboardFilter != null
                            && user.DashboardFilter.LocationPlantArray != null)
                    {
                        List<int> locationPlantArray = user.DashboardFilter.LocationPlantArray.ToList();
                        locationPlantArray.Add(chldMaxLocationId);
                        user.DashboardFilter.LocationPlantArray = locationPlantArray.ToArray();
                    }
                    operationSuccessful = LocationName + " " + Resources.Loc_Add;
                }
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.AddLocationChildren");
            }

            //// convert model to hasChildrenMapping
            locationMasterData = GetBindableModel();
            this.SetLocationMasterDataInSession(locationMasterData);
            this.RetreiveAllLevelsFromSession();
            notificationPopupStatus = (NotificationModelForUser)Session["NotificationPopupStatus"];
            bool DisplayLocationPopup = notificationPopupStatus.DisplayLocationPopup;

            var jsonResult = Json(
                        new
                        {
                            Error = errorMessage,
                            Success = operationSuccessful,
                            locationMasterData = locationMasterData,
                            SiblingLocationId = chldMaxLocationId,
                            ParentLocationId = chldParentLocationCheck,
                            allLevels = allLevels,
                            DisplayLocationPopup = DisplayLocationPopup
                        },
                        JsonRequestBehavior.AllowGet);

            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        /// <summary>
        /// delete the location from the system
        /// </summary>
        [HttpPost]
        public JsonResult DeleteLocation(
            int locationId)
        {
            // Removes a location and its active descendants from the working lists: rows not yet
            // stored disappear, stored rows are marked LevelDeleted with a null Description. If
            // any collected row is on level 1 the whole hierarchy is saved; otherwise only the
            // collected rows go to DeleteMidOrLastLevelFacility.
            string operationSuccessful = string.Empty;
            string errorMessage = string.Empty;
            bool dataSavedSuccessfully = false;

            try
            {
                var user = (UserModel)Session["LoggedInUser"];
                List<LocationModel> childLocation = new List<LocationModel>();

                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

                // The stored tree supplies the Children links for collecting the subtree; without
                // it locationMasterData would be empty and nothing would be found.
                GetLocationMasterDataFromSession();
                // The list holds the chosen location first, then its active descendants.
                childLocation = FindLocationsToDelete(locationMasterData, locationId);
                this.RetrieveAllLocationsFromSession();

                foreach (LocationModel location in childLocation)
                {
                    // A row added in this session was never stored, so it is dropped from the list
                    // rather than flagged.
                    if (location.State == LocationModelState.LevelAdded)
                    {
                        allLocations.RemoveAll(expression => expression.LocationId == location.LocationId);
                    }
                    else
                    {
                        // All four lookups target the same row, setting its deleted state, editor,
                        // UTC edit time and a null path.
                        allLocations.Find(expression => expression.LocationId == location.LocationId).State = LocationModelState.LevelDeleted;
                        allLocations.Find(expression => expression.LocationId == location.LocationId).LastEditedBy = user.UserId;
                        allLocations.Find(expression => expression.LocationId == location.LocationId).LastEditDate = DateTime.UtcNow;
                        allLocations.Find(expression => expression.LocationId == location.LocationId).Description = null;
                    }
                }

                dataSavedSuccessfully = true;
                this.SetAllLocationsInSession(allLocations);

                // Any level-1 row in the subtree sends the full flat list through
                // SaveLocationHierarchy; otherwise the service is given just the collected rows.
                if (childLocation.Any(loc => loc.Level == 1))
                {
                    dataSavedSuccessfully = this.SaveLocationHierarchy();
                }
                else
                {
                    dataSavedSuccessfully = this.DeleteMidOrLastLevelFacility(childLocation);
                }

                if (dataSavedSuccessfully == true)
                {
                    operationSuccessful = Resources.BatchEditSuccessMsg;
                }
            }
            catch (FaultException fs)
            {
                // Fault messages, including those rethrown by SaveLocationHierarchy and
                // DeleteMidOrLastLevelFacility, are returned as they are; other exceptions are
                // logged first.
                errorMessage = fs.Message;
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.DeleteLocation");
            }

            //// Changing the return model to the new datastructure and session refresh too
            locationMasterData = GetBindableModel();
            var user1 = (UserModel)Session["LoggedInUser"];
            List<LocationModel> dashboarBoundList = new List<LocationModel>();
            // With a dashboard plant filter the response lists only roots in that filter, in the
            // filter's order, and ids with no matching root add nothing; example: filter {5, 2}
            // over roots 2, 3 and 5 gives [5, 2]. Session still receives the full tree.
            if (user1.DashboardFilter != null && user1.DashboardFilter.LocationPlantArray != null)
            {
                foreach (int LocId in user1.DashboardFilter.LocationPlantArray)
                {
                    dashboarBoundList.AddRange(locationMasterData.Where(x => x.LocationId == LocId).ToList());
                }
            }
            else
            {
                dashboarBoundList = locationMasterData;
            }

            this.SetLocationMasterDataInSession(locationMasterData);
            this.RetreiveAllLevelsFromSession();
            var jsonResult = Json(
                        new
                        {
                            Error = errorMessage,
                            Success = operationSuccessful,
                            locationMasterData = dashboarBoundList,
                            allLevels = allLevels
                        },
                        JsonRequestBehavior.AllowGet);

            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        [HttpPost]
        public JsonResult CheckAssociatedDataForDeleteLocation(
            int locationId)
        {
            // Answers the client's pre-delete question for a location: whether the service finds
            // data tied to it and whether the current user may delete at this level. Nothing is
            // changed.
            string errorMessage = string.Empty;
            bool hasAssociatedData = false;
            bool deleteViaLevel = false;

            try
            {
                var user = (UserModel)Session["LoggedInUser"];

                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

                deleteViaLevel = CommonFunctions.CheckDeletePermissionForLocation();
                hasAssociatedData = locationService.CheckDataAssociationForLevelOne(
                    messageDetail,
                    currentCulture.Name,
                    locationId);
            }
            catch (FaultException fs)
            {
                // Service faults return their message without logging; other failures are logged
                // and their logged text returned.
                errorMessage = fs.Message;
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.DeleteLocation");
            }

            var jsonResult = Json(
                        new
                        {
                            Error = errorMessage,
                            HasAssociatedData = hasAssociatedData,
                            HasPermissionAtThisLevel = deleteViaLevel
                        },
                        JsonRequestBehavior.AllowGet);

            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        // Find all locations to delete; This will traverse the long datastructure for
        // to check the parent childnode and sibling
        private List<LocationModel> FindLocationsToDelete(List<LocationModel> locationMasterList, int locationId)
        {
            // Searches the tree depth-first for locationId and returns that node followed by its
            // active descendants, or an empty list when the id is not in the tree. The found node
            // is included whatever its Status; only descendants are filtered by Status.
            LocationModel locationToDelete = null;
            List<LocationModel> childLocationsToDelete = new List<LocationModel>();
            List<LocationModel> allLocationsToDelete = new List<LocationModel>();
            locationToDelete = locationMasterList.FirstOrDefault(x => x.LocationId == locationId);
            if (locationToDelete != null)
            {
                childLocationsToDelete.Add(locationToDelete);
                // The loop runs once, over the single node just added; descendants are gathered in
                // a separate list because adding to the list being enumerated would throw.
                foreach (LocationModel childLocation in childLocationsToDelete)
                {
                    allLocationsToDelete.AddRange(FindChildLocationsToDelete(
                        childLocation.Children.ToList(),
                        childLocation.LocationId));
                }
                childLocationsToDelete.AddRange(allLocationsToDelete);
                return childLocationsToDelete;
            }
            else
            {
                foreach (var item in locationMasterList)
                {
                    // Only nodes with children are searched further, and the first subtree that
                    // yields a match ends the search.
                    if (item.Children.Count > 0)
                    {
                        childLocationsToDelete = FindLocationsToDelete(item.Children.ToList(), locationId);
                        if (childLocationsToDelete.Count > 0)
                        {
                            return childLocationsToDelete;
                        }
                    }
                }
            }

            return childLocationsToDelete;
        }

        // Find all child locations to delete; This will traverse the long datastructure for
        // to check the child nodes and sibling
        private List<LocationModel> FindChildLocationsToDelete(List<LocationModel> childLoc, int parentlocationId)
        {
            // Returns the active direct children of parentlocationId, then the active descendants
            // of each, gathered recursively. Example: parent 1 with children 2 and 3, and 4 under
            // 2, gives [2, 3, 4]. A child whose Status is not LocationActive is skipped together
            // with its whole subtree.
            List<LocationModel> childLocationsToDelete = new List<LocationModel>();
            List<LocationModel> allLocationsToDelete = new List<LocationModel>();
            var child = childLoc.Where(expression => expression.ParentLocationId == parentlocationId && expression.Status == LocationModelStatus.LocationActive);
            childLocationsToDelete.AddRange(child.ToList());
            // Descendants go to a second list for the same reason as in FindLocationsToDelete: the
            // list under enumeration must not grow inside the loop.
            foreach (LocationModel childLocation in childLocationsToDelete)
            {
                allLocationsToDelete.AddRange(FindChildLocationsToDelete(childLocation.Children.ToList(), childLocation.LocationId));
            }
            childLocationsToDelete.AddRange(allLocationsToDelete);
            return childLocationsToDelete;
        }

        /// <summary>
        /// Renames one level and saves the hierarchy. Bind Include limits model binding to LevelId
        /// and LevelName, so any other posted fields are ignored.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateLevel([Bind(Include = "LevelId,LevelName")] LocationLevelModel jsonData)
        {
            string operationSuccessful = string.Empty;
            string errorMessage = string.Empty;
            bool dataSavedSuccessfully;
            try
            {
                var user = (UserModel)Session["LoggedInUser"];
                LocationLevelModel levelToEdit = new LocationLevelModel();
                this.RetreiveAllLevelsFromSession();

                allLevels.ForEach(x =>
                        {
                            x.CreatedBy = user.UserId;
                            x.EditedBy = user.UserId;
                        });
                // An unknown LevelId makes Find return null and the next line throw; the catch
                // reports it in Error.
                levelToEdit = allLevels.Find(
                    delegate (LocationLevelModel expression) { return expression.LevelId == jsonData.LevelId; });
                var oldValue = levelToEdit.LevelName;
                levelToEdit.LevelName = jsonData.LevelName;   // update in session
                levelToEdit.EditedDate = DateTime.UtcNow;
                levelToEdit.EditedBy = user.UserId;
                levelToEdit.CreatedBy = user.UserId;

                dataSavedSuccessfully = true;
                // An audit entry is made only when the name really changes; string != compares
                // ordinally, so a change of letter case counts.
                if (oldValue != levelToEdit.LevelName)
                {
                    MakeLevelAuditTrackEntry("LevelName", "Modified", oldValue, levelToEdit.LevelName);
                }

                // SaveLocationHierarchy reloads allLevels from the service through
                // GetLocationDetails, so the store on the next line writes back that reloaded
                // list.
                dataSavedSuccessfully = this.SaveLocationHierarchy();
                this.SetAllLevelsInSession(allLevels);

                if (dataSavedSuccessfully == true)
                {
                    operationSuccessful = Resources.Level_Update;
                }

                // Reads the tree GetLocationDetails stored during the save, for the response.
                GetLocationMasterDataFromSession();
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.UpdateLevel");
            }
            this.RetreiveAllLevelsFromSession();

            var jsonResult = Json(
                           new
                           {
                               Error = errorMessage,
                               Success = operationSuccessful,
                               locationMasterData = locationMasterData,
                               allLevels = allLevels
                           },
                           JsonRequestBehavior.AllowGet);

            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        [HttpPost]
        public JsonResult AddLevel([Bind(Include = "LevelName")] LocationLevelModel jsonDataToAdd)
        {
            // Appends a new level numbered one above the highest LevelId, or 1 when none exist,
            // records two audit entries for it, and saves. Example: levels 1 to 3 give a new level
            // 4.
            string operationSuccessful = string.Empty;
            string errorMessage = string.Empty;
            bool dataSavedSuccessfully;
            try
            {
                var user = (UserModel)Session["LoggedInUser"];
                LocationLevelModel levelToAdd = new LocationLevelModel();
                this.RetreiveAllLevelsFromSession();

                levelToAdd.LevelName = jsonDataToAdd.LevelName;
                if (allLevels.Count == 0)
                {
                    levelToAdd.LevelId = 1;
                }
                else
                {
                    levelToAdd.LevelId = allLevels.Max(expression => expression.LevelId) + 1;
                }
                levelToAdd.OrganizationId = user.BaseOrganizationId;
                // Order is set to 1 for every level added here.
                levelToAdd.Order = 1;
                levelToAdd.CreatedBy = user.UserId;
                levelToAdd.CreatedDate = DateTime.UtcNow;
                levelToAdd.EditedBy = user.UserId;
                levelToAdd.EditedDate = DateTime.UtcNow;

                allLevels.Add(levelToAdd);
                dataSavedSuccessfully = true;
                // Audit entries must be logged before SaveLocationHierarchy, which sends the
                // pending list and then clears it.
                MakeLevelAuditTrackEntry("LevelId", "Added", "", levelToAdd.LevelId.ToString());
                MakeLevelAuditTrackEntry("LevelName", "Added", "", levelToAdd.LevelName);
                dataSavedSuccessfully = this.SaveLocationHierarchy();
                this.SetAllLevelsInSession(allLevels);

                if (dataSavedSuccessfully == true)
                {
                    operationSuccessful = Resources.Level_Add;
                }
                GetLocationMasterDataFromSession();
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.AddLevel");
            }
            this.RetreiveAllLevelsFromSession();

            var jsonResult = Json(
                           new
                           {
                               Error = errorMessage,
                               Success = operationSuccessful,
                               locationMasterData = locationMasterData,
                               allLevels = allLevels
                           },
                           JsonRequestBehavior.AllowGet);

            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        [HttpPost]
        public JsonResult DeleteLevel(int selectedLevel)
        {
            // Removes one level: locations on it are deleted, their children move up to the
            // grandparent, every deeper location's Level drops by one and its path loses the
            // removed segment, and higher level ids shift down by one. The service first checks
            // the level's stored locations for test point plans; a positive answer refuses the
            // whole operation with a localized fault message.
            string operationSuccessful = string.Empty;
            string errorMessage = string.Empty;
            string oldValue = string.Empty;
            bool dataSavedSuccessfully = false;
            try
            {
                var user = (UserModel)Session["LoggedInUser"];

                List<LocationModel> allLocationToDeleteViaLevels = new List<LocationModel>();
                List<LocationModel> locationsTOBeUpdated = new List<LocationModel>();
                List<LocationModel> allSubsequentLevelLocations = new List<LocationModel>();
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

                this.RetrieveAllLocationsFromSession();
                // Only stored rows, unchanged or updated, are passed to the check; rows added in
                // this session are not.
                locationsTOBeUpdated = allLocations.FindAll(expression => expression.Level == selectedLevel && (expression.State == LocationModelState.Nochange || expression.State == LocationModelState.LevelUpdated));

                if (locationService.TestPointPlanCheck(messageDetail, currentCulture.Name, 0, locationsTOBeUpdated))
                {
                    // Thrown inside the try, so the FaultException catch returns the resource
                    // message and none of the changes below are made.
                    throw new FaultException(Resources.Level_NoDelete);
                }

                allLocationToDeleteViaLevels = allLocations.FindAll(expression => expression.Level == selectedLevel &&
                                          (expression.State != LocationModelState.LevelDeleted));

                // When no location sits on this level, only the level list itself changes below.
                if (allLocationToDeleteViaLevels != null && allLocationToDeleteViaLevels.Count > 0)
                {
                    // Collected before levels are renumbered, so the set is fixed by the original
                    // numbering; rows already deleted have a null Description and are left out.
                    allLocations.ForEach(
                    expression =>
                    {
                        if ((expression.Level > selectedLevel) && (expression.Description != null))
                        {
                            allSubsequentLevelLocations.Add(expression);
                        }
                    });

                    // Must run before the renumbering, since afterwards Level == selectedLevel + 1
                    // would match different rows. Example with selectedLevel 2: a level-3 row
                    // whose parent is level-2 row 7, itself under root 1, gets ParentLocationId 1.
                    allLocations.ForEach(
                    expression =>
                    {
                        if (expression.Level == (selectedLevel + 1))
                        {
                            expression.ParentLocationId = (allLocations.FirstOrDefault(expresson2 => expresson2.LocationId == expression.ParentLocationId)).ParentLocationId;
                            if (expression.State == LocationModelState.Nochange)
                            {
                                expression.State = LocationModelState.LevelUpdated;
                            }
                        }
                    });

                    // Every deeper row moves up one level: with level 2 removed, levels 3 and 4
                    // become 2 and 3.
                    allLocations.ForEach(
                    expression =>
                    {
                        if (expression.Level > selectedLevel)
                        {
                            expression.Level = (short)(expression.Level - 1);
                            if (expression.State == LocationModelState.Nochange)
                            {
                                expression.State = LocationModelState.LevelUpdated;
                            }
                        }
                    });

                    foreach (LocationModel subsequentLevelLocation in allSubsequentLevelLocations)
                    {
                        var locationStringArray = subsequentLevelLocation.Description;
                        if ((locationStringArray != null) && (locationStringArray.Length > 0))
                        {
                            string[] facilityArray = locationStringArray.Split('>');
                            for (int i = 0; i < facilityArray.Length; i++)
                            {
                                if (i == (selectedLevel - 1))
                                {
                                    facilityArray = facilityArray.Where(x => x != facilityArray[i]).ToArray();
                                }
                            }

                            allLocations.Find(
                            expression => expression.LocationId == subsequentLevelLocation.LocationId).Description =
                            string.Join(">", facilityArray);
                            if (subsequentLevelLocation.State == LocationModelState.Nochange)
                            {
                                allLocations.Find(
                                expression =>
                                expression.LocationId ==
                                subsequentLevelLocation.LocationId).State = LocationModelState.LevelUpdated;
                            }
                        }
                    }

                    // Rows on the removed level: stored ones are flagged LevelDeleted and lose
                    // their path, unsaved ones are removed from the list. Rows already marked
                    // LevelDeleted match neither branch.
                    foreach (LocationModel location in allLocationToDeleteViaLevels)
                    {
                        if (location.State == LocationModelState.Nochange ||
                            location.State == LocationModelState.LevelUpdated)
                        {
                            location.State = LocationModelState.LevelDeleted;
                            location.Description = null;
                        }
                        else if (location.State == LocationModelState.LevelAdded)
                        {
                            allLocations.RemoveAll(
                                                expression => expression.LocationId == location.LocationId);
                        }
                    }
                }

                this.SetAllLocationsInSession(allLocations);
                this.RetreiveAllLevelsFromSession();

                allLevels.ForEach(x =>
                {
                    x.CreatedBy = user.UserId;
                    x.EditedBy = user.UserId;
                });

                // The old name is read before removal so it can go into the audit entry; a
                // selectedLevel with no matching level makes Find return null and this line throw.
                oldValue = allLevels.Find(
                        delegate (LocationLevelModel expression) { return expression.LevelId == selectedLevel; }).LevelName;
                allLevels.RemoveAll(expression => expression.LevelId == selectedLevel);

                MakeLevelAuditTrackEntry("LevelId", "Deleted", selectedLevel.ToString(), "");
                MakeLevelAuditTrackEntry("LevelName", "Deleted", oldValue, "");
                // Higher level ids close the gap, each renumbering with its own audit entry;
                // deleting level 2 of 4 changes ids 3 and 4 to 2 and 3.
                allLevels.ForEach(
                                expression =>
                                {
                                    if (expression.LevelId > selectedLevel)
                                    {
                                        var oldLevelIdValue = string.Empty;
                                        oldLevelIdValue = expression.LevelId.ToString();
                                        expression.LevelId = expression.LevelId - 1;
                                        MakeLevelAuditTrackEntry("LevelId", "Modified", oldLevelIdValue, expression.LevelId.ToString());
                                    }
                                });

                dataSavedSuccessfully = true;
                dataSavedSuccessfully = this.SaveLocationHierarchy();
                this.SetAllLevelsInSession(allLevels);

                if (dataSavedSuccessfully == true)
                {
                    operationSuccessful = Resources.Level_Delete;
                }
            }
            catch (FaultException fs)
            {
                errorMessage = fs.Message;
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.DeleteLevel");
            }

            //// Changing the return model to the new datastructure and also session refresh
            locationMasterData = GetBindableModel();
            var user1 = (UserModel)Session["LoggedInUser"];
            List<LocationModel> dashboarBoundList = new List<LocationModel>();
            // Same response filtering by dashboard plant filter as in DeleteLocation.
            if (user1.DashboardFilter != null && user1.DashboardFilter.LocationPlantArray != null)
            {
                foreach (int LocId in user1.DashboardFilter.LocationPlantArray)
                {
                    dashboarBoundList.AddRange(locationMasterData.Where(x => x.LocationId == LocId).ToList());
                }
            }
            else
            {
                dashboarBoundList = locationMasterData;
            }

            this.SetLocationMasterDataInSession(locationMasterData);
            this.RetreiveAllLevelsFromSession();

            var jsonResult = Json(
                           new
                           {
                               Error = errorMessage,
                               Success = operationSuccessful,
                               locationMasterData = dashboarBoundList,
                               allLevels = allLevels
                           },
                           JsonRequestBehavior.AllowGet);

            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        /// <summary>
        /// Make entry into audit track FOR IN_MEMORY
        /// </summary>
        public void MakeLevelAuditTrackEntry(
            string fieldName,
            string operationType,
            string oldValue,
            string newValue)
        {
            // Appends one change record for table LocationLevelMaster to the pending list in
            // session; the list is created on first use and lasts until SaveLocationHierarchy
            // sends and clears it or GetLocationDetails clears it on a page load.
            this.RetreiveLevelsTrackFromSession();

            if (levelAuditTrack == null)
            {
                levelAuditTrack = new List<LocationLevelAuditModel>();
            }

            LocationLevelAuditModel loggedData = new LocationLevelAuditModel();

            loggedData.TableName = "LocationLevelMaster";
            loggedData.FieldName = fieldName;
            loggedData.OperationType = operationType;
            loggedData.OldValue = oldValue;
            loggedData.NewValue = newValue;
            levelAuditTrack.Add(loggedData);

            this.SetLevelsTrackInSession(levelAuditTrack);
        }

        public JsonResult CancelLocationHierarchy()
        {
            // Discards unsaved edits by running GetLocationDetails, which reloads locations and
            // levels from the service into session and clears pending audit records; its view
            // result is ignored.
            string operationSuccessful = string.Empty;
            string errorMessage = string.Empty;
            try
            {
                GetLocationDetails();

                operationSuccessful = Resources.Location_CancelHierarchySuccess;
                // Reads back the tree GetLocationDetails just stored, for the response.
                GetLocationMasterDataFromSession();
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.CancelLocationHierarchy");
            }
            this.RetreiveAllLevelsFromSession();

            var jsonResult = Json(
                        new
                        {
                            Error = errorMessage,
                            Success = operationSuccessful,
                            locationMasterData = locationMasterData,
                            allLevels = allLevels
                        },
                        JsonRequestBehavior.AllowGet);
            jsonResult.MaxJsonLength = 2147483644;
            return jsonResult;
        }

        [HttpPost]
        public JsonResult GetLevelNames()
        {
            string errorMessage = string.Empty;

            // Returns the level list held in session without reloading it; ViewBag.AllowEdit is
            // true when the user's base organisation is the default one.
            var user = (UserModel)Session["LoggedInUser"];
            ViewBag.AllowEdit = user.BaseOrganizationId == user.DefaultOrganization;
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                        {
                            return error == System.Net.Security.SslPolicyErrors.None;
                        });
            try
            {
                this.RetreiveAllLevelsFromSession();
                return Json(new { allLevels = allLevels });
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetLocationDetails");
                return Json(new { Error = errorMessage, Success = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep)
        {
            try
            {
                // Records currentStep for the session user through
                // CommonFunctions.UpdateCurrentStep and then points the client at the Variable
                // page.
                UserModel user = (UserModel)Session["LoggedInUser"];

                CommonFunctions.UpdateCurrentStep(currentStep, user, false);
            }
            catch (Exception ex)
            {
                string message = CommonFunctions.LogException(ex, "LocationController.UpdateCurrentStep");
                return Json(new { Error = message }, JsonRequestBehavior.AllowGet);
            }

            // The redirect path is relative to the current URL.
            return Json(new { RedirectUrl = "../Variable", operationSuccessful = "Success" }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult GetCountryName(int countryName)
        {
            // Passes the integer argument to the service and returns the string it gives back as
            // outputDataArray; failures return a logged error instead.
            string errorMessage = string.Empty;
            var user = (UserModel)Session["LoggedInUser"];
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
            new System.Net.Security.RemoteCertificateValidationCallback(
                  (sender, cert, chain, error) =>
                  {
                      return error == System.Net.Security.SslPolicyErrors.None;
                  });
            try
            {
                string response = string.Empty;
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                        {
                            return error == System.Net.Security.SslPolicyErrors.None;
                        });

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                response = locationService.GetCountryName(messageDetail, currentCulture.Name, countryName);
                return Json(new { outputDataArray = response });
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetCountryName");
                return Json(new { Error = errorMessage, Success = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult GetDisplayTimeZoneName(string timeZone)
        {
            // The service maps the timeZone string to a display name, returned as outputDataArray.
            string errorMessage = string.Empty;
            var user = (UserModel)Session["LoggedInUser"];
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
            new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, error) =>
                {
                    return error == System.Net.Security.SslPolicyErrors.None;
                });
            try
            {
                string response = string.Empty;
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                        {
                            return error == System.Net.Security.SslPolicyErrors.None;
                        });

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                response = locationService.GetDisplayTimeZoneName(messageDetail, currentCulture.Name, timeZone);
                return Json(new { outputDataArray = response });
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetDisplayTimeZoneName");
                return Json(new { Error = errorMessage, Success = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult GetSuggestedPlantName(int stateId, int cityId)
        {
            // Asks the service for a suggested plant name from a state id and a city id; the
            // result is returned as outputValue.
            string errorMessage = string.Empty;
            var user = (UserModel)Session["LoggedInUser"];
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
            new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, error) =>
                {
                    return error == System.Net.Security.SslPolicyErrors.None;
                });
            try
            {
                string response = string.Empty;
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                        {
                            return error == System.Net.Security.SslPolicyErrors.None;
                        });

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                response = locationService.GetSuggestedPlantName(messageDetail, currentCulture.Name, stateId, cityId);
                return Json(new { outputValue = response });
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetSuggestedPlantName");
                return Json(new { Error = errorMessage, Success = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult ValidatePlantName(int plantId, string plantName)
        {
            // Returns the service's verdict on the plant name for this plant id as
            // isValidPlantName; on failure the response carries outputValue false with the error.
            string errorMessage = string.Empty;
            bool response = false;
            var user = (UserModel)Session["LoggedInUser"];
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
            new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, error) =>
                {
                    return error == System.Net.Security.SslPolicyErrors.None;
                });
            try
            {
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                        {
                            return error == System.Net.Security.SslPolicyErrors.None;
                        });

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                response = locationService.isValidPlantName(messageDetail, currentCulture.Name, plantId, plantName);
                return Json(new { isValidPlantName = response });
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.ValidatePlantName");
                return Json(new { Error = errorMessage, Success = string.Empty, outputValue = response }, JsonRequestBehavior.AllowGet);
            }
        }

        private bool SaveLocationHierarchy()
        {
            // Write path shared by the edit actions: sends the flat location list, the level list
            // and the pending level audit records from session to the service, clears the audit
            // list, then calls GetLocationDetails so fields and session hold the data as stored.
            // Any failure is logged and rethrown as FaultException carrying the logged text, so
            // callers must catch it.
            bool hierarchyCreationSuccessful = false;
            UserModel userModelForValidation = (UserModel)Session["LoggedInUser"];
            ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();

            ViewBag.AllowEdit = userModelForValidation.BaseOrganizationId == userModelForValidation.DefaultOrganization;
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
            new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, error) =>
                {
                    return error == System.Net.Security.SslPolicyErrors.None;
                });

            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                // Reads the lists from session rather than using the fields, so edits must have
                // been stored with the Set methods before this call.
                this.RetrieveAllLocationsFromSession();
                this.RetreiveAllLevelsFromSession();
                allLevels.ForEach(x =>
                {
                    x.CreatedBy = userModelForValidation.UserId;
                    x.EditedBy = userModelForValidation.UserId;
                });

                this.RetreiveLevelsTrackFromSession();

                hierarchyCreationSuccessful = locationService.SaveLocationHierarchy(
                    messageDetail,
                    currentCulture.Name,
                    allLocations,
                    allLevels,
                    levelAuditTrack);
                // Cleared right after the service call returns, so the same audit records are not
                // sent again with the next save.
                Session["AllLevelsAuditLog"] = null;

                // Reloads from the service; its ActionResult is discarded and only its effects on
                // fields and session matter. If the user's Configuration permission is Deny it
                // returns early without reloading.
                GetLocationDetails();
            }
            catch (Exception e)
            {
                throw new FaultException(CommonFunctions.LogException(e, "LocationController.SaveLocationHierarchy"));
            }
            return hierarchyCreationSuccessful;
        }

        private bool DeleteMidOrLastLevelFacility(List<LocationModel> locationsToDelete)
        {
            // Sends only the collected rows to the service for deletion, then reloads through
            // GetLocationDetails; failures are logged and rethrown as FaultException, as in
            // SaveLocationHierarchy.
            bool isDeleted = false;
            try
            {
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                new System.Net.Security.RemoteCertificateValidationCallback(
                    (sender, cert, chain, error) =>
                    {
                        return error == System.Net.Security.SslPolicyErrors.None;
                    });

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                isDeleted = locationService.DeleteMidOrLastLevelFacility(
                    messageDetail,
                    currentCulture.Name,
                    locationsToDelete);

                GetLocationDetails();
            }
            catch (Exception e)
            {
                throw new FaultException(CommonFunctions.LogException(e, "LocationController.DeleteMidOrLastLevelFacility"));
            }
            return isDeleted;
        }

        /// <summary>
        /// Get Data of Plant
        /// </summary>
        /// <param name="plantId"></param>
        /// <returns></returns>
        public ActionResult GetPlantData(int plantId)
        {

            // Fetches one plant's LocationModel from the service and returns it as JSON; it leaves
            // the location lists in session alone but clears the pending level audit list.
            var permissionLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.Configuration);
            if (permissionLevel == PermissionLevel.Deny)
            {
                return View("LogOn");
            };
            ViewBag.Permission = permissionLevel;

            LocationModel plantModel = new LocationModel();
            string errorMessage = string.Empty;
            try
            {
                CommonFunctions.RedirectToStep(4);
                Session["AllLevelsAuditLog"] = null;
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    new System.Net.Security.RemoteCertificateValidationCallback(
                        (sender, cert, chain, error) =>
                        {
                            return error == System.Net.Security.SslPolicyErrors.None;
                        });

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

                plantModel = locationService.GetPlantData(messageDetail, currentCulture.Name, plantId);

                return Json(plantModel);
            }
            catch (Exception e)
            {
                errorMessage = CommonFunctions.LogException(e, "LocationController.GetLocationDetails");
                return Json(new { Error = errorMessage });
            }
        }

        private bool CheckMappingWithLuminometer(int locationId)
        {
            // Asks the service whether a location is mapped to a luminometer; any failure is
            // logged and reported as false, so the update that calls it carries on.
            bool isFacilityMappedWithLM = false;
            ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
            System.Net.ServicePointManager.ServerCertificateValidationCallback =
            new System.Net.Security.RemoteCertificateValidationCallback(
                (sender, cert, chain, error) =>
                {
                    return error == System.Net.Security.SslPolicyErrors.None;
                });

            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                isFacilityMappedWithLM = locationService.CheckMappingWithLuminometer(messageDetail, locationId);
            }
            catch (Exception e)
            {
                CommonFunctions.LogException(e, "LocationController.CheckMappingWithLuminometer");
            }
            return isFacilityMappedWithLM;
        }

        [HttpPost]
        public JsonResult CheckTestPointAssociation(
            int LocationId, string LocationName)
        {
            var allLocationChangesForDelete = new List<LocationModel>();
            ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
            bool permissionToDelete = false;
            bool hasDataAssociated = false;
            bool isMiddleLevel = false;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
                // Gathers three answers for one location before a delete: whether test point plans
                // reference it, whether it sits on a middle level, and whether the user may delete
                // child locations. An empty change list is passed together with LocationId,
                // whereas DeleteLevel passes id 0 and a list of rows.
                permissionToDelete = CommonFunctions.CheckDeletePermissionForChild();

                hasDataAssociated = locationService.TestPointPlanCheck(messageDetail, currentCulture.Name, LocationId, allLocationChangesForDelete);
                isMiddleLevel = locationService.CheckFacilityIsMiddleLevel(messageDetail, currentCulture.Name, LocationId);
                if (hasDataAssociated)
                {
                    hasDataAssociated = true;
                }
                else
                {
                    hasDataAssociated = false;
                }
            }
            catch (Exception e)
            {
                // Errors come back as a JSON object with only Error set.
                return Json(new { Error = CommonFunctions.LogException(e, "LocationController.CheckTestPointAssociation") }, JsonRequestBehavior.AllowGet);
            }

            return Json(new
            {
                HasDataAssociated = hasDataAssociated,
                IsMiddleLevel = isMiddleLevel,
                HasPermissionAtThisLevel = permissionToDelete
            },
                         JsonRequestBehavior.AllowGet);
        }
    }
}
