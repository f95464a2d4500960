-- SQLite body of the SQL Server procedure USP_LUMINOMETER_PLANT_MAPPING (run by 005's
-- ProcedureCommand). Called by 011 DeviceManager.UpdateSPForPlantLMMapping when a luminometer's
-- plants change, with @location_id (plant ids joined by commas); it reads the first column of
-- each row as a TestPlanId (those plans are stamped as edited, so the devices fetch them again).
-- The current sample plans holding a test point at or below one of those plants.
SELECT DISTINCT p.TestPlanId
FROM TestPlanTestPointMapping m
JOIN TestPlanMaster p ON p.OrganizationId = m.OrganizationId AND p.TestPlanId = m.TestPlanId AND p.TestPlanVersion = m.TestPlanVersion AND p.IsCurrent = 1
JOIN TestPointMaster t ON t.OrganizationId = m.OrganizationId AND t.TestPointId = m.TestPointId AND t.TestPointVersion = m.TestPointVersion
JOIN LocationPath lp ON lp.OrganizationId = t.OrganizationId AND lp.LocationId = t.LocationId
WHERE ',' || replace(@location_id, ' ', '') || ',' LIKE '%,' || lp.PlantId || ',%';
