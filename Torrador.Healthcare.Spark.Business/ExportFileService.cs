/*
 * Builds CSV export files for an organization and returns them in one object, keyed by file name.
 * DownloadDocument runs up to four independent passes: sample plans, test points, main results and
 * archive results. A flag on the request model selects each pass. Each pass reads rows from
 * ExportFileDataFromDb in windows that advance by 100000, turns each non-empty window into one CSV
 * byte array, and stops at the first null or empty window. File names are assigned only after all
 * windows are read, because each name carries the pass's total file count.
 * GetOrganizationBasedOnId is a separate lookup of an organization's name.
 */
namespace Torrador.Healthcare.Spark.Business
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Data.ExportFile;
    using Data.Masters;
    using DataExport;
    using FileHelpers;
    using Model;
    using Services.Interfaces;

    /// <summary>
    /// Manages export sheet generations
    /// </summary>     
    public class ExportFileService : IDownloadFileService
    {
        /// <summary>
        /// To get the export sheet for download
        /// </summary>
        /// <param name="pobjExportDataFileModel"></param>
        public ExportDataFile DownloadDocument(ExportDataFileModel pobjExportDataFileModel)
        {
            // Taken once before any pass, so every file produced by one call carries the same
            // timestamp suffix.
            long ulongEpochTime = DateTimeOffset.Now.ToUnixTimeSeconds();
            ExportDataFile objDataDocumentation = new ExportDataFile();
            // Created even when no flag is set, so callers get an empty map rather than null; keys
            // are file names and values are CSV bytes.
            objDataDocumentation.ContentsBasedOnKeyAndValue = new Dictionary<string, byte[]>();
            if (pobjExportDataFileModel.IsSampleFileExpected)
            {
                ExportFileDataFromDb objExportFileDataFromDb = new ExportFileDataFromDb();
                // skip and next bound the current window: the first call passes (0, 100000), the
                // second (100000, 200000), and so on.
                int skip = 0;
                int next = 100000;
                // Counts the non-empty windows read so far, which is also the number of CSV files
                // this pass produces.
                int fileLoop = 0;
                List<byte[]> listOfSampleCsvBaytes = new List<byte[]>();
                // Exits only when the data layer returns null or an empty list, so the number of
                // rounds depends on how many windows hold rows.
                while (true)
                {
                    List<SamplePlanEntity> objListOfSamplePlanEntity = objExportFileDataFromDb.GetSamplePlanDataFromDb(pobjExportDataFileModel.OrgId, pobjExportDataFileModel.Locations, skip, next);
                    if (objListOfSamplePlanEntity == null || objListOfSamplePlanEntity.Count <= 0)
                    {
                        break;
                    }
                    else
                    {
                        fileLoop = fileLoop + 1;
                        // The header string is set again on every round, so each window's CSV is
                        // built from the same header text.
                        string headerLine = "Sample plan ID, Sample plan name, Sample plan creation Date , Sample plan created By ,Sample plan Schedule, Status";
                        StringBuilder objStringBuilder = GenericObjectToCsvMapper<SamplePlanEntity>.MapObjectToCsv(objListOfSamplePlanEntity, headerLine);

                        // UTF-8, as the other CSV exports write, keeps characters outside the ASCII
                        // range (accented names, comments) as they are.
                        byte[] byteCsvString = Encoding.UTF8.GetBytes(objStringBuilder.ToString());
                        // Byte arrays are kept in window order, so index count in the naming loop
                        // below is file number count + 1.
                        listOfSampleCsvBaytes.Add(byteCsvString);
                        headerLine = string.Empty;

                        // Advances the window: skip takes the old next value and next grows by
                        // 100000, e.g. (100000, 200000) becomes (200000, 300000).
                        skip = next;
                        next = next + 100000;
                    }
                }

                // Naming runs only after reading ends, because every name includes the total file
                // count fileLoop.
                for (int count = 0; count < fileLoop; count++)
                {
                    string fileOrder = "{0}Of{1}_{2}";
                    int filecount = count + 1;
                    // Example: with three windows and timestamp T, the second file (count 1) gets
                    // "2Of3_T".
                    fileOrder = string.Format(fileOrder, filecount, fileLoop, ulongEpochTime);
                    string filename = "{0}_Clean-Trace_SamplePlans_{1}.csv";
                    // With organization name OrgA this gives
                    // "OrgA_Clean-Trace_SamplePlans_2Of3_T.csv".
                    filename = string.Format(filename, pobjExportDataFileModel.OrgnizationName, fileOrder);

                    // Dictionary.Add throws on a duplicate key. Names stay distinct within a pass
                    // through the file number, and across passes through each pass's category
                    // text.
                    objDataDocumentation.ContentsBasedOnKeyAndValue.Add(filename, listOfSampleCsvBaytes[count]);
                }

                // fileLoop is 0 only when the first window came back null or empty. The flag is
                // set only for a requested pass, so it separates "requested but no rows" from "not
                // requested".
                if (fileLoop == 0)
                {
                    objDataDocumentation.IsSamplePlanEmpty = true;
                }
            }

            // Same windowed read, per-window CSV and deferred naming as the sample plan pass,
            // using test point rows and their header.
            if (pobjExportDataFileModel.IsTestPointFileExpected)
            {
                ExportFileDataFromDb objExportFileDataFromDb = new ExportFileDataFromDb();
                int skip = 0;
                int next = 100000;
                int fileLoop = 0;
                List<byte[]> listOfSampleCsvBaytes = new List<byte[]>();
                while (true)
                {
                    // Each window of test point rows is fetched with the same organization,
                    // location list and bounds pattern as sample plans.
                    List<TestPointEntity> objListOfTestPointEntity = objExportFileDataFromDb.GetTestPointDataFromDb(pobjExportDataFileModel.OrgId, pobjExportDataFileModel.Locations, skip, next);
                    if (objListOfTestPointEntity == null || objListOfTestPointEntity.Count <= 0)
                    {
                        break;
                    }
                    else
                    {
                        fileLoop = fileLoop + 1;
                        string headerLine = "TP_ID,Custom test point ID,Test point description,Sample plan ID ,Sample plan name,Test point Id, Test point name ,LocationId,Primary Level 1, Facility Level 2,Facility Level 3,Facility Level 4,Facility Level 5,Test Type, Pass value ,Fail value, Sample order, Status,Cleaning chemicals";
                        StringBuilder objStringBuilder = GenericObjectToCsvMapper<TestPointEntity>.MapObjectToCsv(objListOfTestPointEntity, headerLine);

                        byte[] byteCsvString = Encoding.UTF8.GetBytes(objStringBuilder.ToString());
                        listOfSampleCsvBaytes.Add(byteCsvString);
                        headerLine = string.Empty;
                        skip = next;
                        next = next + 100000;
                    }
                }

                // File numbering again uses the final fileLoop, e.g. a single window yields
                // "OrgA_Clean-Trace_TestPoints_1Of1_T.csv".
                for (int count = 0; count < fileLoop; count++)
                {
                    string fileOrder = "{0}Of{1}_{2}";
                    int filecount = count + 1;
                    fileOrder = string.Format(fileOrder, filecount, fileLoop, ulongEpochTime);
                    string filename = "{0}_Clean-Trace_TestPoints_{1}.csv";
                    filename = string.Format(filename, pobjExportDataFileModel.OrgnizationName, fileOrder);
                    objDataDocumentation.ContentsBasedOnKeyAndValue.Add(filename, listOfSampleCsvBaytes[count]);
                }

                if (fileLoop == 0)
                {
                    // Marks a requested test point export that returned no rows at all.
                    objDataDocumentation.IsTestPointEmpty = true;
                }
            }

            // Main and archive results share the entity type, header and data method; only the
            // procedure name passed to the data layer differs.
            if (pobjExportDataFileModel.IsMainResultsExpected)
            {
                ExportFileDataFromDb objExportFileDataFromDb = new ExportFileDataFromDb();
                int skip = 0;
                int next = 100000;
                int fileLoop = 0;
                List<byte[]> listOfSampleCsvBaytes = new List<byte[]>();
                while (true)
                {
                    // The procedure name tells GetTestResultsDataFromDb which result set to read
                    // for this pass.
                    string testResultProcedureName = "GetTestResultsToExport";
                    List<TestResultEntity> objListOfTestResultEntity = objExportFileDataFromDb.GetTestResultsDataFromDb(pobjExportDataFileModel.OrgId, pobjExportDataFileModel.Locations, skip, next, testResultProcedureName);
                    if (objListOfTestResultEntity == null || objListOfTestResultEntity.Count <= 0)
                    {
                        break;
                    }
                    else
                    {
                        fileLoop = fileLoop + 1;
                        // The header names 34 columns and is passed unchanged for every window of
                        // this pass.
                        string headerLine = "OrganizationId,ResultId,MeasurementId,Sample plan ID,Sample plan name,Imported TestPoint ID,Sample Plan Description,TestPointId,TestMethodId,Test type,TestMethodVersion,LocationId,Primary level 1,Facility level 2,Facility level 3,Facility level 4,Facility level 5,Test point name,Test point description,Result taken by ID,Result taken by name,CreatedDate,Result date and time,Result Status,Result Value,P Value,F Value,IsEdited,IsRetest,Is3MSwab,Comment Result,Chemicals,LastEditDate,LastEditedBy";
                        StringBuilder objStringBuilder = GenericObjectToCsvMapper<TestResultEntity>.MapObjectToCsv(objListOfTestResultEntity, headerLine);

                        byte[] byteCsvString = Encoding.UTF8.GetBytes(objStringBuilder.ToString());
                        listOfSampleCsvBaytes.Add(byteCsvString);
                        headerLine = string.Empty;
                        skip = next;
                        next = next + 100000;
                    }
                }

                for (int count = 0; count < fileLoop; count++)
                {
                    string fileOrder = "{0}Of{1}_{2}";
                    int filecount = count + 1;
                    fileOrder = string.Format(fileOrder, filecount, fileLoop, ulongEpochTime);
                    string filename = "{0}_Clean-Trace_Main_Results_{1}.csv";
                    filename = string.Format(filename, pobjExportDataFileModel.OrgnizationName, fileOrder);
                    objDataDocumentation.ContentsBasedOnKeyAndValue.Add(filename, listOfSampleCsvBaytes[count]);
                }

                if (fileLoop == 0)
                {
                    // Marks a requested main results export that returned no rows.
                    objDataDocumentation.IsResultEmpty = true;
                }
            }

            if (pobjExportDataFileModel.IsArchiveResultsExpected)
            {
                ExportFileDataFromDb objExportFileDataFromDb = new ExportFileDataFromDb();
                int skip = 0;
                int next = 100000;
                int fileLoop = 0;
                List<byte[]> listOfSampleCsvBaytes = new List<byte[]>();
                while (true)
                {
                    // Passing this name instead of the main results one is what makes this pass
                    // read archived results.
                    string testResultProcedureName = "GetArchiveTestResults";
                    List<TestResultEntity> objListOfTestResultEntity = objExportFileDataFromDb.GetTestResultsDataFromDb(pobjExportDataFileModel.OrgId, pobjExportDataFileModel.Locations, skip, next, testResultProcedureName);
                    if (objListOfTestResultEntity == null || objListOfTestResultEntity.Count <= 0)
                    {
                        break;
                    }
                    else
                    {
                        fileLoop = fileLoop + 1;
                        string headerLine = "OrganizationId,ResultId,MeasurementId,Sample plan ID,Sample plan name,Imported TestPoint ID,Sample Plan Description,TestPointId,TestMethodId,Test type,TestMethodVersion,LocationId,Primary level 1,Facility level 2,Facility level 3,Facility level 4,Facility level 5,Test point name,Test point description,Result taken by ID,Result taken by name,CreatedDate,Result date and time,Result Status,Result Value,P Value,F Value,IsEdited,IsRetest,Is3MSwab,Comment Result,Chemicals,LastEditDate,LastEditedBy";
                        StringBuilder objStringBuilder = GenericObjectToCsvMapper<TestResultEntity>.MapObjectToCsv(objListOfTestResultEntity, headerLine);

                        byte[] byteCsvString = Encoding.UTF8.GetBytes(objStringBuilder.ToString());
                        listOfSampleCsvBaytes.Add(byteCsvString);
                        headerLine = string.Empty;
                        skip = next;
                        next = next + 100000;
                    }
                }

                for (int count = 0; count < fileLoop; count++)
                {
                    string fileOrder = "{0}Of{1}_{2}";
                    int filecount = count + 1;
                    fileOrder = string.Format(fileOrder, filecount, fileLoop, ulongEpochTime);
                    // Archive files carry their own category text, so they cannot collide with
                    // main result names in the shared dictionary.
                    string filename = "{0}_Clean-Trace_Archive_Results_{1}.csv";
                    filename = string.Format(filename, pobjExportDataFileModel.OrgnizationName, fileOrder);
                    objDataDocumentation.ContentsBasedOnKeyAndValue.Add(filename, listOfSampleCsvBaytes[count]);
                }

                if (fileLoop == 0)
                {
                    // Marks a requested archive export that returned no rows.
                    objDataDocumentation.IsResultArchivalEmpty = true;
                }
            }

            // Holds files from every requested pass that found rows, plus the empty flags for
            // requested passes that found none.
            return objDataDocumentation;
        }

        /// <summary>
        /// To Get Organization Based on Id
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns>orgnizationName</returns>
        public string GetOrganizationBasedOnId(string orgId)
        {
            // Uses its own data access object, independent of DownloadDocument, so it can be
            // called before building an export.
            ExportFileDataFromDb exportFileDataFromDb = new ExportFileDataFromDb();
            // The data layer's result is returned as is, with no check on the value.
            string orgnizationName = exportFileDataFromDb.GetOrganizationFromDb(orgId);
            return orgnizationName;
        }
    }
}
