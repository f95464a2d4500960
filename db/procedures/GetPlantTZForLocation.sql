-- SQLite body of the SQL Server procedure GetPlantTZForLocation (run by 005's ProcedureCommand).
-- Called by 011 Locations.GetPlantTZForLocation (012: the zone a plan's schedule and the results
-- are shown in) with @OrganizationId and @LocationId; it reads PlantTimeZone from the first row.
-- The time zone of the plant above the location, else the organization's.
SELECT COALESCE(p.Timezone, c.TimezoneName, 'UTC') AS PlantTimeZone
FROM OrganizationMaster o
LEFT JOIN LocationPath lp ON lp.OrganizationId = o.OrganizationId AND lp.LocationId = @LocationId
LEFT JOIN LocationMaster p ON p.OrganizationId = o.OrganizationId AND p.LocationId = lp.PlantId
LEFT JOIN OrganizationConfiguration c ON c.OrganizationId = o.OrganizationId
WHERE o.OrganizationId = @OrganizationId;
