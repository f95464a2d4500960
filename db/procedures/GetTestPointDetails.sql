-- SQLite body of the SQL Server procedure GetTestPointDetails (run by 005's ProcedureCommand).
-- Called by 011 TestPoint.GetTestPointDetails(organizationId, locationPlantArray) (012
-- TestPointService: the test points of locations) with @OrganizationId and @LocationArray
-- (location ids joined by commas; empty: all); it maps the rows onto TestPointViewModel
-- (Translate).
-- The organization's current test points that are not deleted (013 TestPointStatus 3) at the
-- given locations or plants, by name, with their location, path, sample plans and test types.
SELECT t.OrganizationId, t.TestPointId, t.TestPointVersion, t.TestPointGroupId, t.TestPointName, t.Description, t.Status, t.IsCurrent,
       t.LocationId, l.LocationName, lp.HierarchicalLocationName, COALESCE(l.Status, 1) AS LocationStatus,
       t.TestPointImage IS NOT NULL AS IsHavingImage, t.ImageLastEditedDate, t.IsImported, t.ImportId,
       COALESCE((SELECT ChangeTestPointThreshold FROM OrganizationConfiguration WHERE OrganizationId = @OrganizationId), 0) AS ChangeTestPointThreshold,
       EXISTS (SELECT 1 FROM TestPlanTestPointMapping m
               JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
               WHERE m.OrganizationId = t.OrganizationId AND m.TestPointId = t.TestPointId) AS IsAssociatedToTestPlan,
       COALESCE((SELECT group_concat(p.TestPlanName, ', ')
                 FROM TestPlanTestPointMapping m
                 JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
                 WHERE m.OrganizationId = t.OrganizationId AND m.TestPointId = t.TestPointId), '') AS SamplePlanName,
       COALESCE((SELECT group_concat(v.TestMethodName, ', ')
                 FROM TestPointTestMethodMapping tm
                 JOIN OrganizationTestMethodVersions v ON v.OrganizationId = tm.OrganizationId AND v.TestMethodId = tm.TestMethodId AND v.IsCurrent = 1
                 WHERE tm.OrganizationId = t.OrganizationId AND tm.TestPointId = t.TestPointId AND tm.TestPointVersion = t.TestPointVersion), '') AS AssociatedTestTypeName,
       t.CreatedDate, t.CreatedBy, t.LastEditDate, t.LastEditedBy
FROM TestPointMaster t
LEFT JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
LEFT JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
WHERE t.OrganizationId = @OrganizationId AND t.IsCurrent = 1 AND t.Status <> 3
  AND (@LocationArray = '' OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || t.LocationId || ',%'
       OR ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || lp.PlantId || ',%')
ORDER BY t.TestPointName;
