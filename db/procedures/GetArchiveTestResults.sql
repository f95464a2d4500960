-- SQLite body of the SQL Server procedure GetArchiveTestResults (run by 005's ProcedureCommand).
-- Called by 011 ExportFileDataFromDb.GetTestResultsDataFromDb (012 ExportFileService, the result
-- file of archived results of the data export) with @OrganizationId, @LocationArray (the chosen
-- plants joined by commas; empty: all), @startOffset and @rowsNumber; it maps the rows onto TestResultEntity
-- (Translate, text members). It is GetTestResultsToExport for the archived results.
-- One row per measurement of the organization's archived results at or below those plants,
-- with its plan, test point, test type, location names by level (1 to 5, in the members Location,
-- Plant, Department, Building and Line, as the file's header has them), tester, values and
-- cleaning variables (joined by commas).
SELECT CAST(d.OrganizationId AS TEXT) AS OrganizationId, CAST(d.ResultId AS TEXT) AS ResultId, CAST(d.MeasurementId AS TEXT) AS MeasurementId,
       CAST(d.TestPlanId AS TEXT) AS TestPlanId, d.TestPlanName AS SamplePlan, CAST(t.ImportId AS TEXT) AS ImportId, p.Description AS SamplePlanDescription,
       CAST(d.TestPointId AS TEXT) AS TestPointId, CAST(d.TestMethodId AS TEXT) AS TestMethodId, d.TestMethodName AS TestType,
       CAST(d.TestMethodVersion AS TEXT) AS TestMethodVersion, CAST(d.LocationId AS TEXT) AS LocationId,
       lv.Level1 AS Location, lv.Level2 AS Plant, lv.Level3 AS Department, lv.Level4 AS Building, lv.Level5 AS Line,
       d.TestPointName, d.TestPointDescription, CAST(d.TesterId AS TEXT) AS ResultTakenBy, d.TesterName AS ResultTakenByName,
       CAST(d.CreatedDate AS TEXT) AS CreatedDate, CAST(d.ResultDate AS TEXT) AS DateTimeTested, CAST(d.Result AS TEXT) AS ResultStatus,
       CAST(d.ResultValue AS TEXT) AS Result, CAST(d.PassThreshold AS TEXT) AS PassThreshold, CAST(d.FailThreshold AS TEXT) AS FailThreshold,
       CAST(d.Edited AS TEXT) AS IsEdited, CAST(d.Retest AS TEXT) AS IsRetest, CAST(d.Is3MSwab AS TEXT) AS Is3MSwab, d.CapaComments,
       (SELECT group_concat(cv.ParameterName, ',')
        FROM TestResultCustomParameterMapping c
        JOIN OrganizationCustomParameterVersions cv ON cv.OrganizationId = d.OrganizationId AND cv.OrganizationCategoryId = c.OrganizationCategoryId
                                                   AND cv.ParameterId = c.ParameterId AND cv.ParameterVersion = c.ParameterVersion
        WHERE c.ResultId = d.ResultId AND c.MeasurementId = d.MeasurementId) AS Chemicals,
       CAST(d.LastEditDate AS TEXT) AS LastEditDate, CAST(d.LastEditedBy AS TEXT) AS LastEditedBy
FROM DashBoardView d
LEFT JOIN LocationLevels lv ON lv.OrganizationId = d.OrganizationId AND lv.LocationId = d.LocationId
LEFT JOIN LocationPath lp ON lp.OrganizationId = d.OrganizationId AND lp.LocationId = d.LocationId
LEFT JOIN TestPointMaster t ON t.OrganizationId = d.OrganizationId AND t.TestPointId = d.TestPointId AND t.IsCurrent = 1
LEFT JOIN TestPlanMaster p ON p.OrganizationId = d.OrganizationId AND p.TestPlanId = d.TestPlanId AND p.IsCurrent = 1
WHERE d.OrganizationId = @OrganizationId AND d.Archived = '1'
  AND (@LocationArray = '' OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || lp.PlantId || ',%')
ORDER BY d.ResultId, d.MeasurementId
LIMIT @rowsNumber OFFSET @startOffset;
