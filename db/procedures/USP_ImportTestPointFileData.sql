-- SQLite body of the SQL Server procedure USP_ImportTestPointFileData (run by 005's
-- ProcedureCommand). Called by 011 DataMigration.ImportedTestPointsDataEntry (importing a test
-- point file) with five table-valued parameters whose columns are those of the tables they fill:
-- @TestPointMaster, @TestPointTestMethodMapping, @TestPlanTestPointMapping,
-- @TestPointCustomParameterMapping (CategoryId, ParameterId, ParameterVersion) and @TestPlanMaster
-- ([@TestPointMaster] and so on here). It reads TestPointCount from the first row.
-- The imported rows are added (a row whose key is already there is kept as it is); TestPointCount
-- is the number of test points imported.
INSERT OR IGNORE INTO TestPlanMaster (OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, LocationId, Status, IsCurrent, LockedBy, IsImported, ImportId,
                                      RandomPointCount, IsNoRepeat, DBId, Description, IsRandomizationApplicable, IsScheduleApplicable, LastResultSyncDate,
                                      CreatedDate, CreatedBy, LastEditDate, LastEditedBy, IsDeleted, IsScheduled)
SELECT OrganizationId, TestPlanId, TestPlanVersion, TestPlanTypeId, TestPlanName, LocationId, Status, IsCurrent, LockedBy, IsImported, ImportId,
       COALESCE(RandomPointCount, 0), COALESCE(IsNoRepeat, 0), DBId, Description, COALESCE(IsRandomizationApplicable, 0), COALESCE(IsScheduleApplicable, 0), LastResultSyncDate,
       CreatedDate, CreatedBy, LastEditDate, LastEditedBy, 0, 0
FROM [@TestPlanMaster];

INSERT OR IGNORE INTO TestPointMaster (OrganizationId, TestPointId, TestPointVersion, LocationId, TestPointName, Status, IsCurrent, PassThreshold, FailThreshold, Description,
                                       TestPointImage, IsImported, ImportId, TestPointGroupId, ImageLastEditedDate, CreatedBy, CreatedDate, LastEditedBy, LastEditDate)
SELECT OrganizationId, TestPointId, TestPointVersion, LocationId, TestPointName, Status, IsCurrent, PassThreshold, FailThreshold, Description,
       TestPointImage, IsImported, ImportId, TestPointGroupId, ImageLastEditedDate, CreatedBy, CreatedDate, LastEditedBy, LastEditDate
FROM [@TestPointMaster];

INSERT OR IGNORE INTO TestPointTestMethodMapping (OrganizationId, TestPointId, TestPointVersion, TestMethodId, IsThresholdOverridden, ATPPassThreshold, ATPFailThreshold, ThresholdType, PassThresholdMax, FailThresholdMin)
SELECT OrganizationId, TestPointId, TestPointVersion, TestMethodId, IsThresholdOverridden, ATPPassThreshold, ATPFailThreshold, ThresholdType, PassThresholdMax, FailThresholdMin
FROM [@TestPointTestMethodMapping];

INSERT OR IGNORE INTO TestPlanTestPointMapping (OrganizationId, TestPlanId, TestPlanVersion, TestPointId, TestPointVersion, [Order], IsRandom, CreatedBy, LastEditedBy, LocationId)
SELECT OrganizationId, TestPlanId, TestPlanVersion, TestPointId, TestPointVersion, [Order], IsRandom, COALESCE(CreatedBy, 0), LastEditedBy, LocationId
FROM [@TestPlanTestPointMapping];

INSERT OR IGNORE INTO TestPointCustomParameterMapping (OrganizationId, TestPointId, TestPointVersion, CategoryId, ParameterId, ParameterVersion)
SELECT OrganizationId, TestPointId, TestPointVersion, CategoryId, ParameterId, ParameterVersion
FROM [@TestPointCustomParameterMapping];

SELECT COUNT(*) AS TestPointCount FROM [@TestPointMaster];
