-- SQLite body of the SQL Server procedure GetTestPointListForSelectedLocations (run by 005's
-- ProcedureCommand). Called by the sample plan, result and archival searches (011 SamplePlan.9/
-- .10/.11/.12/.13/.14/.16, Results.3, DataArchival) with @LocationArray, location ids joined by
-- commas; they map the rows onto ListSamplePlanEntity (Translate) and read TestPlanId.
-- The sample plans whose current version holds a test point at one of those locations.
SELECT DISTINCT p.OrganizationId, p.TestPlanId, p.TestPlanVersion, p.TestPlanName
FROM TestPlanTestPointMapping m
JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
JOIN TestPointMaster t ON t.OrganizationId = m.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
WHERE ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || t.LocationId || ',%';
