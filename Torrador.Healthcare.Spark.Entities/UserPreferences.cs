/*
 * Holds one user's preferences, keyed by UserId: preferred locale, an optional secret question
 * with its answer, and created and last-edit stamps.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class UserPreferences
    {
        public int UserId { get; set; }
        public string PreferredLocale { get; set; }
        /// <summary>
        /// Nullable, so a preferences row can have no question.
        /// </summary>
        public Nullable<short> SecretQuestion { get; set; }
        public string SecretAnswer { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
    }
}
