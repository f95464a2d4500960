/*
 * Opens an MDB data adapter on the uploaded file and, when the upload model carries MDB data, runs
 * its test-point and test-point-result modification steps. Success returns an empty string and
 * failure returns the exception message. It also passes through application information from
 * DataMigration.
 */
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Entities.CustomEntities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Security.Cryptography;

namespace Torrador.Healthcare.Spark.Business
{
    public partial class DataMigrationService : IDataMigrationService
    {
        public string UploadMDBFile(ExcelFileUploadModel fileData, string fileName,string path)
        {
            MappingViewModel response = new MappingViewModel();

            try
            {
                // A null fileName gives the adapter an empty path rather than one combined with
                // path.
                var mdbProvider = new MdbDataAdapter(fileName != null ? Path.Combine(path, fileName) : "", "SampleOrganization");
                if (fileData.mdbFileData != null)
                {
                    // Test points are modified before their results whenever mdbFileData is
                    // present; with no data the adapter is only constructed.
                    mdbProvider.ModifyTestPoints();
                    mdbProvider.ModifyTestPointResults();
                }
               return "";
            }
            catch(Exception ex)
            {
                // Any exception is caught here, so callers tell success from failure by whether
                // the returned string is empty.
                response.ErrorDetails = ex.Message;
            }
            return response.ErrorDetails;
        }
        public string GetApplicationInfo()
        {
            DataMigration dm = new DataMigration();
            return dm.GetApplicationInfo();
        }
    }
}
