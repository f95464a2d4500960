/*
 * Reads and writes sampling-plan records through an Entity Framework container. Each call creates
 * and disposes its own container, so the methods share no state. Two reads run stored procedures
 * through a raw ADO.NET command: one maps the result rows into MappedTestPointsToSamplePlan
 * objects, the other reports whether any listed plan returns a PlantCount above 1. Three save
 * methods share one upsert flow: return -2 for a duplicate name, update the current TestPlanMaster
 * row for the organization and plan id if there is one, or else insert a row with the next free id
 * in that organization. They then save and return the id, or -1 on any failure. A batch method
 * changes the status of several current plans, saving after each.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Transactions;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {
        /// <summary>
        /// This is to get the list of test points which are mapped to Sampling Plan
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="samplePlanId"></param>
        /// <returns></returns>
        public List<MappedTestPointsToSamplePlan> GetTestPointsMappedListToSamplePlan(int organizationId, int samplePlanId)
        {
            // The container supplies the database connection and the ObjectContext that Translate
            // needs later; the using block disposes it even if the procedure or the mapping
            // throws.
            using (var dataModelContainer = new DataModelContainer())
            {
                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetTestPointsMappedListToSamplePlan - Start");
                List<MappedTestPointsToSamplePlan> mappedTestPointsToSamplePlanList = new List<MappedTestPointsToSamplePlan>();

                // With lazy loading and proxy creation off, the translated objects are plain
                // instances that never reach back into this context after it is disposed.
                dataModelContainer.Configuration.LazyLoadingEnabled = false;
                dataModelContainer.Configuration.ProxyCreationEnabled = false;
                string sqlquery = "GetTestPointsMappedListToSamplePlan";
                var command = dataModelContainer.Database.Connection.CreateCommand();
                // A timeout of zero lets the stored procedure run with no time limit, so a slow
                // query blocks the caller instead of failing.
                command.CommandTimeout = 0;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = sqlquery;
                var parameter1 = command.CreateParameter();
                parameter1.ParameterName = "@OrganizationId";
                parameter1.Value = organizationId;

                var parameter2 = command.CreateParameter();
                parameter2.ParameterName = "@SamplePlanId";
                parameter2.Value = samplePlanId;

                command.Parameters.Add(parameter1);
                command.Parameters.Add(parameter2);
                // The connection is opened by hand because the command comes straight from the
                // connection rather than through an EF query, which would open it itself.
                dataModelContainer.Database.Connection.Open();

                using (var reader = command.ExecuteReader())
                {
                    try
                    {
                        // Translate maps each reader column onto the property of the same name;
                        // ToList reads every row here, before the finally block closes the
                        // connection, because a lazily enumerated result could not be read once
                        // the connection is closed.
                        mappedTestPointsToSamplePlanList = ((IObjectContextAdapter)dataModelContainer).ObjectContext.Translate<MappedTestPointsToSamplePlan>(reader).ToList();
                    }
                    catch (Exception)
                    {
                        // The exception passes to the caller unchanged; the catch exists only so
                        // that the finally block runs.
                        throw;
                    }
                    finally
                    {
                        // The connection is closed here even if translation fails, before the
                        // container is disposed.
                        dataModelContainer.Database.Connection.Close();
                    }
                }

                PerfLogger.LogToFile(new StackTrace(true).GetFrame(0), DateTime.UtcNow, "GetTestPointsMappedListToSamplePlan - End");
                // If the procedure returns no rows, this is an empty list, not null.
                return mappedTestPointsToSamplePlanList;
            }
        }

        /// <summary>
        /// Save Sample Plan Data
        /// </summary>
        /// <param name="samplePlanMaster"></param>
        /// <param name="plantId"></param>
        /// <returns></returns>
        public int SaveSamplePlanData(TestPlanMaster samplePlanMaster, int plantId)
        {
            // Return codes: a positive TestPlanId on success, -2 when IsTestPlanNameUnique rejects
            // the name, -1 when any step in the inner try throws.
            int savedSamplePlanId = 0;

            // The container is created outside the try, and the finally block disposes it on every
            // exit path, including the early -2 return.
            var dataModelContainer = new DataModelContainer();

            try
            {
                var testPlanMasterData = new TestPlanMaster();
                var loadedTestPlanMasterData = new TestPlanMaster();

                try
                {
                    // Check if Sample Plan exists with same Name
                    if (!IsTestPlanNameUnique(samplePlanMaster.OrganizationId, samplePlanMaster.TestPlanId, samplePlanMaster.TestPlanName, plantId))
                    {
                        // Returning here skips the lookup and the save entirely, so nothing is
                        // written when the name check fails.
                        return -2;
                    }

                    // 1. Load the Test Plan Master record
                    loadedTestPlanMasterData = dataModelContainer.TestPlanMaster.Where(
                        expression =>
                            expression.OrganizationId == samplePlanMaster.OrganizationId
                            && expression.TestPlanId == samplePlanMaster.TestPlanId
                            && expression.IsCurrent).FirstOrDefault();

                    // The lookup matches organization, plan id and IsCurrent; a plan id that
                    // exists only in rows that are not current finds nothing here and falls
                    // through to the insert branch.
                    if (loadedTestPlanMasterData != null)
                    {
                        // 2. Save/Update TestPlanMaster data
                        savedSamplePlanId = loadedTestPlanMasterData.TestPlanId;
                        loadedTestPlanMasterData.TestPlanTypeId = samplePlanMaster.TestPlanTypeId;
                        loadedTestPlanMasterData.TestPlanName = samplePlanMaster.TestPlanName;
                        loadedTestPlanMasterData.Description = samplePlanMaster.Description;
                        loadedTestPlanMasterData.TestPlanVersion = samplePlanMaster.TestPlanVersion;
                        loadedTestPlanMasterData.OrganizationId = samplePlanMaster.OrganizationId;
                        loadedTestPlanMasterData.Status = samplePlanMaster.Status;
                        loadedTestPlanMasterData.IsCurrent = samplePlanMaster.IsCurrent;
                        // All creation fields, CreatedDate and CreatedBy, are overwritten from the
                        // input, so the stored values are replaced by whatever the caller sends.
                        loadedTestPlanMasterData.CreatedDate = samplePlanMaster.CreatedDate;
                        loadedTestPlanMasterData.CreatedBy = samplePlanMaster.CreatedBy;
                        // LastEditedBy is filled from the input's CreatedBy, and LastEditDate
                        // comes from the server clock in UTC, not from the input.
                        loadedTestPlanMasterData.LastEditedBy = samplePlanMaster.CreatedBy;
                        loadedTestPlanMasterData.LastEditDate = DateTime.UtcNow;
                        loadedTestPlanMasterData.IsNoRepeat = samplePlanMaster.IsNoRepeat;
                        loadedTestPlanMasterData.IsRandomizationApplicable = samplePlanMaster.IsRandomizationApplicable;
                        loadedTestPlanMasterData.IsScheduleApplicable = samplePlanMaster.IsScheduleApplicable;
                        loadedTestPlanMasterData.RandomPointCount = samplePlanMaster.RandomPointCount;
                        // This reads the file_guid of the database file whose file_id is 1, so
                        // every row saved through this method is stamped with a value tied to the
                        // database it was written to; FirstOrDefault yields Guid.Empty if the
                        // query returns no row.
                        var dbGuid = dataModelContainer.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                        loadedTestPlanMasterData.DBId = dbGuid;
                    }
                    else
                    {
                        // The Count check keeps Max from running over an organization with no
                        // rows, where there is no maximum to add to.
                        if (dataModelContainer.TestPlanMaster.Where(
                        expression =>
                            expression.OrganizationId == samplePlanMaster.OrganizationId).Count() > 0)
                        {
                            // The next id is the organization's highest TestPlanId plus one, over
                            // all its rows, current or not; for example, stored ids 1, 2 and 5
                            // give 6.
                            savedSamplePlanId = dataModelContainer.TestPlanMaster.Where(
                            expression =>
                                expression.OrganizationId == samplePlanMaster.OrganizationId).Max(maxId => maxId.TestPlanId) + 1;
                        }
                        else
                        {
                            // The first plan in an organization gets id 1.
                            savedSamplePlanId = 0 + 1;
                        }

                        // The id is assigned in code rather than by the database, so any id the
                        // caller sent on this path is ignored.
                        testPlanMasterData.TestPlanId = savedSamplePlanId;
                        testPlanMasterData.TestPlanTypeId = samplePlanMaster.TestPlanTypeId;
                        testPlanMasterData.TestPlanName = samplePlanMaster.TestPlanName;
                        testPlanMasterData.Description = samplePlanMaster.Description;
                        testPlanMasterData.TestPlanVersion = samplePlanMaster.TestPlanVersion;
                        testPlanMasterData.OrganizationId = samplePlanMaster.OrganizationId;
                        testPlanMasterData.Status = samplePlanMaster.Status;
                        testPlanMasterData.IsCurrent = samplePlanMaster.IsCurrent;
                        testPlanMasterData.CreatedDate = samplePlanMaster.CreatedDate;
                        testPlanMasterData.CreatedBy = samplePlanMaster.CreatedBy;
                        // On this insert path LastEditedBy and LastEditDate are not set, so they
                        // keep whatever defaults the entity gives them.
                        testPlanMasterData.IsNoRepeat = samplePlanMaster.IsNoRepeat;
                        testPlanMasterData.IsRandomizationApplicable = samplePlanMaster.IsRandomizationApplicable;
                        testPlanMasterData.IsScheduleApplicable = samplePlanMaster.IsScheduleApplicable;
                        testPlanMasterData.RandomPointCount = samplePlanMaster.RandomPointCount;

                        var dbGuid = dataModelContainer.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                        testPlanMasterData.DBId = dbGuid;
                        // Add only queues the new row; nothing reaches the database until
                        // SaveChanges below.
                        dataModelContainer.TestPlanMaster.Add(testPlanMasterData);
                    }

                    // One SaveChanges commits either the tracked edits of the loaded row or the
                    // queued insert.
                    dataModelContainer.SaveChanges();
                }
                catch
                {
                    // Every exception, whether from a query, the GUID read or SaveChanges, ends up
                    // as -1, so the caller cannot tell one failure from another.
                    savedSamplePlanId = -1;
                }

                return savedSamplePlanId;
            }
            finally
            {
                // The null check always passes because the container is assigned before the try;
                // Dispose releases its connection.
                if (dataModelContainer != null)
                {
                    dataModelContainer.Dispose();
                }
            }
        }

        /// <summary>
        /// Add Sample Plan Data
        /// </summary>
        /// <param name="samplePlanMaster"></param>
        /// <returns></returns>
        public int AddSamplePlanData(TestPlanMaster samplePlanMaster, int plantId)
        {
            // The same upsert as SaveSamplePlanData, line for line: -2 for a duplicate name, -1
            // for any exception, otherwise the saved TestPlanId.
            int savedSamplePlanId = 0;

            var dataModelContainer = new DataModelContainer();

            try
            {
                var testPlanMasterData = new TestPlanMaster();
                var loadedTestPlanMasterData = new TestPlanMaster();

                try
                {
                    // Check if Sample Plan exists with same Name
                    if (!IsTestPlanNameUnique(samplePlanMaster.OrganizationId, samplePlanMaster.TestPlanId, samplePlanMaster.TestPlanName, plantId))
                    {
                        // Nothing is loaded or written when the name is rejected; the finally
                        // block still disposes the container.
                        return -2;
                    }

                    // 1. Load the Test Plan Master record
                    loadedTestPlanMasterData = dataModelContainer.TestPlanMaster.Where(
                        expression =>
                            expression.OrganizationId == samplePlanMaster.OrganizationId
                            && expression.TestPlanId == samplePlanMaster.TestPlanId
                            && expression.IsCurrent).FirstOrDefault();

                    // No row is found when there is no current row for this organization and plan
                    // id, and the method then inserts instead of updating.
                    if (loadedTestPlanMasterData != null)
                    {
                        // 2. Save/Update TestPlanMaster data
                        savedSamplePlanId = loadedTestPlanMasterData.TestPlanId;
                        loadedTestPlanMasterData.TestPlanTypeId = samplePlanMaster.TestPlanTypeId;
                        loadedTestPlanMasterData.TestPlanName = samplePlanMaster.TestPlanName;
                        loadedTestPlanMasterData.Description = samplePlanMaster.Description;
                        loadedTestPlanMasterData.TestPlanVersion = samplePlanMaster.TestPlanVersion;
                        loadedTestPlanMasterData.OrganizationId = samplePlanMaster.OrganizationId;
                        loadedTestPlanMasterData.Status = samplePlanMaster.Status;
                        loadedTestPlanMasterData.IsCurrent = samplePlanMaster.IsCurrent;
                        loadedTestPlanMasterData.CreatedDate = samplePlanMaster.CreatedDate;
                        loadedTestPlanMasterData.CreatedBy = samplePlanMaster.CreatedBy;
                        // LastEditedBy takes the caller's CreatedBy value, and LastEditDate is set
                        // to the current UTC time.
                        loadedTestPlanMasterData.LastEditedBy = samplePlanMaster.CreatedBy;
                        loadedTestPlanMasterData.LastEditDate = DateTime.UtcNow;
                        loadedTestPlanMasterData.IsNoRepeat = samplePlanMaster.IsNoRepeat;
                        loadedTestPlanMasterData.IsRandomizationApplicable = samplePlanMaster.IsRandomizationApplicable;
                        loadedTestPlanMasterData.IsScheduleApplicable = samplePlanMaster.IsScheduleApplicable;
                        loadedTestPlanMasterData.RandomPointCount = samplePlanMaster.RandomPointCount;
                        // Stamps the row with the file_guid of the file with file_id 1, or
                        // Guid.Empty if the query returns nothing.
                        var dbGuid = dataModelContainer.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                        loadedTestPlanMasterData.DBId = dbGuid;
                    }
                    else
                    {
                        // Checking Count first keeps Max away from an empty set; with no rows the
                        // id starts at 1 instead.
                        if (dataModelContainer.TestPlanMaster.Where(
                        expression =>
                            expression.OrganizationId == samplePlanMaster.OrganizationId).Count() > 0)
                        {
                            // Highest id in the organization plus one: if the highest is 7, the
                            // new plan gets 8.
                            savedSamplePlanId = dataModelContainer.TestPlanMaster.Where(
                            expression =>
                                expression.OrganizationId == samplePlanMaster.OrganizationId).Max(maxId => maxId.TestPlanId) + 1;
                        }
                        else
                        {
                            savedSamplePlanId = 0 + 1;
                        }

                        testPlanMasterData.TestPlanId = savedSamplePlanId;
                        testPlanMasterData.TestPlanTypeId = samplePlanMaster.TestPlanTypeId;
                        testPlanMasterData.TestPlanName = samplePlanMaster.TestPlanName;
                        testPlanMasterData.Description = samplePlanMaster.Description;
                        testPlanMasterData.TestPlanVersion = samplePlanMaster.TestPlanVersion;
                        testPlanMasterData.OrganizationId = samplePlanMaster.OrganizationId;
                        testPlanMasterData.Status = samplePlanMaster.Status;
                        testPlanMasterData.IsCurrent = samplePlanMaster.IsCurrent;
                        testPlanMasterData.CreatedDate = samplePlanMaster.CreatedDate;
                        testPlanMasterData.CreatedBy = samplePlanMaster.CreatedBy;
                        testPlanMasterData.IsNoRepeat = samplePlanMaster.IsNoRepeat;
                        testPlanMasterData.IsRandomizationApplicable = samplePlanMaster.IsRandomizationApplicable;
                        testPlanMasterData.IsScheduleApplicable = samplePlanMaster.IsScheduleApplicable;
                        testPlanMasterData.RandomPointCount = samplePlanMaster.RandomPointCount;

                        var dbGuid = dataModelContainer.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                        testPlanMasterData.DBId = dbGuid;
                        // The new row with its computed id is queued for insertion.
                        dataModelContainer.TestPlanMaster.Add(testPlanMasterData);
                    }

                    // A single SaveChanges writes the update or the insert.
                    dataModelContainer.SaveChanges();
                }
                catch
                {
                    // Any failure in the block above is reported only as -1.
                    savedSamplePlanId = -1;
                }

                return savedSamplePlanId;
            }
            finally
            {
                if (dataModelContainer != null)
                {
                    dataModelContainer.Dispose();
                }
            }
        }

        /// <summary>
        /// Save Edited Sample Plan Data
        /// </summary>
        /// <param name="samplePlanMaster"></param>
        /// <param name="plantId"></param>
        /// <returns></returns>
        public int UpdateSamplePlanData(TestPlanMaster samplePlanMaster, int plantId)
        {
            // Follows the same upsert as the two methods above, except that its insert path also
            // sets LastEditedBy and LastEditDate.
            int savedSamplePlanId = 0;

            var dataModelContainer = new DataModelContainer();

            try
            {
                var testPlanMasterData = new TestPlanMaster();
                var loadedTestPlanMasterData = new TestPlanMaster();

                try
                {
                    // Check if Sample Plan exists with same Name
                    if (!IsTestPlanNameUnique(samplePlanMaster.OrganizationId, samplePlanMaster.TestPlanId, samplePlanMaster.TestPlanName, plantId))
                    {
                        // A rejected name returns -2 before any row is loaded or changed.
                        return -2;
                    }

                    // 1. Load the Test Plan Master record
                    loadedTestPlanMasterData = dataModelContainer.TestPlanMaster.Where(
                        expression =>
                            expression.OrganizationId == samplePlanMaster.OrganizationId
                            && expression.TestPlanId == samplePlanMaster.TestPlanId
                            && expression.IsCurrent).FirstOrDefault();

                    // When a current row exists it is edited in place; EF tracks the property
                    // changes and writes them on SaveChanges.
                    if (loadedTestPlanMasterData != null)
                    {
                        // 2. Save/Update TestPlanMaster data
                        savedSamplePlanId = loadedTestPlanMasterData.TestPlanId;
                        loadedTestPlanMasterData.TestPlanTypeId = samplePlanMaster.TestPlanTypeId;
                        loadedTestPlanMasterData.TestPlanName = samplePlanMaster.TestPlanName;
                        loadedTestPlanMasterData.Description = samplePlanMaster.Description;
                        loadedTestPlanMasterData.TestPlanVersion = samplePlanMaster.TestPlanVersion;
                        loadedTestPlanMasterData.OrganizationId = samplePlanMaster.OrganizationId;
                        loadedTestPlanMasterData.Status = samplePlanMaster.Status;
                        loadedTestPlanMasterData.IsCurrent = samplePlanMaster.IsCurrent;
                        loadedTestPlanMasterData.CreatedDate = samplePlanMaster.CreatedDate;
                        loadedTestPlanMasterData.CreatedBy = samplePlanMaster.CreatedBy;
                        // As in the other save methods, the editor is taken from the input's
                        // CreatedBy field.
                        loadedTestPlanMasterData.LastEditedBy = samplePlanMaster.CreatedBy;
                        loadedTestPlanMasterData.LastEditDate = DateTime.UtcNow;
                        loadedTestPlanMasterData.IsNoRepeat = samplePlanMaster.IsNoRepeat;
                        loadedTestPlanMasterData.IsRandomizationApplicable = samplePlanMaster.IsRandomizationApplicable;
                        loadedTestPlanMasterData.IsScheduleApplicable = samplePlanMaster.IsScheduleApplicable;
                        loadedTestPlanMasterData.RandomPointCount = samplePlanMaster.RandomPointCount;
                        // The DBId stamp is refreshed on every update, so the row carries the GUID
                        // of the database that saved it last.
                        var dbGuid = dataModelContainer.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                        loadedTestPlanMasterData.DBId = dbGuid;
                    }
                    else
                    {
                        if (dataModelContainer.TestPlanMaster.Where(
                        expression =>
                            expression.OrganizationId == samplePlanMaster.OrganizationId).Count() > 0)
                        {
                            // Example: stored ids 3 and 4 give a new id of 5; an organization with
                            // no rows takes the branch below and gets 1.
                            savedSamplePlanId = dataModelContainer.TestPlanMaster.Where(
                            expression =>
                                expression.OrganizationId == samplePlanMaster.OrganizationId).Max(maxId => maxId.TestPlanId) + 1;
                        }
                        else
                        {
                            savedSamplePlanId = 0 + 1;
                        }

                        testPlanMasterData.TestPlanId = savedSamplePlanId;
                        testPlanMasterData.TestPlanTypeId = samplePlanMaster.TestPlanTypeId;
                        testPlanMasterData.TestPlanName = samplePlanMaster.TestPlanName;
                        testPlanMasterData.Description = samplePlanMaster.Description;
                        testPlanMasterData.TestPlanVersion = samplePlanMaster.TestPlanVersion;
                        testPlanMasterData.OrganizationId = samplePlanMaster.OrganizationId;
                        testPlanMasterData.Status = samplePlanMaster.Status;
                        testPlanMasterData.IsCurrent = samplePlanMaster.IsCurrent;
                        testPlanMasterData.CreatedDate = samplePlanMaster.CreatedDate;
                        testPlanMasterData.CreatedBy = samplePlanMaster.CreatedBy;

                        // Unlike the insert paths of the two methods above, this one sets the edit
                        // fields on a new row too, so they equal the creator and the time of
                        // insertion.
                        testPlanMasterData.LastEditedBy = samplePlanMaster.CreatedBy;
                        testPlanMasterData.LastEditDate = DateTime.UtcNow;

                        testPlanMasterData.IsNoRepeat = samplePlanMaster.IsNoRepeat;
                        testPlanMasterData.IsRandomizationApplicable = samplePlanMaster.IsRandomizationApplicable;
                        testPlanMasterData.IsScheduleApplicable = samplePlanMaster.IsScheduleApplicable;
                        testPlanMasterData.RandomPointCount = samplePlanMaster.RandomPointCount;

                        var dbGuid = dataModelContainer.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                        testPlanMasterData.DBId = dbGuid;
                        dataModelContainer.TestPlanMaster.Add(testPlanMasterData);
                    }

                    // Commits the update or the insert in one call.
                    dataModelContainer.SaveChanges();
                }
                catch
                {
                    // Exceptions are swallowed and turned into -1.
                    savedSamplePlanId = -1;
                }

                return savedSamplePlanId;
            }
            finally
            {
                if (dataModelContainer != null)
                {
                    dataModelContainer.Dispose();
                }
            }
        }

        /// <summary>
        /// For the batch edit status of the sampleplan
        /// </summary>
        /// <param name="sampleplanIds"></param>
        /// <param name="updatedStatus"></param>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public int SaveBatchEditSamplePlanStatus(List<int> sampleplanIds, int updatedStatus, int organizationId)
        {
            // Returns the TestPlanId of the last plan that was found and updated, 0 if none was
            // found or the list is empty, or -1 if anything throws.
            int savedSamplePlanId = 0;
            var dataModelContainer = new DataModelContainer();

            try
            {
                var loadedTestPlanMasterData = new TestPlanMaster();

                try
                {
                    // Each id is handled in turn with its own SaveChanges, so if a later id fails,
                    // the status changes already saved for earlier ids stay in the database.
                    foreach (var sampleplanId in sampleplanIds)
                    {
                        // Only the current row for the organization is changed; an id that has no
                        // current row is skipped without error.
                        loadedTestPlanMasterData = dataModelContainer.TestPlanMaster.Where(
                                        expression =>
                                            expression.OrganizationId == organizationId
                                            && expression.TestPlanId == sampleplanId
                                            && expression.IsCurrent).FirstOrDefault();

                        if (loadedTestPlanMasterData != null)
                        {
                            // 2. Save/Update TestPlanMaster data
                            savedSamplePlanId = loadedTestPlanMasterData.TestPlanId;
                            loadedTestPlanMasterData.OrganizationId = organizationId;
                            // The status is narrowed from int to short, so values outside -32768
                            // to 32767 are not stored as passed.
                            loadedTestPlanMasterData.Status = ((short)updatedStatus);

                            loadedTestPlanMasterData.LastEditDate = DateTime.UtcNow;
                            // The DBId stamp is refreshed together with the status, with
                            // Guid.Empty if the query returns no row.
                            var dbGuid = dataModelContainer.Database.SqlQuery<Guid>("select file_guid from [sys].[database_files] where file_id = 1").FirstOrDefault();
                            loadedTestPlanMasterData.DBId = dbGuid;
                        }

                        // This runs on every pass, even when nothing was loaded, in which case
                        // there are no changes to write.
                        dataModelContainer.SaveChanges();
                    }
                }
                catch
                {
                    // A failure stops the loop at the failing id and reports only -1, even though
                    // earlier ids have already been saved.
                    savedSamplePlanId = -1;
                }

                return savedSamplePlanId;
            }
            finally
            {
                if (dataModelContainer != null)
                {
                    dataModelContainer.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any plan's procedure result reports a PlantCount above 1, and
        /// false for an empty list or when no plan does.
        /// </summary>
        public bool CheckTestPointsForMultipleLocation(List<int> sampleplanIds, int organizationId)
        {
            bool isexists = false;
            foreach (var sampleplanId in sampleplanIds)
            {
                // Each plan id gets its own container and connection, disposed at the end of that
                // pass or when the loop breaks.
                using (var dataModelContainer = new DataModelContainer())
                {
                    string sqlquery = "GetAllLocationForTestPointWithSamplePlan";
                    var command = dataModelContainer.Database.Connection.CreateCommand();
                    // A zero timeout lets the procedure run with no time limit.
                    command.CommandTimeout = 0;
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = sqlquery;
                    var parameter1 = command.CreateParameter();
                    parameter1.ParameterName = "@OrganizationId";
                    parameter1.Value = organizationId;

                    var parameter2 = command.CreateParameter();
                    parameter2.ParameterName = "@SamplePlanId";
                    parameter2.Value = sampleplanId;

                    command.Parameters.Add(parameter1);
                    command.Parameters.Add(parameter2);
                    // The connection is opened by hand because the command is built on the raw
                    // connection.
                    dataModelContainer.Database.Connection.Open();
                    using (var reader = command.ExecuteReader())
                    {
                        try
                        {
                            // Only the first row is read; a plan whose procedure returns no rows
                            // leaves the result as it was.
                            if (reader.HasRows && reader.Read())
                            {
                                // PlantCount is read by column name, so the procedure must return
                                // a column with that name; a DBNull value makes Convert.ToInt32
                                // return 0.
                                int plantCount = Convert.ToInt32(reader["PlantCount"]);
                                if (plantCount > 1)
                                {
                                    isexists = true;
                                    // The break leaves the foreach, so later plan ids are never
                                    // queried once one plan reports more than one plant.
                                    break;
                                }
                                else
                                {
                                    // Resetting to false here has no effect on the result, because
                                    // the loop stops the moment the value becomes true.
                                    isexists = false;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // The new exception carries only the original message, so the caller
                            // receives the base Exception type and not the original type or stack
                            // trace.
                            throw new Exception(e.Message);
                        }
                    }
                }
            }

            // False is returned for an empty list or when no plan's first row has a PlantCount
            // above 1.
            return isexists;
        }
    }
}
