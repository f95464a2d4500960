-- SQLite body of the SQL Server procedure USP_GetTimeZoneCoutryByFacility (run by 005's
-- ProcedureCommand). Called by 011 Locations.GetCountryTimeZoneByFacility with @OrganizationId
-- and @FacilityId (a plant); it reads DisplayTimezone, CountryName, Name (the state) and CityName.
-- The plant's time zone (as shown), country, state and city.
SELECT COALESCE(tz.DisplayTimezone, l.Timezone) AS DisplayTimezone, c.CountryName, s.Name, ci.Name AS CityName
FROM LocationMaster l
LEFT JOIN TimezoneMaster tz ON tz.Timezone = l.Timezone
LEFT JOIN CountryMaster c ON c.CountryId = l.CountryId
LEFT JOIN States_Master s ON s.StateId = l.StateId
LEFT JOIN Cities_Master ci ON ci.CityID = l.CityId
WHERE l.OrganizationId = @OrganizationId AND l.LocationId = @FacilityId;
