-- SQLite body of the SQL Server procedure UpdateTestPointTestMethodMappings (run by 005's
-- ProcedureCommand). Called by 011 ReconcilingFacility (a new facility level takes over the test
-- types of the locations put under it) with @OrganizationId, @TestMethodList (the replaced test
-- type ids joined by commas) and the table-valued @TestPointTestMethodMapping ([@...] here): the
-- test points' mappings, copied onto the facility's test type. It reads nothing.
-- The test points' mappings to the replaced test types give way to the copies.
DELETE FROM TestPointTestMethodMapping
WHERE OrganizationId = @OrganizationId
  AND ',' || replace(@TestMethodList, ' ', '') || ',' LIKE '%,' || TestMethodId || ',%';
INSERT OR REPLACE INTO TestPointTestMethodMapping (OrganizationId, TestPointId, TestPointVersion, TestMethodId, IsThresholdOverridden, ATPPassThreshold, ATPFailThreshold,
                                                   ThresholdType, PassThresholdMax, FailThresholdMin, MinRange, MaxRange)
SELECT OrganizationId, TestPointId, TestPointVersion, TestMethodId, IsThresholdOverridden, ATPPassThreshold, ATPFailThreshold,
       ThresholdType, PassThresholdMax, FailThresholdMin, MinRange, MaxRange
FROM [@TestPointTestMethodMapping];
