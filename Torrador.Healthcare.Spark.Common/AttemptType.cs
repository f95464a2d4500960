namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Kind of a failed attempt (FailedLoginAttempts.AttemptType): a failed log-on or a failed
    /// forgot-password answer (the data layer counts them by these values).
    /// </summary>
    public enum AttemptType
    {
        /// <summary>
        /// A failed log-on.
        /// </summary>
        Fail = 1,

        /// <summary>
        /// A failed forgot-password attempt.
        /// </summary>
        Forgot = 2
    }
}
