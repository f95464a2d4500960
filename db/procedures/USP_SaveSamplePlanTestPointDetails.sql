-- SQLite body of the SQL Server procedure USP_SaveSamplePlanTestPointDetails (run by 005's
-- ProcedureCommand). Called by 011 SamplePlan.SaveSamplePlanTestPointDetails (012 SamplePlanService
-- saving, adding or updating a plan) with @OrganizationId, @TestPlanId, @TestPlanVersion,
-- @CreatedBy and the table-valued @TestPointRandom (TestPointId, IsRandom), its rows in the plan's
-- order ([@TestPointRandom] here). A row with ErrorMessage would report a failure; none is
-- returned.
-- The plan version's test points become the given ones: each current test point version, in the
-- given order (1, 2, ...), with its random flag and location.
DELETE FROM TestPlanTestPointMapping
WHERE OrganizationId = @OrganizationId AND TestPlanId = @TestPlanId AND TestPlanVersion = @TestPlanVersion;
INSERT INTO TestPlanTestPointMapping (OrganizationId, TestPlanId, TestPlanVersion, TestPointId, TestPointVersion, [Order], IsRandom, CreatedBy, LocationId)
SELECT @OrganizationId, @TestPlanId, @TestPlanVersion, t.TestPointId, t.TestPointVersion,
       (SELECT COUNT(*) FROM [@TestPointRandom] o WHERE o.rowid <= r.rowid), r.IsRandom, @CreatedBy, t.LocationId
FROM [@TestPointRandom] r
JOIN TestPointMaster t ON t.OrganizationId = @OrganizationId AND t.TestPointId = r.TestPointId AND t.IsCurrent = 1;
