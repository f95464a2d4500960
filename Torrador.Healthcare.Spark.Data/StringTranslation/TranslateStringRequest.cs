/*
 * Describes a request for translated report strings. Locale defaults to en-us and RequestedFrom
 * defaults to None, so a request built without setting them still carries usable values.
 */
namespace Torrador.Healthcare.Spark.Data.StringTranslation
{
    public class TranslateStringRequest
    {
        private string mstrLocale = "en-us";
        public string Locale { get { return mstrLocale; } set { mstrLocale = value; } }
        public string UserId { get; set; }
        public string ReportId { get; set; }
        private RequestedFrom menumRequestefFrom = RequestedFrom.None;
        public RequestedFrom RequestedFrom { get { return menumRequestefFrom; } set { menumRequestefFrom = value; } }
    }
}
