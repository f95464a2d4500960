-- SQLite body of the SQL Server procedure Usp_CheckTestPointExistForLocation (run by 005's
-- ProcedureCommand). Called by 011 TestPoint.CheckTestPointNameExistForLocationInUpdateForAssociatedToTestPlan
-- (renaming a test point that a sample plan holds) with @organizationId, @testPointGroupId,
-- @testPointId, @testPointName, @locations (location ids joined by commas) and
-- @isToApplyChangesToAll (1: the whole group is renamed); it reads LocationName and LocationId.
-- The given locations that already hold another test point of that name (not deleted, status 3):
-- one of another group when the whole group is renamed, else any other test point.
SELECT DISTINCT l.LocationName, l.LocationId
FROM TestPointMaster t
JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
WHERE t.OrganizationId = @organizationId AND t.TestPointName = @testPointName AND t.Status <> 3 AND t.IsCurrent = 1
  AND ((@isToApplyChangesToAll = 1 AND t.TestPointGroupId <> @testPointGroupId) OR (@isToApplyChangesToAll = 0 AND t.TestPointId <> @testPointId))
  AND ',' || replace(@locations, ' ', '') || ',' LIKE '%,' || t.LocationId || ',%';
