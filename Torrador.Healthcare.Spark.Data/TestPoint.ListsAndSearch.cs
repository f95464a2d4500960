/*
 * Reads test point data for an organization through Entity Framework, either with LINQ queries
 * over the DataModelContainer sets or by calling stored procedures through a DbCommand built by
 * hand. Each method creates and disposes its own context, so no state is shared between calls and
 * they can run in any order. The stored-procedure methods turn arrays and lists into
 * comma-separated strings and bind them as named parameters. They then open the context's
 * connection, map the reader rows with ObjectContext.Translate, and close the connection in a
 * finally block. Test type ids are split into named built-in types and numeric custom types before
 * they reach the procedures, and GetCustomTestTypesByLocation lists the custom types a location
 * set can offer.
 */
namespace Torrador.Healthcare.Spark.Data
{
    using Torrador.Healthcare.Spark.Common;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;

    public partial class TestPoint
    {
        /// <summary>
        /// Gets the test methodsIds for test point.
        /// </summary>
        /// <param name="organizationId"> The organization id.</param>
        /// <param name="testPointId">The test point id.</param>
        /// <returns>The list of test method ids mapped to the test point.</returns>
        public List<int> GetTestMethodsIdsForTestPoint(int organizationId, int testPointId)
        {
            // The context lives only for this call, so the query has to be materialized before the
            // using block ends and the context is disposed.
            using (var context = new DataModelContainer())
            {
                var testMethodIdList = new List<int>();

                // Matches mapping rows on both organization and test point, and ToList runs the
                // query while the context is still open; no matching rows gives an empty list.
                var testPointMethodMapping = context.TestPointTestMethodMapping.Where(expression => expression.OrganizationId == organizationId && expression.TestPointId == testPointId).ToList();

                if (testPointMethodMapping != null)
                {
                    foreach (var item in testPointMethodMapping)
                    {
                        // Each mapping row adds one id in the order the database returns them, so
                        // duplicate mapping rows produce duplicate ids in the result.
                        testMethodIdList.Add((int)item.TestMethodId);
                    }
                }

                return testMethodIdList;
            }
        }

