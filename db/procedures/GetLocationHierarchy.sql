-- SQLite body of the SQL Server procedure GetLocationHierarchy (run by 005's ProcedureCommand).
-- Called by the sample plan, result, dashboard and archival searches (the data layer's
-- SamplePlan.PlansForUser, .SelectedPlansForUser, .LocationAccess, .ActivePlanSearch,
-- .AssignedPlanSearch, .PlanIds, Results, Results.Testers, .SamplePlansAndEdits, Locations.PlantLookups,
-- DataArchival) with @OrganizationId and
-- @LocationArray, the chosen location ids joined by commas ("4,9"); they read FinalPlanId.
-- Each chosen location and every location below it, deleted ones (Status 2) left out; an empty
-- list gives no rows.
WITH RECURSIVE Hierarchy(LocationId) AS (
    SELECT LocationId
    FROM LocationMaster
    WHERE OrganizationId = @OrganizationId AND Status <> 2
      AND ',' || replace(@LocationArray, ' ', '') || ',' LIKE '%,' || LocationId || ',%'
    UNION
    SELECT l.LocationId
    FROM LocationMaster l
    JOIN Hierarchy h ON l.ParentLocationId = h.LocationId
    WHERE l.OrganizationId = @OrganizationId AND l.Status <> 2
)
SELECT LocationId AS FinalPlanId FROM Hierarchy;
