namespace Torrador.Healthcare.Spark.Business
{
    using Torrador.Healthcare.Spark.Common;

    /// <summary>
    /// What a log-on request names: the log-on details, a luminometer serial number, or a user name or e-mail.
    /// </summary>
    public enum UserLoginRequestType
    {
        /// <summary>
        /// User name and password.
        /// </summary>
        LoginInformation = 1,

        /// <summary>
        /// A luminometer serial number.
        /// </summary>
        LuminometerSerialNumber = 2,

        /// <summary>
        /// A user name or e-mail address.
        /// </summary>
        UserNameOrEmail = 3
    }
}
