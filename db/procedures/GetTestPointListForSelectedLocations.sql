-- SQLite body of the SQL Server procedure GetTestPointListForSelectedLocations (run by 005's
-- ProcedureCommand). Called by the sample plan, result and archival searches (the data layer's
-- SamplePlan.PlansForUser, .SelectedPlansForUser, .EditUserPlanIds, .LocationAccess, .ActivePlanSearch,
-- .AssignedPlanSearch, .PlanIds, Results.SamplePlansAndEdits, DataArchival) with @LocationArray, location ids joined by
-- commas; they map the rows onto ListSamplePlanEntity (Translate) and read TestPlanId.
-- The sample plans whose current version holds a test point at one of those locations.
SELECT DISTINCT p.OrganizationId, p.TestPlanId, p.TestPlanVersion, p.TestPlanName
FROM TestPlanTestPointMapping m
JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
JOIN TestPointMaster t ON t.OrganizationId = m.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
WHERE ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || t.LocationId || ',%';
