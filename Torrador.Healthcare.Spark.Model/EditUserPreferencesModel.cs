namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// The user preferences form: name, pin, language and the secret question with its answer.
    /// </summary>
    public class EditUserPreferencesModel
    {
        /// <summary>Gets or sets the first name.</summary>
        public string FirstName { get; set; }

        /// <summary>Gets or sets the last name.</summary>
        public string LastName { get; set; }

        /// <summary>Gets or sets the pin.</summary>
        public int? Pin { get; set; }

        /// <summary>Gets or sets the language (a LanguagePreference value).</summary>
        public int LanguagePreference { get; set; }

        /// <summary>Gets or sets the time zone.</summary>
        public int TimeZone { get; set; }

        /// <summary>Gets or sets the secret question (a PasswordRecoveryQuestion value).</summary>
        public short? SecretQuestion { get; set; }

        /// <summary>Gets or sets the answer to the secret question.</summary>
        public string AnswerToSecretQuestion { get; set; }
    }
}
