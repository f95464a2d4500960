-- SQLite body of the SQL Server procedure GetCustomDashboardData (run by 005's ProcedureCommand).
-- Called by 011 Dashboard.GetCustomDashboardView (012: the dashboard's widgets, top failures, the
-- scheduled PDF reports) with the parameters of GetDashboardData and @flag (1 when the plant list
-- holds a 0; the callers tell nothing it changes); it maps the rows onto CustomDashBoardView
-- (Translate).
-- The measurements GetDashboardData gives, with the test type's order and the plant's name.
WITH RECURSIVE Below(LocationId) AS (
    SELECT LocationId FROM LocationMaster
    WHERE OrganizationId = @OrganizationId
      AND (@LocationPlantArray = '' OR ',' || replace(@LocationPlantArray, ' ', '') || ',' LIKE '%,' || LocationId || ',%')
    UNION
    SELECT l.LocationId FROM LocationMaster l JOIN Below b ON l.ParentLocationId = b.LocationId
    WHERE l.OrganizationId = @OrganizationId
)
SELECT d.ResultId, d.OrganizationId, d.TestPlanId, d.TestPlanName, d.TestPointName, d.TestPointUniqueId, d.TestMethodName,
       tm.[Order] AS TestTypeOrder, COALESCE(d.ThresholdType, 0) AS ThresholdType, d.LocationId, lp.PlantName AS LevelOneLocationName,
       d.HierarchicalLocationName, d.TesterId, d.Result, d.ResultValue, d.ResultDate, d.Retest, d.ReTestOrder, d.Is3MSwab, d.FailThreshold
FROM DashBoardView d
LEFT JOIN OrganizationTestMethodMaster tm ON tm.OrganizationId = d.OrganizationId AND tm.TestMethodId = d.TestMethodId
LEFT JOIN LocationPath lp ON lp.OrganizationId = d.OrganizationId AND lp.LocationId = d.LocationId
WHERE d.OrganizationId = @OrganizationId
  AND (@StartDate IS NULL OR julianday(d.ResultDate) >= julianday(@StartDate))
  AND (@EndDate IS NULL OR julianday(d.ResultDate) <= julianday(@EndDate))
  AND (@TestTypes = '' OR ',' || replace(@TestTypes, ' ', '') || ',' LIKE '%,' || d.TestMethodId || ',%')
  AND (@samplePlans = '' OR ',' || replace(@samplePlans, ' ', '') || ',' LIKE '%,' || d.TestPlanId || ',%')
  AND (@userId = '' OR ',' || replace(@userId, ' ', '') || ',' LIKE '%,' || d.TesterId || ',%')
  AND d.LocationId IN (SELECT LocationId FROM Below)
ORDER BY d.ResultDate;
