namespace Torrador.Healthcare.Spark.Web.Enums
{
    /// <summary>
    /// Steps of the organization set-up wizard that the test type pages belong to (the numbers
    /// CommonFunctions.RedirectToStep switches on).
    /// </summary>
    public enum Steps
    {
        /// <summary>
        /// Variable set-up (test types and their variables).
        /// </summary>
        CustomParamters = 5,

        /// <summary>
        /// Variable set-up (cleaning variables).
        /// </summary>
        CleaningVariable = 5,

        /// <summary>
        /// Variable defaults.
        /// </summary>
        DefaultValues = 6
    }
}
