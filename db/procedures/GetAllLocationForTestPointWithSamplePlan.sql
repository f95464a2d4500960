-- SQLite body of the SQL Server procedure GetAllLocationForTestPointWithSamplePlan (run by 005's
-- ProcedureCommand). Called by 011 SamplePlan.CheckTestPointsForMultipleLocation (the batch edit's
-- check) with @OrganizationId and @SamplePlanId; it reads PlantCount from the first row.
-- How many top-level locations (plants) the test points of the plan's current version are in.
WITH RECURSIVE Up(LocationId, ParentLocationId) AS (
    SELECT l.LocationId, l.ParentLocationId
    FROM TestPlanTestPointMapping m
    JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
    JOIN TestPointMaster t ON t.OrganizationId = m.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
    JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
    WHERE m.OrganizationId = @OrganizationId AND m.TestPlanId = @SamplePlanId
    UNION
    SELECT l.LocationId, l.ParentLocationId
    FROM LocationMaster l
    JOIN Up u ON l.LocationId = u.ParentLocationId
    WHERE l.OrganizationId = @OrganizationId
)
SELECT COUNT(DISTINCT LocationId) AS PlantCount FROM Up WHERE ParentLocationId = 0;
