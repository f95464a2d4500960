/*
 * Saves archival requests, lists the archival records a user may see for a set of locations, and
 * runs the archiving stored procedure. The listing works in stages, each with its own context. A
 * stored procedure turns the chosen locations into plan ids, and a second one turns those into
 * sample plans. Archival records whose comma-separated SamplePlan field names any of those plans
 * are kept when their creator is mapped to one of the user's allowed locations. Plan names are
 * then filled in per record by a helper, and failures are rethrown as plain exceptions that carry
 * only a message.
 */
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    /// <summary>
    /// This class will have all the data archival methods.
    /// </summary>
    public class DataArchival
    {
        /// <summary>
        /// This method will save data archival details.
        /// </summary>
        /// <param name="archivalDefinition">This is the object to be saved.</param>
        public void SaveArchivalData(ArchivalMaster archivalDefinition)
        {
            // The record is inserted by a single SaveChanges, and the context is disposed right
            // after.
            using (DataModelContainer context = new DataModelContainer())
            {
                try
                {
                    context.ArchivalMaster.Add(archivalDefinition);
                    context.SaveChanges();
                }
                catch (Exception e)
                {
                    // Only the inner exception's message (the exception's own when it has no
                    // inner one) is passed on; its type and stack trace are not kept.
                    throw new Exception((e.InnerException ?? e).Message);
                }
            }
        }

        /// <summary>
        /// Returns one view row per matching archival record and creator user, ordered by
        /// ArchivalId, for the given organization, user and location ids.
        /// </summary>
        public List<DataArchivalViewModel> GetArchivalDetailsData(int organizationId, int? userId, int[] locationPlantArray = null)
        {
            List<ListSamplePlanEntity> samplePlanList = new List<ListSamplePlanEntity>();
            List<string> planIdList = new List<string>();
            using (DataModelContainer context = new DataModelContainer())
            {
                try
                {
                    // Location ids go to the procedure as one comma-joined string, e.g. [3, 7]
                    // becomes "3,7"; a null array sends an empty string.
                    string locationArray = locationPlantArray != null ? string.Join(",", locationPlantArray.Select(x => x)) : string.Empty;
                    string sqlCommand = "GetLocationHierarchy";
                    var myCommand = context.Database.Connection.CreateCommand();
                    myCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    myCommand.CommandText = sqlCommand;

                    var param1 = myCommand.CreateParameter();
                    param1.ParameterName = "@OrganizationId";
                    param1.Value = organizationId;

                    var param2 = myCommand.CreateParameter();
                    param2.ParameterName = "@LocationArray";
                    param2.Value = locationArray;

                    myCommand.Parameters.Add(param1);
                    myCommand.Parameters.Add(param2);

                    // The connection is opened by hand because a raw DbCommand is used; the
                    // finally block closes it even if reading fails.
                    context.Database.Connection.Open();
                    using (var reader = myCommand.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // Plan ids are kept as strings so they can be joined into the next
                                // procedure's parameter.
                                int finalPlanId = Convert.ToInt32(reader["FinalPlanId"]);
                                planIdList.Add(finalPlanId.ToString());
                            }
                        }
                    }
                }
                finally
                {
                    context.Database.Connection.Close();
                }
            }

            using (DataModelContainer context = new DataModelContainer())
            {
                try
                {
                    // Despite the name, this now holds the plan ids from the first step,
                    // comma-joined; with no location array, an empty string is sent whatever the
                    // first step returned.
                    string locationArray = locationPlantArray != null ? string.Join(",", planIdList) : string.Empty;
                    string sqlCommand = "GetTestPointListForSelectedLocations";
                    var myCommand = context.Database.Connection.CreateCommand();
                    myCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    myCommand.CommandText = sqlCommand;

                    var param2 = myCommand.CreateParameter();
                    param2.ParameterName = "@LocationArray";
                    param2.Value = locationArray;

                    myCommand.Parameters.Add(param2);

                    context.Database.Connection.Open();
                    using (var reader = myCommand.ExecuteReader())
                    {
                        // Translate maps the reader's columns onto ListSamplePlanEntity properties
                        // by name.
                        var planIds = ((IObjectContextAdapter)context).ObjectContext.Translate<ListSamplePlanEntity>(reader).ToList();
                        samplePlanList = planIds.ToList();
                    }
                }
                finally
                {
                    context.Database.Connection.Close();
                }
            }

            // Ids become strings because each archival record stores its plans as a
            // comma-separated string, which is compared token by token.
            List<string> samplePlanIdList = new List<string>();
            for (int i = 0; i < samplePlanList.Count; i++)
            {
                samplePlanIdList.Add(samplePlanList[i].TestPlanId.ToString());
            }

            try
            {
                using (DataModelContainer context = new DataModelContainer())
                {
                    // This query is deferred and not run here; it is composed into the user filter
                    // below, giving the given locations this user is mapped to in the
                    // organization.
                    IQueryable<int> plants = from x in context.EntityLocationMapping
                                             where x.EntityID == userId &&
                                             x.OrganizationId == organizationId &&
                                             locationPlantArray.Contains(x.LocationId)
                                             select x.LocationId;

                    var archivalIds = from archive in context.ArchivalMaster
                                      where archive.OrganizationId == organizationId
                                      select new
                                      {
                                          samplePlan = archive.SamplePlan,
                                          archivalId = archive.ArchivalId
                                      };
                    List<int> SamplePlanID = new List<int>();
                    // Each record's SamplePlan is split and matched exactly, e.g. "4,9" against a
                    // list holding "9" adds that ArchivalId; a token with spaces around it would
                    // not match.
                    foreach (var ids in archivalIds)
                    {
                        var samplePlanIds = ids.samplePlan.Split(',');
                        foreach (var samplePlanId in samplePlanIds)
                        {
                            if (samplePlanIdList.Contains(samplePlanId))
                            {
                                SamplePlanID.Add(ids.archivalId);
                            }
                        }
                    }

                    // A record is added once per matching plan, so duplicates are removed before
                    // the lookup.
                    SamplePlanID = SamplePlanID.Distinct().ToList();

                    // Records are loaded first, then SelectMany runs a user query for each one; a
                    // record whose creator has no location mapping among the plants yields no row
                    // at all.
                    var answer = (from master in context.ArchivalMaster
                                  where
                                  master.OrganizationId == organizationId &&
                                  SamplePlanID.Contains(master.ArchivalId)
                                  orderby master.ArchivalId
                                  select master).ToList()
                                    .SelectMany(archive => (from usr in context.UserMaster
                                                            where usr.UserId == archive.CreatedBy &&
                                                            (from locationMapping in context.EntityLocationMapping
                                                             where plants.Contains(locationMapping.LocationId) &&
                                                             locationMapping.EntityID == usr.UserId
                                                             select locationMapping).Any()
                                                            select usr).ToList(),
                                     (archive, user) => new DataArchivalViewModel
                                     {
                                         StartDate = archive.StartDate,
                                         EndDate = archive.EndDate,
                                         ScheduleOn = archive.ScheduleOn,
                                         UserName = user.FirstName + " " + user.LastName,
                                         ArchivalStatus = archive.ArchivalStatus,
                                         IsAlive = archive.IsAlive,
                                         SamplePlanName = this.samplePlanNameForEachIdInArchivalMasterTble(archive.SamplePlan, organizationId),
                                         CreatedDate = archive.CreatedDate
                                     })
                            .ToList();

                    return answer;
                }
            }
            catch (Exception e)
            {
                throw new Exception((e.InnerException ?? e).Message);
            }
        }

        /// <summary>
        /// Builds a comma-separated list of current plan names, e.g. "4,9" with both found gives
        /// ",PlanA,PlanB" and then "PlanA,PlanB". Ids with no current plan in the organization are
        /// skipped, and a non-numeric token makes Convert.ToInt32 throw.
        /// </summary>
        private string samplePlanNameForEachIdInArchivalMasterTble(string samplePlanIds, int organizationId)
        {
            string samplePlanNames = string.Empty;
            using (DataModelContainer context = new DataModelContainer())
            {
                List<string> samplePlans = samplePlanIds.Split(',').ToList();
                samplePlans.ForEach(
                    samplePlanId =>
                    {
                        var planId = Convert.ToInt32(samplePlanId);
                        var samplePlanDetails = (from plan in context.TestPlanMaster
                                                 where plan.OrganizationId == organizationId &&
                                                 plan.TestPlanId == planId &&
                                                 plan.IsCurrent == true
                                                 select plan).FirstOrDefault();
                        if (samplePlanDetails != null)
                        {
                            samplePlanNames = samplePlanNames + "," + samplePlanDetails.TestPlanName;
                        }
                    });
            }

            // Drops the leading comma added before the first name; if no name was found, an empty
            // string is returned.
            return samplePlanNames.Length > 0 ? samplePlanNames.Substring(1, (samplePlanNames.Length - 1)) : string.Empty;
        }

        public int PassParametersToSPToArchiveData()
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                try
                {
                    // Result blocks until the procedure finishes and yields the affected-row count
                    // the command reports.
                    int result = context.Database.ExecuteSqlCommandAsync("exec ArchiveData").Result;

                    return result;
                }
                catch (Exception e)
                {
                    throw new Exception(e.InnerException.Message);
                }
            }
        }
    }
}
