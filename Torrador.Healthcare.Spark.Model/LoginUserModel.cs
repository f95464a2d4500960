namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The credentials of a log-on request.
    /// </summary>
    public class LoginUserModel
    {
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the kind of request.
        /// </summary>
        public short RequestType { get; set; }
    }
}
