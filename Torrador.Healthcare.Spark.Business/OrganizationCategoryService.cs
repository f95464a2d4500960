/*
 * Seeds an organization's category list from the default category data. The default categories are
 * read, copied into organization category records numbered from 1, and inserted as one list. Any
 * failure is logged and rethrown as a FaultException whose text comes from the logger or, when the
 * logger returns nothing, from a resource message.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Torrador.Healthcare.Spark.Entities;
using Torrador.Healthcare.Spark.Data;
using Torrador.Healthcare.Spark.Business;

namespace Torrador.Healthcare.Spark.Business
{
    public class OrganizationCategoryService
    {
        /// <summary>
        /// Carries a failure message from the catch block to the check after it, where a non-empty
        /// value becomes a FaultException.
        /// </summary>
        private string exceptionMessage = string.Empty;

        #region GET
        
        private List<CustomCategory> GetCategoryList()
        {
            DefaultData dataService = new DefaultData();
            List<CustomCategory> categoryList = new List<CustomCategory>();

            return dataService.GetCategoryList();
        }
        #endregion
        public void InsertDefaultOrganizationCategory(int organizationId,int userId)
        {
            DefaultData dataService = new DefaultData();
            List<OrganizationCategoryMaster> defaultCategoryList = new List<OrganizationCategoryMaster>();
            string languagePreferenceXML = string.Empty;
            try
            {
               
                List<CustomCategory> categoryList = GetCategoryList();
                // Ids follow the order the default list is returned in, starting at 1. For
                // example, three default categories get ids 1, 2 and 3.
                int listId = 1;
                foreach (CustomCategory item in categoryList)
                {
                    OrganizationCategoryMaster objOrgCategory = new OrganizationCategoryMaster();
                    objOrgCategory.OrganizationCategoryId = listId;
                    objOrgCategory.OrganizationId = organizationId;
                    objOrgCategory.CategoryName = item.Category;
                    objOrgCategory.IsUserDefine = item.IsUserDefine;
                    objOrgCategory.IsNumericType = item.IsNumericType;
                    //Adding model into the collection
                    defaultCategoryList.Add(objOrgCategory);
                    listId = listId + 1;
                }
                // All records are built before this single insert, so an exception while building
                // them means nothing is inserted.
                dataService.InsertOrganizationCategory(defaultCategoryList);
                Console.WriteLine(userId);
            }
            catch (Exception ex)
            {
                // The logger's return value becomes the fault text; the Add_CategoryList resource
                // text is used only when it returns null or empty.
                exceptionMessage = ExceptionManager.LogException(ex, languagePreferenceXML, "OrganizationCategoryService.InsertDefaultOrganizationCategory");
                if (string.IsNullOrEmpty(exceptionMessage))
                    exceptionMessage = Resources.Messages.Add_CategoryList;
            }
            
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                throw new FaultException(exceptionMessage);
            }
        }
    }
}
