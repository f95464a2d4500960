/*
 * Reads test-method, unit and organization test-method rows, and applies a bulk edit of an
 * organization's custom parameters and category names, using one Entity Framework context per
 * call. The read methods turn off lazy loading and proxy creation, so the entities they return are
 * plain objects that can still be used after the context is disposed. UpdateCustomParameters first
 * renames categories from a dictionary keyed by category Id. It then walks every parameter master
 * of the organization and compares it with its view model, and where the value changed it retires
 * the current version and adds the next numbered one. A single SaveChanges at the end commits all
 * of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.Entity;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Entities;

using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class CustomParameter
    {
        /// <summary>
        /// This method is used to get the list of TestTypes available.
        /// </summary>
        /// <returns></returns>
        public List<TestMethodMaster> GetTestTypeDefaultValue()
        {
            using (DataModelContainer objcontainer = new DataModelContainer())
            {
                objcontainer.Configuration.LazyLoadingEnabled = false;
                objcontainer.Configuration.ProxyCreationEnabled = false;
                // The Select is an identity projection, so every TestMethodMaster row is returned
                // unfiltered.
                List<TestMethodMaster> testTypeDetails = objcontainer.TestMethodMaster.Select(testMethod => testMethod).ToList();

                return testTypeDetails;
            }
        }

         /// <summary>
        /// This method is used to get the true ATP active status
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>        
        public bool GetATPTypeAloneActiveStatus(int organizationId)
         {
             using (DataModelContainer objcontainer = new DataModelContainer())
             {
                 objcontainer.Configuration.LazyLoadingEnabled = false;
                 objcontainer.Configuration.ProxyCreationEnabled = false;
                // Only rows of this organization that are marked applicable and have TestType 0 or
                // 1 count.
                var testMethod = objcontainer.OrganizationTestMethodMaster.Where(expression => expression.OrganizationId == organizationId && 
                    (expression.TestType==0 || expression.TestType==1 ) && expression.IsApplicable).Select(testType => testType).ToList();

                // True only for exactly one match; zero matches or two (both types applicable)
                // give false.
                if (testMethod.Count == 1)
                     return true;

                 return false;
             }
         }

        /// <summary>
        /// This method is used to get Units available for the selected Applicable tests
        /// </summary>
        /// <returns></returns>
        public List<UnitMaster> GetUnitsForApplicableTestTypes()
         {
             using (DataModelContainer  objContainer = new DataModelContainer ())
             {
                 objContainer.Configuration.LazyLoadingEnabled = false;
                 objContainer.Configuration.ProxyCreationEnabled = false;
                 // No filter is applied: every unit row is returned whatever tests are applicable.
                 List<UnitMaster> unit = objContainer.UnitMaster.ToList();                   
                 return unit;
             }
         }

        /// <summary>
        /// This method is used to Update All CustomParameters
        /// </summary>
        /// <param name="customParametersViewModel"></param>
        /// <param name="updatedUserDefinedFields"></param>
        /// <param name="userId"></param>
        public void UpdateCustomParameters(List<CustomParameterViewModel> customParametersViewModel,Dictionary<string,string>updatedUserDefinedFields, int userId)
        {
            using (DataModelContainer objContainer = new DataModelContainer())
            {
                // The organization comes from the first view model, so an empty list throws here,
                // and all entries are taken to belong to that organization.
                int organizationId = customParametersViewModel[0].OrganizationId;
                //this query gets list of custom Parameters's Master,Version(Nested grid data) for applying changes from organization level
                List<OrganizationCustomParameterMaster> custmParamsMaster = objContainer.OrganizationCustomParameterMaster
                                                                           .Where(expression => expression.OrganizationId == organizationId).ToList();
                // Each master's current versions are kept aside, so the lookups below see at most
                // the current one.
                Dictionary<OrganizationCustomParameterMaster, List<OrganizationCustomParameterVersions>> currentVersions = custmParamsMaster.ToDictionary(parameter => parameter, parameter => parameter.OrganizationCustomParameterVersions
                                                                       .Where(version => version.IsCurrent).ToList());

                // The key array fixes a position for each category; further down, a parameter's
                // ParametesBtwLevelId minus one indexes this array, so level 1 reads the first
                // key.
                var userDefinedFieldsIdsList = updatedUserDefinedFields.Keys.ToArray();

                //this query gets list of category master(levelOptions),which contains category names
                List<OrganizationCategoryMaster> categories = objContainer.OrganizationCategoryMaster
                                                            .Where(expression => expression.OrganizationId == organizationId).ToList();

                for(int catgry=0;catgry<updatedUserDefinedFields.Count;catgry++)
                {
                    // Each key must parse as an int and be the Id of one of this organization's
                    // categories, because the result is dereferenced without a check.
                    OrganizationCategoryMaster categoryMaster = categories.Where(cat=>cat.Id==Convert.ToInt32(userDefinedFieldsIdsList[catgry])).FirstOrDefault();

                    string levelOption = updatedUserDefinedFields[userDefinedFieldsIdsList[catgry]];

                    // The rename only changes the tracked entity; it is persisted by the
                    // SaveChanges at the end together with the parameter edits.
                    categoryMaster.CategoryName = levelOption;
                }
                for (int eachCustomParamMasterIndx = 0; eachCustomParamMasterIndx < custmParamsMaster.Count; eachCustomParamMasterIndx++)
                {
                    // Each master needs a view model with a matching CustomParameterMasterId,
                    // because the model is read below without a null check.
                    CustomParameterViewModel custmParameterModel = customParametersViewModel.Where(parameterModel =>
                                                                        parameterModel.CustomParameterMasterId == custmParamsMaster[eachCustomParamMasterIndx].Id).FirstOrDefault();

                    // FirstOrDefault takes the first current version; the branches below assume
                    // one exists.
                    OrganizationCustomParameterVersions existingCustmParamsVersion = currentVersions[custmParamsMaster[eachCustomParamMasterIndx]]
                                                                                    .Where(parameter => parameter.IsCurrent == true).FirstOrDefault();


                     // Applicability changes are always stored on the master, but a new version is
                     // added only when the value also differs.
                     if (custmParamsMaster[eachCustomParamMasterIndx].IsApplicable != custmParameterModel.IsApplicable)
                     {
                         custmParamsMaster[eachCustomParamMasterIndx].IsApplicable = custmParameterModel.IsApplicable;
                         custmParamsMaster[eachCustomParamMasterIndx].LastEditedBy = userId;
                         // In this branch CreatedBy is copied from the view model, while the
                         // rename-only branch below sets it to userId.
                         custmParamsMaster[eachCustomParamMasterIndx].CreatedBy = custmParameterModel.CreatedBy;
                         custmParamsMaster[eachCustomParamMasterIndx].LastEditDate = DateTime.UtcNow;

                         // A value counts as unchanged when it equals either the stored name or
                         // the numeric value as text; e.g. name "Low", numeric 5, model "5" gives
                         // no new version.
                         if (existingCustmParamsVersion.ParameterName != custmParameterModel.ParameterName && Convert.ToString(existingCustmParamsVersion.ParameterNumericValue) != custmParameterModel.ParameterName)
                         {
                             // Whether the new value is numeric is taken from the category at
                             // position ParametesBtwLevelId - 1 of the key array; a missing
                             // category yields false from FirstOrDefault.
                             bool isNumericType = categories.Where(cat => cat.Id == Convert.ToInt32(userDefinedFieldsIdsList[custmParameterModel.ParametesBtwLevelId - 1])).Select(category => category.IsNumericType).FirstOrDefault();

                             // The new version number is the current one plus one, cast to short;
                             // version 3 becomes 4.
                             OrganizationCustomParameterVersions newCustmParams = setPropertiesToCustmParameterVersion(custmParameterModel,
                                                                                            (short)(existingCustmParamsVersion.ParameterVersion + 1), isNumericType);

                             // Clearing IsCurrent and marking the old row Modified retires it, so
                             // the added row becomes the single current version.
                             existingCustmParamsVersion.IsCurrent = false;

                             objContainer.OrganizationCustomParameterVersions.Add(newCustmParams);
                             objContainer.Entry<OrganizationCustomParameterVersions>(newCustmParams).State = EntityState.Added;
                             objContainer.Entry<OrganizationCustomParameterVersions>(existingCustmParamsVersion).State = EntityState.Modified;
                         }
                     }
                    else if (existingCustmParamsVersion.ParameterName !=custmParameterModel.ParameterName)
                    {
                        // Same numeric-text check as above: a model name equal to the old numeric
                        // value, e.g. "5" against 5, is not treated as an edit.
                        if (Convert.ToString(existingCustmParamsVersion.ParameterNumericValue)!= custmParameterModel.ParameterName)
                        {
                            bool isNumericType = categories.Where(cat => cat.Id == Convert.ToInt32(userDefinedFieldsIdsList[custmParameterModel.ParametesBtwLevelId - 1])).Select(category => category.IsNumericType).FirstOrDefault();

                            OrganizationCustomParameterVersions newCustmParams = setPropertiesToCustmParameterVersion(custmParameterModel,
                                                                                            (short)(existingCustmParamsVersion.ParameterVersion + 1), isNumericType);

                            existingCustmParamsVersion.IsCurrent = false;

                            custmParamsMaster[eachCustomParamMasterIndx].LastEditedBy = userId;
                            custmParamsMaster[eachCustomParamMasterIndx].LastEditDate = DateTime.UtcNow;
                            custmParamsMaster[eachCustomParamMasterIndx].CreatedBy = userId;

                            objContainer.OrganizationCustomParameterVersions.Add(newCustmParams);
                            objContainer.Entry<OrganizationCustomParameterVersions>(newCustmParams).State = EntityState.Added;
                            objContainer.Entry<OrganizationCustomParameterVersions>(existingCustmParamsVersion).State = EntityState.Modified;
                        }

                        // Attaching an entity this context already tracks leaves it tracked;
                        // setting Modified makes every column of the master be written, even when
                        // no new version was added.
                        objContainer.OrganizationCustomParameterMaster.Attach(custmParamsMaster[eachCustomParamMasterIndx]);
                        objContainer.Entry<OrganizationCustomParameterMaster>(custmParamsMaster[eachCustomParamMasterIndx]).State = EntityState.Modified;
                    }
                }
                // One call commits category renames, master edits, retired versions and added
                // versions together.
                objContainer.SaveChanges();
            }
        }
    }
}
