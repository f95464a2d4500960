-- SQLite body of the SQL Server procedure UpdateDataMappingsForNewLocations (run by 005's
-- ProcedureCommand). Called by 011 ReconcilingFacility.UpgradeWithNewLocationData (a new
-- top level of facilities over the former plants) with @OrganizationId, @UserId and
-- @ParentLocationIds (the new facilities that took children, joined by commas); it reads nothing.
-- What was assigned to a former plant (users, test types, cleaning variables and CAPA comments in
-- EntityLocationMapping, luminometers in LuminometerPlantMapping) is assigned to its new facility
-- as well. The callers tell no more of it.
INSERT OR IGNORE INTO EntityLocationMapping (OrganizationId, EntityType, EntityID, LocationId, PrimaryLocationId)
SELECT m.OrganizationId, m.EntityType, m.EntityID, l.ParentLocationId, m.PrimaryLocationId
FROM EntityLocationMapping m
JOIN LocationMaster l ON l.OrganizationId = m.OrganizationId AND l.LocationId = m.LocationId
WHERE m.OrganizationId = @OrganizationId
  AND ',' || replace(@ParentLocationIds, ' ', '') || ',' LIKE '%,' || l.ParentLocationId || ',%';
INSERT OR IGNORE INTO LuminometerPlantMapping (OrganizationId, LuminometerId, LocationId, DeviceSerialNumber, CreatedDate, CreatedBy, UserId)
SELECT m.OrganizationId, m.LuminometerId, l.ParentLocationId, m.DeviceSerialNumber, datetime('now'), @UserId, m.UserId
FROM LuminometerPlantMapping m
JOIN LocationMaster l ON l.OrganizationId = m.OrganizationId AND l.LocationId = m.LocationId
WHERE m.OrganizationId = @OrganizationId
  AND ',' || replace(@ParentLocationIds, ' ', '') || ',' LIKE '%,' || l.ParentLocationId || ',%';
