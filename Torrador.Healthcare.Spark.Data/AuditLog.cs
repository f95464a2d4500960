using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
	public class AuditLog
	{
		/// <summary>
		/// Method to fetch audit log records
		/// </summary>
		/// <param name="organizationId">Client Id</param>
		/// <param name="auditLogId">Audit Id</param>
		/// <returns>audit log records</returns>
		public List<AuditLogEntity> GetAuditLogMaster(int organizationId, int auditLogId = 0)
		{
			List<AuditLogEntity> al = null;
			using (var context = new DataModelContainer())
			{
				// An auditLogId of 0 selects every entry of the organization; any other value
				// narrows the result to that one id within it. The entries are read in SQL and
				// projected in memory, the user's name one query each, as SQLite has no APPLY join.
				var auditMaster = context.AuditLogMaster.Where(expressionOne => expressionOne.KeyId == organizationId &&
				(auditLogId == 0 || expressionOne.AuditLogId == auditLogId))
				.AsEnumerable().Select(expressionOne => new AuditLogEntity()
				{
					AuditLogId = expressionOne.AuditLogId,
					FullName = context.UserMaster.Any(expressionTwo => expressionTwo.UserId == expressionOne.ActionBy) ? context.UserMaster.FirstOrDefault(expressionTwo => expressionTwo.UserId == expressionOne.ActionBy).FirstName + " " + context.UserMaster.FirstOrDefault(expressionTwo => expressionTwo.UserId == expressionOne.ActionBy).LastName : "",
					ModuleName = expressionOne.Description,
					Date = expressionOne.ActionDate
				});

			// Entries whose ActionBy matches no user get an empty FullName and are dropped here.
			// The query only runs at ToList, so it must stay inside the using block while the
			// context is open.
			al = auditMaster.Where(expressionOne => expressionOne.FullName != "").OrderByDescending(expressionOne => expressionOne.Date).ToList();
			}

			return al;
		}

		/// <summary>
		/// Method to fetch the details for an audit id
		/// </summary>
		/// <param name="auditLogId">Audit Id</param>
		/// <returns>audit log details</returns>
		public List<AuditLogDetailEntity> GetAuditLogDetails(int auditLogId)
		{
			List<AuditLogDetailEntity> auditDetails = null;
			using (var context = new DataModelContainer())
			{
				// The details are read in SQL and their entry and user looked up in memory, as SQLite
				// has no APPLY join.
				var auditLog = context.AuditLogDetails.Where(expression => expression.AuditLogId == auditLogId)
					.AsEnumerable().Select(expressionOne => new
					{
						details = expressionOne,
						master = context.AuditLogMaster.FirstOrDefault(expressionTwo => expressionTwo.AuditLogId == expressionOne.AuditLogId),
						user = context.UserMaster.FirstOrDefault(expressionThree => expressionThree.UserId == context.AuditLogMaster.FirstOrDefault(expressionTwo => expressionTwo.AuditLogId == expressionOne.AuditLogId).ActionBy)
					});
				auditDetails = new List<AuditLogDetailEntity>();
				// The query is deferred until ToList, so the projection is materialized here
				// before the context is disposed.
				auditDetails = auditLog.Select(expressionOne => new AuditLogDetailEntity()
				{
					Date = expressionOne.master.ActionDate,
					EntityName = expressionOne.details.TableName,
					FieldName = expressionOne.details.FieldName,
					OperationType = expressionOne.details.OperationType,
					OldValue = expressionOne.details.OldValue,
					NewValue = expressionOne.details.NewValue,
					RootField = expressionOne.master.RootField,
					PrimaryField = expressionOne.details.PrimaryField,
					Display = expressionOne.details.Display,
				}).ToList();
			}

			return auditDetails;
		}

		/// <summary>
		/// Method to make an entry of the audit log
		/// </summary>
		/// <param name="organizationId">Client Id</param>
		/// <param name="userId">User Id of the person performing the operation</param>
		/// <param name="moduleName">Module Name</param>
		/// <returns>Audit Id</returns>
		public long MakeAuditLogMasterEntry(int organizationId, int userId, string moduleName)
		{
			using (var context = new DataModelContainer())
			using (var transaction = context.Database.BeginTransaction(IsolationLevel.Serializable))
			{
				var master = new AuditLogMaster();
				// The next id is the current maximum plus one, or 1 when the table is empty; with
				// a maximum of 41 the new entry gets 42.
				master.AuditLogId = (context.AuditLogMaster.Count() > 0 ? context.AuditLogMaster.Max(maxId => maxId.AuditLogId) : 0) + 1;
				// Stored in UTC, so callers must convert for display.
				master.ActionDate = DateTime.UtcNow;
				master.ActionBy = userId;
				master.Description = moduleName;
				master.KeyId = organizationId;
				context.AuditLogMaster.Add(master);
				context.SaveChanges();
				transaction.Commit();
				return master.AuditLogId;
			}
		}

		/// <summary>
		/// Method to make details entries of the audit log
		/// </summary>
		/// <param name="auditLogDetails">Audit Log details entry</param>
		/// <returns>True if completed successfully</returns>
		public bool MakeAuditLogDetailsEntries(List<AuditLogDetails> auditLogDetails)
		{
			using (var context = new DataModelContainer())
			{
				// An empty list saves nothing. The method returns true whenever SaveChanges
				// completes; a failure throws instead of returning false.
				context.AuditLogDetails.AddRange(auditLogDetails);
				context.SaveChanges();
				return true;
			}
		}

		/// <summary>
		/// Makes an audit log entry of the changes a save wrote (DataModelContainer.Changes): its
		/// master row and the changes as its details. No changes make no entry.
		/// </summary>
		/// <param name="organizationId">Client Id</param>
		/// <param name="userId">User Id of the person performing the operation</param>
		/// <param name="moduleName">Module Name</param>
		/// <param name="changes">The changes</param>
		public void MakeAuditLogEntry(int organizationId, int userId, string moduleName, List<AuditLogDetails> changes)
		{
			if (changes.Count > 0)
			{
				long auditLogId = this.MakeAuditLogMasterEntry(organizationId, userId, moduleName);
				changes.ForEach(change => change.AuditLogId = auditLogId);
				this.MakeAuditLogDetailsEntries(changes);
			}
		}
	}
}
