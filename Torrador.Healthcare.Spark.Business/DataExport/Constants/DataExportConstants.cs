/*
 * Fixed text for CSV export: four file-name templates, a row limit, three column-header lines and
 * two name strings. The class holds no logic.
 */
using System;

namespace Torrador.Healthcare.Spark.Business.DataExport.Constants
{
    public static class DataExportConstants
    {
        #region Constants for export format 
        /// <summary>
        /// Each template has two composite-format slots, {0} and {1}, for string.Format, and the
        /// four differ only in the section text between the slots.
        /// </summary>
        public const String ResultsFileTemplate = "{0}_Clean-Trace_Main_Results_{1}.csv";
        public const String ResultsArchiveFileTemplate = "{0}_Clean-Trace_Archive_Results_{1}.csv";
        public const string SamplePlanFileTemplate = "{0}_Clean-Trace_SamplePlans_{1}.csv";
        public const string TestPointFileTemplate = "{0}_Clean-Trace_TestPoints_{1}.csv";
        #endregion

        #region
        /// <summary>
        /// Upper bound of 100,000 rows, held as a plain value; nothing in this class enforces it.
        /// </summary>
        public const int MaxRowLimitForExportFile = 100000;
        #endregion

        #region Header of excel file
        /// <summary>
        /// When one of these headers is passed to MapObjectToCsv, it is written verbatim, so spaces
        /// around commas stay in the column names. Its column count (6 here, 19 for test points, 34
        /// for results) must equal the number of non-omitted properties of the mapped type.
        /// </summary>
        public const string SamplePlanHeader = "Sample plan ID, Sample plan name, Sample plan creation Date , Sample plan created By ,Sample plan Schedule, Status";

        public const string TestPointHeader = "TP_ID,Custom test point ID,Test point description,Sample plan ID ,Sample plan name,Test point Id, Test point name ,LocationId,Primary Level 1, Facility Level 2,Facility Level 3,Facility Level 4,Facility Level 5,Test Type, Pass value ,Fail value, Sample order, Status,Cleaning chemicals";
        /// <summary>
        /// Constants for test results headers.
        /// </summary>
      
        public const string TestResultHeader = "OrganizationId,ResultId,MeasurementId,Sample plan ID,Sample plan name,Imported TestPoint ID,Sample Plan Description,TestPointId,TestMethodId,Test type,TestMethodVersion,LocationId,Primary level 1,Facility level 2,Facility level 3,Facility level 4,Facility level 5,Test point name,Test point description,Result taken by ID,Result taken by name,CreatedDate,Result date and time,Result Status,Result Value,P Value,F Value,IsEdited,IsRetest,Is3MSwab,Comment Result,Chemicals,LastEditDate,LastEditedBy";
        public const string SpNameTestResult = "GetTestResultsToExport";
        public const string SpNameArchiveTestResult = "GetArchiveTestResults";
        #endregion

    }
}
