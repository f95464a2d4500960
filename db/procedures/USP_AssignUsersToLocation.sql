-- SQLite body of the SQL Server procedure USP_AssignUsersToLocation (run by 005's
-- ProcedureCommand). Called without parameters by 011 Organization.UpdateCurrentStep when an
-- organization's set-up wizard completes ("Assign SMT Users to Plants"); it reads no rows.
-- Every user whose role in a configured organization is technical support or super administrator
-- (RoleLevel 1 or 3, 013 RoleLevel) is assigned (EntityLocationMapping, EntityType 1) to each of
-- that organization's top-level locations (ParentLocationId 0, not deleted) not yet assigned to
-- them. The primary location stays the one the user has, else it is the organization's first
-- plant.
INSERT INTO EntityLocationMapping (OrganizationId, EntityType, EntityID, LocationId, PrimaryLocationId)
SELECT DISTINCT l.OrganizationId, 1, ur.UserId, l.LocationId,
       COALESCE((SELECT MAX(p.PrimaryLocationId) FROM EntityLocationMapping p
                 WHERE p.OrganizationId = l.OrganizationId AND p.EntityType = 1 AND p.EntityID = ur.UserId),
                (SELECT MIN(f.LocationId) FROM LocationMaster f
                 WHERE f.OrganizationId = l.OrganizationId AND f.ParentLocationId = 0 AND f.Status <> 2))
FROM OrganizationMaster o
JOIN LocationMaster l ON l.OrganizationId = o.OrganizationId AND l.ParentLocationId = 0 AND l.Status <> 2
JOIN UserOrganizationRoleMapping ur ON ur.OrganizationId = o.OrganizationId
JOIN OrganizationRoleMaster r ON r.OrganizationId = ur.OrganizationId AND r.RoleId = ur.RoleId AND r.RoleLevel IN (1, 3)
WHERE o.ConfigurationComplete = 1
  AND NOT EXISTS (SELECT 1 FROM EntityLocationMapping m
                  WHERE m.OrganizationId = l.OrganizationId AND m.EntityType = 1 AND m.EntityID = ur.UserId AND m.LocationId = l.LocationId);
