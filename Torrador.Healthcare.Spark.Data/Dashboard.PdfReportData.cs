/*
 * Loads the data behind a dashboard PDF report, plus the sample-plan and tester lists used to
 * filter it. GetResultReportData turns each filter array into a comma-joined string and calls one
 * stored procedure. It then reads that procedure's five result sets, in a fixed order, into a
 * single PdfReportCustomEntity. GetSamplePlans and GetTesters each query one table for an
 * organization. Every method creates its own DataModelContainer and disposes it before returning,
 * so no state is shared between calls.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Dashboard
    {
        /// <summary>
        /// Get the dataset from database for the pdf report
        /// </summary>
        public PdfReportCustomEntity GetResultReportData(int organizationId, DateTime startDate, DateTime endDate
            , int[] testType, int[] samplePlanIds, List<KeyValuePair<int, int>> parameterFilter
            , int[] locationIds, int[] TesterIds, short[] Results, bool IncludeRetest, double? ResultMin, double? ResultMax)
        {
            #region Logger Start
            // Frame 0 of a fresh stack trace is this method itself, which PerfLogger uses to tag
            // the start entry.
            var method = new System.Diagnostics.StackTrace(true).GetFrame(0);
            PerfLogger.LogToFile(method, DateTime.UtcNow, "GetResultReportData - Start");
            #endregion

            // Unlike the filters below, testType has no null fallback, so callers must pass an
            // array; for example, {1, 3} becomes "1,3".
            string testTypes = string.Join(",", testType);
            // A null filter becomes an empty string rather than a database null, so the procedure
            // receives "" when no filter was chosen.
            string samplePlanIdString = samplePlanIds != null ? string.Join(",", samplePlanIds) : string.Empty;
            string locationIdString = locationIds != null ? string.Join(",", locationIds) : string.Empty;
            string TesterIdString = TesterIds != null ? string.Join(",", TesterIds) : string.Empty;
            string resultString = Results != null ? string.Join(",", Results) : string.Empty;
            // Each pair becomes "key,value" and the pairs are separated by "|"; for example, (5,2)
            // and (7,1) become "5,2|7,1".
            string variableString = parameterFilter != null ? string.Join("|", parameterFilter.Select(x => x.Key + "," + x.Value)) : string.Empty;

            const string StoreProcName = "GetReportDataSet";
            PdfReportCustomEntity pdfReportDataSet = new PdfReportCustomEntity();

            using (var dbContext = new DataModelContainer())
            {
                var cmd = dbContext.Database.Connection.CreateCommand();
                // A timeout of 0 lets the command run with no time limit.
                cmd.CommandTimeout = 0;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = StoreProcName;

                var param1 = cmd.CreateParameter();
                param1.ParameterName = "@OrganizationId";
                param1.Value = organizationId;

                var param2 = cmd.CreateParameter();
                // DateTime2 keeps the full precision and range of a .NET DateTime when sent to the
                // server.
                param2.DbType = DbType.DateTime2;
                param2.ParameterName = "@StartDate";
                param2.Value = startDate;

                var param3 = cmd.CreateParameter();
                param3.DbType = DbType.DateTime2;
                param3.ParameterName = "@EndDate";
                param3.Value = endDate;

                var param4 = cmd.CreateParameter();
                param4.ParameterName = "@TestTypeId";
                param4.Value = testTypes;

                var param5 = cmd.CreateParameter();
                param5.ParameterName = "@TestPlanId";
                param5.Value = samplePlanIdString;

                var param6 = cmd.CreateParameter();
                param6.ParameterName = "@LocationId";
                param6.Value = locationIdString;

                var param7 = cmd.CreateParameter();
                param7.ParameterName = "@TesterId";
                param7.Value = TesterIdString;

                var param8 = cmd.CreateParameter();
                param8.ParameterName = "@Result";
                param8.Value = resultString;

                var param9 = cmd.CreateParameter();
                param9.ParameterName = "@IncludeRetest";
                param9.Value = IncludeRetest;

                var param10 = cmd.CreateParameter();
                param10.ParameterName = "@ResultMin";
                param10.Value = ResultMin;

                var param11 = cmd.CreateParameter();
                param11.ParameterName = "@ResultMax";
                param11.Value = ResultMax;

                var param12 = cmd.CreateParameter();
                param12.ParameterName = "@Variable";
                param12.Value = variableString;

                cmd.Parameters.Add(param1);
                cmd.Parameters.Add(param2);
                cmd.Parameters.Add(param3);
                cmd.Parameters.Add(param5);
                cmd.Parameters.Add(param4);
                cmd.Parameters.Add(param6);
                cmd.Parameters.Add(param7);
                cmd.Parameters.Add(param8);
                cmd.Parameters.Add(param9);
                cmd.Parameters.Add(param10);
                cmd.Parameters.Add(param11);
                cmd.Parameters.Add(param12);

                // The connection is opened explicitly so it stays open while every result set is
                // read; the finally block below closes it.
                dbContext.Database.Connection.Open();
                using (var reader = cmd.ExecuteReader())
                {
                    try
                    {
                        // Result sets must be read in the order the procedure returns them: report
                        // rows, location names, tester names, the first-test summary, then the
                        // result overview. Each Translate is materialized with ToList before
                        // NextResult is called, because Translate reads lazily from the reader.
                        pdfReportDataSet.DashBoardView = ((IObjectContextAdapter)dbContext).ObjectContext.Translate<DashBoardView>(reader).ToList();
                        reader.NextResult();
                        pdfReportDataSet.LocationName = ((IObjectContextAdapter)dbContext).ObjectContext.Translate<string>(reader).ToList();
                        reader.NextResult();
                        pdfReportDataSet.TesterName = ((IObjectContextAdapter)dbContext).ObjectContext.Translate<string>(reader).ToList();
                        reader.NextResult();
                        // Only the first row of this set is kept; if the set is empty,
                        // FirstTestSummary is null.
                        pdfReportDataSet.FirstTestSummary = ((IObjectContextAdapter)dbContext).ObjectContext.Translate<FirstTestSummaryEntity>(reader).FirstOrDefault();
                        reader.NextResult();
                        pdfReportDataSet.ResultOverview = ((IObjectContextAdapter)dbContext).ObjectContext.Translate<ResultOverviewEntity>(reader).ToList();
                    }
                    finally
                    {
                        // The connection is closed even if a translation throws; the reader itself
                        // is disposed by the enclosing using.
                        dbContext.Database.Connection.Close();
                    }
                }

                return pdfReportDataSet;
            }
        }

        public List<TestPlanMaster> GetSamplePlans(int organizationId)
        {
            DataModelContainer dataModelContainer = new DataModelContainer();
            try
            {
                // The organization filter runs in the database, and the list is fully loaded
                // before the context is disposed in finally.
                var samplePlans = dataModelContainer.TestPlanMaster.Where(x => x.OrganizationId == organizationId).ToList();
                return samplePlans.ToList();
            }
            finally
            {
                if (dataModelContainer != null)
                {
                    dataModelContainer.Dispose();
                }
            }
        }

        public List<KeyValuePair<int, string>> GetTesters(int organizationId)
        {
            DataModelContainer dataModelContainer = new DataModelContainer();
            try
            {
                // Only users whose default organization matches and whose status is Active are
                // selected; the query is deferred until ToList.
                var testers = dataModelContainer.UserMaster.Where(x => x.DefaultOrganization == organizationId && x.Status == (int)UserStatus.Active);
                
                // ToList runs the SQL first, so the name concatenation happens in memory; for
                // example, UserId 12 with names "First" and "Last" becomes (12, "First Last").
                var testerList = testers.ToList().Select(x => new KeyValuePair<int, string>(x.UserId, x.FirstName + " " + x.LastName)).ToList();
                return testerList.ToList();
            }
            finally
            {
                if (dataModelContainer != null)
                {
                    dataModelContainer.Dispose();
                }
            }
        }
    }
}
