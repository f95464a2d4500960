-- SQLite body of the SQL Server procedure UpdateUsersPrimaryLocationsOnDelete (run by 005's
-- ProcedureCommand). Called without parameters by 011 Locations.AssignAllLocations after
-- locations are deleted (ExecuteNonQuery).
-- A user whose primary location is no longer active gets the lowest of the active top-level
-- locations the user is assigned to (none left: no primary location).
UPDATE EntityLocationMapping
SET PrimaryLocationId = (SELECT MIN(m.LocationId)
                         FROM EntityLocationMapping m
                         JOIN LocationMaster l ON l.OrganizationId = m.OrganizationId AND l.LocationId = m.LocationId
                         WHERE m.OrganizationId = EntityLocationMapping.OrganizationId AND m.EntityType = 1
                           AND m.EntityID = EntityLocationMapping.EntityID AND l.Status = 1 AND l.ParentLocationId = 0)
WHERE EntityType = 1 AND PrimaryLocationId IS NOT NULL
  AND NOT EXISTS (SELECT 1 FROM LocationMaster l
                  WHERE l.OrganizationId = EntityLocationMapping.OrganizationId AND l.LocationId = EntityLocationMapping.PrimaryLocationId AND l.Status = 1);
