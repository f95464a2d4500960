/*
 * Builds a ReportEntityForLocale of report label strings for one locale from .resx files. It reads
 * the LocalePath app setting as the folder and opens the index file Resources-Locale.resx in it.
 * GetResxFileBasedOnLocale looks up the locale as a key in that index, and the value found is the
 * name of the locale's own .resx file in the same folder. That file is opened and each label is
 * read by a fixed key into its property. The index set is closed before the locale set is opened.
 */
using Torrador.Healthcare.Spark.Data.StringTranslation;
using System;
using System.Configuration;
using System.Linq;
using System.Resources;
using System.Text;

namespace Torrador.Healthcare.Spark.Business.LanguageTransalation
{
    /// <summary>
    /// class to contain all base methods for language translation
    /// </summary>
    public abstract class LangaugeTranslationBaseObject
    {
        /// <summary>
        /// method to load  all reportsting from resx file based on key
        /// </summary>
        /// <param name="locale"></param>
        /// <returns></returns>
        public virtual ReportEntityForLocale LoadResxFileBasedOnKey(string locale)
        {
            // A new entity is built on every call. Labels are read from disk each time, with no
            // caching across calls.
            ReportEntityForLocale objReportEntityForLocale = new ReportEntityForLocale();
            
            // AppSettings yields null when LocalePath is missing. Path.Combine then receives null
            // and throws.
            string strResxFilePath = Convert.ToString(ConfigurationManager.AppSettings["LocalePath"]);

            // The index file name is fixed; only its folder comes from configuration.
            string strResxFilename = System.IO.Path.Combine(strResxFilePath,"Resources-Locale.resx");
            // The locale lookup must succeed before any label is read. If it fails, no entity is
            // returned at all.
            string strLocaleResxFileToBeopened = GetResxFileBasedOnLocale(strResxFilename, locale);

            

            // The file name from the index is combined with the same folder, so every locale file
            // must sit beside the index.
            using (System.Resources.ResXResourceSet objResxFile = new ResXResourceSet(System.IO.Path.Combine(strResxFilePath,strLocaleResxFileToBeopened)))
            {
                
                // GetString without ignoreCase matches keys exactly, including case. A key absent
                // from the file returns null, and Convert.ToString passes a null string through,
                // so that property stays null rather than empty.
                objReportEntityForLocale.DateRangeLocale = Convert.ToString(objResxFile.GetString("DateRange_Pdf"));
                objReportEntityForLocale.ReportDetailsLocale = Convert.ToString(objResxFile.GetString("ReportDetails_Pdf"));
                objReportEntityForLocale.LocationsFacilityLocale = Convert.ToString(objResxFile.GetString("LocationsFacility_Pdf"));
                objReportEntityForLocale.CreatedByLocale = Convert.ToString(objResxFile.GetString("CreatedBy_Pdf"));
                objReportEntityForLocale.SamplePlansLocale = Convert.ToString(objResxFile.GetString("SamplePlans_Pdf"));
                objReportEntityForLocale.TestTypesLocale = Convert.ToString(objResxFile.GetString("TestTypes_Pdf"));
                objReportEntityForLocale.UsersLocale = Convert.ToString(objResxFile.GetString("Users_Pdf"));
                objReportEntityForLocale.CleaningChemicalsLocale = Convert.ToString(objResxFile.GetString("CleaningChemicals_Pdf"));
                objReportEntityForLocale.ResultsLocale = Convert.ToString(objResxFile.GetString("Results_Pdf"));
                objReportEntityForLocale.ResultRangeLocale = Convert.ToString(objResxFile.GetString("ResultRange_Pdf"));
                objReportEntityForLocale.TestLocale = Convert.ToString(objResxFile.GetString("Test_Pdf"));
                objReportEntityForLocale.ResultOverviewLocale = Convert.ToString(objResxFile.GetString("ResultOverview_Pdf"));

                // The Pass, Fail, Caution and Undefined labels follow the same exact-key rule as
                // the rest.
                objReportEntityForLocale.PassLocale = Convert.ToString(objResxFile.GetString("Pass_Pdf"));
                objReportEntityForLocale.FailLocale = Convert.ToString(objResxFile.GetString("Fail_Pdf"));
                objReportEntityForLocale.CautionLocale = Convert.ToString(objResxFile.GetString("Caution_Pdf"));
                objReportEntityForLocale.UndefinedLocale = Convert.ToString(objResxFile.GetString("Undefined_Pdf"));

                objReportEntityForLocale.CreatedDateLocale = Convert.ToString(objResxFile.GetString("CreatedDate_Pdf"));
                // From this key on, the suffix is lowercase "_pdf". The resx entries must use that
                // exact case, or these properties come back null.
                objReportEntityForLocale.PassesLocale = Convert.ToString(objResxFile.GetString("Passes_pdf"));
                objReportEntityForLocale.CautionsLocale = Convert.ToString(objResxFile.GetString("Cautions_pdf"));
                objReportEntityForLocale.FailsLocale = Convert.ToString(objResxFile.GetString("Fails_pdf"));
                objReportEntityForLocale.ResultOverviewNoteLocale = Convert.ToString(objResxFile.GetString("ResultOverviewNote_pdf"));
                // Several property and key names share odd prefixes such as ROGrid, TFGrid, RLGrid
                // and RDLGrid. Each key string must match the resx entry exactly as written here.
                objReportEntityForLocale.ROGridTestLocale=Convert.ToString(objResxFile.GetString("ROGridTest_pdf"));
                objReportEntityForLocale.ROGridTotalsLocale = Convert.ToString(objResxFile.GetString("ROGridTotals_pdf"));
                objReportEntityForLocale.ROGridResultsLocale= Convert.ToString(objResxFile.GetString("ROGridResults_pdf"));
                objReportEntityForLocale.ROGRidPassRateLocale = Convert.ToString(objResxFile.GetString("ROGRidPassRate_pdf"));
                objReportEntityForLocale.TopFailuresTextLocale = Convert.ToString(objResxFile.GetString("TopFailuresText_pdf"));
                objReportEntityForLocale.TFGridTestPointLocale = Convert.ToString(objResxFile.GetString("TFGridTestPoint_pdf"));

                objReportEntityForLocale.TFGridFailsTestsLocale = Convert.ToString(objResxFile.GetString("TFGridFailsTests_pdf"));
                objReportEntityForLocale.TPGridFailRateLocale = Convert.ToString(objResxFile.GetString("TPGridFailRate_pdf"));
                objReportEntityForLocale.TrendsGraphMiniTextLocale = Convert.ToString(objResxFile.GetString("TrendsGraphMiniText_pdf"));
                objReportEntityForLocale.ResultRangeTextLocale = Convert.ToString(objResxFile.GetString("ResultRangeText_pdf"));
                objReportEntityForLocale.AverageResultLocale = Convert.ToString(objResxFile.GetString("AverageResult_pdf"));
                objReportEntityForLocale.RLGridTestPointLocale = Convert.ToString(objResxFile.GetString("RLGridTestPoint_pdf"));
                objReportEntityForLocale.RDLGridTestTypeLocale = Convert.ToString(objResxFile.GetString("RDLGridTestType_pdf"));
                // Property names and key names here are not always spelled alike, so each line,
                // not the property name, defines which resx entry fills it.
                objReportEntityForLocale.RLGridResultLoale = Convert.ToString(objResxFile.GetString("RLGridResult_pdf"));
                objReportEntityForLocale.RLGridDateLocale = Convert.ToString(objResxFile.GetString("RLGridDate_pdf"));
                objReportEntityForLocale.RLGridTimeLocale = Convert.ToString(objResxFile.GetString("RLGridTime_pdf"));
                objReportEntityForLocale.RLGridPassValueLocale = Convert.ToString(objResxFile.GetString("RLGridPassValue_pdf"));

                objReportEntityForLocale.RLGridFailValueLocale = Convert.ToString(objResxFile.GetString("RLGridFailValue_pdf"));
                objReportEntityForLocale.RLGridResultValueLocale = Convert.ToString(objResxFile.GetString("RLGridResultValue_pdf"));
                objReportEntityForLocale.RLGridRetestLocale = Convert.ToString(objResxFile.GetString("RLGridRetest_pdf"));
                objReportEntityForLocale.RLGridTakenByLocale= Convert.ToString(objResxFile.GetString("RLGridTakenBy_pdf"));
                objReportEntityForLocale.RLGridCommentLocale = Convert.ToString(objResxFile.GetString("RLGridComment_pdf"));
                objReportEntityForLocale.FailureTextLocale = Convert.ToString(objResxFile.GetString("FailureText_pdf"));

                objReportEntityForLocale.FailureDitributionLocale= Convert.ToString(objResxFile.GetString("FailureDitribution_pdf"));
                objReportEntityForLocale.DistributionGridTestsLocale = Convert.ToString(objResxFile.GetString("DistributionGridTests_pdf"));
                objReportEntityForLocale.DistributionGridTotalsLocale = Convert.ToString(objResxFile.GetString("DistributionGridTotals_pdf"));
                objReportEntityForLocale.DistributionGridResultLocale= Convert.ToString(objResxFile.GetString("DistributionGridResult_pdf"));
                objReportEntityForLocale.DistributionGridFailRateLocale = Convert.ToString(objResxFile.GetString("DistributionGridFailRate_pdf"));
                objReportEntityForLocale.DistributionFailLegendLocale= Convert.ToString(objResxFile.GetString("DistributionFailLegend_pdf"));
                objReportEntityForLocale.FailureOtherLegendLocale= Convert.ToString(objResxFile.GetString("FailureOtherLegend_pdf"));
                objReportEntityForLocale.FailureGraphResultsLocale= Convert.ToString(objResxFile.GetString("FailureGraphResults_pdf"));

                objReportEntityForLocale.FailureGridFailRateLocale= Convert.ToString(objResxFile.GetString("FailureGridFailRate_pdf"));
                objReportEntityForLocale.FailureGridFailTestLocale= Convert.ToString(objResxFile.GetString("FailureGridFailTest_pdf"));
                objReportEntityForLocale.FailureGridTestPointLocale= Convert.ToString(objResxFile.GetString("FailureGridTestPoint_pdf"));
            
                objReportEntityForLocale.FailureGridTestTypeLocale = Convert.ToString(objResxFile.GetString("FailureGridTestType_pdf"));
                objReportEntityForLocale.FailureGridSamplePlanLocale= Convert.ToString(objResxFile.GetString("FailureGridSamplePlan_pdf"));
                objReportEntityForLocale.FailureGridFailAverageLocale= Convert.ToString(objResxFile.GetString("FailureGridFailAverage_pdf"));


                objReportEntityForLocale.TrendHeaderLocale= Convert.ToString(objResxFile.GetString("TrendHeader_pdf"));
                objReportEntityForLocale.FirstTestPassTextLocale= Convert.ToString(objResxFile.GetString("FirstTestPassText_pdf"));
                objReportEntityForLocale.AverageATPResultLocale= Convert.ToString(objResxFile.GetString("AverageATPResult_pdf"));
            
                objReportEntityForLocale.FailureAllTestResultLocale = Convert.ToString(objResxFile.GetString("FailureAllTestResult_pdf"));
                // The last four keys switch back to the "_Pdf" suffix.
                objReportEntityForLocale.NoResultFailureLocale = Convert.ToString(objResxFile.GetString("NoResultFailure_Pdf"));
                objReportEntityForLocale.NoResultTrendLocale = Convert.ToString(objResxFile.GetString("NoResultTrend_Pdf"));
                objReportEntityForLocale.NoResultLocale = Convert.ToString(objResxFile.GetString("NoResult_Pdf"));
            }

            // All strings were copied into the entity inside the using block, so the entity stays
            // valid after the resource set is disposed.
            return objReportEntityForLocale;
        }

        /// <summary>
        /// Opens the index .resx and returns the string stored under the locale key. That value is
        /// treated as a file name by LoadResxFileBasedOnKey, so the index must map every supported
        /// locale to a file.
        /// </summary>
        private string GetResxFileBasedOnLocale(string fileName,string locale)
        {
            string strResxFile = string.Empty;

            using (System.Resources.ResXResourceSet objResxFile = new ResXResourceSet(fileName))
            {
                // ignoreCase is true, so "en-us" matches an index key stored as "en-US". A null
                // locale throws. An unknown locale returns null, and the later Path.Combine then
                // throws on it.
                strResxFile = objResxFile.GetString(locale, true);
            }


            // The index set is already closed here. Only the looked-up string leaves the method.
            return strResxFile;
        }
    }
}
