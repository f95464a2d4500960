-- Stands for the SQL Server statement "select file_guid from [sys].[database_files] where
-- file_id = 1" (run by 005's ProcedureCommand), by which the data layer's DeviceManager,
-- SamplePlan.SavePlan and DataMigration tell this database from others (SqlQuery<Guid>). The GUID is made when the
-- database is created (db/seed.sql, table database_files).
SELECT file_guid FROM database_files WHERE file_id = 1;
