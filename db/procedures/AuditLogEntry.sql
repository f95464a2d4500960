-- SQLite body of the SQL Server procedure AuditLogEntry (run by 005's ProcedureCommand). Called by
-- 011 OrganizationConfigurationManager.AuditEntryForEmailSetting (012: the organization's mail
-- settings changed) as "AuditLogEntry @KeyID, @Description, @ActionBy, @RootField, @AuditModel",
-- the last a table-valued parameter ([@AuditModel] here: TableName, FieldName, OperationType,
-- OldValue, NewValue, Display, PrimaryField); it reads nothing.
-- One audit log entry (AuditLogMaster, next id) for the organization and user, with a detail row
-- (AuditLogDetails) for each changed field, as the audit log screens read them.
INSERT INTO AuditLogMaster (AuditLogId, KeyId, Description, RootField, ActionDate, ActionBy)
SELECT COALESCE(MAX(AuditLogId), 0) + 1, @KeyID, @Description, @RootField, datetime('now'), CAST(@ActionBy AS INTEGER)
FROM AuditLogMaster;
INSERT INTO AuditLogDetails (AuditLogId, TableName, FieldName, OperationType, OldValue, NewValue, PrimaryField, Display)
SELECT (SELECT MAX(AuditLogId) FROM AuditLogMaster), TableName, FieldName, OperationType, OldValue, NewValue, PrimaryField, COALESCE(Display, 1)
FROM [@AuditModel];
