-- SQLite body of SQL Server's system procedure sp_getapplock (run by 005's ProcedureCommand),
-- which the data layer's Locations (AddLocation, AddLocationAtLevelOne, AddFacilityDetails) and
-- TestPoint.LocationCopy call
-- in their transaction before they work out a new id from the highest one. SQLite lets one
-- transaction at a time write, so it has no lock to take; it answers 0, "granted at once".
SELECT 0 AS ReturnValue;
