using Torrador.Healthcare.Spark.Data.StringTranslation;
using System.Collections.Generic;

namespace Torrador.Healthcare.Spark.Business.LanguageTransalation
{
    /// <summary>
    /// contract to translate reports based on locale
    /// </summary>
    public interface ILanguageTranslator
    {
        /// <summary>
        /// The PDF implementation returns one entry and the CSV implementation returns none.
        /// </summary>
        List<ReportEntityForLocale> GetTranslatedReportInLocale(TranslateStringRequest pobjTranslateStringRequest);
    }
}
