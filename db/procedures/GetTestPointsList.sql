-- SQLite body of the SQL Server procedure GetTestPointsList (run by 005's ProcedureCommand).
-- Called by 011 TestPoint.GetTestPointList (the test point grid and its batch edit, 012
-- TestPointService) with @OrganizationId, @LocationArray (location ids joined by commas; empty:
-- all), @Status (statuses joined by commas; empty: active and inactive), @SearchText (a LIKE
-- pattern, "%name%", with "_" and "%" written "[_]" and "[%]"), @testMethodShortNames (test type
-- short names joined by commas) and @CustomTestTypeIds (custom test type ids joined by commas;
-- both empty: any test type), @SortingColumn and @SortingOrder ("Desc" sorts down), @PageNumber
-- (from 1) and @RowsOfPage, @IsBatchEdit (1: every row, no paging) and @TpOrSP (which page asks;
-- 1, the test point grid, keeps only the name searched for, as its controller shows it). It maps
-- the rows onto TestPointViewModel (Translate); the service reads the total from the one extra
-- row with TestPointId -999 (FilteredTestPointCount, isInactiveTestPointAvailable), always present.
-- The organization's current test points matching the filters, sorted and paged.
WITH Located AS (
    SELECT t.*, l.LocationName AS LocationName, COALESCE(l.Status, 1) AS LocationStatus, lp.HierarchicalLocationName AS HierarchicalLocationName
    FROM TestPointMaster t
    LEFT JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
    LEFT JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
    WHERE t.OrganizationId = @OrganizationId AND t.IsCurrent = 1
      AND (@LocationArray = '' OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || t.LocationId || ',%'
           OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || lp.PlantId || ',%')
),
Filtered AS (
    SELECT t.*,
           COALESCE((SELECT group_concat(p.TestPlanName, ', ')
                     FROM TestPlanTestPointMapping m
                     JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
                     WHERE m.OrganizationId = t.OrganizationId AND m.TestPointId = t.TestPointId), '') AS SamplePlanName,
           COALESCE((SELECT group_concat(v.TestMethodName, ', ')
                     FROM TestPointTestMethodMapping tm
                     JOIN OrganizationTestMethodVersions v ON v.OrganizationId = tm.OrganizationId AND v.TestMethodId = tm.TestMethodId AND v.IsCurrent = 1
                     WHERE tm.OrganizationId = t.OrganizationId AND tm.TestPointId = t.TestPointId AND tm.TestPointVersion = t.TestPointVersion), '') AS AssociatedTestTypeName
    FROM Located t
    WHERE (CASE WHEN @Status = '' THEN t.Status IN (1, 2) ELSE ',' || replace(@Status, ' ', '') || ',' LIKE '%,' || t.Status || ',%' END)
      AND (CASE WHEN @TpOrSP = 1 AND @SearchText <> '%%'
                THEN t.TestPointName = replace(replace(substr(@SearchText, 2, length(@SearchText) - 2), '[_]', '_'), '[%]', '%')
                ELSE t.TestPointName LIKE replace(replace(@SearchText, '[_]', '\_'), '[%]', '\%') ESCAPE '\' END)
      AND ((@testMethodShortNames = '' AND @CustomTestTypeIds = '')
           OR EXISTS (SELECT 1
                      FROM TestPointTestMethodMapping tm
                      JOIN OrganizationTestMethodVersions v ON v.OrganizationId = tm.OrganizationId AND v.TestMethodId = tm.TestMethodId AND v.IsCurrent = 1
                      WHERE tm.OrganizationId = t.OrganizationId AND tm.TestPointId = t.TestPointId AND tm.TestPointVersion = t.TestPointVersion
                        AND (',' || @testMethodShortNames || ',' LIKE '%,' || v.ShortName || ',%'
                             OR ',' || @CustomTestTypeIds || ',' LIKE '%,' || tm.TestMethodId || ',%')))
),
Sorted AS (
    SELECT f.*,
           ROW_NUMBER() OVER (ORDER BY
               CASE WHEN lower(@SortingOrder) LIKE 'desc%' THEN NULL ELSE
                   CASE lower(@SortingColumn) WHEN 'locationname' THEN f.LocationName WHEN 'hierarchicallocationname' THEN f.HierarchicalLocationName
                        WHEN 'status' THEN f.Status WHEN 'createddate' THEN f.CreatedDate WHEN 'sampleplanname' THEN f.SamplePlanName
                        WHEN 'associatedtesttypename' THEN f.AssociatedTestTypeName ELSE lower(f.TestPointName) END END ASC,
               CASE WHEN lower(@SortingOrder) LIKE 'desc%' THEN
                   CASE lower(@SortingColumn) WHEN 'locationname' THEN f.LocationName WHEN 'hierarchicallocationname' THEN f.HierarchicalLocationName
                        WHEN 'status' THEN f.Status WHEN 'createddate' THEN f.CreatedDate WHEN 'sampleplanname' THEN f.SamplePlanName
                        WHEN 'associatedtesttypename' THEN f.AssociatedTestTypeName ELSE lower(f.TestPointName) END END DESC,
               f.TestPointId) AS RowNumber
    FROM Filtered f
)
SELECT OrganizationId, TestPointId, TestPointVersion, TestPointGroupId, TestPointName, Description, Status, IsCurrent, LocationId, LocationName,
       HierarchicalLocationName, LocationStatus, TestPointImage IS NOT NULL AS IsHavingImage, ImageLastEditedDate, IsImported, ImportId,
       COALESCE((SELECT ChangeTestPointThreshold FROM OrganizationConfiguration WHERE OrganizationId = @OrganizationId), 0) AS ChangeTestPointThreshold,
       SamplePlanName <> '' AS IsAssociatedToTestPlan, SamplePlanName <> '' AS AssociatedToTestPlan, 0 AS isInactiveTestPointAvailable,
       0 AS FilteredTestPointCount, SamplePlanName, AssociatedTestTypeName, CreatedDate, CreatedBy, LastEditDate, LastEditedBy
FROM (SELECT * FROM Sorted
      WHERE @IsBatchEdit = 1 OR RowNumber > (@PageNumber - 1) * @RowsOfPage AND RowNumber <= @PageNumber * @RowsOfPage
      ORDER BY RowNumber)
UNION ALL
SELECT @OrganizationId, -999, 0, 0, NULL, NULL, 0, 0, 0, NULL, NULL, 0, 0, NULL, NULL, NULL, 0, 0, 0,
       EXISTS (SELECT 1 FROM Located WHERE Status = 2), (SELECT COUNT(*) FROM Filtered), NULL, NULL, datetime('now'), 0, NULL, NULL;
