/*
 * Resolves the locale for a PDF report and returns its labels as a one-item list. For saved
 * reports, the locale stored with the report replaces the one on the request, and this overwrites
 * the caller's request object before the labels are loaded.
 */
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.StringTranslation;
using System.Collections.Generic;

namespace Torrador.Healthcare.Spark.Business.LanguageTransalation
{
    /// <summary>
    /// class to contain all methods to translate pdf reports based on locale
    /// </summary>
    public class LanguageTranslationPdfReport :LangaugeTranslationBaseObject, ILanguageTranslator
    {
        /// <summary>
        /// method to translate pdf reports based on locale
        /// </summary>
        /// <param name="pobjTranslateStringRequest"></param>
        /// <returns></returns>
        public List<ReportEntityForLocale> GetTranslatedReportInLocale(TranslateStringRequest pobjTranslateStringRequest)
        {
            Data.Report objReport = new Data.Report();

            // Only SavedReport changes the locale. Unknown and every other RequestedFrom value
            // keep the locale already set on the request.
            if (pobjTranslateStringRequest.RequestedFrom != RequestedFrom.Unknown)
            {
                if (pobjTranslateStringRequest.RequestedFrom == RequestedFrom.SavedReport)
                {
                    pobjTranslateStringRequest.Locale = objReport.GetLocaleFromReportFilterMaster(pobjTranslateStringRequest.UserId, pobjTranslateStringRequest.ReportId);
                }
               
            }

           

            List<ReportEntityForLocale> objReportsToBeMapped = new List<ReportEntityForLocale>();
            // The list always holds exactly one entity. Any failure in loading throws rather than
            // returning an empty list.
            ReportEntityForLocale objReportEntityForLocale = LoadResxFileBasedOnKey(pobjTranslateStringRequest.Locale);

            objReportsToBeMapped.Add(objReportEntityForLocale);

            return objReportsToBeMapped;

        }
    }
}
