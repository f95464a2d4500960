-- SQLite body of the SQL Server procedure ArchiveData (run by 005's ProcedureCommand). Run as
-- "exec ArchiveData" by 011 DataArchival.PassParametersToSPToArchiveData (012
-- DataArchivalService, on each tick of the scheduler 009); the caller reads the count of rows
-- changed.
-- Each archival that is due (ArchivalMaster: IsAlive, ScheduleOn passed) moves the results of its
-- sample plans (SamplePlan: plan ids joined by commas) opened between its start and end dates out
-- of TestPlanResult and TestPointResult into ArchiveTestPlanResult and ArchiveTestPointResult (the
-- dashboard view shows them as Archived), and is then done (IsAlive 0, ArchivalStatus 1).
DROP TABLE IF EXISTS temp.DueArchivals;
CREATE TEMP TABLE DueArchivals AS
SELECT ArchivalId, OrganizationId, StartDate, EndDate, SamplePlan
FROM ArchivalMaster
WHERE IsAlive = 1 AND julianday(ScheduleOn) <= julianday('now');

DROP TABLE IF EXISTS temp.ArchivedResults;
CREATE TEMP TABLE ArchivedResults AS
SELECT DISTINCT r.ResultId
FROM TestPlanResult r
JOIN temp.DueArchivals a ON a.OrganizationId = r.OrganizationId
WHERE date(r.OpenedDate) BETWEEN date(a.StartDate) AND date(a.EndDate)
  AND ',' || replace(a.SamplePlan, ' ', '') || ',' LIKE '%,' || r.TestPlanId || ',%';

INSERT INTO ArchiveTestPlanResult SELECT * FROM TestPlanResult WHERE ResultId IN (SELECT ResultId FROM temp.ArchivedResults);
INSERT INTO ArchiveTestPointResult SELECT * FROM TestPointResult WHERE ResultId IN (SELECT ResultId FROM temp.ArchivedResults);
DELETE FROM TestPointResult WHERE ResultId IN (SELECT ResultId FROM temp.ArchivedResults);
DELETE FROM TestPlanResult WHERE ResultId IN (SELECT ResultId FROM temp.ArchivedResults);

UPDATE ArchivalMaster SET IsAlive = 0, ArchivalStatus = 1 WHERE ArchivalId IN (SELECT ArchivalId FROM temp.DueArchivals);
