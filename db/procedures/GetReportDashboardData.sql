-- SQLite body of the SQL Server procedure GetReportDashboardData (run by 005's ProcedureCommand).
-- Called by 011 Dashboard.GetReportDashboardView (012: the result grid of the reports, 500 rows a
-- page) with the parameters of GetDashboardData but no locations; it maps the rows onto
-- ReportDashBoardView (Translate), whose Time the result list (012 GetResultDetailsWidgetData) reads.
-- The organization's measurements that pass the filters, newest first.
SELECT d.ResultId, d.TestPlanId, d.TestMethodId, d.TestPointName, d.TestPointUniqueId, d.TestMethodShortName, d.ThresholdType, d.UnitName,
       d.LocationId, d.HierarchicalLocationName, d.TesterId, d.Result, d.ResultValue, d.ResultDate, d.Retest, d.ReTestOrder, d.Is3MSwab,
       d.TestPlanName, d.TesterName, d.ResultDate AS Time
FROM DashBoardView d
WHERE d.OrganizationId = @OrganizationId
  AND (@StartDate IS NULL OR julianday(d.ResultDate) >= julianday(@StartDate))
  AND (@EndDate IS NULL OR julianday(d.ResultDate) <= julianday(@EndDate))
  AND (@TestTypes = '' OR ',' || replace(@TestTypes, ' ', '') || ',' LIKE '%,' || d.TestMethodId || ',%')
  AND (@samplePlans = '' OR ',' || replace(@samplePlans, ' ', '') || ',' LIKE '%,' || d.TestPlanId || ',%')
  AND (@userId = '' OR ',' || replace(@userId, ' ', '') || ',' LIKE '%,' || d.TesterId || ',%')
ORDER BY d.ResultDate DESC;
