-- SQLite body of the SQL Server procedure GetTestPointListForLocations (run by 005's
-- ProcedureCommand). Called by the data layer's SamplePlan.LocationAccess
-- GetSamplePlansWithAssignedLocation with
-- @LocationArray, location ids joined by commas; it maps the rows onto ListSamplePlanEntity
-- (Translate) and reads TestPlanId. Its callers tell nothing that sets it apart from
-- GetTestPointListForSelectedLocations, so it gives the same rows: the sample plans whose current
-- version holds a test point at one of those locations.
SELECT DISTINCT p.OrganizationId, p.TestPlanId, p.TestPlanVersion, p.TestPlanName
FROM TestPlanTestPointMapping m
JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
JOIN TestPointMaster t ON t.OrganizationId = m.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
WHERE ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || t.LocationId || ',%';