        /// <summary>
        /// Get the list of Test points
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="locationPlantArray">The locations array.</param>
        /// <returns> The list of Test Point</returns>
        public List<TestPointViewModel> GetTestPointDetails(int organizationId, int[] locationPlantArray)
        {
            using (var db = new DataModelContainer())
            {
                // This context only runs one stored procedure and maps its rows into view models,
                // so lazy loading and proxy creation are switched off for it.
                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;
                var result = new List<TestPointViewModel>();

                // An array such as [3, 7, 12] becomes "3,7,12". Both a null array and an empty
                // array become an empty string.
                var locationArray = (locationPlantArray != null) ? string.Join(",", locationPlantArray) : string.Empty;
                var sqlQuery = "GetTestPointDetails";
                DbCommand cmd = db.Database.Connection.CreateCommand();

                // A CommandTimeout of 0 means the command waits without any time limit.
                cmd.CommandTimeout = 0;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sqlQuery;
                DbParameter orgIdParam = cmd.CreateParameter();
                orgIdParam.ParameterName = "@OrganizationId";
                orgIdParam.Value = organizationId;
                DbParameter locationParam = cmd.CreateParameter();
                locationParam.ParameterName = "@LocationArray";
                locationParam.Value = locationArray;
                cmd.Parameters.Add(orgIdParam);
                cmd.Parameters.Add(locationParam);

                // The command was created from the raw connection, so the connection must be
                // opened here before ExecuteReader can run.
                db.Database.Connection.Open();
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    try
                    {
                        // Translate maps reader columns onto TestPointViewModel properties by
                        // name. ToList reads every row before the reader is disposed and the
                        // connection is closed.
                        var getItems = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)db).ObjectContext.Translate<TestPointViewModel>(dr).ToList();
                        result = getItems.ToList();
                    }
                    finally
                    {
                        // Closes the explicitly opened connection even when mapping throws.
                        db.Database.Connection.Close();
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Get the list of test points
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="locationPlantArray">The locations array.</param>
        /// <param name="pageViewModel">The paging view model.</param>
        /// <param name="testTypes">List of test types</param>
        /// <param name="TpOrSP">for which page the data is called. for testpoint or samplepoint</param>
        /// <param name="IsBatchEdit">batch edit check</param>
        public List<TestPointViewModel> GetTestPointList(int organizationId, int[] locationPlantArray, PageViewModel pageViewModel, List<int> testTypes, int TpOrSP, int IsBatchEdit = 0)
        {
            using (var db = new DataModelContainer())
            {
                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;

                var result = new List<TestPointViewModel>();

                // Built-in test types go to the procedure as enum member names and custom test
                // types go as numeric ids, so the two kinds are collected separately.
                var testTypesForProcedure = new List<string>();
                var customTestTypesForProcedure = new List<int>();
                if (testTypes != null)
                {
                    foreach (var testTypeId in testTypes)
                    {
                        // Any id larger than the highest TestTypeName value counts as a custom
                        // type. For example, if the highest enum value is 5, id 8 goes to the
                        // custom list and id 3 goes in as the name of enum value 3. An id at or
                        // below the maximum that has no enum member makes Enum.GetName return
                        // null, and string.Join writes that null as an empty entry.
                        if (testTypeId > Enum.GetValues(typeof(TestTypeName)).Cast<int>().Max())
                        {
                            customTestTypesForProcedure.Add(testTypeId);
                        }
                        else
                        {
                            testTypesForProcedure.Add(Enum.GetName(typeof(TestTypeName), testTypeId));
                        }
                    }
                }

                var locationArray = (locationPlantArray != null) ? string.Join(",", locationPlantArray) : string.Empty;
                var testTypeArray = (testTypesForProcedure != null) ? string.Join(",", testTypesForProcedure) : string.Empty;
                // Status values are joined with commas, and a null Status becomes an empty string.
                var statusList = (pageViewModel.Status != null) ? string.Join(",", pageViewModel.Status) : string.Empty;
                // The custom ids are joined with commas, so an empty list becomes an empty string.
                var customTestTypeArray = string.Join(",", customTestTypesForProcedure);
                var sqlQuery = "GetTestPointsList";
                DbCommand cmd = db.Database.Connection.CreateCommand();

                cmd.CommandTimeout = 0;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sqlQuery;
                DbParameter orgIdParam = cmd.CreateParameter();
                orgIdParam.ParameterName = "@OrganizationId";
                orgIdParam.Value = organizationId;
                DbParameter locationParam = cmd.CreateParameter();
                locationParam.ParameterName = "@LocationArray";
                locationParam.Value = locationArray;
                DbParameter currentPageParam = cmd.CreateParameter();
                currentPageParam.ParameterName = "@PageNumber";
                currentPageParam.Value = pageViewModel.PageNumber;
                DbParameter pageSizeParam = cmd.CreateParameter();
                pageSizeParam.ParameterName = "@RowsOfPage";
                pageSizeParam.Value = pageViewModel.PageSize;
                DbParameter statusParam = cmd.CreateParameter();
                statusParam.ParameterName = "@Status";
                statusParam.Value = statusList;
                DbParameter sortingOrderParam = cmd.CreateParameter();
                sortingOrderParam.ParameterName = "@SortingOrder";
                // Null sort order and sort column are sent as empty strings, so these parameters
                // always have a value.
                sortingOrderParam.Value = pageViewModel.Sorting ?? "";
                DbParameter sortingColumnParam = cmd.CreateParameter();
                sortingColumnParam.ParameterName = "@SortingColumn";
                sortingColumnParam.Value = pageViewModel.SortingColumn ?? "";
                DbParameter searchParam = cmd.CreateParameter();
                searchParam.ParameterName = "@SearchText";
                // Underscores and percent signs are wrapped in brackets so that, under SQL Server
                // LIKE rules, they match literally, and the text is then wrapped in % for a
                // contains match. For example, "a_1%" becomes "%a[_]1[%]%". A null SearchText
                // formats to "%%", which matches every value.
                searchParam.Value = string.Format("%{0}%", pageViewModel.SearchText != null ? pageViewModel.SearchText.Replace("_", "[_]").Replace("%", "[%]") : pageViewModel.SearchText);
                DbParameter testTypeParam = cmd.CreateParameter();
                testTypeParam.ParameterName = "@testMethodShortNames";
                testTypeParam.Value = testTypeArray;
                DbParameter customTestTypeParam = cmd.CreateParameter();
                customTestTypeParam.ParameterName = "@CustomTestTypeIds";
                customTestTypeParam.Value = customTestTypeArray;
                DbParameter pageNameParam = cmd.CreateParameter();
                pageNameParam.ParameterName = "@TpOrSP";
                pageNameParam.Value = TpOrSP;
                DbParameter isBatchEditParam = cmd.CreateParameter();
                isBatchEditParam.ParameterName = "@IsBatchEdit";
                isBatchEditParam.Value = IsBatchEdit;
                cmd.Parameters.Add(orgIdParam);
                cmd.Parameters.Add(locationParam);
                cmd.Parameters.Add(currentPageParam);
                cmd.Parameters.Add(pageSizeParam);
                cmd.Parameters.Add(statusParam);
                cmd.Parameters.Add(searchParam);
                cmd.Parameters.Add(testTypeParam);
                cmd.Parameters.Add(sortingOrderParam);
                cmd.Parameters.Add(sortingColumnParam);
                cmd.Parameters.Add(customTestTypeParam);
                cmd.Parameters.Add(pageNameParam);
                cmd.Parameters.Add(isBatchEditParam);
                // The connection is opened by hand here too; the finally block below closes it.
                db.Database.Connection.Open();
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    try
                    {
                        // Rows come back already paged and sorted by the procedure, because
                        // PageNumber, RowsOfPage and the sorting values are only passed through
                        // and nothing is filtered in C#.
                        var getItems = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)db).ObjectContext.Translate<TestPointViewModel>(dr).ToList();
                        result = getItems.ToList();
                    }
                    finally
                    {
                        db.Database.Connection.Close();
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Get the list of test points matching search keyword
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="locationPlantArray">The locations array.</param>
        /// <param name="pageViewModel">The paging view model.</param>
        /// <param name="testTypes">List of test types</param>
        /// <param name="TpOrSP">for which page the data is called. for testpoint or samplepoint</param>
        public List<string> GetTestPointSearchSuggestion(int organizationId, int[] locationPlantArray, PageViewModel pageViewModel, List<int> testTypes, int TpOrSP)
        {
            using (var db = new DataModelContainer())
            {
                db.Configuration.LazyLoadingEnabled = false;
                db.Configuration.ProxyCreationEnabled = false;

                // The parameters follow GetTestPointList minus paging, sorting and batch edit, so
                // the suggestions are drawn from the same filtered set of test points.
                var testPointAutoCompleteList = new List<string>();

                var testTypesForProcedure = new List<string>();
                var customTestTypesForProcedure = new List<int>();
                if (testTypes != null)
                {
                    foreach (var testTypeId in testTypes)
                    {
                        // The same split as in GetTestPointList: ids above the highest
                        // TestTypeName value are custom ids, and the rest become enum names.
                        if (testTypeId > Enum.GetValues(typeof(TestTypeName)).Cast<int>().Max())
                        {
                            customTestTypesForProcedure.Add(testTypeId);
                        }
                        else
                        {
                            testTypesForProcedure.Add(Enum.GetName(typeof(TestTypeName), testTypeId));
                        }
                    }
                }

                var locationArray = (locationPlantArray != null) ? string.Join(",", locationPlantArray) : string.Empty;
                var testTypeArray = (testTypesForProcedure != null) ? string.Join(",", testTypesForProcedure) : string.Empty;
                var statusList = (pageViewModel.Status != null) ? string.Join(",", pageViewModel.Status) : string.Empty;
                var customTestTypeArray = string.Join(",", customTestTypesForProcedure);

                var sqlQuery = "GetTestPointSearchSuggestion";
                DbCommand cmd = db.Database.Connection.CreateCommand();

                cmd.CommandTimeout = 0;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sqlQuery;
                DbParameter orgIdParam = cmd.CreateParameter();
                orgIdParam.ParameterName = "@OrganizationId";
                orgIdParam.Value = organizationId;
                DbParameter locationParam = cmd.CreateParameter();
                locationParam.ParameterName = "@LocationArray";
                locationParam.Value = locationArray;

                DbParameter statusParam = cmd.CreateParameter();
                statusParam.ParameterName = "@Status";
                statusParam.Value = statusList;

                DbParameter searchParam = cmd.CreateParameter();
                searchParam.ParameterName = "@SearchText";
                // The escaping matches GetTestPointList, so the suggestions and the list match on
                // the same text; a null SearchText becomes "%%".
                searchParam.Value = string.Format("%{0}%", pageViewModel.SearchText != null ? pageViewModel.SearchText.Replace("_", "[_]").Replace("%", "[%]") : pageViewModel.SearchText);
                DbParameter testTypeParam = cmd.CreateParameter();
                testTypeParam.ParameterName = "@testMethodShortNames";
                testTypeParam.Value = testTypeArray;
                DbParameter customTestTypeParam = cmd.CreateParameter();
                customTestTypeParam.ParameterName = "@CustomTestTypeIds";
                customTestTypeParam.Value = customTestTypeArray;
                DbParameter pageNameParam = cmd.CreateParameter();
                pageNameParam.ParameterName = "@TpOrSP";
                pageNameParam.Value = TpOrSP;
                cmd.Parameters.Add(orgIdParam);
                cmd.Parameters.Add(locationParam);

                cmd.Parameters.Add(statusParam);
                cmd.Parameters.Add(searchParam);
                cmd.Parameters.Add(testTypeParam);
                cmd.Parameters.Add(customTestTypeParam);
                cmd.Parameters.Add(pageNameParam);

                db.Database.Connection.Open();
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    try
                    {
                        // Translate<string> turns each row into a single string value for the
                        // autocomplete list.
                        var suggestionResult = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)db).ObjectContext.Translate<string>(dr).ToList();
                        testPointAutoCompleteList = suggestionResult.ToList();
                    }
                    finally
                    {
                        db.Database.Connection.Close();
                    }
                }

                // If the procedure returns no rows, the list is empty.
                return testPointAutoCompleteList;
            }
        }

