-- SQLite body of the SQL Server procedure GetSamplePlanLocations (run by 005's ProcedureCommand).
-- Called by the data layer's SamplePlan.LevelOneLocationsAndTestPointCheck GetLeveOneLocations and
-- SamplePlan.PlanIds GetLeveOneLocationIds with
-- @OrganizationId and @samplePlanId; they read LocationId and LocationName, one row per location.
-- The top-level locations (plants) above the test points of the plan's current version.
WITH RECURSIVE Up(LocationId, ParentLocationId) AS (
    SELECT l.LocationId, l.ParentLocationId
    FROM TestPlanTestPointMapping m
    JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
    JOIN TestPointMaster t ON t.OrganizationId = m.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
    JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
    WHERE m.OrganizationId = @OrganizationId AND m.TestPlanId = @samplePlanId
    UNION
    SELECT l.LocationId, l.ParentLocationId
    FROM LocationMaster l
    JOIN Up u ON l.LocationId = u.ParentLocationId
    WHERE l.OrganizationId = @OrganizationId
)
SELECT l.LocationId, l.LocationName
FROM LocationMaster l
WHERE l.OrganizationId = @OrganizationId AND l.ParentLocationId = 0 AND l.LocationId IN (SELECT LocationId FROM Up)
ORDER BY l.LocationId;
