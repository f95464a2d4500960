-- SQLite body of the SQL Server procedure usp_CheckTestPtAssWithLevelAndAllocateParentLocIdToDeletedLevelLoc
-- (run by 005's ProcedureCommand). Called by 011 Locations.DeleteLevelDetails (deleting a level of
-- the location hierarchy; the service keeps the first level) as "EXEC ... @LevelId, @UserId,
-- @ReturnValue output"; it reads @ReturnValue: 1 when the level's locations hold test points,
-- 2 when the level was deleted.
-- The level is that of the user's organization. When none of its locations holds a test point
-- that is not deleted (013 TestPointStatus 3), its locations are deleted (Status 2), their children
-- move up to their parent, the levels below move up one, and the level goes.
DROP TABLE IF EXISTS temp.LevelToDelete;
CREATE TEMP TABLE LevelToDelete AS
SELECT u.DefaultOrganization AS OrganizationId,
       EXISTS (SELECT 1 FROM TestPointMaster t
               JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
               WHERE t.OrganizationId = u.DefaultOrganization AND l.Level = @LevelId AND t.IsCurrent = 1 AND t.Status <> 3) AS HasTestPoints
FROM UserMaster u
WHERE u.UserId = @UserId;

UPDATE LocationMaster
SET ParentLocationId = (SELECT p.ParentLocationId FROM LocationMaster p WHERE p.OrganizationId = LocationMaster.OrganizationId AND p.LocationId = LocationMaster.ParentLocationId),
    LastEditedBy = @UserId, LastEditDate = datetime('now')
WHERE OrganizationId = (SELECT OrganizationId FROM temp.LevelToDelete WHERE HasTestPoints = 0)
  AND ParentLocationId IN (SELECT LocationId FROM LocationMaster p WHERE p.OrganizationId = LocationMaster.OrganizationId AND p.Level = @LevelId);

UPDATE LocationMaster
SET Status = 2, LastEditedBy = @UserId, LastEditDate = datetime('now')
WHERE OrganizationId = (SELECT OrganizationId FROM temp.LevelToDelete WHERE HasTestPoints = 0) AND Level = @LevelId;

UPDATE LocationMaster
SET Level = Level - 1
WHERE OrganizationId = (SELECT OrganizationId FROM temp.LevelToDelete WHERE HasTestPoints = 0) AND Level > @LevelId;

DELETE FROM LocationLevelMaster
WHERE OrganizationId = (SELECT OrganizationId FROM temp.LevelToDelete WHERE HasTestPoints = 0) AND LevelId = @LevelId;

UPDATE LocationLevelMaster
SET LevelId = -LevelId, [Order] = [Order] - 1, EditedBy = @UserId, EditedDate = datetime('now')
WHERE OrganizationId = (SELECT OrganizationId FROM temp.LevelToDelete WHERE HasTestPoints = 0) AND LevelId > @LevelId;

UPDATE LocationLevelMaster
SET LevelId = -LevelId - 1
WHERE OrganizationId = (SELECT OrganizationId FROM temp.LevelToDelete WHERE HasTestPoints = 0) AND LevelId < 0;

SELECT CASE WHEN HasTestPoints THEN 1 ELSE 2 END AS ReturnValue FROM temp.LevelToDelete;