        /// <summary>
        /// Returns pairs whose key is a custom test method id as a string and whose value is the
        /// name from that method's current version. Only methods whose current version has the
        /// short name "OT" count as custom here.
        /// </summary>
        public List<KeyValuePair<string, string>> GetCustomTestTypesByLocation(int organizationId, List<int> locationPlantList)
        {
            var customTestTypes = new List<KeyValuePair<string, string>>();
            using (var context = new DataModelContainer())
            {
                // The flag comes from the requested organization's OrganizationMaster row. When
                // the flag is false, the caller's locations are replaced with the organization's
                // active top-level locations (parent 0, status 1). When it is null or true, or no
                // row exists, the caller's list is used as given.
                var configureOrg = context.OrganizationMaster.Where(org => org.OrganizationId == organizationId).Select(org => org.ConfigurationComplete).FirstOrDefault();
                if (configureOrg != null && !(bool)configureOrg)
                {
                    // The caller's list is replaced completely, not merged, so any child or
                    // inactive locations it held are dropped.
                    locationPlantList = context.LocationMaster
                    .Where(lc => lc.OrganizationId == organizationId && lc.ParentLocationId == 0 && lc.Status == (int)LocationStatus.Active)
                    .Select(lc => lc.LocationId)
                    .ToList();
                }
                // The join keeps only versions belonging to the same organization as the master
                // row and only the current version. IsDeleted != true also keeps rows where
                // IsDeleted is null. An empty location list matches no rows.
                var testmethodResult = (from OTM in context.OrganizationTestMethodMaster
                                        join OTMV in context.OrganizationTestMethodVersions on OTM.TestMethodId equals OTMV.TestMethodId
                                        where OTM.OrganizationId == organizationId && OTMV.OrganizationId == organizationId && OTMV.IsCurrent == true && OTMV.ShortName == "OT"
                                        && locationPlantList.Contains((int)OTM.LocationId) && OTM.IsDeleted != true
                                        select new
                                        {
                                            TestMethodId = OTM.TestMethodId,
                                            TestMethodName = OTMV.TestMethodName
                                        }).ToList();

                // A method with more than one current "OT" version row joins once per row, so its
                // id would appear once per row.
                foreach (var tm in testmethodResult)
                {
                    customTestTypes.Add(new KeyValuePair<string, string>(tm.TestMethodId.ToString(), tm.TestMethodName));
                }
            }

            // The list is empty when no custom test method matches the organization and locations.
            return customTestTypes;
        }

        /// <summary>
        /// Checks whether any inactive test point exists.
        /// </summary>
        /// <returns>True if an inactive test point exists.</returns>
        public bool isInactiveTestPointAvailable()
        {
            using (var context = new DataModelContainer())
            {
                // Any stops at the first TestPointMaster row with the inactive status. No
                // organization or location filter is applied, so it looks at test points of every
                // organization.
                return context.TestPointMaster.Any(tp => tp.Status == (int)TestPointStatus.Inactive);
            }
        }
    }
}
