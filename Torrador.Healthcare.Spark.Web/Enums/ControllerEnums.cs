using Torrador.Healthcare.Spark.Common;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// The dashboard's time filter (DashboardFilter.TimePeriod; UserService reads 1 to 4).
    /// </summary>
    public enum TimeFilterType
    {
        Day = 1,
        Week = 2,
        Month = 3,
        TwoMonth = 4,
        Range = 5
    }

    /// <summary>
    /// Result of a test as the report grids show it (values as Common.TestResult).
    /// </summary>
    public enum ResultStatus
    {
        Undefined = (int)TestResult.Undefined,
        Pass = (int)TestResult.Pass,
        Caution = (int)TestResult.Caution,
        Fail = (int)TestResult.Fail
    }

    /// <summary>
    /// The report date selection of a saved report that uses its own dates.
    /// </summary>
    public enum ReportDateSelection
    {
        Custom = (int)Common.ReportDateSelection.DateRange
    }

    /// <summary>
    /// The report date grouping that averages over a period (Common.DateGroupBy.AverageByDate).
    /// </summary>
    public enum ReportDateGroupBy
    {
        DateGroupPeriod = (int)Common.DateGroupBy.AverageByDate
    }

    /// <summary>
    /// What a report request does with the report.
    /// </summary>
    public enum ReportOperations
    {
        Print = 1
    }

    /// <summary>
    /// Result thresholds shown as text, not numbers (Common.ThresholdTypeDisplay.PassFail).
    /// </summary>
    public enum ThresholdTypeText
    {
        Text = (int)ThresholdTypeDisplay.PassFail
    }

    /// <summary>
    /// What a schedule belongs to (values as Common.ScheduleSourceType).
    /// </summary>
    public enum SourceType
    {
        Report = (int)ScheduleSourceType.Report
    }

    /// <summary>
    /// The sample plan status filter that shows every plan.
    /// </summary>
    public enum FilterRecords
    {
        All = 0
    }

    /// <summary>
    /// Roles a sample plan's users are filtered by (values as Common.RoleId).
    /// </summary>
    public enum RoleEnum
    {
        Administrator = (int)RoleId.Administrator,
        LabSupervisor = (int)RoleId.Supervisor,
        Coordinator = (int)RoleId.Technician
    }

    /// <summary>
    /// Location change state (LocationModel.State; values as Common.LocationState).
    /// </summary>
    public enum State
    {
        Deleted = (int)LocationState.Delete
    }

    /// <summary>
    /// Test point status (values as Common.TestPointStatus).
    /// </summary>
    public enum TestpointStatus
    {
        Active = (int)TestPointStatus.Active
    }

    /// <summary>
    /// The organization's number format that writes a decimal comma (Common.NumberFormat.EU).
    /// </summary>
    public enum NumberFormatOptions
    {
        CommaDecimal = (int)NumberFormat.EU
    }

    /// <summary>
    /// Steps of the organization set-up wizard (the numbers CommonFunctions.RedirectToStep
    /// switches on).
    /// </summary>
    public enum WizardStep
    {
        AddTestPoint = 7
    }

    /// <summary>
    /// The logging policy of an action's exceptions.
    /// </summary>
    public enum ExceptionPolicyName
    {
        TestPointServiceExceptions
    }

    /// <summary>
    /// Session keys of the report pages.
    /// </summary>
    public static class SessionTokens
    {
        /// <summary>
        /// The logged-in user.
        /// </summary>
        public const string LoggedInUser = Constants.LoggedInUser;

        /// <summary>
        /// The report definition being built.
        /// </summary>
        public const string ReportDefinitionDetails = "ReportDefinitionDetails";
    }
}
