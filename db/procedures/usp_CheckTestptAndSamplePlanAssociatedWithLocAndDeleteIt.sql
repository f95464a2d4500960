-- SQLite body of the SQL Server procedure usp_CheckTestptAndSamplePlanAssociatedWithLocAndDeleteIt
-- (run by 005's ProcedureCommand). Called by 011 Locations.CheckTestPtAndSamplePlanAssociatedWithLocIdAndDeleteIt
-- (locations taken out of the hierarchy) as "EXEC ... @OrganizationId, @UserId, @TestPointIdList,
-- @TestPlanIdList, @LocationIdList" inside the caller's transaction, with three table-valued
-- parameters ([@TestPointIdList] and so on here): the locations of the test points to delete (LocationId,
-- OrganizationId), the sample plans to delete (OrganizationId, TestPlanId) and the locations to
-- delete (LocationId, OrganizationId). It reads nothing.
-- The tables' columns hold their numbers as text (the DataTables' columns are untyped), hence the
-- casts. Soft deletes, as the code deletes elsewhere: the test points at those locations (013
-- TestPointStatus 3), the plans (TestPlanStatus 2, IsDeleted) and the locations (LocationStatus 2).
UPDATE TestPointMaster
SET Status = 3, LastEditedBy = @UserId, LastEditDate = datetime('now')
WHERE OrganizationId = @OrganizationId AND Status <> 3
  AND LocationId IN (SELECT CAST(LocationId AS INTEGER) FROM [@TestPointIdList] WHERE CAST(OrganizationId AS INTEGER) = @OrganizationId);

UPDATE TestPlanMaster
SET Status = 2, IsDeleted = 1, LastEditedBy = @UserId, LastEditDate = datetime('now')
WHERE OrganizationId = @OrganizationId
  AND TestPlanId IN (SELECT CAST(TestPlanId AS INTEGER) FROM [@TestPlanIdList] WHERE CAST(OrganizationId AS INTEGER) = @OrganizationId);

UPDATE LocationMaster
SET Status = 2, LastEditedBy = @UserId, LastEditDate = datetime('now')
WHERE OrganizationId = @OrganizationId
  AND LocationId IN (SELECT CAST(LocationId AS INTEGER) FROM [@LocationIdList] WHERE CAST(OrganizationId AS INTEGER) = @OrganizationId);
