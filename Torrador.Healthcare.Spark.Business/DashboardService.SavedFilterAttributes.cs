/*
 * Turns a saved report filter into an ordered list of label/value pairs for display, where every
 * label and most fixed values come from localized messages. The filter's id strings are parsed and
 * matched against lookup lists that the caller passes in (testers, test types, sample plans,
 * locations and parameters), and the matched names are joined with ", ". Time period, retest flag
 * and result codes map to fixed message texts. The caller also supplies the date format used for
 * the date range.
 */
#region

using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common.Constant;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Implements Interface IDashboardService.
    /// </summary>
    public partial class DashboardService : IDashboardService
    {
        /// <summary>
        /// Entries appear in a fixed order. Time period and retest are always added, and every
        /// other entry is added only when its field is set; an id field counts as unset only when
        /// it equals the empty string.
        /// </summary>
        internal List<KeyValuePair<string, string>> FillAttributes(ReportFilterMaster reportFilter, DashboardFilter dashboardFilter, string DateFormat, List<TestMethodMaster> testTypes, List<TestPlanMaster> samplePlans, List<LocationMaster> locations, List<KeyValuePair<KeyValuePair<int, int>, string>> parameters, List<KeyValuePair<int, string>> testers)
        {
            List<KeyValuePair<string, string>> filterListAttrbutes = new List<KeyValuePair<string, string>>();
            string val = "";
            // A code outside 1–5 leaves val empty, and the time-period entry is still added with
            // that empty value.
            switch (reportFilter.TimePeriod)
            {
                case 5:
                    val = Messages.FiterSave_DateRange;
                    break;

                case 1:
                    val = Messages.FilterSave_24Hours;
                    break;

                case 3:
                    val = Messages.FiterSave_30Days;
                    break;

                case 4:
                    val = Messages.FiterSave_60Days;
                    break;

                case 2:
                    val = Messages.FiterSave_7Days;
                    break;
            }
            filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_TimePeriod, val));
            // The date-range entry needs both dates; each is formatted with the caller's
            // DateFormat and joined by the localized "to" word.
            if (reportFilter.StartDate.HasValue)
            {
                if (reportFilter.EndDate.HasValue)
                {
                    val = reportFilter.StartDate.Value.ToString(DateFormat) + " " + Messages.FiterSave_to + " " + reportFilter.EndDate.Value.ToString(DateFormat);

                    filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_DateRange, val));
                }
            }

            //IncludeRetest
            val = reportFilter.IncludeRetest ? Messages.FiterSave_Yes : Messages.FiterSave_No;
            filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_IncludeRetest, val));

            //Testers
            if (reportFilter.Testers != "")
            {
                // With an empty tester lookup, the Testers entry is left out entirely even when
                // ids are saved. Saved ids with no match are dropped, and names follow the lookup
                // list's order, not the saved order.
                if (testers.Any())
                {
                    // Surrounding spaces in a token are accepted, but an empty token such as in
                    // "3,,4" makes Convert.ToInt32 throw FormatException.
                    List<int> testerIds = reportFilter.Testers.Split(',').Select(y => Convert.ToInt32(y)).ToList();
                    val = string.Join(", ", testers.Where(y => testerIds.Contains(y.Key)).Select(y => y.Value).ToArray());
                    filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_Testers, val));
                }
            }

            //TestTypes
            if (reportFilter.TestTypes != "")
            {
                List<int> testTypeIds = reportFilter.TestTypes.Split(',').Select(y => Convert.ToInt32(y)).ToList();
                // Saved test type ids are one-based, so a method with TestType 0 matches saved id
                // 1. "All" is chosen by comparing counts only: three saved ids against three
                // lookup entries gives "All".
                val = testTypeIds.Count == testTypes.Count ? Messages.FiterSave_All :
                    string.Join(", ", testTypes.Where(y => testTypeIds.Contains(y.TestType + 1)).Select(y => y.TestMethodName).ToArray());
                filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_TestTypes, val));
            }

            //Result Range
            if (reportFilter.ResultValueMax != null || reportFilter.ResultValueMin != null)
            {
                // Both bounds give "2 to 10", only a maximum gives "<10", and only a minimum gives
                // ">2". The cast to long drops any fractional part, so 2.7 shows as 2.
                if (reportFilter.ResultValueMin != null && reportFilter.ResultValueMax != null)
                {
                    val = ((long)reportFilter.ResultValueMin).ToString() + " " + Messages.FiterSave_to + " " + ((long)reportFilter.ResultValueMax).ToString();
                }
                else if (reportFilter.ResultValueMax != null && reportFilter.ResultValueMin == null)
                {
                    val = "<" + ((long)reportFilter.ResultValueMax).ToString();
                }
                else if (reportFilter.ResultValueMax == null && reportFilter.ResultValueMin != null)
                {
                    val = ">" + ((long)reportFilter.ResultValueMin).ToString();
                }

                filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_ResultRange, val));
            }

            //SamplePlans
            if (reportFilter.SamplePlans != "")
            {
                List<int> samplePlanIds = reportFilter.SamplePlans.Split(',').Select(y => Convert.ToInt32(y)).ToList();
                val = string.Join(", ", samplePlans.Where(y => samplePlanIds.Contains(y.TestPlanId)).Select(y => y.TestPlanName).ToArray());
                filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_SamplePlans, val));
            }

            //Locations
            if (reportFilter.Locations != "")
            {
                List<int> locationIds = reportFilter.Locations.Split(',').Select(y => Convert.ToInt32(y)).ToList();
                val = string.Join(", ", locations.Where(y => locationIds.Contains(y.LocationId)).Select(y => y.LocationName).ToArray());

                filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_Locations, val));
            }

            //Parameters
            if (reportFilter.Parameters != "")
            {
                // Parameters are separated by '|' rather than commas, and each token becomes a
                // ParameterDetail's CompositeId. A lookup entry matches when its (category,
                // parameter) key equals that detail's CategoryId and ParameterId.
                List<ParameterDetail> reportParameterList = reportFilter.Parameters.Split('|').Select(y => new ParameterDetail { CompositeId = y }).ToList();
                val = string.Join(", ", parameters.Where(y => reportParameterList.Any(z => y.Key.Key == z.CategoryId && y.Key.Value == z.ParameterId)).Select(y => y.Value).ToArray());
                filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_Parameters, val));
            }

            //ResultFilter
            if (reportFilter.AdditionalResultFilter != "")
            {
                // Only the adjusted pass, fail and caution codes add text; any other code that
                // parses is ignored. A non-numeric token throws here.
                List<short> filters = reportFilter.AdditionalResultFilter.Split(',').Select(y => Convert.ToInt16(y)).ToList();
                List<string> additionalResultFilter = new List<string>();
                if (filters.Contains((short)ResultCategory.AdjustedPass))
                {
                    additionalResultFilter.Add(Messages.FiterSave_Pass);
                }

                if (filters.Contains((short)ResultCategory.AdjustedFail))
                {
                    additionalResultFilter.Add(Messages.FiterSave_Fail);
                }

                if (filters.Contains((short)ResultCategory.AdjustedCaution))
                {
                    additionalResultFilter.Add(Messages.FiterSave_Caution);
                }
                // "All" is shown only when all three categories are present. Otherwise the names
                // appear in the order Pass, Fail, Caution, for example "Pass, Caution".
                val = additionalResultFilter.Count == 3 ? Messages.FiterSave_All : string.Join(", ", additionalResultFilter.ToArray());
                filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_Result, val));
            }

            // This is a single indicator, separate from the additional result codes above; ALL and
            // DEFAULT add no entry.
            if (reportFilter.ResultFilter != (short)ResultIndicator.ALL && reportFilter.ResultFilter != (short)ResultIndicator.DEFAULT)
            {
                //Reading from Existing Values
                if (reportFilter.ResultFilter == (short)ResultIndicator.CAUTION)
                {
                    val = Messages.FiterSave_Caution;
                }
                if (reportFilter.ResultFilter == (short)ResultIndicator.FAIL)
                {
                    val = Messages.FiterSave_Fail;
                }
                if (reportFilter.ResultFilter == (short)ResultIndicator.PASS)
                {
                    val = Messages.FiterSave_Pass;
                }

                filterListAttrbutes.Add(new KeyValuePair<string, string>(Messages.FiterSave_FilteredBy, val));
            }

            // The caller receives a new list on each call, holding at least the time-period and
            // retest entries.
            return filterListAttrbutes;
        }
    }
}
