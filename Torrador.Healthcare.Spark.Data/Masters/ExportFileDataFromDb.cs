/*
 * Reads export data for one organization through stored procedures: sample plans, test points and
 * test results, each paged, plus the organization's name. Each list method builds the same four
 * parameters through GetDbParams and hands them, with a procedure name, to GenericFetchFromDb in
 * multi-row mode. Only the test-result method takes its procedure name from the caller. The
 * organization lookup uses single-row mode and turns the first row into a name string.
 */
using Torrador.Healthcare.Spark.Data.ExportFile;
using System;
using System.Collections.Generic;

namespace Torrador.Healthcare.Spark.Data.Masters
{
    public class ExportFileDataFromDb
    {
        /// <summary>
        /// Populate the sample plan list
        /// </summary>
        public List<SamplePlanEntity> GetSamplePlanDataFromDb(int orgId, string locations, int startLimit, int endLimit)
        {
            DbParam[] dbParams = GetDbParams(orgId, locations, startLimit, endLimit);
            return GenericFetchFromDb<SamplePlanEntity>
                .FetchDataFromDb("GetSamplePlansToExport", dbParams, false);
        }

        /// <summary>
        /// Populate the test point list
        /// </summary>
        public List<TestPointEntity> GetTestPointDataFromDb(int orgId, string locations, int startLimit, int endLimit)
        {
            DbParam[] dbParams = GetDbParams(orgId, locations, startLimit, endLimit);
            return GenericFetchFromDb<TestPointEntity>
                .FetchDataFromDb("GetTestPointsToExport", dbParams, false);
        }

        /// <summary>
        /// Populate the test result list
        /// </summary>
        public List<TestResultEntity> GetTestResultsDataFromDb(int orgId, string locations, int startLimit, int endLimit, string spName)
        {
            // Whichever procedure spName names must accept the same four parameters that
            // GetDbParams builds.
            DbParam[] dbParams = GetDbParams(orgId, locations, startLimit, endLimit);
            return GenericFetchFromDb<TestResultEntity>
                .FetchDataFromDb(spName, dbParams, false);
        }

        /// <summary>
        /// Build a Db params object
        /// </summary>
        private DbParam[] GetDbParams(int orgId, string locationsArray, int startLimit, int endLimit)
        {
            // The values go through unchanged: startLimit becomes @startOffset and endLimit
            // becomes @rowsNumber. For example, (7, locations, 0, 500) yields @OrganizationId=7,
            // @startOffset=0 and @rowsNumber=500, with the locations string sent as a String.
            var lstOfParams = new DbParam[4] 
            {
                new DbParam { DbType = System.Data.DbType.Int32, parameterName = "@OrganizationId", Value = orgId},
                new DbParam { DbType = System.Data.DbType.String, parameterName = "@LocationArray", Value = locationsArray},
                new DbParam { DbType = System.Data.DbType.Int32, parameterName = "@startOffset", Value = startLimit},
                new DbParam { DbType = System.Data.DbType.Int32, parameterName = "@rowsNumber", Value = endLimit}
            };
           
            return lstOfParams;

        }

        /// <summary>
        /// Populate the organization from DB
        /// </summary>
        public string GetOrganizationFromDb(string orgId)
        {
            // Convert.ToInt32 throws FormatException when orgId is not numeric, and turns a null
            // orgId into 0.
            var lstOfParam = new DbParam[1] 
            {
                new DbParam { DbType = System.Data.DbType.Int32, parameterName = "@OrganizationId", Value = Convert.ToInt32(orgId) }
            };

            var organization = GenericFetchFromDb<OrganizationEntity>.FetchDataFromDb("GetOrganizationFromDb", lstOfParam, true);

            // Returns an empty string, not null, when the procedure gives back no row.
            string result = string.Empty;
            if (organization != null && organization.Count > 0)
            {
                result = organization[0].OrganizationName;
            }

            return result;
        }
    }
}
