/*
 * Finds the sample test plans a user may pick and records edits to measured results.
 * GetSampleTestPlansList builds a list of location ids from one of two stored procedures and
 * passes them, comma-joined, to a third procedure that returns test points. It then queries the
 * plan table for plans linked to test points at those locations. UpdateResultValue,
 * UpdateResultParameterMapping and the two AddEditMeasurement methods overwrite result rows and
 * log edit history. GetTestPlanResult finds a plan result by its opening time to the minute. Each
 * public method opens and disposes its own DataModelContainer, so no state is shared between
 * calls.
 */
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Torrador.Healthcare.Spark.Entities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Results
    {
        #region DataAccess Methods
        /// <summary>
        /// This method gets the Sample plans based on the lcation plant array.
        /// </summary>
        /// <param name="locationPlantArray"></param>
        /// <returns></returns>
        public List<ResultsViewModel> GetSampleTestPlansList(int organizationId, int userid, int[] locationPlantArray = null)
        {
            // locationIds is filled by whichever branch runs below. It is used twice: as the
            // procedure argument for test points and again as a filter in the final LINQ query.
            var locationIds = new List<int>(); List<ListSamplePlanEntity> objTestpoints = new List<ListSamplePlanEntity>();

            // A null array and an empty array both fall back to every location the user can reach
            // in the organization.
            if (locationPlantArray == null || locationPlantArray.Length == 0)
            {
                using (var dataContext = new DataModelContainer())
                {
                    try
                    {
                        string stringCommand;

                        stringCommand = "USP_UserWiseLocationHierarchyIds";
                        DbCommand command = dataContext.Database.Connection.CreateCommand();
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = stringCommand;
                        var param = command.CreateParameter();
                        param.ParameterName = "@OrganizationId";
                        param.Value = organizationId;

                        DbParameter parms1 = command.CreateParameter();
                        parms1.ParameterName = "@UserId";
                        parms1.Value = userid;
                        command.Parameters.Add(param);
                        command.Parameters.Add(parms1);

                        // The raw DbCommand runs on the Entity Framework connection, so the
                        // connection is opened by hand. The outer finally closes it even when
                        // ExecuteReader throws before the reader exists.
                        dataContext.Database.Connection.Open();
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            try
                            {
                                // When the procedure returns no rows, locationIds stays empty. The
                                // later query then finds no test points and returns an empty list.
                                if (reader.HasRows)
                                {
                                    while (reader.Read())
                                    {
                                        locationIds.Add(Convert.ToInt32(reader["LocationId"]));
                                    }
                                }
                            }
                            finally
                            {
                                dataContext.Database.Connection.Close();
                            }
                        }
                    }
                    finally
                    {
                        dataContext.Database.Connection.Close();
                    }
                }
            }
            else
            {
                using (var dataContext = new DataModelContainer())
                {
                    try
                    {
                        // The location ids are sent as one comma-joined string, so an array of 4
                        // and 7 becomes "4,7".
                        var locationArrayLocal = locationPlantArray != null ? string.Join(",", locationPlantArray) : string.Empty;

                        string stringCommand;
                        stringCommand = "GetLocationHierarchy";
                        DbCommand command = dataContext.Database.Connection.CreateCommand();
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = stringCommand;
                        var param = command.CreateParameter();
                        param.ParameterName = "@OrganizationId";
                        param.Value = organizationId;

                        var param1 = command.CreateParameter();
                        param1.ParameterName = "@LocationArray";
                        param1.Value = locationArrayLocal;
                        command.Parameters.Add(param);
                        command.Parameters.Add(param1);

                        dataContext.Database.Connection.Open();
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            try
                            {
                                if (reader.HasRows)
                                {
                                    while (reader.Read())
                                    {
                                        // In this branch the ids come from the FinalPlanId column,
                                        // not LocationId. They are stored in the same list and
                                        // used as location ids from here on.
                                        locationIds.Add(Convert.ToInt32(reader["FinalPlanId"]));
                                    }
                                }
                            }
                            finally
                            {
                                dataContext.Database.Connection.Close();
                            }
                        }
                    }
                    finally
                    {
                        dataContext.Database.Connection.Close();
                    }
                }
            }

            using (var dataContext = new DataModelContainer())
            {
                try
                {
                    // A list of 12 and 30 is sent as "12,30". An empty list is sent as an empty
                    // string.
                    var locationArray = locationIds.Count > 0 ? string.Join(",", locationIds.ToList()) : string.Empty;

                    string stringCommand;
                    stringCommand = "GetTestPointListForSelectedLocations";
                    DbCommand command = dataContext.Database.Connection.CreateCommand();
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = stringCommand;
                    var param1 = command.CreateParameter();
                    param1.ParameterName = "@LocationArray";
                    param1.Value = locationArray;
                    command.Parameters.Add(param1);
                    dataContext.Database.Connection.Open();
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        try
                        {
                            // Translate maps the reader's columns to ListSamplePlanEntity
                            // properties by name. ToList reads every row before the finally closes
                            // the connection.
                            var objTestpointss = ((IObjectContextAdapter)dataContext).ObjectContext.Translate<ListSamplePlanEntity>(reader).ToList();
                            objTestpoints = objTestpointss.ToList();
                        }
                        finally
                        {
                            dataContext.Database.Connection.Close();
                        }
                    }
                }
                finally
                {
                    dataContext.Database.Connection.Close();
                }
            }

            // For each test point this adds its plan id and then plan 1, so plan 1 is allowed only
            // when at least one test point came back. For plans 5, 5 and 9 the list becomes
            // 5,1,5,1,9,1. The duplicates do not matter because the list is only used with
            // Contains.
            var testPlanIds = new List<int>();
            for (int i = 0; i < objTestpoints.Count; i++)
            {
                testPlanIds.Add(objTestpoints[i].TestPlanId);
                testPlanIds.Add(1); // 1 is the type id for All Location Plan
            }

            // This context is disposed in the finally block. The query ends in ToList, so it runs
            // before the context is disposed.
            var context = new DataModelContainer();
            try
            {
                context.Configuration.LazyLoadingEnabled = false;
                context.Configuration.ProxyCreationEnabled = false;
                // A plan is kept when it belongs to the organization, its id is in testPlanIds,
                // and either it is plan 1 or it has a mapping row in the organization to a test
                // point whose location is in locationIds. Only the id and name are projected.
                return context.TestPlanMaster
                            .Where(expression => (expression.OrganizationId == organizationId)
                                && (testPlanIds.Contains(expression.TestPlanId))
                                && (context.TestPlanTestPointMapping
                                        .Where(TPM => TPM.OrganizationId == organizationId
                                            && context.TestPointMaster.Where(TP => (TP.OrganizationId == organizationId) && (locationIds.Contains(TP.LocationId))).Any(TP => TP.TestPointId == TPM.TestPointId))
                                        .Any(TPM => TPM.TestPlanId == expression.TestPlanId)
                                    || expression.TestPlanId == 1))
                            .Select(sampleplans => new ResultsViewModel()
                            {
                                TestPlanId = sampleplans.TestPlanId,
                                TestPlanName = sampleplans.TestPlanName
                            }).ToList();
            }
            finally
            {
                if (context != null) context.Dispose();

            }
        }

        /// <summary>
        /// Finds the result row by the pair ResultId and MeasurementId and overwrites its comments,
        /// result, value and editor fields with the new values. If no row matches, SaveChanges
        /// still runs but has nothing to write.
        /// </summary>
        public void UpdateResultValue(EditMeasurement measurement, int assignedUserId, string asignedUserName)
        {
            using (var context = new DataModelContainer())
            {
                TestPointResult measurementitem = context.TestPointResult.FirstOrDefault(expression => expression.ResultId == measurement.ResultId && expression.MeasurementId == measurement.MeasurementId);
                if (measurementitem != null)
                {
                    measurementitem.CapaComments = measurement.NewCapaComments;
                    measurementitem.Result = measurement.NewResult;
                    measurementitem.ResultValue = measurement.NewResultValue;
                    // The edit time is stored in UTC.
                    measurementitem.LastEditDate = DateTime.UtcNow;
                    measurementitem.LastEditedBy = measurement.EditedBy;
                    // The taker of the result becomes the assigned user passed in, not the editor
                    // recorded in LastEditedBy.
                    measurementitem.ResultTakenBy = assignedUserId;
                    measurementitem.ResultTakenByName = asignedUserName;
                    measurementitem.IsEdited = true;
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Update Result Parameter
        /// </summary>
        /// <param name="resultparameters"></param>
        public void UpdateResultParameterMapping(List<TestResultCustomParameterMapping> resultparameters)
        {
            using (var dataContext = new DataModelContainer())
            {
                // The existing mappings are replaced in two steps. First every stored row for each
                // ResultId and MeasurementId pair in the list is deleted, and that delete is saved
                // by its own SaveChanges. Then all the given rows are inserted and saved by a
                // second SaveChanges. With an empty list both saves write nothing.
                IQueryable<TestResultCustomParameterMapping> delete;
                foreach (TestResultCustomParameterMapping removeEntry in resultparameters)
                {
                    delete = dataContext.TestResultCustomParameterMapping
                        .Where(x => x.ResultId == removeEntry.ResultId
                        && x.MeasurementId == removeEntry.MeasurementId);
                    dataContext.TestResultCustomParameterMapping.RemoveRange(delete);
                }
                dataContext.SaveChanges();
                foreach (TestResultCustomParameterMapping entry in resultparameters)
                {
                    // Every inserted row gets the same UTC edit stamp, whatever value the caller
                    // set.
                    entry.EditedDate = DateTime.UtcNow;
                }
                dataContext.TestResultCustomParameterMapping.AddRange(resultparameters);
                dataContext.SaveChanges();
            }
        }

        /// <summary>
        /// Insert Edit Measurement
        /// </summary>
        /// <param name="measurement"></param>
        /// <param name="parameters"></param>
        public void AddEditMeasurementParameter(EditMeasurement measurement, List<EditTestResultCustomParameterMapping> parameters)
        {
            using (var dataContext = new DataModelContainer())
            {
                // The edit history row is stamped in UTC before it is added.
                measurement.EditDate = DateTime.UtcNow;
                dataContext.EditMeasurement.Add(measurement);
                // The measurement is saved before the loop so that measurement.Id holds its saved
                // value, which each parameter row copies into its own Id.
                dataContext.SaveChanges();
                foreach (EditTestResultCustomParameterMapping entry in parameters)
                {
                    entry.Id = measurement.Id;
                    entry.EditedDate = DateTime.UtcNow;
                }
                dataContext.EditTestResultCustomParameterMapping.AddRange(parameters);
                dataContext.SaveChanges();
            }
        }

        /// <summary>
        /// Records the edit history row alone, with the same UTC stamp as
        /// AddEditMeasurementParameter, for edits that have no custom parameter rows.
        /// </summary>
        public void AddEditMeasurementWithoutParameter(EditMeasurement measurement)
        {
            using (var dataContext = new DataModelContainer())
            {
                measurement.EditDate = DateTime.UtcNow;
                dataContext.EditMeasurement.Add(measurement);
                dataContext.SaveChanges();
            }
        }

        /// <summary>
        /// GET TEST PLAN RESULT BY DATE
        /// </summary>
        /// <param name="testPlanId"></param>
        /// <param name="resultDate"></param>
        /// <returns>Test Plan Result Object</returns>
        public TestPlanResult GetTestPlanResult(int testPlanId, DateTime resultDate)
        {
            using (var dataContext = new DataModelContainer())
            {
                // ToList loads every TestPlanResult row into memory first. The filter calls the C#
                // method CompareDate, which LINQ to Entities cannot turn into SQL, so the
                // filtering is done in memory. It returns the first match, or null when no row
                // matches.
                return dataContext.TestPlanResult.ToList().FirstOrDefault(x => x.TestPlanId == testPlanId && CompareDate(x.OpenedDate, resultDate));
            }
        }

        private bool CompareDate(DateTime existingPlanDate, DateTime newPlanDate)
        {
            // Two times match when they share the calendar date, the hour and the minute. Seconds
            // and smaller parts are ignored, and DateTime.Kind is not compared. For example,
            // 10:15:05 and 10:15:59 on the same day match, but 10:15:59 and 10:16:00 do not.
            return (existingPlanDate.Date == newPlanDate.Date) && (new TimeSpan(existingPlanDate.Hour, existingPlanDate.Minute, 0) == new TimeSpan(newPlanDate.Hour, newPlanDate.Minute, 0));
        }
        #endregion


    }
}
