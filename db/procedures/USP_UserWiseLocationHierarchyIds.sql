-- SQLite body of the SQL Server procedure USP_UserWiseLocationHierarchyIds (run by 005's
-- ProcedureCommand). Called by the sample plan list, the dashboard and the result searches
-- (the data layer's SamplePlan, Dashboard.SamplePlanNames, Dashboard.TestTypeIds,
-- Results.SamplePlansAndEdits, SamplePlan.PlanIds) with @OrganizationId and @UserId;
-- they read LocationId.
-- The locations a user works in: the top-level locations the user is assigned to
-- (EntityLocationMapping, EntityType 1 = user, 013 LocationMapping.UserWise) and every location
-- below them, deleted ones (Status 2) left out.
WITH RECURSIVE Hierarchy(LocationId) AS (
    SELECT m.LocationId
    FROM EntityLocationMapping m
    JOIN LocationMaster l ON l.OrganizationId = m.OrganizationId AND l.LocationId = m.LocationId
    WHERE m.OrganizationId = @OrganizationId AND m.EntityType = 1 AND m.EntityID = @UserId AND l.Status <> 2
    UNION
    SELECT l.LocationId
    FROM LocationMaster l
    JOIN Hierarchy h ON l.ParentLocationId = h.LocationId
    WHERE l.OrganizationId = @OrganizationId AND l.Status <> 2
)
SELECT LocationId FROM Hierarchy;
