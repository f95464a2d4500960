/*
 * Data access for sample plans, in two independent methods that each open and dispose their own
 * DataModelContainer and share no state. One runs the GetSamplePlanLocations stored procedure for
 * an organization and sample plan and returns location ids mapped to location names. The other
 * reports whether any current test plan among the given ids in that organization has a test point
 * mapping or a user mapping for its current version.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Model;

    #region Sample Plan management(Plan-Vx and Test-Point-Vy)

    /// <summary>
    ///  Contains method to access datalayer for Sample Plan
    /// </summary>
    public partial class SamplePlan
    {
        /// <summary>
        /// Gets the leve one locations.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <param name="samplPlanId">The sampl plan identifier.</param>
        /// <returns>List of level on locations.</returns>
        public Dictionary<string, string> GetLeveOneLocations(int organizationId, int samplPlanId)
        {
            // Returned empty, not null, when the procedure yields no rows.
            Dictionary<string, string> items = new Dictionary<string, string>();

            using (var context = new DataModelContainer())
            {
                try
                {
                    var procName = "GetSamplePlanLocations";

                    // The command uses the context's underlying connection, so that connection
                    // must be opened by hand before the command runs.
                    DbCommand cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = procName;

                    // Add the parameters separately to the command
                    DbParameter param1 = cmd.CreateParameter();
                    // Names must match the stored procedure's parameters; no DbType is set, so the
                    // provider infers it from the int values.
                    param1.ParameterName = "@OrganizationId";
                    param1.Value = organizationId;

                    DbParameter param2 = cmd.CreateParameter();
                    param2.ParameterName = "@samplePlanId";
                    param2.Value = samplPlanId;

                    cmd.Parameters.Add(param1);
                    cmd.Parameters.Add(param2);

                    // Opened inside the outer try so the outer finally still closes the connection
                    // if Open or ExecuteReader throws.
                    context.Database.Connection.Open();
                    using (DbDataReader dr = cmd.ExecuteReader())
                    {
                        try
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    // Both columns are read as text; a DBNull value becomes an
                                    // empty string, and a repeated LocationId makes Dictionary.Add
                                    // throw ArgumentException.
                                    items.Add(dr["LocationId"].ToString(), dr["LocationName"].ToString());
                                }
                            }
                        }
                        finally
                        {
                            // Closes as soon as reading ends, which also covers a failed Read or
                            // Add.
                            context.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    context.Database.Connection.Close();
                }
            }

            return items;
        }

        /// <summary>
        /// Checks the sample plan associated to test point.
        /// </summary>
        /// <param name="testPlantId">The test plant identifier.</param>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns>boolean expression for plan and test point.</returns>
        public bool CheckSamplePlanAssociatedToTestPoint(int[] testPlantId, int organizationId)
        {
            bool flag = false;
            // A null array throws here; an empty array makes every query below find nothing, so
            // the method returns false.
            var testPlanIds = testPlantId.ToList();
            using (var context = new DataModelContainer())
            {
                // Checks for a current plan first, so the two mapping queries run only when at
                // least one exists.
                var checkPlan = context.TestPlanMaster.Where(x => testPlanIds.Contains(x.TestPlanId) && x.OrganizationId == organizationId && x.IsCurrent == true).Any();
                if (checkPlan)
                {
                    // The SelectMany over a filtered set acts as an inner join on plan id,
                    // organization and version. For example, a plan whose current version is 3 but
                    // has mapping rows only at version 2 contributes nothing.
                    var query = context.TestPlanMaster.Where(x => testPlanIds.Contains(x.TestPlanId) && x.OrganizationId == organizationId && x.IsCurrent == true).
                        SelectMany(spm => context.TestPlanTestPointMapping.Where(sptpm => sptpm.TestPlanId == spm.TestPlanId && sptpm.OrganizationId == organizationId && sptpm.TestPlanVersion == spm.TestPlanVersion),
                        (spm, sptpm) => new { spm = spm, sptpm = sptpm });
                    // Any only tests whether at least one joined row exists; the selected plan
                    // rows are never loaded.
                    var hasTestPointMapping = query.Where(h => h.sptpm.TestPlanId != null).Select(h => h.spm).Any();

                    // Same join as above, but against the user mapping table.
                    var query1 = context.TestPlanMaster.Where(x => testPlanIds.Contains(x.TestPlanId) && x.OrganizationId == organizationId && x.IsCurrent == true).
                       SelectMany(spm => context.TestPlanUserMapping.Where(sptpm => sptpm.TestPlanId == spm.TestPlanId && sptpm.OrganizationId == organizationId && sptpm.TestPlanVersion == spm.TestPlanVersion),
                       (spm, sptpm) => new { spm = spm, sptpm = sptpm });
                    var hasUserMapping = query1.Where(h => h.sptpm.TestPlanId != null).Select(h => h.spm).Any();
                    // Either kind of mapping is enough to count the plans as associated.
                    if ((hasTestPointMapping) || (hasUserMapping))
                    {
                        flag = true;
                    }
                }
            }

            return flag;
        }
        #endregion
    }
}
