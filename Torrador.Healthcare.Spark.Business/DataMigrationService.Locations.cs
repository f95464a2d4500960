/*
 * Builds an organization's location tree from import rows, one level at a time, saving each level
 * before the next is worked out. It first makes sure level records exist up to level 2, or up to
 * level 5 when LM1Compatible is set. It then inserts new level-1 locations from the distinct
 * parent names, and children at levels 2 to 5 under parents found in a freshly reloaded
 * OrgLocations. At each level, import rows that match an existing path (ignoring case) are dropped
 * unless the plant is new, rows holding the unspecified placeholder are skipped, and a dictionary
 * keyed by the parent path keeps each child name to one insert. OrgLocations and OrgLocationLevels
 * are instance state that the method reads and overwrites; added locations come back in
 * listLocMaster_current, with a summary or failure entry in logContainer.
 */
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Web;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// DataMigration Service performs the task of validating and saving the import data...
    /// </summary>
    public partial class DataMigrationService : IDataMigrationService
    {
        #region creating locations
        /// <summary>
        /// Begin Adding Locations
        /// </summary>
        /// <param name="locations">Input List of Locations</param>
        /// <param name="isNewPlant">If new plant then true else false</param>
        /// <param name="listLocMaster_current">Output List containing all new locations</param>
        /// <param name="logContainer">Output List containing the import log entries</param>
        private void CreateLocations(List<LocationImport> locations, bool isNewPlant, out List<Entities.LocationMaster> listLocMaster_current, out List<ImportLogContainer> logContainer)
        {
            // Both out lists are created before the try, so the catch block can always append to
            // logContainer and callers get non-null lists even when an exception stops the import
            // part way.
            logContainer = new List<ImportLogContainer>();
            // Holds one label per created location; only its count reaches the log entry written
            // at the end.
            List<string> listLocationsImported = new List<string>();
            listLocMaster_current = new List<Entities.LocationMaster>();
            // Rows whose name at a given level equals this placeholder text are skipped for that
            // level. The comparisons against it are exact and case-sensitive.
            string unspecifiedLocationName = Messages.DataMigration_Unspecified;
            try
            {
                DataMigration dataMigrationData = new DataMigration();
                // Sets the deepest level record to create: 5 when LM1Compatible, otherwise 2. This
                // matches the deepest level that this method inserts locations into.
                short maxLevelCanCreate = 0;
                if (LM1Compatible)
                {
                    maxLevelCanCreate = 5;
                }
                else
                {
                    maxLevelCanCreate = 2;
                }

                // When the organization has no locations yet, its level records are erased so the
                // loop below rebuilds them from level 1. OrgLocations must already be loaded and
                // non-null here.
                if (this.OrgLocations.Count == 0)
                {
                    //Remove all location levels
                    dataMigrationData.EraseLocationLevels(this.OrganizationId);
                }
                //Create Levels if not created
                this.OrgLocationLevels = dataMigrationData.GetLocationLevels(this.OrganizationId);
                // Takes the highest existing LevelId, or 0 when there are no level records, which
                // makes the loop below start at level 1.
                short maxLevel = this.OrgLocationLevels.Any() ? this.OrgLocationLevels.Max(x => x.LevelId) : (short)0;

                List<LocationLevelMaster> orgLevelToAdd = new List<LocationLevelMaster>();
                // Adds only the levels missing above the current maximum. Example: an existing
                // maximum of 2 with LM1Compatible gives counter values 2, 3 and 4, so new LevelIds
                // 3, 4 and 5 are added. If the maximum already reaches the limit, the list stays
                // empty. Each new level is named from Level_Header plus its number and gets Order
                // 1.
                for (int counter = maxLevel; counter < maxLevelCanCreate; counter++)
                {
                    orgLevelToAdd.Add(new LocationLevelMaster
                    {
                        CreatedBy = this.UserId,
                        CreatedDate = DateTime.UtcNow,
                        EditedBy = this.UserId,
                        EditedDate = DateTime.UtcNow,
                        LevelId = (short)(counter + 1),
                        LevelName = Messages.Level_Header + " " + (counter + 1),
                        Order = (short)1,
                        OrganizationId = this.OrganizationId
                    });
                }

                // Called even when the list is empty. The levels are then read back, so
                // OrgLocationLevels reflects what was saved.
                dataMigrationData.AddLocationLevels(orgLevelToAdd);
                //Fetch Levels Again
                this.OrgLocationLevels = dataMigrationData.GetLocationLevels(this.OrganizationId);
                #region Level 1
                // For a new plant this list stays empty, so every distinct parent name in the
                // import is treated as new. Otherwise it holds the organization's current level-1
                // locations.
                List<LocationMaster> orgParentLocations = new List<LocationMaster>();
                if (!isNewPlant)
                {
                    // An import parent name is inserted only when no existing level-1 name matches
                    // it ignoring case. Distinct on the import names is case-sensitive, so two
                    // spellings that differ only in case both pass unless an existing name matches
                    // them. New level-1 rows take this instance's timezone, country, state and
                    // city values, and countryId must hold a value.
                    orgParentLocations = this.OrgLocations.Where(x => x.Level == 1).ToList();
                }
                //Filter Only Level 1 locations
                List<LocationMaster> finalParentLocations = dataMigrationData.AddLocations(locations.Select(x => x.ParentLocation).Distinct().Where(x => !orgParentLocations.Any(y => y.LocationName.ToLower() == x.ToLower())).Select(x => new LocationMaster
                {
                    CreatedBy = this.UserId,
                    CreatedDate = DateTime.UtcNow,
                    Description = Convert.ToString(x),
                    IsCurrent = true,
                    Level = 1,
                    LocationName = x,
                    LocationVersion = 1,
                    Notes = "",
                    OrganizationId = this.OrganizationId,
                    ParentLocationId = 0,
                    Status = 1,
                    Timezone = this.resultTimezone,
                    CountryId = (short)this.countryId.Value,
                    StateId = this.stateId,
                    CityId = (int?)this.cityId
                }).ToList());

                //Add to the return list the locations added
                listLocationsImported.AddRange(finalParentLocations.Select(x => x.LocationName));
                // The level-1 output uses the list returned by AddLocations, while the deeper
                // levels below add the objects they built themselves.
                listLocMaster_current.AddRange(finalParentLocations);
                #endregion
                #region Level2
                //Get All Levels Again
                this.OrgLocations = dataMigrationData.GetLocations(this.OrganizationId);
                // The level-1 rows just saved are visible to the parent lookup below only because
                // OrgLocations was reloaded just above.
                List<LocationImport> orgChildLocation1 = new List<LocationImport>();
                // For an existing plant, each current level-2 row becomes a pair of parent name
                // and child name by looking up its parent id in OrgLocations. Import rows matching
                // such a pair, ignoring case, are filtered out next.
                if (!isNewPlant)
                {
                    //Need mapping of child against parent also
                    orgChildLocation1 = this.OrgLocations.Where(x => x.Level == 2).ToList().Select(x => new LocationImport { ChildLocation = x.LocationName, ParentLocation = this.OrgLocations.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName }).ToList();
                }
                //Filter Again With Level 2 Locations
                List<LocationImport> newChildLocation1 = locations.Where(x => !orgChildLocation1.Any(y => y.ParentLocation.ToLower() == x.ParentLocation.ToLower() && y.ChildLocation.ToLower() == x.ChildLocation.ToLower())).ToList();
                // Collects the level-2 rows that are saved together in one AddLocations call.
                List<LocationMaster> locToAdd = new List<LocationMaster>();
                var locListToIterate = newChildLocation1.Where(x => x.ChildLocation != unspecifiedLocationName).ToList().Where(x => x.ChildLocation != unspecifiedLocationName).ToList();
                newChildLocation1.RemoveAll(x => x.ChildLocation == unspecifiedLocationName);
                // The insert loop runs only when at least one remaining import row names a level-2
                // child other than the placeholder. Placeholder rows were already removed from
                // newChildLocation1.
                if (newChildLocation1.Count > 0 && locListToIterate.Count > 0)
                {

                    // Maps a level-1 location name to the child names already queued under it.
                    // This keeps each parent and child pair to one insert even when many import
                    // rows repeat it, for example rows that differ only at deeper levels. Child
                    // names are compared with List.Contains, which is case-sensitive.
                    Dictionary<string, List<string>> locationDictionaryToCheckWith = new Dictionary<string, List<string>>();
                    // Rows are processed in import order, so the first row for a pair decides the
                    // description stored for it.
                    foreach (var li in newChildLocation1)
                    {
                        // The level-1 parent is matched by name ignoring case here, as in the
                        // level-1 step above.
                        foreach (var item in this.OrgLocations.Where(x => x.Level == 1 && string.Equals(x.LocationName, li.ParentLocation, StringComparison.OrdinalIgnoreCase)).ToList())
                        {
                            // Reads back the name of the matched level-1 row by its own id, then
                            // compares it with the import parent ignoring case.
                            var partentLocationName = this.OrgLocations.Where(x => x.LocationId == item.LocationId)
                                 .FirstOrDefault().LocationName;

                            if (string.Equals(li.ParentLocation, partentLocationName, StringComparison.OrdinalIgnoreCase))
                            {
                                // Description records the import path joined with '>'. For
                                // example, parent "Plant A" and child "Wing 1" give "Plant A>Wing
                                // 1". ParentLocationId points at the matched level-1 row.
                                var locTo = new LocationMaster
                                {
                                    CreatedBy = this.UserId,
                                    CreatedDate = DateTime.UtcNow,
                                    Description = Convert.ToString(li.ParentLocation) + ">" +
                                    Convert.ToString(li.ChildLocation),
                                    IsCurrent = true,
                                    Level = 2,
                                    LocationName = li.ChildLocation,
                                    LocationVersion = 1,
                                    Notes = "",
                                    OrganizationId = this.OrganizationId,
                                    ParentLocationId = item.LocationId,
                                    Status = 1
                                };

                                // The first time this parent is seen, its sibling list starts with
                                // this child and the location is queued. The check just below then
                                // finds the child already listed and breaks, so the location is
                                // not queued twice.
                                if (locationDictionaryToCheckWith.Count <= 0 ||
                                    !locationDictionaryToCheckWith.ContainsKey(item.LocationName))
                                {
                                    var list = new List<string>();
                                    list.Add(li.ChildLocation);
                                    locationDictionaryToCheckWith.Add(item.LocationName,
                                    list);

                                    locToAdd.Add(locTo);

                                }
                                // Later rows for the same parent come straight here: a child
                                // already in the sibling list is skipped; otherwise it is recorded
                                // and queued. Trace: rows (A,B), (A,B), (A,C) queue B once through
                                // the branch above, skip the second (A,B), and queue C here.
                                if (locationDictionaryToCheckWith.Count > 0 && locationDictionaryToCheckWith.ContainsKey(item.LocationName))
                                {
                                    List<string> listSiblingLocations = new List<string>();
                                    listSiblingLocations = locationDictionaryToCheckWith[item.LocationName];

                                    if (listSiblingLocations.Contains(li.ChildLocation))
                                    {
                                        break;
                                    }
                                    listSiblingLocations.Add(li.ChildLocation);
                                    locationDictionaryToCheckWith[item.LocationName] = listSiblingLocations;
                                    locToAdd.Add(locTo);
                                }
                                // Only the first level-1 location with a matching name becomes the
                                // parent. This break and the one above both leave the inner loop,
                                // so a name shared by several level-1 rows never yields more than
                                // one child.
                                break;
                            }
                        }
                    }

                    // Level-2 rows must be saved before the reload below, so the level-3 step can
                    // find them as parents.
                    dataMigrationData.AddLocations(locToAdd);
                }
                //Add to the return list the locations added
                listLocationsImported.AddRange(locToAdd.Select(x => x.ParentLocationId + " : " + x.LocationName));
                // Output labels for levels 2 and deeper combine the parent id and the name; only
                // the total count is logged.
                listLocMaster_current.AddRange(locToAdd);
                #endregion
                // Reloads so OrgLocations includes the level-2 rows just saved. The list is
                // reloaded even when LM1Compatible is off.
                this.OrgLocations = dataMigrationData.GetLocations(this.OrganizationId);
                // Levels 3 to 5 are created only when LM1Compatible is set, matching the five
                // level records made above. Otherwise import names beyond the second level are
                // ignored.
                if (LM1Compatible)
                {

                    #region Level3
                    // For an existing plant, each level-3 row is expanded to its full path by
                    // following ParentLocationId up two steps through OrgLocations. This gives
                    // (parent, child, child2) names to compare with the import, ignoring case.
                    List<LocationImport> orgChildLocation2 = new List<LocationImport>();
                    if (!isNewPlant)
                    {
                        orgChildLocation2 = this.OrgLocations.Where(x => x.Level == 3).ToList().Select(x => new LocationImport { ChildLocation2 = x.LocationName, ChildLocation = this.OrgLocations.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName, ParentLocation = this.OrgLocations.FirstOrDefault(y => y.LocationId == (this.OrgLocations.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId)).LocationName }).ToList();
                    }
                    // Keeps the import rows whose three-part path is not yet present; for a new
                    // plant every row remains.
                    List<LocationImport> newChildLocation2 = locations.Where(x => !orgChildLocation2.Any(y => y.ParentLocation.ToLower() == x.ParentLocation.ToLower() && y.ChildLocation.ToLower() == x.ChildLocation.ToLower() && y.ChildLocation2.ToLower() == x.ChildLocation2.ToLower())).ToList();
                    List<LocationMaster> locToAdd3 = new List<LocationMaster>();
                    // Rows whose level-3 name is the placeholder are dropped, and the loop needs
                    // at least one real level-3 name to run.
                    var locListToIterate1 = newChildLocation2.Where(x => x.ChildLocation2 != unspecifiedLocationName).ToList().Where(x => x.ChildLocation2 != unspecifiedLocationName).ToList();
                    newChildLocation2.RemoveAll(x => x.ChildLocation2 == unspecifiedLocationName);
                    if (newChildLocation2.Count > 0 && locListToIterate1.Count > 0)
                    {
                        Dictionary<string, List<string>> locationDictionaryToCheckWith = new Dictionary<string, List<string>>();
                        foreach (var li in newChildLocation2)
                        {
                            // Candidate parents are level-2 rows whose name equals ChildLocation
                            // exactly (case-sensitive), unlike the level-1 match. Each candidate's
                            // own parent must then match the import parent ignoring case, which
                            // separates level-2 locations that share a name under different
                            // level-1 parents.
                            foreach (var item in this.OrgLocations.Where(x => x.Level == 2 && x.LocationName == li.ChildLocation).ToList())
                            {
                                var partentLocationName = this.OrgLocations.Where(x => x.LocationId == item.ParentLocationId)
                                    .FirstOrDefault().LocationName;
                                if (string.Equals(li.ParentLocation, partentLocationName, StringComparison.OrdinalIgnoreCase))
                                {
                                    var locTo = new Torrador.Healthcare.Spark.Entities.LocationMaster
                                    {
                                        CreatedBy = this.UserId,
                                        CreatedDate = DateTime.UtcNow,
                                        Description = Convert.ToString(li.ParentLocation) + ">" +
                                        Convert.ToString(li.ChildLocation) + ">" + Convert.ToString(li.ChildLocation2),
                                        IsCurrent = true,
                                        Level = 3,
                                        LocationName = li.ChildLocation2,
                                        LocationVersion = 1,
                                        Notes = "",
                                        OrganizationId = this.OrganizationId,
                                        ParentLocationId = item.LocationId,
                                        Status = 1
                                    };

                                    // The key joins the import's level-1 name and the level-2 name
                                    // with '|', so the same child name is queued once under each
                                    // distinct path. Example: key "Plant A|Wing 1" holding the
                                    // list [Room 3].
                                    var locationDictionaryKey = li.ParentLocation + "|" + item.LocationName;
                                    if (locationDictionaryToCheckWith.Count <= 0 || !locationDictionaryToCheckWith.ContainsKey(locationDictionaryKey))
                                    {
                                        var list = new List<string>();
                                        list.Add(li.ChildLocation2);
                                        locationDictionaryToCheckWith.Add(locationDictionaryKey,
                                        list);

                                        locToAdd3.Add(locTo);

                                    }
                                    // Uses the same two-step guard as level 2. The first sighting
                                    // of a key queues the location and this check then breaks;
                                    // later rows queue a child only if its name is not yet listed.
                                    if (locationDictionaryToCheckWith.Count > 0 && locationDictionaryToCheckWith.ContainsKey(locationDictionaryKey))
                                    {
                                        List<string> listSiblingLocations = new List<string>();
                                        listSiblingLocations = locationDictionaryToCheckWith[locationDictionaryKey];

                                        if (listSiblingLocations.Contains(li.ChildLocation2))
                                        {
                                            break;
                                        }
                                        listSiblingLocations.Add(li.ChildLocation2);
                                        locationDictionaryToCheckWith[locationDictionaryKey] = listSiblingLocations;
                                        locToAdd3.Add(locTo);
                                    }
                                    // Stops at the first level-2 candidate whose parent matches.
                                    break;
                                }
                            }
                        }

                        // Saved before the reload that feeds the level-4 lookup.
                        dataMigrationData.AddLocations(locToAdd3);
                    }
                    //Add to the return list the locations added
                    listLocationsImported.AddRange(locToAdd3.Select(x => x.ParentLocationId + " : " + x.LocationName));
                    listLocMaster_current.AddRange(locToAdd3);
                    #endregion
                    #region Level4
                    // Reloads so the level-3 rows just saved can serve as parents.
                    this.OrgLocations = dataMigrationData.GetLocations(this.OrganizationId);
                    List<LocationImport> orgChildLocations3 = new List<LocationImport>();
                    if (!isNewPlant)
                    {
                        // Builds each existing level-4 row's four-name path by following
                        // ParentLocationId three steps up through OrgLocations.
                        orgChildLocations3 = this.OrgLocations.Where(x => x.Level == 4).ToList().Select(x => new LocationImport { ChildLocation3 = x.LocationName, ChildLocation2 = this.OrgLocations.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName, ChildLocation = this.OrgLocations.FirstOrDefault(y => y.LocationId == (this.OrgLocations.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId)).LocationName, ParentLocation = this.OrgLocations.FirstOrDefault(k => k.LocationId == (this.OrgLocations.FirstOrDefault(y => y.LocationId == (this.OrgLocations.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId)).ParentLocationId)).LocationName }).ToList();
                    }
                    // Drops import rows whose four-part path already exists, comparing ignoring
                    // case.
                    List<LocationImport> newChildLocation3 = locations.Where(x => !orgChildLocations3.Any(y => y.ParentLocation.ToLower() == x.ParentLocation.ToLower() && y.ChildLocation.ToLower() == x.ChildLocation.ToLower() && y.ChildLocation2.ToLower() == x.ChildLocation2.ToLower() && y.ChildLocation3.ToLower() == x.ChildLocation3.ToLower())).ToList();
                    List<LocationMaster> locToAdd4 = new List<LocationMaster>();
                    // Rows whose level-4 name is the placeholder are removed, and the loop runs
                    // only if a real name remains.
                    var locListToIterate4 = newChildLocation3.Where(x => x.ChildLocation3 != unspecifiedLocationName).ToList().Where(x => x.ChildLocation3 != unspecifiedLocationName).ToList();   
                    newChildLocation3.RemoveAll(x => x.ChildLocation3 == unspecifiedLocationName);
                    if (newChildLocation3.Count > 0 && locListToIterate4.Count > 0)
                    {
                        Dictionary<string, List<string>> locationDictionaryToCheckWith = new Dictionary<string, List<string>>();
                        foreach (var li in newChildLocation3)
                        {
                            // Candidate parents are level-3 rows whose name is exactly
                            // ChildLocation2.
                            foreach (var item in this.OrgLocations.Where(x => x.Level == 3 && x.LocationName == li.ChildLocation2).ToList())
                            {
                                var child2Loc = this.OrgLocations.Where(x => x.LocationId == item.ParentLocationId).FirstOrDefault();
                                // The candidate's level-2 parent must match ChildLocation exactly
                                // (case-sensitive), while its level-1 grandparent is compared with
                                // ParentLocation ignoring case.
                                if (li.ChildLocation == child2Loc.LocationName)
                                {
                                    var partentLocationName = this.OrgLocations.Where(x => x.LocationId == child2Loc.ParentLocationId)
                                    .FirstOrDefault().LocationName;
                                    if (string.Equals(li.ParentLocation, partentLocationName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        var locTo = new Torrador.Healthcare.Spark.Entities.LocationMaster
                                        {
                                            CreatedBy = this.UserId,
                                            CreatedDate = DateTime.UtcNow,
                                            Description = Convert.ToString(li.ParentLocation) + ">" +
                                            Convert.ToString(li.ChildLocation) + ">" + Convert.ToString(li.ChildLocation2) + ">" + Convert.ToString(li.ChildLocation3),
                                            IsCurrent = true,
                                            Level = 4,
                                            LocationName = li.ChildLocation3,
                                            LocationVersion = 1,
                                            Notes = "",
                                            OrganizationId = this.OrganizationId,
                                            ParentLocationId = item.LocationId,
                                            Status = 1
                                        };

                                        // The key covers the whole path above level 4, so
                                        // identical level-4 names under different paths are each
                                        // inserted once.
                                        var locationDictionaryKey = li.ParentLocation + "|" + li.ChildLocation + "|" + li.ChildLocation2;
                                        if (locationDictionaryToCheckWith.Count <= 0 || !locationDictionaryToCheckWith.ContainsKey(locationDictionaryKey))
                                        {
                                            var list = new List<string>();
                                            list.Add(li.ChildLocation3);
                                            locationDictionaryToCheckWith.Add(locationDictionaryKey,
                                            list);

                                            locToAdd4.Add(locTo);

                                        }
                                        // Uses the same guard as the levels above: a key's first
                                        // child is queued by the previous branch and then stops
                                        // here, and later distinct siblings are queued here.
                                        if (locationDictionaryToCheckWith.Count > 0 && locationDictionaryToCheckWith.ContainsKey(locationDictionaryKey))
                                        {
                                            List<string> listSiblingLocations = new List<string>();
                                            listSiblingLocations = locationDictionaryToCheckWith[locationDictionaryKey];

                                            if (listSiblingLocations.Contains(li.ChildLocation3))
                                            {
                                                break;
                                            }
                                            listSiblingLocations.Add(li.ChildLocation3);
                                            locationDictionaryToCheckWith[locationDictionaryKey] = listSiblingLocations;
                                            locToAdd4.Add(locTo);
                                        }
                                        break;
                                    }
                                }
                            }
                        }

                        // Saved before the reload that the level-5 step reads.
                        dataMigrationData.AddLocations(locToAdd4);
                    }
                    //Add to the return list the locations added
                    listLocationsImported.AddRange(locToAdd4.Select(x => x.ParentLocationId + " : " + x.LocationName));
                    listLocMaster_current.AddRange(locToAdd4);
                    #endregion
                    #region Level5
                    // Reloads so the level-4 rows just saved are available as parents.
                    this.OrgLocations = dataMigrationData.GetLocations(this.OrganizationId);
                    List<LocationImport> orgChildLocations4 = new List<LocationImport>();
                    if (!isNewPlant)
                    {
                        // Rebuilds each existing level-5 row's five-name path by following
                        // ParentLocationId four steps up through OrgLocations.
                        orgChildLocations4 = this.OrgLocations.Where(x => x.Level == 5).ToList().Select(x => new LocationImport { ChildLocation4 = x.LocationName, ChildLocation3 = this.OrgLocations.FirstOrDefault(y => y.LocationId == x.ParentLocationId).LocationName, ChildLocation2 = this.OrgLocations.FirstOrDefault(y => y.LocationId == (this.OrgLocations.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId)).LocationName, ChildLocation = this.OrgLocations.FirstOrDefault(k => k.LocationId == (this.OrgLocations.FirstOrDefault(y => y.LocationId == (this.OrgLocations.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId)).ParentLocationId)).LocationName, ParentLocation = this.OrgLocations.FirstOrDefault(o => o.LocationId == (this.OrgLocations.FirstOrDefault(k => k.LocationId == (this.OrgLocations.FirstOrDefault(y => y.LocationId == (this.OrgLocations.FirstOrDefault(z => z.LocationId == x.ParentLocationId).ParentLocationId)).ParentLocationId)).ParentLocationId)).LocationName }).ToList();
                    }
                    // Drops import rows whose five-part path already exists, comparing ignoring
                    // case.
                    List<LocationImport> newChildLocation4 = locations.Where(x => !orgChildLocations4.Any(y => y.ParentLocation.ToLower() == x.ParentLocation.ToLower() && y.ChildLocation.ToLower() == x.ChildLocation.ToLower() && y.ChildLocation2.ToLower() == x.ChildLocation2.ToLower() && y.ChildLocation3.ToLower() == x.ChildLocation3.ToLower() && y.ChildLocation4.ToLower() == x.ChildLocation4.ToLower())).ToList();
                    List<LocationMaster> locToAdd5 = new List<LocationMaster>();
                    // Created once for the whole level; it is used below to get plant ids for a
                    // candidate's parent.
                    CustomParameter customParameter = new CustomParameter();
                    var locListToIterate5 = newChildLocation4.Where(x => x.ChildLocation4 != unspecifiedLocationName).ToList().Where(x => x.ChildLocation4 != unspecifiedLocationName).ToList();   
                    // Level-5 names that equal the placeholder are removed, and the loop needs at
                    // least one real name to run.
                    newChildLocation4.RemoveAll(x => x.ChildLocation4 == unspecifiedLocationName);
                    if (newChildLocation4.Count > 0 && locListToIterate5.Count > 0)
                    {
                        Dictionary<string, List<string>> locationDictionaryToCheckWith = new Dictionary<string, List<string>>();
                        foreach (var li in newChildLocation4)
                        {
                            // Candidate parents are level-4 rows whose name is exactly
                            // ChildLocation3.
                            foreach (var item in this.OrgLocations.Where(x => x.Level == 4 && x.LocationName == li.ChildLocation3).ToList())
                            {
                                // parentLoc is the candidate's level-3 parent. ParentLocationId
                                // must have a value, because .Value is read on the line below.
                                var parentLoc = this.OrgLocations.Where(x => x.LocationId == item.ParentLocationId).FirstOrDefault();
                                List<int> parentLocs = new List<int>();
                                parentLocs.Add(item.ParentLocationId.Value);

                                // The level-3 and level-2 names on the path must equal
                                // ChildLocation2 and ChildLocation exactly (case-sensitive).
                                if (li.ChildLocation2 == parentLoc.LocationName && li.ChildLocation == this.OrgLocations.Where(x => x.LocationId == parentLoc.ParentLocationId).FirstOrDefault().LocationName)
                                {

                                    // Unlike the upper levels, the level-1 name here does not come
                                    // from walking parent ids. GetPlantIdForLocationList is called
                                    // with the level-3 parent's id, and the first loaded location
                                    // whose id is in the returned list supplies the name that is
                                    // compared with ParentLocation ignoring case.
                                    List<int> finalPlantID = customParameter.GetPlantIdForLocationList(this.OrganizationId, parentLocs);
                                    var partentLocationName = this.OrgLocations.Where(x => finalPlantID.Contains(x.LocationId))
                                       .FirstOrDefault().LocationName;
                                    // parentLocs is built anew for every candidate, so clearing it
                                    // affects only this candidate.
                                    parentLocs.Clear();
                                    if (string.Equals(li.ParentLocation, partentLocationName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        var locTo = new Torrador.Healthcare.Spark.Entities.LocationMaster
                                        {
                                            CreatedBy = this.UserId,
                                            CreatedDate = DateTime.UtcNow,
                                            Description = Convert.ToString(li.ParentLocation) + ">" +
                                            Convert.ToString(li.ChildLocation) + ">" + Convert.ToString(li.ChildLocation2) + ">" + Convert.ToString(li.ChildLocation3) + ">" + Convert.ToString(li.ChildLocation4),
                                            IsCurrent = true,
                                            Level = 5,
                                            LocationName = li.ChildLocation4,
                                            LocationVersion = 1,
                                            Notes = "",
                                            OrganizationId = this.OrganizationId,
                                            ParentLocationId = item.LocationId,
                                            Status = 1
                                        };

                                        // The key covers all four names above level 5, so each
                                        // level-5 name is queued once per full path.
                                        var locationDictionaryKey = li.ParentLocation + "|" + li.ChildLocation + "|" + li.ChildLocation2 + "|" + li.ChildLocation3;
                                        if (locationDictionaryToCheckWith.Count <= 0 || !locationDictionaryToCheckWith.ContainsKey(locationDictionaryKey))
                                        {
                                            var list = new List<string>();
                                            list.Add(li.ChildLocation4);
                                            locationDictionaryToCheckWith.Add(locationDictionaryKey,
                                            list);

                                            locToAdd5.Add(locTo);

                                        }
                                        // Works as at the other levels: the first sighting is
                                        // queued above and stops here, later distinct siblings are
                                        // queued here, and repeats are skipped.
                                        if (locationDictionaryToCheckWith.Count > 0 && locationDictionaryToCheckWith.ContainsKey(locationDictionaryKey))
                                        {
                                            List<string> listSiblingLocations = new List<string>();
                                            listSiblingLocations = locationDictionaryToCheckWith[locationDictionaryKey];

                                            if (listSiblingLocations.Contains(li.ChildLocation4))
                                            {
                                                break;
                                            }
                                            listSiblingLocations.Add(li.ChildLocation4);
                                            locationDictionaryToCheckWith[locationDictionaryKey] = listSiblingLocations;
                                            locToAdd5.Add(locTo);
                                        }
                                        // Only the first qualifying level-4 candidate receives the
                                        // child.
                                        break;
                                    }
                                }
                            }
                        }

                        // All level-5 rows are saved together.
                        dataMigrationData.AddLocations(locToAdd5);
                    }
                    //Add to the return list the locations added
                    listLocationsImported.AddRange(locToAdd5.Select(x => x.ParentLocationId + " : " + x.LocationName));
                    listLocMaster_current.AddRange(locToAdd5);
                    #endregion
                    // Leaves OrgLocations holding every location saved by this call, so the
                    // instance state matches the database.
                    this.OrgLocations = dataMigrationData.GetLocations(this.OrganizationId);
                }

                // A log entry is written only when something was created. It reports the total
                // across all levels, not a count per level.
                if (listLocationsImported.Any())
                {
                    logContainer.Add(new ImportLogContainer { Description = Messages.DataMigration_LocationsImported + " : " + listLocationsImported.Count, IsFatal = false, ImportAction = true });
                }
            }
            catch
            {
                // Any exception adds a single fatal entry without a count. Locations saved by
                // earlier AddLocations calls are not removed here, and the out lists keep what was
                // added before the failure.
                logContainer.Add(new ImportLogContainer { Description = Messages.DataMigration_LocationImportFailed, IsFatal = true });
            }
        }
        #endregion
    }
}
