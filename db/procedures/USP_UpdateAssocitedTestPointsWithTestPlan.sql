-- SQLite body of the SQL Server procedure USP_UpdateAssocitedTestPointsWithTestPlan (run by 005's
-- ProcedureCommand). Called by 011 TestPoint (edits, status changes, location moves of test
-- points: UpdateAllCopiesOfTestPoint, UpdateTestPointDetailsWithLocations) once per edited test
-- point with @OrganizationId, @TestPointId, and its @LocationId, @TestPointName and @StatusOld
-- from before the edit; it reads no rows.
-- The current sample plans that hold the test point are pointed at its current version and
-- location (the edit may have made a new version); the values from before the edit are not
-- needed for that.
UPDATE OR IGNORE TestPlanTestPointMapping
SET TestPointVersion = (SELECT t.TestPointVersion FROM TestPointMaster t WHERE t.OrganizationId = @OrganizationId AND t.TestPointId = @TestPointId AND t.IsCurrent = 1),
    LocationId = (SELECT t.LocationId FROM TestPointMaster t WHERE t.OrganizationId = @OrganizationId AND t.TestPointId = @TestPointId AND t.IsCurrent = 1)
WHERE OrganizationId = @OrganizationId AND TestPointId = @TestPointId
  AND EXISTS (SELECT 1 FROM TestPointMaster t WHERE t.OrganizationId = @OrganizationId AND t.TestPointId = @TestPointId AND t.IsCurrent = 1)
  AND EXISTS (SELECT 1 FROM TestPlanMaster p
              WHERE p.OrganizationId = TestPlanTestPointMapping.OrganizationId AND p.TestPlanId = TestPlanTestPointMapping.TestPlanId
                AND p.TestPlanVersion = TestPlanTestPointMapping.TestPlanVersion AND p.IsCurrent = 1);
