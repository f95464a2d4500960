namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// One line of the readiness report: a requirement, its outcome and the fix to recommend.
    /// </summary>
    public class VerificationResultData
    {
        /// <summary>
        /// Gets or sets the verification code, such as "HARDWARE_01" (Constants.VerificationCodes).
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the VerificationCategory name.
        /// </summary>
        public string Category { get; set; }

        public string Description { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public string ErrorMessage { get; set; }

        public string RecommendedSolution { get; set; }

        public string RecommendedSolutionInSummary { get; set; }

        /// <summary>
        /// Gets or sets whether the wizard repaired the requirement.
        /// </summary>
        public bool IsFixed { get; set; }
    }
}
