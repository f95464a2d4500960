-- SQLite body of the SQL Server procedure GetTestPointSearchSuggestion (run by 005's
-- ProcedureCommand). Called by 011 TestPoint.GetTestPointSearchSuggestion (the test point grid's
-- search box) with the filters of GetTestPointsList but no paging, sorting or batch edit; it reads
-- one string per row.
-- The distinct names of the organization's current test points that match the filters, by name.
WITH Located AS (
    SELECT t.*
    FROM TestPointMaster t
    LEFT JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
    WHERE t.OrganizationId = @OrganizationId AND t.IsCurrent = 1
      AND (@LocationArray = '' OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || t.LocationId || ',%'
           OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || lp.PlantId || ',%')
)
SELECT DISTINCT t.TestPointName
FROM Located t
WHERE (CASE WHEN @Status = '' THEN t.Status IN (1, 2) ELSE ',' || replace(@Status, ' ', '') || ',' LIKE '%,' || t.Status || ',%' END)
  AND t.TestPointName LIKE replace(replace(@SearchText, '[_]', '\_'), '[%]', '\%') ESCAPE '\'
  AND ((@testMethodShortNames = '' AND @CustomTestTypeIds = '')
       OR EXISTS (SELECT 1
                  FROM TestPointTestMethodMapping tm
                  JOIN OrganizationTestMethodVersions v ON v.OrganizationId = tm.OrganizationId AND v.TestMethodId = tm.TestMethodId AND v.IsCurrent = 1
                  WHERE tm.OrganizationId = t.OrganizationId AND tm.TestPointId = t.TestPointId AND tm.TestPointVersion = t.TestPointVersion
                    AND (',' || @testMethodShortNames || ',' LIKE '%,' || v.ShortName || ',%'
                         OR ',' || @CustomTestTypeIds || ',' LIKE '%,' || tm.TestMethodId || ',%')))
ORDER BY t.TestPointName;
