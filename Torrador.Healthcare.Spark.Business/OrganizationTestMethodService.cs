/*
 * Copies the default test method catalog into an organization's own test method records.
 * GetTestMethods reads the catalog through DefaultData. InsertDefaultTestMethodData turns each
 * catalog entry into an organization master row with one initial version row, then saves the whole
 * list in a single data-layer call. Failures are logged and reach service callers as a
 * FaultException carrying a message.
 */
using Torrador.Healthcare.Spark.Business.Resources;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Entities;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// OrganizationTestMethods Service class.
    /// </summary>
    public class OrganizationTestMethodService
    {
        /// <summary>
        /// The exception message.
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// Gets the test methods.
        /// </summary>
        /// <returns>Return list of test methods.</returns>
        public List<TestMethodMaster> GetTestMethods()
        {
            List<TestMethodMaster> lstTestMethods = new List<TestMethodMaster>();
            return new DefaultData().GetTestMethods();
        }

        /// <summary>
        /// To Insert default test method data.
        /// </summary>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="locationId">The location id.</param>
        public void InsertDefaultTestMethodData(int organizationId, int userId, int locationId)
        {
            DefaultData defaultData = new DefaultData();
            string serviceException = string.Empty;
            try
            {
                List<TestMethodMaster> lstTestMethods = GetTestMethods();
                List<OrganizationTestMethodMaster> lstOrgTestMethodsMaster = new List<OrganizationTestMethodMaster>();
                // New ids continue after the organization's highest existing id. With a maximum of
                // 3 and five catalog entries, the new rows get ids 4 through 8 in catalog order.
                short lastTestMethodId = defaultData.MaxTextMethodId(organizationId);
                OrganizationTestMethodMaster organizationMethodMaster = null;
                OrganizationTestMethodVersions orgTestMethodVersions = null;
                foreach (var item in lstTestMethods)
                {
                    lastTestMethodId = (short)(lastTestMethodId + 1);
                    organizationMethodMaster = new OrganizationTestMethodMaster();
                    organizationMethodMaster.TestMethodId = lastTestMethodId;
                    organizationMethodMaster.ApplicationId = item.ApplicationId;
                    organizationMethodMaster.OrganizationId = organizationId;
                    organizationMethodMaster.TestType = item.TestType;
                    // Only the entry whose short name is VI, compared without regard to case,
                    // starts as applicable.
                    organizationMethodMaster.IsApplicable = item.ShortName.Equals("VI", StringComparison.InvariantCultureIgnoreCase) ? true : false;
                    organizationMethodMaster.CreatedDate = DateTime.UtcNow;
                    organizationMethodMaster.CreatedBy = userId;
                    organizationMethodMaster.LocationId = locationId;
                    // The row that receives id 4 gets Order 0, and every other row uses its id as
                    // its order, so the example above gives orders 0, 5, 6, 7, 8.
                    if (lastTestMethodId == 4)
                        organizationMethodMaster.Order = 0;
                    else
                        organizationMethodMaster.Order = (int)lastTestMethodId;

                    orgTestMethodVersions = new OrganizationTestMethodVersions();
                    // A null threshold from the catalog stays null, and a present one is converted
                    // to nullable decimal.
                    orgTestMethodVersions.FailThreshold = item.FailThreshold != null ? (decimal?)item.FailThreshold : null;
                    orgTestMethodVersions.IsCurrent = true;
                    orgTestMethodVersions.OrganizationId = organizationId;
                    orgTestMethodVersions.PassThreshold = item.PassThreshold != null ? (decimal?)item.PassThreshold : null;
                    orgTestMethodVersions.ShortName = item.ShortName;
                    orgTestMethodVersions.TestMethodId = organizationMethodMaster.TestMethodId;
                    orgTestMethodVersions.TestMethodName = item.TestMethodName;
                    // Each new master gets exactly one version, numbered 1, marked current and
                    // sharing the master's id.
                    orgTestMethodVersions.TestMethodVersion = 1;
                    orgTestMethodVersions.ThresholdType = item.ThresholdType;
                    // The ATP test type is checked before any short name, so an ATP entry always
                    // gets the ATP range. Entries matching none of these branches leave MinRange
                    // and MaxRange unset.
                    if (item.TestType == (int)TestMethodType.ATP)
                    {
                        orgTestMethodVersions.MinRange = Constants.ATPDefaultMinValue;
                        orgTestMethodVersions.MaxRange = Constants.ATPDefaultMaxValue;
                    }
                    else if (item.ShortName.Equals("pH", StringComparison.InvariantCultureIgnoreCase))
                    {
                        orgTestMethodVersions.MinRange = Constants.PhDefaultMinValue;
                        orgTestMethodVersions.MaxRange = Constants.PhDefaultMaxValue;
                    }
                    else if (item.ShortName.Equals("Temp", StringComparison.InvariantCultureIgnoreCase))
                    {
                        orgTestMethodVersions.MinRange = Constants.TempDefaultMinValue;
                        orgTestMethodVersions.MaxRange = Constants.TempDefaultMaxValue;
                    }
                    else if (item.ShortName.Equals("Chemical", StringComparison.InvariantCultureIgnoreCase))
                    {
                        orgTestMethodVersions.MinRange = Constants.OtherTypeDefaultMinValue;
                        orgTestMethodVersions.MaxRange = Constants.OtherTypeDefaultMaxValue;
                    }

                    // Only ATP entries with an individual threshold get RLU units; every other
                    // entry, including ATP with another threshold type, gets Protein.
                    if (item.TestType == (int)TestMethodType.ATP && item.ThresholdType == (int)ThresholdTypes.Individual)
                    {
                        orgTestMethodVersions.UnitId = (int)UnitType.RLU;
                    }
                    else
                        orgTestMethodVersions.UnitId = (int)UnitType.Protein;
                    orgTestMethodVersions.CreatedDate = DateTime.UtcNow;
                    orgTestMethodVersions.CreatedBy = userId;

                    organizationMethodMaster.OrganizationTestMethodVersions.Add(orgTestMethodVersions);

                    lstOrgTestMethodsMaster.Add(organizationMethodMaster);
                }
                // Rows are saved only after the loop completes. An exception while building any
                // entry, such as a null short name at the comparisons above, means nothing is
                // passed to the data layer.
                defaultData.InsertDefaultTestMethodData(lstOrgTestMethodsMaster);
            }
            catch (Exception exception)
            {
                // The logger's returned message becomes the fault text, and when it is empty the
                // resource message for this operation is used instead.
                exceptionMessage = ExceptionManager.LogException(exception, serviceException, "OrganizationCategoryService.InsertDefaultTestMethodData");
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    exceptionMessage = Messages.Add_TestMethodData;
                }
            }
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                // Raised outside the catch so that a failure reaches the caller as a
                // FaultException holding only the message text, not the original exception.
                throw new FaultException(exceptionMessage);
            }
        }
    }
}
