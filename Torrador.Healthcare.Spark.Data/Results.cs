/*
 * Builds the result-search list for one organization in two database steps. A stored procedure
 * expands the organization and an optional set of location or plant ids into location ids. A
 * second context then reads dashboard rows for those locations and the date window, filters them
 * in memory and projects them into search results with threshold data from the current test method
 * version.
 */
namespace Torrador.Healthcare.Spark.Data
{
    #region USING DIRECTIVES
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    #endregion USING DIRECTIVES

    public partial class Results
    {
        /// <summary>
        /// StartDate is inclusive and EndDate exclusive. When locationPlantArray is null, an empty
        /// string is sent as the location list.
        /// </summary>
        public List<SearchResultsView> GetSearchResults(ResultsViewModel model,int organizationId,int[] locationPlantArray = null)
        {
            var locationIds = new List<int?>();
            using (var context = new DataModelContainer())
            {
               // Get a location hierarchy
                    var locPlantString = locationPlantArray != null ? string.Join(",", locationPlantArray) : string.Empty;
                    // The array travels as one comma-joined string, so [3, 7, 12] reaches the
                    // procedure as "3,7,12".
                    string queryString = "GetLocationHierarchy";
                    DbCommand cmd = context.Database.Connection.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = queryString;
                    var organizationIdParameter = cmd.CreateParameter();
                    organizationIdParameter.ParameterName = "@OrganizationId";
                    organizationIdParameter.Value = organizationId;

                    var locationArrayParameter = cmd.CreateParameter();
                    locationArrayParameter.ParameterName = "@LocationArray";
                    locationArrayParameter.Value = locPlantString;

                    cmd.Parameters.Add(organizationIdParameter);
                    cmd.Parameters.Add(locationArrayParameter);

                    try
                    {
                        // The command comes straight from the context's connection, so the
                        // connection is opened here by hand.
                        context.Database.Connection.Open();
                        using (var data = cmd.ExecuteReader())
                        {
                            try
                            {
                                if (data.HasRows)
                                {
                                    while (data.Read())
                                    {
                                        // Each row's FinalPlanId is collected as an int. An empty
                                        // result leaves the list empty, so only location 0, added
                                        // below, can match.
                                        locationIds.Add(Convert.ToInt32(data["FinalPlanId"]));
                                    }
                                }
                            }
                            finally
                            {
                                // The outer finally closes again to cover failures before the
                                // reader opens.
                                context.Database.Connection.Close();
                            }
                        }
                    }
                    finally
                    {
                        context.Database.Connection.Close();
                    }
            }
                
            using (var context = new DataModelContainer())
            {
                    // Adding 0 lets dashboard rows whose LocationId is 0 match alongside the
                    // hierarchy locations.
                    locationIds.Add(0);
                    // ToList runs the query in the database, so the id flip and filters below work
                    // on in-memory rows. Rows with ResultId at or below zero are then negated,
                    // turning -42 into 42 and leaving 0 as 0.
                    var dashboardResults = context.DashBoardView.Where(x=>x.OrganizationId == organizationId
                                                                        && x.ResultDate >= model.StartDate && x.ResultDate < model.EndDate
                                                                        && locationIds.Contains(x.LocationId)).ToList();
                    // to remove the duplicate unmatched .
                                                                     
                    dashboardResults.Where(x=>x.ResultId <= 0).ToList().ForEach(x=>x.ResultId= x.ResultId * -1);

                    #region FILTER

                    // Zero or an empty string means no filter. TestPlanId 0 keeps every row, while
                    // 5 keeps only plan 5.
                    if (model.TestPlanId != 0)
                        dashboardResults = dashboardResults.Where(x => x.TestPlanId == model.TestPlanId).ToList();
                    if (model.TestMethodName != string.Empty)
                        dashboardResults = dashboardResults.Where(x => x.TestMethodName == model.TestMethodName).ToList();
                    if (model.TesterId != 0)
                        dashboardResults = dashboardResults.Where(x => x.TesterId == model.TesterId).ToList();

                    // Current versions are loaded once, with no organization condition, so the
                    // per-row lookups below search this list.
                    var testMethodVersions = context.OrganizationTestMethodVersions.Where(exp => exp.IsCurrent).ToList();

                    //Select required search Results from DashBoard Results
                    List<SearchResultsView> searchResults = new List<SearchResultsView>();
                    // A null ResultId or TesterId makes .Value throw. ThresholdType falls back to
                    // Undefined when no current version matches the test method, and MinRange and
                    // MaxRange take their default. If several versions match, the first wins.
                    // IsArchived is true only for the string "1".
                    searchResults = dashboardResults.Select(x => new SearchResultsView()
                    {
                        LocationName = x.LocationName,
                        MeasurementId = x.MeasurementId,
                        Result = x.Result,
                        ResultDate = x.ResultDate,
                        TimeZoneName = x.TimeZoneName,
                        ResultId = x.ResultId.Value,
                        ResultValue = x.ResultValue,
                        TesterId = x.TesterId.Value,
                        TesterName = x.TesterName,
                        TestMethodId = (int)x.TestMethodId,
                        TestMethodName = x.TestMethodName,
                        TestPointId = x.TestPointId.HasValue ? x.TestPointId.Value : 0,
                        TestPointName = x.TestPointName,
                        ResultComment = x.CapaComments,
                        IsAdhoc = x.Adhoc,
                        IsRetest = x.Retest,
                        IsMapped = x.Mapped,
                        ThresholdType = testMethodVersions != null ? testMethodVersions.Where(exp => exp.TestMethodId == x.TestMethodId).Select(exp => exp.ThresholdType).DefaultIfEmpty((short)Torrador.Healthcare.Spark.Common.TestMethodThresholdType.Undefined).First() : (short)Torrador.Healthcare.Spark.Common.TestMethodThresholdType.Undefined,
                        IsArchived = x.Archived == "1" ? true : false,
                        MinRange = testMethodVersions.Where(exp => exp.TestMethodId == x.TestMethodId).Select(exp => exp.MinRange).FirstOrDefault(),
                        MaxRange = testMethodVersions.Where(exp => exp.TestMethodId == x.TestMethodId).Select(exp => exp.MaxRange).FirstOrDefault(),
                        TimeZoneShortName=x.TimeZoneShortName
                    }).OrderBy(rs => rs.ResultDate).ToList();
                
                    // Results are in ascending ResultDate order and may be empty.
                    return searchResults;

                    #endregion FILTER             
            }
        }
    }
}
