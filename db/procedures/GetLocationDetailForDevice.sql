-- SQLite body of the SQL Server procedure GetLocationDetailForDevice (run by 005's
-- ProcedureCommand). Called by 011 Locations.GetLocationForDevice (012 ApplicationDataService:
-- the locations a luminometer gets) with @OrganizationId and @LocationPlantArray (location ids
-- joined by commas); it maps the rows onto LocationViewModel (Translate).
-- Each given location with its parent, status and country, the time zone of the location (else
-- of its plant, else of the organization) and the device settings of its plant's preferences
-- (else of the organization's configuration).
SELECT l.LocationId, l.LocationVersion, l.LocationName, l.Description AS LocationDescription,
       COALESCE(l.ParentLocationId, 0) AS LocationParentId, l.Status AS LocationStatus,
       COALESCE(l.Timezone, p.Timezone, c.TimezoneName) AS LocationTimeZone,
       COALESCE(cm.CountryName, c.CountryName) AS Country,
       COALESCE(lpf.DateFormat, c.DateFormat) AS DateFormat,
       COALESCE(lpf.NumberFormat, c.NumberFormat, 1) AS NumberFormat,
       COALESCE(lpf.IsMilitaryTime, c.IsMilitaryTime, 0) AS IsMilitaryTime,
       COALESCE(lpf.RequirePasswordForDevice, c.RequirePasswordForDevice, 0) AS RequirePasswordForDevice,
       COALESCE(lpf.MobileDataStoragePeriod, c.MobileDataStoragePeriod) AS MobileDataStoragePeriod
FROM LocationMaster l
LEFT JOIN LocationPath lp ON lp.OrganizationId = l.OrganizationId AND lp.LocationId = l.LocationId
LEFT JOIN LocationMaster p ON p.OrganizationId = l.OrganizationId AND p.LocationId = lp.PlantId
LEFT JOIN LocationPreference lpf ON lpf.OrganizationId = l.OrganizationId AND lpf.LocationId = lp.PlantId
LEFT JOIN OrganizationConfiguration c ON c.OrganizationId = l.OrganizationId
LEFT JOIN CountryMaster cm ON cm.CountryId = COALESCE(l.CountryId, p.CountryId)
WHERE l.OrganizationId = @OrganizationId
  AND ',' || replace(@LocationPlantArray, ' ', '') || ',' LIKE '%,' || l.LocationId || ',%';
