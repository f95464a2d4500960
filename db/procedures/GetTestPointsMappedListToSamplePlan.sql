-- SQLite body of the SQL Server procedure GetTestPointsMappedListToSamplePlan (run by 005's
-- ProcedureCommand). Called by 011 SamplePlan.GetTestPointsMappedListToSamplePlan (012
-- SamplePlanService: a plan's test points, after a save and for its screens) with @OrganizationId
-- and @SamplePlanId; it maps the rows onto MappedTestPointsToSamplePlan (Translate).
-- The test points of the plan's current version in the plan's order: the test point, its
-- location and plant (top-level location above it), the plan's name and the names of the test
-- point's current test types, joined by ", ".
SELECT t.TestPointId, t.TestPointVersion, t.TestPointGroupId, t.TestPointName, t.Description, m.[Order], t.Status, m.IsRandom,
       t.LocationId AS TestPointLocationId, l.LocationName AS TestPointLocationName, COALESCE(l.Status, 1) AS TestPointLocationStatus,
       COALESCE(lp.PlantId, t.LocationId) AS PlantId,
       p.TestPlanName AS SamplePlanName,
       COALESCE((SELECT group_concat(v.TestMethodName, ', ')
                 FROM TestPointTestMethodMapping tm
                 JOIN OrganizationTestMethodVersions v ON v.OrganizationId = tm.OrganizationId AND v.TestMethodId = tm.TestMethodId AND v.IsCurrent = 1
                 WHERE tm.OrganizationId = t.OrganizationId AND tm.TestPointId = t.TestPointId AND tm.TestPointVersion = t.TestPointVersion), '') AS AssociatedTestTypeName
FROM TestPlanTestPointMapping m
JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
JOIN TestPointMaster t ON t.OrganizationId = m.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
LEFT JOIN LocationMaster l ON l.OrganizationId = t.OrganizationId AND l.LocationId = t.LocationId
LEFT JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
WHERE m.OrganizationId = @OrganizationId AND m.TestPlanId = @SamplePlanId
ORDER BY m.[Order];
