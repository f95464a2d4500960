-- SQLite body of the SQL Server procedure GetDashboardData (run by 005's ProcedureCommand).
-- Called by 011 Dashboard.GetDashboardView (012 dashboard and report services) with
-- @OrganizationId, @StartDate and @EndDate (UTC; none: no bound) and the filters @TestTypes (test
-- type ids), @samplePlans (plan ids), @LocationPlantArray (plant or location ids) and @userId
-- (tester ids), each joined by commas (empty: no filter). It maps the first result set onto the
-- entity DashBoardView (Translate, every column) and the second onto int (the location ids).
-- The organization's measurements (view DashBoardView) that pass the filters, a location filter
-- taking in every location below the given ones; then those locations (no location filter: all
-- the organization's locations).
WITH RECURSIVE Below(LocationId) AS (
    SELECT LocationId FROM LocationMaster
    WHERE OrganizationId = @OrganizationId
      AND (@LocationPlantArray = '' OR ',' || replace(@LocationPlantArray, ' ', '') || ',' LIKE '%,' || LocationId || ',%')
    UNION
    SELECT l.LocationId FROM LocationMaster l JOIN Below b ON l.ParentLocationId = b.LocationId
    WHERE l.OrganizationId = @OrganizationId
)
SELECT d.* FROM DashBoardView d
WHERE d.OrganizationId = @OrganizationId
  AND (@StartDate IS NULL OR julianday(d.ResultDate) >= julianday(@StartDate))
  AND (@EndDate IS NULL OR julianday(d.ResultDate) <= julianday(@EndDate))
  AND (@TestTypes = '' OR ',' || replace(@TestTypes, ' ', '') || ',' LIKE '%,' || d.TestMethodId || ',%')
  AND (@samplePlans = '' OR ',' || replace(@samplePlans, ' ', '') || ',' LIKE '%,' || d.TestPlanId || ',%')
  AND (@userId = '' OR ',' || replace(@userId, ' ', '') || ',' LIKE '%,' || d.TesterId || ',%')
  AND d.LocationId IN (SELECT LocationId FROM Below)
ORDER BY d.ResultDate;

WITH RECURSIVE Below(LocationId) AS (
    SELECT LocationId FROM LocationMaster
    WHERE OrganizationId = @OrganizationId
      AND (@LocationPlantArray = '' OR ',' || replace(@LocationPlantArray, ' ', '') || ',' LIKE '%,' || LocationId || ',%')
    UNION
    SELECT l.LocationId FROM LocationMaster l JOIN Below b ON l.ParentLocationId = b.LocationId
    WHERE l.OrganizationId = @OrganizationId
)
SELECT LocationId FROM Below;
