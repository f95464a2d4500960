namespace Torrador.Healthcare.Spark.Web.Enums
{
    /// <summary>
    /// How users log on (UserModel.ApplicationAuthenticationMode).
    /// </summary>
    public enum EnumAuthenticationMode
    {
        /// <summary>
        /// The application's own log-on (Common.AuthenticationMode.Forms).
        /// </summary>
        SPARK = 1
    }
}
