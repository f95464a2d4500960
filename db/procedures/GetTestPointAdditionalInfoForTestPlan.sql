-- SQLite body of the SQL Server procedure GetTestPointAdditionalInfoForTestPlan (run by 005's
-- ProcedureCommand). Called by 011 TestPoint.GetTestPointAdditionalInfoForTestPlan (a test point's
-- details on the plan screens) with @OrganizationId, @LocationArray (location ids joined by
-- commas; empty: all) and @TestPointId; it maps the rows onto TestPointTestPlanViewModel
-- (Translate).
-- The test point's current version, as GetTestPointDetailsForSamplePlan lists it, when it is at
-- the given locations or plants.
SELECT t.TestPointId, t.TestPointName, t.Description AS TestPointDescription, t.Status, t.LocationId,
       COALESCE(lp.HierarchicalLocationName, '') AS HierarchicalLocationName,
       COALESCE(lp.PlantId, t.LocationId) AS PlantId, COALESCE(lp.PlantName, '') AS PlantName,
       COALESCE((SELECT group_concat(p.TestPlanName, ', ')
                 FROM TestPlanTestPointMapping m
                 JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
                 WHERE m.OrganizationId = t.OrganizationId AND m.TestPointId = t.TestPointId AND m.TestPointVersion = t.TestPointVersion), '') AS SamplePlanName,
       COALESCE((SELECT group_concat(v.TestMethodName, ', ')
                 FROM TestPointTestMethodMapping tm
                 JOIN OrganizationTestMethodVersions v ON v.OrganizationId = tm.OrganizationId AND v.TestMethodId = tm.TestMethodId AND v.IsCurrent = 1
                 WHERE tm.OrganizationId = t.OrganizationId AND tm.TestPointId = t.TestPointId AND tm.TestPointVersion = t.TestPointVersion), '') AS AssociatedTestTypeName
FROM TestPointMaster t
LEFT JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
WHERE t.OrganizationId = @OrganizationId AND t.TestPointId = @TestPointId AND t.IsCurrent = 1
  AND (@LocationArray = '' OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || t.LocationId || ',%'
       OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || lp.PlantId || ',%');
