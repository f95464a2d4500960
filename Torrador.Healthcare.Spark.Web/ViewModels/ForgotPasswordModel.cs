namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// The forgot password form: the user's log-on name and the answer to the secret question.
    /// </summary>
    public class ForgotPasswordModel
    {
        /// <summary>Gets or sets the user name or e-mail.</summary>
        public string LoginName { get; set; }

        /// <summary>Gets or sets the secret question asked.</summary>
        public short? SecretQuestion { get; set; }

        /// <summary>Gets or sets the answer given.</summary>
        public string Answer { get; set; }
    }
}
