/*
 * Resolves a set of test method ids for an organization from the ids the caller asks for, and also
 * runs a stored procedure that loads the user's location ids. One container runs the procedure on
 * its raw connection, and a second container then runs the LINQ queries. Each requested id is
 * mapped to its current version's short name. For each short name in a fixed set, the ids of every
 * current method sharing that name are added. The returned array comes only from these test method
 * queries; userId, startDate and endDate do not affect it.
 */
using System;

namespace Torrador.Healthcare.Spark.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Transactions;
    using System.Data.SqlClient;
    using System.Data.Common;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Model;
    public partial class Dashboard
    {
        /// <summary>
        /// Gets the current test method ids of the organization that belong to the given test types
        /// </summary>
        /// <param name="organizationId">OrganizationID</param>
        /// <param name="testTypeArray">Array of Tests to filter</param>
        /// <param name="userId"> userID whose location hierarchy is loaded.</param>
        public int[] GetTestTypeIds(int organizationId, int[] testTypeArray, int userId, DateTime? startDate, DateTime? endDate)
        {
            // Filled in the order of the short-name checks below and never de-duplicated, so the
            // result follows that fixed order rather than the caller's.
            List<int> testMethodIds = new List<int>();
            // Filled from the stored procedure's LocationId column; the returned array is not
            // built from it.
            List<int> locationIds = new List<int>();
            //it gets the location Ids for sub level users
            using (DataModelContainer container = new DataModelContainer())
            {
                try
                {
                    // The command runs on the container's own connection, so it has to be opened
                    // and closed by hand here instead of by Entity Framework.
                    var CommandText = "USP_UserWiseLocationHierarchyIds";
                    var connection = container.Database.Connection;
                    var command = connection.CreateCommand();
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = CommandText;
                    // The parameter names must match the stored procedure's parameter names
                    // exactly.
                    var organizationIdParameter = command.CreateParameter();
                    organizationIdParameter.ParameterName = "@OrganizationId";
                    organizationIdParameter.Value = organizationId;

                    var userIdParameter = command.CreateParameter();
                    userIdParameter.ParameterName = "@UserId";
                    userIdParameter.Value = userId;
                    command.Parameters.Add(organizationIdParameter);
                    command.Parameters.Add(userIdParameter);

                    // Opened by hand because the command runs outside Entity Framework's normal
                    // query path.
                    connection.Open();
                    using (var result = command.ExecuteReader())
                    {
                        try
                        {
                            if (result.HasRows)
                            {

                                while (result.Read())
                                {
                                    // Each row must have a LocationId value that Convert.ToInt32
                                    // can turn into an int.
                                    locationIds.Add(Convert.ToInt32(result["LocationId"]));
                                }

                            }

                        }
                        finally
                        {
                            // Closes the connection once the reader has been read, even if a row
                            // fails to convert.
                            connection.Close();
                        }
                    }
                }
                finally
                {
                    // Also reached if Open or ExecuteReader throws, when the inner finally never
                    // runs, so the connection is still closed.
                    container.Database.Connection.Close();
                }
            }

            // A null testTypeArray skips all lookups and returns an empty array; an empty array
            // gives no short names and also returns empty.
            if (testTypeArray != null)
            {
                using (DataModelContainer _container = new DataModelContainer())
                {
                    // Maps the requested ids to the distinct short names of their current versions
                    // in this organization, for example ids 5 and 7 that are both "AQF" give one
                    // entry.
                    List<string> testType = _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeArray.Contains(ex.TestMethodId)).Select(tm => tm.ShortName).Distinct().ToList();
                    List<int> testTypeIds = new List<int>();
                    // Distinct method names of the requested ids; only the "OT" branch below uses
                    // them.
                    var testTypeName = _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeArray.Contains(ex.TestMethodId)).Select(tm => tm.TestMethodName).Distinct().ToList();
                    // Each branch adds every current method id with that short name, not only the
                    // requested ones, so asking for one AQF id returns all current AQF ids.
                    if (testType.Contains("UXL100"))
                    {
                        // Joins master rows to current versions with the short name on
                        // TestMethodId, so one id is added for each matching master row.
                        testMethodIds.AddRange((from OTMM in _container.OrganizationTestMethodMaster where OTMM.OrganizationId == OTMM.OrganizationId join OTMV in _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "UXL100") on OTMM.TestMethodId equals OTMV.TestMethodId select (int)OTMM.TestMethodId));
                    }
                    if (testType.Contains("AQF"))
                    {
                        testMethodIds.AddRange((from OTMM in _container.OrganizationTestMethodMaster where OTMM.OrganizationId == OTMM.OrganizationId join OTMV in _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "AQF") on OTMM.TestMethodId equals OTMV.TestMethodId select (int)OTMM.TestMethodId));
                    }
                    if (testType.Contains("AQT"))
                    {
                        testMethodIds.AddRange((from OTMM in _container.OrganizationTestMethodMaster where OTMM.OrganizationId == OTMM.OrganizationId join OTMV in _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "AQT") on OTMM.TestMethodId equals OTMV.TestMethodId select (int)OTMM.TestMethodId));
                    }
                    if (testType.Contains("VI"))
                    {
                        testMethodIds.AddRange((from OTMM in _container.OrganizationTestMethodMaster where OTMM.OrganizationId == OTMM.OrganizationId join OTMV in _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "VI") on OTMM.TestMethodId equals OTMV.TestMethodId select (int)OTMM.TestMethodId));
                    }
                    if (testType.Contains("pH"))
                    {
                        testMethodIds.AddRange((from OTMM in _container.OrganizationTestMethodMaster where OTMM.OrganizationId == OTMM.OrganizationId join OTMV in _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "pH") on OTMM.TestMethodId equals OTMV.TestMethodId select (int)OTMM.TestMethodId));
                    }
                    if (testType.Contains("Temp"))
                    {
                        testMethodIds.AddRange((from OTMM in _container.OrganizationTestMethodMaster where OTMM.OrganizationId == OTMM.OrganizationId join OTMV in _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "Temp") on OTMM.TestMethodId equals OTMV.TestMethodId select (int)OTMM.TestMethodId));
                    }
                    if (testType.Contains("Chemical"))
                    {
                        testMethodIds.AddRange((from OTMM in _container.OrganizationTestMethodMaster where OTMM.OrganizationId == OTMM.OrganizationId join OTMV in _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && ex.ShortName == "Chemical") on OTMM.TestMethodId equals OTMV.TestMethodId select (int)OTMM.TestMethodId));
                    }
                    // Unlike the other branches, "OT" methods are matched by name as well, so only
                    // requested OT methods and any current OT methods with the same names are
                    // added.
                    if (testType.Contains("OT"))
                    {
                        testTypeIds = _container.OrganizationTestMethodVersions.Where(ex => ex.OrganizationId == organizationId && ex.IsCurrent && testTypeName.Contains(ex.TestMethodName) && ex.ShortName == "OT").Select(tm => (int)tm.TestMethodId).ToList();
                        testMethodIds.AddRange(testTypeIds);
                    }
                }
            }
            // Returns the collected ids as an array; it is empty if nothing matched.
            return testMethodIds.ToArray();
        }
    }
}
