/*
 * Links a numeric user id to that user's preferred locale string.
 */
namespace Torrador.Healthcare.Spark.Data.StringTranslation
{
    public class UserPreferenceLocale
    {
        public int UserId { get; set; }
        public string PreferredLocale { get; set; }
    }
}
