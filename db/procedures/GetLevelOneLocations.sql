-- SQLite body of the SQL Server procedure GetLevelOneLocations (run by 005's ProcedureCommand).
-- Called by 011 CustomParameter.GetPlantIdForLocationList with @OrganizationId and @LocationList,
-- location ids joined by commas; it reads FinalPlanId, one row per location.
-- The top-level location (plant, ParentLocationId 0) above each given location (a plant is its
-- own).
WITH RECURSIVE Up(StartId, LocationId, ParentLocationId) AS (
    SELECT LocationId, LocationId, ParentLocationId
    FROM LocationMaster
    WHERE OrganizationId = @OrganizationId
      AND ',' || replace(@LocationList, ' ', '') || ',' LIKE '%,' || LocationId || ',%'
    UNION
    SELECT u.StartId, l.LocationId, l.ParentLocationId
    FROM LocationMaster l
    JOIN Up u ON l.LocationId = u.ParentLocationId
    WHERE l.OrganizationId = @OrganizationId
)
SELECT LocationId AS FinalPlanId FROM Up WHERE ParentLocationId = 0 OR ParentLocationId IS NULL;
