namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The kinds of failed attempt counted for a user (FailedLoginAttempts.AttemptType).
    /// </summary>
    public enum Attempt
    {
        /// <summary>
        /// A failed forgot-password attempt.
        /// </summary>
        Forgot = 2
    }
}
