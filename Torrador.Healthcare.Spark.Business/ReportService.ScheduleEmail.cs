/*
 * Sends a schedule's report by email to each of its listed recipients. For each recipient it looks
 * up the user, skips unusable accounts, and checks whether the schedule is due in that recipient's
 * time zone. When it is due, it builds a report filter from the saved one and fills in test types
 * and sample plans when none or all were chosen. It then hands everything to
 * ScheduleEmailDispatchReport. The saved reportFilter is shared and changed across recipients, so
 * its end date is put back at the start of every pass.
 */
using FileHelpers;
using Torrador.Healthcare.Spark.Common.Logging;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Data.Masters;
using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using System.ServiceModel;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// class for report service
    /// </summary>
    /// 
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// RecipientsId must be a comma-separated list of integer user ids and CreatedBy must be a
        /// user id. Any failure inside the try, such as a non-numeric id, is caught below and stops
        /// the remaining recipients.
        /// </summary>
        private bool EmailScheduleFiles(ScheduleDefinitionMaster schedule, OrganizationConfiguration orgConfig, ReportFilterMaster reportFilter, string creatorTz, Logger logManager)
        {
            User userData = new User();

            bool isSend = false;
            DateTime timeInUserTZ = new DateTime();
            UserMaster usermaster = new UserMaster();
            logManager.Log(Category.Information, string.Format("EmailScheduleFiles starts schedule id - {0}.", schedule.ScheduleId));

            try
            {
                // The categories are fetched once per schedule and passed unchanged to every
                // recipient's dispatch.
                List<OrganizationCategoryMaster> categories = new Report().GetOrganizationCategories(schedule.OrganizationId);

                // An empty RecipientsId splits into one empty string, which Convert.ToInt32
                // rejects, so no recipient is processed.
                var recipientList = schedule.RecipientsId.Split(',').ToList<string>();

                string XUserId = schedule.CreatedBy.ToString(); // Gets Last edited UserId.
                string XUserName;
                string XLastName;
                DateTime? savedEndDate = reportFilter.EndDate;

                foreach (var item in recipientList)
                {
                    // Each recipient's report starts from the saved end date, not the one an earlier
                    // recipient's report moved on below.
                    reportFilter.EndDate = savedEndDate;
                    // The last editor's details are expected as "first|last". A value without '|'
                    // makes the second index throw, which ends the loop through the catch.
                    usermaster = userData.GetEmailByUserId(Convert.ToInt32(item));
                    //Get user Name who last modified scheduler for e-mail template.
                    var getUserInfo = userData.GetUserDetailsByLastEditedFirstName(Convert.ToInt32(XUserId));
                    //Spliting string by username and its last name.
                    string[] XUserInfo = getUserInfo.Split('|');
                    //Here assigning the username into a variable called XUserName.
                    XUserName = XUserInfo[0];
                    //Here assigning the last name into a variable called XLastName.
                    XLastName = XUserInfo[1];

                    // Inactive, deleted and locked users are skipped without being logged.
                    if (usermaster.Status != (byte)Common.UserStatus.Inactive && usermaster.Status != (byte)Common.UserStatus.Deleted && usermaster.Status != (byte)Common.UserStatus.Locked)
                    {
                        // The recipient's primary location decides the time zone, so one schedule
                        // can be due for some recipients and not for others.
                        string timeZone = CommonFunctions.GetUserPrimaryLocationTimeZone(schedule.OrganizationId, Convert.ToInt32(item));

                        // The time computed in the recipient's zone is kept and passed on to the
                        // dispatch.
                        if (ScheduleToBeExecuted(schedule, timeZone, out timeInUserTZ))
                        {
                            //cast reportFilter to DashboardFilter
                            var collectiveFilter = ExtractReportFilter(reportFilter, creatorTz, false);
                            // The chosen test types are expanded to the ids used by the sample
                            // plan grid, and these replace the filter's array.
                            List<int> AllTestTypes = FetchTotalTestTypes.GetTestTypeIdsForSamplePlanGrid(collectiveFilter.Filter.TestTypeArray, collectiveFilter.Filter.OrganizationId);
                            collectiveFilter.Filter.TestTypeArray = AllTestTypes.ToArray();

                            // The dates are compared as strings in the organization's date format,
                            // so the time of day is ignored. reportFilter is shifted first, and the
                            // Filter end takes the same value: an end of the 10th gives 11th for
                            // both. reportFilter is shared across the loop, so its end date is set
                            // back to the saved one for each recipient above.
                            if (Convert.ToDateTime(reportFilter.EndDate).ToString(orgConfig.DateFormat) == DateTime.Now.ToString(orgConfig.DateFormat))
                            {
                                reportFilter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                                collectiveFilter.Filter.EndDate = reportFilter.EndDate;
                            }


                            //If Test type array is empty fetch from database.
                            if (collectiveFilter.Filter.TestTypeArray == null || collectiveFilter.Filter.TestTypeArray.Length == 0 || collectiveFilter.Filter.SelectdAllTestTypes)
                            {
                                // This block rebuilds the test type list when none are set or the
                                // "all" flag is on. It replaces whatever was expanded above.
                                List<int> testTypeIds = new List<int>();
                                List<int> locationPlantIds = new List<int>();
                                // Without a location filter an empty list is passed, so the
                                // lookups are not narrowed by location.
                                if (collectiveFilter.Filter.LocationPlantArray != null && collectiveFilter.Filter.LocationPlantArray.Length > 0)
                                {
                                    locationPlantIds = collectiveFilter.Filter.LocationPlantArray.ToList();
                                }
                                CustomParameter cusparam = new CustomParameter();
                                List<OrganizationTestMethodMasterModel> allTestMethods = new List<OrganizationTestMethodMasterModel>();
                                allTestMethods = cusparam.GetAllTestTypes(reportFilter.OrganizationId, locationPlantIds);
                                // The start defaults to today. The end covers its whole day: an
                                // end of the 11th at 00:00 becomes the 11th at 23:59:59, and a
                                // missing end becomes today at 23:59:59.
                                var testTypeListResult = cusparam.GetResultTestTypes(reportFilter.OrganizationId, locationPlantIds, reportFilter.CreatedBy, (!collectiveFilter.Filter.StartDate.HasValue ? DateTime.Today : collectiveFilter.Filter.StartDate), (collectiveFilter.Filter.EndDate.HasValue ? (collectiveFilter.Filter.EndDate.Value.AddDays(1).AddSeconds(-1)) : ((DateTime.Today.AddDays(1)).AddSeconds(-1))));

                                // Selected, non-deleted named methods are de-duplicated by name,
                                // ignoring case, keeping the first. Types that have results are
                                // appended, and the set is de-duplicated again by name, so a
                                // configured method wins over a result type with the same name but
                                // another id. The seven listed names then sort first in the given
                                // order, and the others follow in their existing order.
                                var filteredAllTestTypes = allTestMethods.Where(x => x.TestMethodSelected && x.TestMethodDeleted != true).ToList()
                                .Where(p => p.TestMethodName != null).GroupBy(p => p.TestMethodName, StringComparer.InvariantCultureIgnoreCase)
                                .Select(grp => grp.FirstOrDefault()).ToList()
                                .Select(x => new KeyValuePair<int, string>((int)x.TestMethodId, x.TestMethodName)).ToList()
                                .Union(testTypeListResult.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).ToList())
                                .Where(p => p.Value != null).GroupBy(p => p.Value, StringComparer.InvariantCultureIgnoreCase)
                                .Select(grp => grp.FirstOrDefault()).ToList()
                                .OrderByDescending(x => x.Value.ToUpper() == "Visual inspection".ToUpper())
                                .ThenByDescending(x => x.Value.ToUpper() == "UXL 100 (Surface ATP)".ToUpper())
                                .ThenByDescending(x => x.Value.ToUpper() == "AQF 100 (Water free ATP)".ToUpper())
                                .ThenByDescending(x => x.Value.ToUpper() == "AQT 200 (Water total ATP)".ToUpper())
                                .ThenByDescending(x => x.Value.ToUpper() == "pH".ToUpper())
                                .ThenByDescending(x => x.Value.ToUpper() == "Temperature".ToUpper())
                                .ThenByDescending(x => x.Value.ToUpper() == "Allergens".ToUpper());

                                foreach (var testType in filteredAllTestTypes)
                                {
                                    testTypeIds.Add(testType.Key);
                                }

                                // The order set above becomes the array order and the order of the
                                // comma-joined string saved back on reportFilter.
                                collectiveFilter.Filter.TestTypeArray = testTypeIds.ToArray();

                                reportFilter.TestTypes = string.Join(",", collectiveFilter.Filter.TestTypeArray);

                                // Sample plans are loaded only when the array is null. An empty
                                // array is left as it is.
                                if (collectiveFilter.Filter.SamplePlanArray == null)
                                {
                                    var samplePlanQueryModel = new Data.Dashboard();
                                    collectiveFilter.Filter.SamplePlanArray = samplePlanQueryModel.GetActiveSamplePlantNameList(reportFilter.OrganizationId, reportFilter.CreatedBy, collectiveFilter.Filter.LocationPlantArray).Select(x => x.Key).ToArray();
                                    // Stored on reportFilter as well, so later recipients reuse
                                    // this list instead of loading it again.
                                    reportFilter.SamplePlans = String.Join(",", collectiveFilter.Filter.SamplePlanArray);
                                }
                                if (Convert.ToDateTime(reportFilter.EndDate).ToString(orgConfig.DateFormat) == DateTime.Now.ToString(orgConfig.DateFormat))
                                {
                                    reportFilter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                                    collectiveFilter.Filter.EndDate = reportFilter.EndDate.Value.AddDays(1);
                                }

                                // Only recipients whose test types were rebuilt get this log line.
                                logManager.Log(Category.Information, string.Format("EmailScheduleFiles schedule executing for user - {0}.", item));
                            }

                            // The dispatch gets the recipient's address, the last editor's names
                            // and both the changed reportFilter and the built filters.
                            ScheduleEmailDispatchReport(usermaster.Email, XUserName, XLastName, orgConfig.DateFormat, schedule, reportFilter, orgConfig, categories, logManager, timeInUserTZ, collectiveFilter.AdditionalFilter, collectiveFilter.Filter, creatorTz);
                        }

                        // Written once for every active recipient, whether or not the schedule was
                        // due for them.
                        logManager.Log(Category.Information, string.Format("EmailScheduleFiles ends schedule id - {0}.", schedule.ScheduleId));
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                logManager.Log(Category.Error, string.Format("EmailScheduleFiles schedule id - {0} Exception - {1}", schedule.ScheduleId, ex.StackTrace));
            }


            return isSend;
        }
    }
}
