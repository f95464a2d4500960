/*
 * Lists the fields of a sample plan result record. Each field carries a human-readable label in
 * its Description attribute.
 */
using System.ComponentModel;

namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// No value is explicit, so the members run from 0 (SamplePlanNumber) to 30
    /// (CalibrationFailureBoolean) in declaration order. Inserting or reordering a member changes
    /// the number of every member after it, while the Description labels stay with their members.
    /// </summary>
    public enum SamplePlanResult
    {
        [Description("Sample Plan Number")]
        SamplePlanNumber,
        [Description("Result Set Number")]
        ResultSetNumber,
        [Description("Test Point Number")]
        TestPointNumber,
        [Description("Test Point Name")]
        TestPointName,
        [Description("Test Point Order")]
        TestPointOrder,
        [Description("Pass Level")]
        PassLevel,
        [Description("Fail Level")]
        FailLevel,
        /// <summary>
        /// SwabName follows the expected swab type here, and SwabName2 follows the used swab type
        /// further down. The distinct labels "Swab Name" and "Swab Name2" keep the two apart.
        /// </summary>
        [Description("Expected Swab Type Number")]
        ExpectedSwabTypeNumber,
        [Description("Swab Name")]
        SwabName,
        [Description("Tool Number")]
        ToolNumber,
        [Description("Tool Name")]
        ToolName,
        [Description("Chemical Number")]
        ChemicalNumber,
        [Description("Chemical Name")]
        ChemicalName,
        [Description("Cleaning Method Number")]
        CleaningMethodNumber,
        [Description("Cleaning Method Name")]
        CleaningMethodName,
        [Description("Plant Number")]
        PlantNumber,
        [Description("Plant Name")]
        PlantName,
        [Description("Dept Number")]
        DeptNumber,
        [Description("Dept Name")]
        DeptName,
        [Description("Owner Number")]
        OwnerNumber,
        [Description("Owner Name")]
        OwnerName,
        [Description("Timestamp")]
        Timestamp,
        [Description("Result")]
        Result,
        [Description("Temperature")]
        Temperature,
        [Description("Used Swab Type Number")]
        UsedSwabTypeNumber,
        [Description("Swab Name2")]
        SwabName2,
        [Description("User Number")]
        UserNumber,
        [Description("User Name")]
        UserName,
        [Description("User Initials")]
        UserInitials,
        [Description("Test Status")]
        TestStatus,
        [Description("Calibration Failure Boolean")]
        CalibrationFailureBoolean
    }
}
