-- SQLite body of the SQL Server procedure GetReportDataSet (run by 005's ProcedureCommand).
-- Called by 011 Dashboard's PDF report data (012 ReportService) with @OrganizationId, @StartDate,
-- @EndDate, the filters @TestTypeId, @TestPlanId, @LocationId, @TesterId and @Result (ids or
-- result codes joined by commas; empty: no filter), @IncludeRetest, @ResultMin and @ResultMax (no
-- bound: null) and @Variable (cleaning variables as "category,parameter" pairs joined by "|").
-- It reads five result sets: the rows as the entity DashBoardView (Translate, every column), the
-- location names and the tester names (one string a row), the first-test summary
-- (FirstTestSummaryEntity, first row) and the result overview by test order (ResultOverviewEntity).
-- The rows are the organization's measurements that pass the filters (a location takes in those
-- below it; retests only with @IncludeRetest); the names are those of the chosen locations and
-- testers (none chosen: those of the rows); the summary counts the first tests by result (013
-- TestResult: 1 pass, 2 caution, 3 fail) and the failed retests; the overview counts each test
-- order's results, with the share of first tests passed up to that order.
DROP TABLE IF EXISTS temp.ReportRows;
CREATE TEMP TABLE ReportRows AS
WITH RECURSIVE Below(LocationId) AS (
    SELECT LocationId FROM LocationMaster
    WHERE OrganizationId = @OrganizationId
      AND (@LocationId = '' OR ',' || replace(@LocationId, ' ', '') || ',' LIKE '%,' || LocationId || ',%')
    UNION
    SELECT l.LocationId FROM LocationMaster l JOIN Below b ON l.ParentLocationId = b.LocationId
    WHERE l.OrganizationId = @OrganizationId
)
SELECT d.* FROM DashBoardView d
WHERE d.OrganizationId = @OrganizationId
  AND (@StartDate IS NULL OR julianday(d.ResultDate) >= julianday(@StartDate))
  AND (@EndDate IS NULL OR julianday(d.ResultDate) <= julianday(@EndDate))
  AND (@TestTypeId = '' OR ',' || replace(@TestTypeId, ' ', '') || ',' LIKE '%,' || d.TestMethodId || ',%')
  AND (@TestPlanId = '' OR ',' || replace(@TestPlanId, ' ', '') || ',' LIKE '%,' || d.TestPlanId || ',%')
  AND (@TesterId = '' OR ',' || replace(@TesterId, ' ', '') || ',' LIKE '%,' || d.TesterId || ',%')
  AND (@Result = '' OR ',' || replace(@Result, ' ', '') || ',' LIKE '%,' || d.Result || ',%')
  AND (@IncludeRetest OR NOT d.Retest)
  AND (@ResultMin IS NULL OR d.ResultValue >= @ResultMin)
  AND (@ResultMax IS NULL OR d.ResultValue <= @ResultMax)
  AND (COALESCE(@Variable, '') = '' OR EXISTS (
        SELECT 1 FROM TestResultCustomParameterMapping c
        WHERE c.ResultId = d.ResultId AND c.MeasurementId = d.MeasurementId
          AND '|' || replace(@Variable, ' ', '') || '|' LIKE '%|' || c.OrganizationCategoryId || ',' || c.ParameterId || '|%'))
  AND d.LocationId IN (SELECT LocationId FROM Below);

SELECT * FROM temp.ReportRows ORDER BY ResultDate;

SELECT LocationName FROM LocationMaster
WHERE OrganizationId = @OrganizationId AND @LocationId <> '' AND ',' || replace(@LocationId, ' ', '') || ',' LIKE '%,' || LocationId || ',%'
UNION
SELECT DISTINCT LocationName FROM temp.ReportRows WHERE @LocationId = '' AND LocationName IS NOT NULL;

SELECT FirstName || ' ' || LastName FROM UserMaster
WHERE @TesterId <> '' AND ',' || replace(@TesterId, ' ', '') || ',' LIKE '%,' || UserId || ',%'
UNION
SELECT DISTINCT TesterName FROM temp.ReportRows WHERE @TesterId = '' AND TesterName IS NOT NULL;

SELECT COUNT(*) FILTER (WHERE NOT Retest) AS InitialTestsCount,
       COUNT(*) FILTER (WHERE NOT Retest AND Result = 1) AS InitialPassTestsCount,
       COUNT(*) FILTER (WHERE NOT Retest AND Result = 2) AS InitialCautionTestsCount,
       COUNT(*) FILTER (WHERE NOT Retest AND Result = 3) AS InitialFailTestsCount,
       COUNT(*) FILTER (WHERE Retest AND Result = 3) AS RetestFailCount,
       COUNT(*) AS TotalTest
FROM temp.ReportRows;

SELECT TestOrder, TestCount, PassCount, FailCount, CautionCount, UntestedCount,
       100.0 * SUM(PassCount) OVER (ORDER BY TestOrder) / MAX(1, (SELECT COUNT(*) FROM temp.ReportRows WHERE NOT Retest)) AS CumulativePercentage
FROM (SELECT COALESCE(ReTestOrder, 1) AS TestOrder, COUNT(*) AS TestCount,
             COUNT(*) FILTER (WHERE Result = 1) AS PassCount, COUNT(*) FILTER (WHERE Result = 3) AS FailCount,
             COUNT(*) FILTER (WHERE Result = 2) AS CautionCount, COUNT(*) FILTER (WHERE Result IS NULL OR Result IN (0, 4)) AS UntestedCount
      FROM temp.ReportRows
      GROUP BY COALESCE(ReTestOrder, 1))
ORDER BY TestOrder;
