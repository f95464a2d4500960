-- SQLite body of the SQL Server procedure USP_SaveSamplePlanTestPointDetails (run by 005's
-- ProcedureCommand). Called by 011 SamplePlan.SaveSamplePlanTestPointDetails (012 SamplePlanService
-- saving, adding or updating a plan) with @OrganizationId, @TestPlanId, @TestPlanVersion,
-- @CreatedBy and the table-valued @TestPointRandom (TestPointId, IsRandom), its rows in the plan's
-- order ([@TestPointRandom] here). A row with ErrorMessage would report a failure; none is
-- returned.
-- The plan version's test points become the given ones: each current test point version, in the
-- given order (1, 2, ...), with its random flag and location.
-- A change of the plan's test points is its audit log entry (module "Plan management", by
-- @CreatedBy): the plan's latest test points up to this version (deleted) and the new ones
-- (added), as name~location and random flag pairs, as the audit log's detail screen reads them.
DROP TABLE IF EXISTS temp.[PlanTestPointsAudit];
CREATE TEMP TABLE [PlanTestPointsAudit] AS
SELECT 'Deleted' AS OperationType, TestPointId, IsRandom, [Order] FROM TestPlanTestPointMapping
WHERE OrganizationId = @OrganizationId AND TestPlanId = @TestPlanId
  AND TestPlanVersion = (SELECT MAX(TestPlanVersion) FROM TestPlanTestPointMapping
                         WHERE OrganizationId = @OrganizationId AND TestPlanId = @TestPlanId AND TestPlanVersion <= @TestPlanVersion);
DELETE FROM TestPlanTestPointMapping
WHERE OrganizationId = @OrganizationId AND TestPlanId = @TestPlanId AND TestPlanVersion = @TestPlanVersion;
INSERT INTO TestPlanTestPointMapping (OrganizationId, TestPlanId, TestPlanVersion, TestPointId, TestPointVersion, [Order], IsRandom, CreatedBy, LocationId)
SELECT @OrganizationId, @TestPlanId, @TestPlanVersion, t.TestPointId, t.TestPointVersion,
       (SELECT COUNT(*) FROM [@TestPointRandom] o WHERE o.rowid <= r.rowid), r.IsRandom, @CreatedBy, t.LocationId
FROM [@TestPointRandom] r
JOIN TestPointMaster t ON t.OrganizationId = @OrganizationId AND t.TestPointId = r.TestPointId AND t.IsCurrent = 1;
INSERT INTO [PlanTestPointsAudit]
SELECT 'Added', TestPointId, IsRandom, [Order] FROM TestPlanTestPointMapping
WHERE OrganizationId = @OrganizationId AND TestPlanId = @TestPlanId AND TestPlanVersion = @TestPlanVersion;
-- Unchanged: each test point and flag stands both before and after.
DELETE FROM [PlanTestPointsAudit]
WHERE NOT EXISTS (SELECT 1 FROM [PlanTestPointsAudit] GROUP BY TestPointId, IsRandom HAVING COUNT(*) = 1);
INSERT INTO AuditLogMaster (AuditLogId, KeyId, Description, RootField, ActionDate, ActionBy)
SELECT Id, @OrganizationId, 'Plan management', '', datetime('now'), @CreatedBy
FROM (SELECT COALESCE(MAX(AuditLogId), 0) + 1 AS Id FROM AuditLogMaster)
WHERE EXISTS (SELECT 1 FROM [PlanTestPointsAudit]);
INSERT INTO AuditLogDetails (AuditLogId, TableName, FieldName, OperationType, OldValue, NewValue, PrimaryField, Display)
SELECT (SELECT MAX(AuditLogId) FROM AuditLogMaster), 'TestPlanTestPointMapping', FieldName, OperationType,
       CASE OperationType WHEN 'Deleted' THEN Value END, CASE OperationType WHEN 'Added' THEN Value END,
       'TestPlanId~' || @TestPlanId, 1
FROM (SELECT a.OperationType, a.[Order], p.Part, p.FieldName,
             CASE p.Part WHEN 0 THEN t.TestPointName || '~' || COALESCE(l.LocationName, '')
                         ELSE CASE WHEN a.IsRandom THEN 'True' ELSE 'False' END END AS Value
      FROM [PlanTestPointsAudit] a
      JOIN TestPointMaster t ON t.OrganizationId = @OrganizationId AND t.TestPointId = a.TestPointId AND t.IsCurrent = 1
      LEFT JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
      CROSS JOIN (SELECT 0 AS Part, 'TestPointId' AS FieldName UNION ALL SELECT 1, 'IsRandom') p)
ORDER BY OperationType, [Order], Part;
