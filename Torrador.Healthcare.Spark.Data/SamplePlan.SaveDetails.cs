/*
 * Handles persistence for sample plans. It checks test plan name uniqueness per organization and
 * level-one location, inserts or updates a schedule definition, and adds a days-of-week row. It
 * also copies the randomization flag onto existing test point mappings and runs a stored procedure
 * that reports failure through a result row. Each method opens and disposes its own
 * DataModelContainer, so no context or tracked entities are shared between calls. Saving the
 * schedule definition deletes one existing days-of-week row for that schedule, so any weekly row
 * for it belongs after that call, not before.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Transactions;
using Torrador.Healthcare.Spark.Entities;
using System.Data.SqlClient;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {

        //check TestPlanName uniqueness
        public bool IsTestPlanNameUnique(int orgId, int testPlanId, string testPlanName, int plantId)
        {             
            // The name match skips the plan whose id is testPlanId, so a plan being edited does
            // not collide with itself, and it skips deleted plans.
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                //uniqueness will be of sample name goes only for the orgid
                var testPlans = dataContext.TestPlanMaster.Where(expression => expression.OrganizationId == orgId &&
                                expression.TestPlanName == testPlanName &&
                                expression.TestPlanId != testPlanId && expression.Status != (int)TestPlanStatus.Deleted).ToList();
                if (testPlans != null && testPlans.Count > 0)
                {
                    //need to read basic info and check the plant id is same need to check
                    foreach (TestPlanMaster tp in testPlans)
                    {
                        // A same-named plan only blocks the name when its level-one location
                        // equals plantId. For example, if "A" exists only under plant 5 and
                        // plantId is 7, no match returns false and the method returns true.
                        if(plantId == this.GetLeveOneLocationIds(orgId, tp.TestPlanId))
                        {
                            return false;
                        }
                    }
                }
                // Reached when no plan shares the name, or every plan that does sits under another
                // plant.
                return true;
            }
        }


        //save schedule data
        public int SaveSamplePlanScheduleDefinitionData(ScheduleDefinitionMaster schedule, int userId)
        {
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                int ScheduleId = 0;
                // A definition is identified by organization plus ScheduleSourceId, so each source
                // has at most one schedule per organization: a match is updated in place,
                // otherwise a new row is added.
                var scheduleEntry = dataContext.ScheduleDefinitionMaster.Where(expression =>
                expression.OrganizationId == schedule.OrganizationId &&
                expression.ScheduleSourceId == schedule.ScheduleSourceId).FirstOrDefault();
                if (scheduleEntry != null)
                {
                    scheduleEntry.ScheduleName = schedule.ScheduleName;
                    scheduleEntry.ScheduleType = schedule.ScheduleType;
                    scheduleEntry.ScheduleFrequencyId = schedule.ScheduleFrequencyId;
                    scheduleEntry.StartDate = schedule.StartDate;
                    scheduleEntry.ExecutionTime = schedule.ExecutionTime;
                    scheduleEntry.IsEnabled = schedule.IsEnabled;
                    // DateTime.MinValue counts as "not supplied", which keeps the stored next run
                    // time instead of overwriting it.
                    if (schedule.NextScheduleDateTime != DateTime.MinValue)
                    {
                        scheduleEntry.NextScheduleDateTime = schedule.NextScheduleDateTime;
                    }
                    scheduleEntry.ScheduleSourceId = schedule.ScheduleSourceId;
                    scheduleEntry.ScheduleSourceSubId = schedule.ScheduleSourceSubId;
                    scheduleEntry.IsOneTimeOnly = schedule.IsOneTimeOnly;
                    scheduleEntry.EndDate = schedule.EndDate;
                    scheduleEntry.NoOfOccurrances = schedule.NoOfOccurrances;
                    scheduleEntry.NoOfExecutions = schedule.NoOfExecutions;
                    scheduleEntry.DailyInterval = schedule.DailyInterval;
                    scheduleEntry.LastEditDate = DateTime.UtcNow;
                    scheduleEntry.LastEditedBy = userId;
                    scheduleEntry.OccuranceCount = schedule.OccuranceCount;
                    // The definition is saved before its days-of-week row is touched, so the
                    // update persists even if the following delete fails.
                    dataContext.SaveChanges();

                    // Only the first matching days-of-week row is removed. The caller is expected
                    // to add the current weekly data afterwards through
                    // SaveSamplePlanScheduleWeeklyData.
                    var scheduleDaysData = dataContext.ScheduleDaysOfWeek.Where(expression =>
                        expression.OrganizationId == schedule.OrganizationId &&
                        expression.ScheduleId == scheduleEntry.ScheduleId).FirstOrDefault();
                    if (scheduleDaysData != null)
                    {
                        dataContext.ScheduleDaysOfWeek.Remove(scheduleDaysData);
                        dataContext.SaveChanges();
                    }
                    ScheduleId = scheduleEntry.ScheduleId;
                }
                else
                {
                    // Ids are numbered per organization as the current maximum plus one: existing
                    // ids 3 and 7 give 8, and an organization with no schedules gets 1. The Count
                    // check avoids calling Max on an empty sequence, which would throw.
                    ScheduleId = (dataContext.ScheduleDefinitionMaster.Where(expression => expression.OrganizationId == schedule.OrganizationId).Count() > 0
                        ? dataContext.ScheduleDefinitionMaster.Where(expression => expression.OrganizationId == schedule.OrganizationId).Max(maxId => maxId.ScheduleId) : 0) + 1;

                    //Assign Maximum Schedule Id to the Schedule Object
                    schedule.ScheduleId = ScheduleId;
                    // The id is written onto the caller's schedule object before it is added, so
                    // the caller's instance carries the new id.
                    dataContext.ScheduleDefinitionMaster.Add(schedule);
                    dataContext.SaveChanges();
                }
                return ScheduleId;
            }
        }

        //save schedule days data
        public bool SaveSamplePlanScheduleWeeklyData(ScheduleDaysOfWeek daysData)
        {
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                // The row is added as given, with no check for an existing row for the same
                // schedule. The method returns true unless SaveChanges throws.
                dataContext.ScheduleDaysOfWeek.Add(daysData);
                dataContext.SaveChanges();
                return true;
            }
        }

        //save  samplePlantestPoints data
        public bool SaveSamplePlanTestPointMappingData(List<TestPlanTestPointMapping> samplePlantestPointsList)
        {
            bool result = false;
            List<TestPlanTestPointMapping> tp = new List<TestPlanTestPointMapping>();
            using (DataModelContainer dataContext = new DataModelContainer())
            {
                // Lazy loading and proxy creation are turned off, so the queried entities are
                // plain objects and the later Entry state change applies directly to them.
                dataContext.Configuration.LazyLoadingEnabled = false;
                dataContext.Configuration.ProxyCreationEnabled = false;

                for (int i = 0; i < samplePlantestPointsList.Count; i++)
                {
                    TestPlanTestPointMapping samplePlanTestPoint = samplePlantestPointsList[i];

                    TestPointMaster existingTestPoint = new TestPointMaster();
                    // Only the current version of the test point is looked up, because its
                    // TestPointVersion selects which mapping row to update.
                    existingTestPoint = dataContext.TestPointMaster.Where(testPoint => testPoint.TestPointId == samplePlanTestPoint.TestPointId && testPoint.OrganizationId == samplePlanTestPoint.OrganizationId && testPoint.IsCurrent == true).FirstOrDefault();

                    // A mapping must match the plan, organization, plan version, test point and
                    // that current test point version.
                    tp = dataContext.TestPlanTestPointMapping.Where(map =>
                        map.TestPlanId == samplePlanTestPoint.TestPlanId &&
                        map.OrganizationId == samplePlanTestPoint.OrganizationId &&
                         map.TestPlanVersion == samplePlanTestPoint.TestPlanVersion &&
                          map.TestPointId == samplePlanTestPoint.TestPointId &&
                          map.TestPointVersion == existingTestPoint.TestPointVersion).ToList();
                    // Items with no matching mapping are skipped, not inserted. When several
                    // mappings match, only the first receives the flag.
                    if (tp.Count > 0)
                    {
                        // The Randomization choice of the test point sequence is copied to the existing mapping,
                        // so the checkbox is not cleared and the test point still randomizes.
                        tp.FirstOrDefault().IsRandom = samplePlantestPointsList[i].IsRandom;
                        dataContext.Entry(tp.FirstOrDefault()).State = System.Data.Entity.EntityState.Modified;
                    }
                    
                }
                // All flag changes are written in one SaveChanges after the loop.
                dataContext.SaveChanges();
                // The result is always true when reached, because failures surface as exceptions
                // instead of a false return.
                result = true;				
				return result;
            }
        }


        //save sample plan test point details procedure
        public void SaveSamplePlanTestPointDetails(int OrganizationId, int TestPlanId, int TestPlanVersion, int CreatedBy, DataTable TestPointRandom)
        {
        using (DataModelContainer dataContext = new DataModelContainer())
                    {
                        string cmdText = "USP_SaveSamplePlanTestPointDetails";

                        DbCommand dbCommand = dataContext.Database.Connection.CreateCommand();
                        // A CommandTimeout of 0 makes the command wait without limit, since the
                        // procedure may run long.
                        dbCommand.CommandTimeout = 0;
                        dbCommand.CommandType = CommandType.StoredProcedure;
                        dbCommand.CommandText = cmdText;

                        DbParameter OrganizationIdParameter = dbCommand.CreateParameter();
                        OrganizationIdParameter.ParameterName = "@OrganizationId";
                        OrganizationIdParameter.Value = OrganizationId;

                        DbParameter TestPlanIdParameter = dbCommand.CreateParameter();
                        TestPlanIdParameter.ParameterName = "@TestPlanId";
                        TestPlanIdParameter.Value = TestPlanId;

                        DbParameter TestPlanVersionIdParameter = dbCommand.CreateParameter();
                        TestPlanVersionIdParameter.ParameterName = "@TestPlanVersion";
                        TestPlanVersionIdParameter.Value = TestPlanVersion;

                        DbParameter CreatedByIdParameter = dbCommand.CreateParameter();
                        CreatedByIdParameter.ParameterName = "@CreatedBy";
                        CreatedByIdParameter.Value = CreatedBy;

                        DbParameter TestPointRandomIdParameter = dbCommand.CreateParameter();
                        TestPointRandomIdParameter.ParameterName = "@TestPointRandom";
                        // The DataTable is passed whole as the parameter value, so its columns
                        // must match what the procedure expects for @TestPointRandom.
                        TestPointRandomIdParameter.Value = TestPointRandom;


                        dbCommand.Parameters.Add(OrganizationIdParameter);
                        dbCommand.Parameters.Add(TestPlanIdParameter);
                        dbCommand.Parameters.Add(TestPlanVersionIdParameter);
                        dbCommand.Parameters.Add(CreatedByIdParameter);
                        dbCommand.Parameters.Add(TestPointRandomIdParameter);

                        // The command was built on the context's underlying connection, which is
                        // not opened for it automatically, so it is opened here before executing.
                        dataContext.Database.Connection.Open();

                        using (DbDataReader reader = dbCommand.ExecuteReader())
                        {
                                try
                                {                             
                                // The procedure signals failure by returning a row with an
                                // ErrorMessage column. Any row read here becomes an exception, and
                                // an empty result means success.
                                if (reader.HasRows && reader.Read())
                                {
                                   throw new Exception(reader["ErrorMessage"].ToString());

                                }
                                      

                                }
                                catch (Exception e)
                                {
                                   // Errors are rethrown as a new Exception that carries only the
                                   // message, so callers see the procedure's error text.
                                   throw new Exception(e.Message);
                                }
                            finally
                            {
                                // The connection is closed in finally, so it closes whether the
                                // procedure succeeded or returned an error row.
                                dataContext.Database.Connection.Close();

                            }
                        }
        }
        }
    }
}
