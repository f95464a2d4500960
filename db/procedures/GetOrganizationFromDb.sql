-- SQLite body of the SQL Server procedure GetOrganizationFromDb (run by 005's ProcedureCommand).
-- Called by 011 ExportFileDataFromDb.GetOrganizationFromDb (the data export names its files after
-- the organization) with @OrganizationId; it maps the first row onto OrganizationEntity
-- (Translate, text members) and reads OrganizationName.
SELECT CAST(OrganizationId AS TEXT) AS OrganizationId, OrganizationName
FROM OrganizationMaster
WHERE OrganizationId = @OrganizationId;
