/*
 * Builds name suggestions for a search box from an organization's luminometers. Each device is
 * loaded with the active top-level locations it is mapped to by serial number. Devices with no
 * such location are dropped. The rest are narrowed by the requested location and, for devices in
 * several plants, by the location filter. Up to five names containing the search key are returned,
 * earliest match first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
  public partial class DeviceManager
  {
    /// <summary>
    /// Preconditions: locationFilterId must not be null and is changed by this call; LocationID may
    /// be null but not empty; searchkey must not be null.
    /// </summary>
    public List<string> GetLumiSearchBoxDataList(int organizationId, string searchkey, List<int> locationFilterId, List<int> LocationID)
    {
      using (var context = new DataModelContainer())
      {
        List<LuminometerViewModel> result;
        // Both subqueries apply the same joins and filters, so PlantNameList and PlantListID
        // describe the same set of active top-level locations.
        result = (from luminometerM in context.LuminometerMaster
                  where luminometerM.OrganizationId == organizationId
                  select new LuminometerViewModel()
                  {
                    LuminometerId = luminometerM.LuminometerId,
                    Name = luminometerM.Name,
                    DeviceSerialNumber = luminometerM.DeviceSerialNumber,
                    OrganizationId = organizationId,
                    PlantNameList = (from location in context.LocationMaster
                                 where location.OrganizationId == organizationId &&
                                 location.ParentLocationId == 0 && location.Status == (int)Common.LocationStatus.Active
                                 from exp in context.LuminometerPlantMapping
                                 where exp.DeviceSerialNumber == luminometerM.DeviceSerialNumber &&
                                 exp.OrganizationId == organizationId && location.LocationId == exp.LocationId
                                 select  location.LocationName).ToList(),
                    PlantListID = (from location in context.LocationMaster
                                   where location.OrganizationId == organizationId &&
                                   location.ParentLocationId == 0 && location.Status == (int)Common.LocationStatus.Active
                                   from exp in context.LuminometerPlantMapping
                                   where exp.DeviceSerialNumber == luminometerM.DeviceSerialNumber &&
                                   exp.OrganizationId == organizationId && location.LocationId == exp.LocationId
                                   select location.LocationId).ToList()
                  }).ToList();

        // For example, names ["A","B"] give "A| B", and a device with no plants gets "", which the
        // later steps test for.
        result.ForEach(x => x.PlantListName = string.Join("| ", x.PlantNameList));

        List<LuminometerViewModel> devicesWithoutPlants = result.Where(y => y.PlantListName == "").ToList();
        foreach (LuminometerViewModel item in devicesWithoutPlants)
        {
          item.PlantListID.Insert(0, -1);
        }

        // This inserts -1 at the front of the caller's own list, so the caller sees the change.
        locationFilterId.Insert(0, -1);
        // Keeps only devices mapped to at least one active top-level location.
        result = result.Where(x => x.PlantListName != "").ToList();

        if (LocationID != null)
        {
          // Only the first entry of LocationID is used; a non-null empty list throws here.
          result = result.Where(x => x.PlantListID.Contains(LocationID[0])).ToList();
        }

        List<LuminometerViewModel> results = result.Where(y => y.PlantNameList.Count > 1).ToList();
        if (results.Count > 0)
        {
          List<int> LumiID = new List<int>();
          foreach (LuminometerViewModel item in results)
          {
            // Splitting "A| B" on '|' yields "A" and " B", so each name is trimmed before lookup.
            string[] plantName = item.PlantListName.Split('|');
            foreach (string name in plantName)
            {
              // FirstOrDefault yields 0 when no location matches the name.
              int loc = (from location in context.LocationMaster
                         where location.OrganizationId == organizationId &&
                         location.ParentLocationId == 0 && location.Status == (int)Common.LocationStatus.Active
                         from plant in context.LuminometerPlantMapping
                         where plant.DeviceSerialNumber == item.DeviceSerialNumber &&
                         plant.OrganizationId == organizationId && location.LocationId == plant.LocationId &&
                         location.LocationName == name.Trim()
                         select location.LocationId).FirstOrDefault();
              // For example, with plants A (id 3) and B (id 7) and filter [-1, 3], id 7 is missing
              // from the filter, so the device is recorded.
              if (!locationFilterId.Contains(loc))
              {
                LumiID.Add(item.LuminometerId);
              }

              if (LocationID != null)
              {
                if (!LocationID.Contains(loc))
                {
                  LumiID.Add(item.LuminometerId);
                }
              }
            }
          }

          LumiID = LumiID.Distinct().ToList();
          if (LumiID.Count > 0)
          {
            // This only runs when some device was recorded, and it then removes every other
            // device, single-plant ones included.
            result = result.Where(s => LumiID.Contains(s.LuminometerId)).ToList();
          }
        }

        List<string> devicelist = new List<string>();
        if (result.Count > 0)
        {
          // The query is deferred and captures searchkey, so when the foreach enumerates it, the
          // key is already lowercased below. An empty key matches every name at index 0. Ties keep
          // their order because OrderBy is stable.
          IEnumerable<LuminometerViewModel> matchingDevices =
              result.Select(x => new { Val = x, Index = x.Name.ToLower().IndexOf(searchkey) })
                  .Where(tuple => tuple.Index >= 0)
                  .OrderBy(tuple => tuple.Index)
                  .Select(tuple => tuple.Val);

          searchkey = searchkey.ToLower();
          foreach (var device in matchingDevices)
          {
            devicelist.Add(device.Name);
          }

          // Take runs before Distinct, so duplicate names among the first five leave fewer than
          // five.
          devicelist = devicelist.Take(5).Distinct().ToList();
        }

        return devicelist;
      }
    }
  }
}
