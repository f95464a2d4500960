namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The preferences of a user.
    /// </summary>
    public class UserPreferencesMasterModel
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the preferred language.
        /// </summary>
        public string PreferredLocale { get; set; }

        /// <summary>
        /// Gets or sets the secret question.
        /// </summary>
        public short? SecretQuestion { get; set; }

        /// <summary>
        /// Gets or sets the secret answer.
        /// </summary>
        public string SecretAnswer { get; set; }

        /// <summary>
        /// Gets or sets the device PIN.
        /// </summary>
        public int? Pin { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the preferences.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the preferences.
        /// </summary>
        public int? LastEditedBy { get; set; }

        /// <summary>
        /// Gets or sets the last edit date.
        /// </summary>
        public DateTime? LastEditDate { get; set; }
    }
}
