using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Torrador.Healthcare.Spark.Entities;using System.Data.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
namespace Torrador.Healthcare.Spark.Data
{
    public partial class SamplePlan
    {
        
        public DateTime? GetLastSyncDateForSamplePlan(int organizationId, int samplePlanId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Max over the nullable date returns null when no plan matches.
                var query = context.TestPlanMaster.Where(x => x.OrganizationId == organizationId && x.TestPlanId == samplePlanId).Max(x => x.LastResultSyncDate);
                return query;
            }
        }

        /// <summary>
        /// Collects the location IDs the procedure returns for this user, then checks whether any
        /// active plan maps to a test point in them.
        /// </summary>
        public bool GetSamplePlanListDetails(int organizationId, int UserId)
        {
            CDFs cdf = new CDFs();
            cdf.organizationId = organizationId;
            cdf.locationIds = new List<int>();
            using (DataModelContainer context = new DataModelContainer())
            {
                try
                {
                    string spname = "USP_UserWiseLocationHierarchyIds";
                    DbCommand com = context.Database.Connection.CreateCommand();
                    com.CommandType = CommandType.StoredProcedure;
                    com.CommandText = spname;

                    var prm1 = com.CreateParameter();
                    prm1.ParameterName = "@OrganizationId";
                    prm1.Value = cdf.organizationId;

                    var prm2 = com.CreateParameter();
                    prm2.ParameterName = "@UserId";
                    prm2.Value = UserId;

                    com.Parameters.Add(prm1);
                    com.Parameters.Add(prm2);

                    context.Database.Connection.Open();
                    using (DbDataReader reader = com.ExecuteReader())
                    {
                        try
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    // A null LocationId would throw here, since Convert.ToInt32
                                    // rejects DBNull.
                                    cdf.locationIds.Add(Convert.ToInt32(reader["LocationId"]));
                                }
                            }
                        }
                        finally
                        {
                            // Always call Close when done reading.
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    // Also closes the connection when the command fails before reading starts.
                    context.Database.Connection.Close();
                }
            }
        

            using (DataModelContainer context = new DataModelContainer())
            {
                // True only when some plan in the organization that is not deleted is mapped to a
                // test point whose location is one the procedure returned. An empty location list
                // makes this false.
                bool isTestPointMapped = context.TestPlanMaster.Any(x => x.OrganizationId == cdf.organizationId && context.TestPlanTestPointMapping.Any(TPM => TPM.OrganizationId == cdf.organizationId && context.TestPointMaster.Where(TP => TP.OrganizationId == cdf.organizationId && cdf.locationIds.Contains(TP.LocationId)).Any(TP => TP.TestPointId == TPM.TestPointId) && TPM.TestPlanId == x.TestPlanId)&& x.IsDeleted == false);
               
                return isTestPointMapped;
            }
        }

        public ListSamplePlanEntity GetSamplePlanDetails(int organizationId, int samplePlanId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // ToList runs the query first, so the projection happens in memory. The result is
                // null if the plan is not found.
                IEnumerable<ListSamplePlanEntity> testPlanMaster = context.TestPlanMaster.Where(expression => expression.OrganizationId == organizationId && expression.TestPlanId == samplePlanId).ToList().Select(samplePlan => new ListSamplePlanEntity
                {
                    IsScheduleApplicable = samplePlan.IsScheduleApplicable,
                    IsScheduled = samplePlan.IsScheduled,
                    IsDeleted = samplePlan.IsDeleted,
                    LastResultSyncDate = samplePlan.LastResultSyncDate,
                });
                return testPlanMaster.FirstOrDefault();
            }
        }
        
        public List<int> GetSamplePlansForScheduleEnable(int organizationId, bool isScheduleApplicable)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // When isScheduleApplicable is false the flag filter is dropped, so every plan ID
                // in the organization is returned, not only plans without scheduling.
                var testPlanMasters = context.TestPlanMaster.Where(expression => expression.OrganizationId == organizationId && (isScheduleApplicable ? expression.IsScheduleApplicable : true)).Select(samplePlan => samplePlan.TestPlanId);
                return testPlanMasters.ToList();
            }
        }
    }
}
