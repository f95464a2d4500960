-- SQLite body of the SQL Server procedure GetTestPointCountForSamplePlan (run by 005's
-- ProcedureCommand). Called by 011 TestPoint.GetTestPointCountForSamplePlan with @OrganizationId
-- (the plan screens fetch that many test points page by page); it reads AvailableTestPointCount.
-- How many of the organization's current test points are active or inactive (013 TestPointStatus
-- 1, 2), as GetTestPointDetailsForSamplePlan lists them.
SELECT COUNT(*) AS AvailableTestPointCount
FROM TestPointMaster
WHERE OrganizationId = @OrganizationId AND IsCurrent = 1 AND Status IN (1, 2);
