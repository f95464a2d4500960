using Torrador.Healthcare.Spark.Data.StringTranslation;
using System.Collections.Generic;

namespace Torrador.Healthcare.Spark.Business.LanguageTransalation
{
    /// <summary>
    /// class to contain all methods to translate csv reports based on locale
    /// </summary>
    public class LanguageTranslationCsvReport : LangaugeTranslationBaseObject, ILanguageTranslator
    {
        /// <summary>
        /// method to translate csv reports based on locale
        /// </summary>
        /// <param name="pobjTranslateStringRequest"></param>
        /// <returns></returns>
        public List<ReportEntityForLocale> GetTranslatedReportInLocale(TranslateStringRequest pobjTranslateStringRequest)
        {
            // Always an empty list. The request is not read and no resource file is opened.
            List<ReportEntityForLocale> objReportEntityForLocale = new List<ReportEntityForLocale>();

            return objReportEntityForLocale;
           
        }
    }
}
