-- SQLite body of the SQL Server procedure GetTestPointsToExport (run by 005's ProcedureCommand).
-- Called by 011 ExportFileDataFromDb.GetTestPointDataFromDb (012 ExportFileService, the test point
-- file of the data export) with @OrganizationId, @LocationArray (the chosen plants joined by
-- commas; empty: all), @startOffset and @rowsNumber; it maps the rows onto TestPointEntity
-- (Translate, text members).
-- One row per current test point, test type and sample plan (a test point without a test type
-- or plan has one row with those left empty), at or below those plants: the group id (TP_ID) and
-- import id (custom id), the plan, the test point, its location's names by level (1 to 5), the
-- test type with its pass and fail values, the order in the plan, the status (013
-- TestPointStatus, written out as a word) and the cleaning variables joined by commas.
SELECT CAST(t.TestPointGroupId AS TEXT) AS TPID, CAST(t.ImportId AS TEXT) AS CustomTestPointId, t.Description AS TestPointDescription,
       CAST(p.TestPlanId AS TEXT) AS SamplePlanId, p.TestPlanName AS SamplePlanName, CAST(t.TestPointId AS TEXT) AS TestPointId, t.TestPointName,
       CAST(t.LocationId AS TEXT) AS LocationId, lv.Level1 AS PrimaryLevel1, lv.Level2 AS FacilityLevel2, lv.Level3 AS FacilityLevel3,
       lv.Level4 AS FacilityLevel4, lv.Level5 AS FacilityLevel5, v.TestMethodName AS TestType,
       CAST(COALESCE(tm.ATPPassThreshold, v.PassThreshold) AS TEXT) AS PassValue, CAST(COALESCE(tm.ATPFailThreshold, v.FailThreshold) AS TEXT) AS FailValue,
       CAST(m.[Order] AS TEXT) AS SampleOrder, CAST(t.Status AS TEXT) AS Status,
       (SELECT group_concat(cv.ParameterName, ',')
        FROM TestPointCustomParameterMapping c
        JOIN OrganizationCustomParameterVersions cv ON cv.OrganizationId = c.OrganizationId AND cv.OrganizationCategoryId = c.CategoryId
                                                   AND cv.ParameterId = c.ParameterId AND cv.IsCurrent = 1
        WHERE c.OrganizationId = t.OrganizationId AND c.TestPointId = t.TestPointId AND c.TestPointVersion = t.TestPointVersion) AS CleaningChemicals
FROM TestPointMaster t
LEFT JOIN LocationLevels lv ON lv.OrganizationId = t.OrganizationId AND lv.LocationId = t.LocationId
LEFT JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
LEFT JOIN TestPointTestMethodMapping tm ON tm.OrganizationId = t.OrganizationId AND tm.TestPointId = t.TestPointId AND tm.TestPointVersion = t.TestPointVersion
LEFT JOIN OrganizationTestMethodVersions v ON v.OrganizationId = tm.OrganizationId AND v.TestMethodId = tm.TestMethodId AND v.IsCurrent = 1
LEFT JOIN TestPlanTestPointMapping m ON m.OrganizationId = t.OrganizationId AND m.TestPointId = t.TestPointId AND m.TestPointVersion = t.TestPointVersion
     AND EXISTS (SELECT 1 FROM TestPlanMaster cp WHERE cp.OrganizationId = m.OrganizationId AND cp.TestPlanId = m.TestPlanId AND cp.TestPlanVersion = m.TestPlanVersion AND cp.IsCurrent = 1)
LEFT JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion
WHERE t.OrganizationId = @OrganizationId AND t.IsCurrent = 1
  AND (@LocationArray = '' OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || lp.PlantId || ',%')
ORDER BY t.TestPointId, tm.TestMethodId, p.TestPlanId
LIMIT @rowsNumber OFFSET @startOffset;
