-- SQLite body of the SQL Server procedure GetTestPointsDetailsById (run by 005's
-- ProcedureCommand). Called by 011 TestPoint.GetTestPointDetailsById (012 TestPointService, the
-- test points chosen for a plan) with @OrganizationId and @TestPointIds (ids joined by commas); it
-- maps the rows onto ListTestPointEntity (Translate).
-- The current version of each given test point with its location, plant and the current sample
-- plans holding it (joined by ", ").
SELECT t.TestPointId, t.TestPointVersion, t.TestPointName, t.Description, t.Status,
       t.LocationId AS TestPointLocationId, COALESCE(l.LocationName, '') AS TestPointLocationName, COALESCE(l.Status, 1) AS TestPointLocationStatus,
       COALESCE(lp.PlantId, t.LocationId) AS PlantId,
       COALESCE((SELECT group_concat(p.TestPlanName, ', ')
                 FROM TestPlanTestPointMapping m
                 JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
                 WHERE m.OrganizationId = t.OrganizationId AND m.TestPointId = t.TestPointId AND m.TestPointVersion = t.TestPointVersion), '') AS AssociatedSamplePlanName
FROM TestPointMaster t
LEFT JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
LEFT JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
WHERE t.OrganizationId = @OrganizationId AND t.IsCurrent = 1
  AND ',' || replace(@TestPointIds, ' ', '') || ',' LIKE '%,' || t.TestPointId || ',%'
ORDER BY t.TestPointName;
