-- SQLite body of the SQL Server procedure GetSamplePlansToExport (run by 005's ProcedureCommand).
-- Called by 011 ExportFileDataFromDb.GetSamplePlanDataFromDb (012 ExportFileService, the sample
-- plan file of the data export, 100,000 rows a call) with @OrganizationId, @LocationArray (the
-- chosen plants joined by commas; empty: all), @startOffset and @rowsNumber; it maps the rows onto
-- SamplePlanEntity (Translate, text members).
-- The organization's current sample plans holding a test point at or below those plants, by id:
-- id, name, creation date, creator's name, schedule (013 SchedulePattern id; 0 none) and status
-- (013 TestPlanStatus, which the export writes out as a word).
SELECT CAST(p.TestPlanId AS TEXT) AS SamplePlanId, p.TestPlanName AS SamplePlanName, CAST(p.CreatedDate AS TEXT) AS SpCreatedDate,
       COALESCE(u.FirstName || ' ' || u.LastName, CAST(p.CreatedBy AS TEXT)) AS SpCreatedBy,
       CAST(CASE WHEN p.IsScheduleApplicable THEN COALESCE(s.ScheduleFrequencyId, 0) ELSE 0 END AS TEXT) AS SpSchedule,
       CAST(p.Status AS TEXT) AS Status
FROM TestPlanMaster p
LEFT JOIN UserMaster u ON u.UserId = p.CreatedBy
LEFT JOIN ScheduleDefinitionMaster s ON s.OrganizationId = p.OrganizationId AND s.ScheduleSourceId = p.TestPlanId AND s.ScheduleType = 1
WHERE p.OrganizationId = @OrganizationId AND p.IsCurrent = 1
  AND (@LocationArray = '' OR EXISTS (
        SELECT 1 FROM TestPlanTestPointMapping m
        JOIN TestPointMaster t ON t.OrganizationId = m.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
        JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
        WHERE m.OrganizationId = p.OrganizationId AND m.TestPlanId = p.TestPlanId AND m.TestPlanVersion = p.TestPlanVersion
          AND ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || lp.PlantId || ',%'))
ORDER BY p.TestPlanId
LIMIT @rowsNumber OFFSET @startOffset;
