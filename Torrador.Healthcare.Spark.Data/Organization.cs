/*
 * Provides data access for organization setup and for CAPA comments. Each method opens its own
 * DataModelContainer and disposes it before returning, so no tracked entities are shared between
 * calls. Organization methods read and update OrganizationMaster, and two of them move the
 * configuration step. Comment methods keep CapaComments rows and link each comment to locations
 * through EntityLocationMapping rows tagged with the CapaComment entity type. Add, update and
 * delete keep those links in step with the comment, and the list, search and device readers use
 * them to filter by plant. The state and city helpers insert lookup rows and return the highest
 * key in the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Torrador.Healthcare.Spark.Entities;
using System.Data.Entity;
using System.Data;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Data
{
    public partial class Organization
    {

        /// <summary>
        /// To change Configuration Process step
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="currentStep"></param>
        /// <param name="configurationComplete"></param>
        public void UpdateCurrentStep(int organizationId, Int16 currentStep, bool configurationComplete, int editedBy, bool forceUpdateStep)
        {
            // Single throws when no organization, or more than one, has the id, so the caller must
            // pass an existing organization.
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                OrganizationMaster dbEntity = dbContext.OrganizationMaster.Single(expression => expression.OrganizationId == organizationId);
                // The step only moves forward unless forceUpdateStep is set, and
                // ConfigurationComplete changes only together with the step. Example: stored step
                // 3, currentStep 2, not forced: both fields stay as they are, while the edit stamp
                // below is still written.
                if (forceUpdateStep || dbEntity.CurrentStep < currentStep)
                {
                    dbEntity.ConfigurationComplete = configurationComplete;
                    dbEntity.CurrentStep = currentStep;
                }
                // The editor and the UTC timestamp are saved on every call, whether or not the
                // step changed.
                dbEntity.LastEditedBy = editedBy;
                dbEntity.LastEditDate = DateTime.UtcNow;
                dbContext.SaveChanges();
            }

            // Assign SMT Users to Plants
            if (configurationComplete)
            {
                // The stored procedure runs whenever configurationComplete is passed as true, even
                // when the check above left the stored step unchanged. It uses a fresh context
                // after the first one has saved and been disposed, and the procedure is sent with
                // no parameters.
                using (DataModelContainer dbContext = new DataModelContainer())
                {
                    try
                    {
                        var spName = "USP_AssignUsersToLocation";
                        // The command is built on the context's raw connection, outside Entity
                        // Framework change tracking, so the connection has to be opened by hand
                        // before executing.
                        var command = dbContext.Database.Connection.CreateCommand();
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = spName;
                        dbContext.Database.Connection.Open();
                        // No rows are read from the reader; executing it is what runs the
                        // procedure.
                        using (var reader = command.ExecuteReader())
                        {
                            dbContext.Database.Connection.Close();
                        }
                    }
                    finally
                    {
                        // The finally block closes the connection even when opening or executing
                        // throws.
                        dbContext.Database.Connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// To retrieve details of organization
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public OrganizationMaster GetOrganizationDetails(int organizationId)
        {
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // With lazy loading and proxy creation off, the returned entity is a plain
                // OrganizationMaster whose navigation properties are not loaded, so touching them
                // after the context is disposed starts no query.
                dbContext.Configuration.LazyLoadingEnabled = false;
                dbContext.Configuration.ProxyCreationEnabled = false;

                var organizationDetails = from organization in dbContext.OrganizationMaster
                                          where organization.OrganizationId == organizationId
                                          select organization;

                // Returns null when no organization has the id.
                return organizationDetails.FirstOrDefault();
            }
        }

        /// <summary>
        /// To retrieve name of organization
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public string GetOrganizationName(int organizationId)
        {
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // Only the name column is projected, so just that value is fetched from the
                // database.
                var organization = from organizationRow in dbContext.OrganizationMaster
                                   where organizationRow.OrganizationId == organizationId
                                   select organizationRow.OrganizationName;

                // Returns null when no organization has the id.
                return organization.FirstOrDefault();
            }
        }

        /// <summary>
        /// To Retrieve List of Capa Comment Ids of an Organization
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public List<Int16> GetAllCapaCommentsId(int organizationId)
        {
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // Rows whose IsDeleted is null pass the != true test and count as not deleted.
                var capaComments = from capaComment in dbContext.CapaComments
                    where capaComment.OrganizationId == organizationId && capaComment.IsDeleted != true
                                           select capaComment.CommentId;
                // Keys come back as Int16; GetAllCapaCommentsIds returns the same set widened to
                // int.
                return capaComments.ToList();
            }
        }

        /// <summary>
        /// To Add Capa Comment and assign it to locations
        /// </summary>
        /// <param name="comments"></param>
        public bool AddCapaComment(CapaComments comments, List<int> assignedLocation)
        {
            // The result becomes true only after both saves succeed; a failure throws rather than
            // returning false.
            bool result = false;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                var dataEntry = new CapaComments();
                // CommentText must be non-null, since Trim is called on it. Only the text,
                // organization and creator are copied from the argument, so any other fields the
                // caller set are ignored.
                dataEntry.CommentText = comments.CommentText.Trim();
                dataEntry.OrganizationId = comments.OrganizationId;
                dataEntry.CreatedBy = comments.CreatedBy;
                dataEntry.CreatedDate = DateTime.UtcNow;
                dbContext.CapaComments.Add(dataEntry);
                // This first save is needed so the database assigns CommentId, which the mapping
                // rows below store as EntityID.
                dbContext.SaveChanges();

                var commentId = dataEntry.CommentId;

                // A null or empty location list leaves the comment with no location mappings.
                if (assignedLocation != null && assignedLocation.Count > 0)
                {
                    // Each location gets its own mapping row, so duplicates in the list produce
                    // duplicate rows.
                    foreach (var locationId in assignedLocation)
                    {
                        var mappingData = new EntityLocationMapping();
                        mappingData.OrganizationId = dataEntry.OrganizationId;
                        mappingData.EntityType = (int)LocationMapping.CapaComment;
                        mappingData.EntityID = commentId;
                        mappingData.LocationId = locationId;
                        dbContext.EntityLocationMapping.Add(mappingData);
                    }
                }
                // The second save writes all mapping rows together; if it fails, the comment saved
                // above stays in place without them.
                dbContext.SaveChanges();
                result = true;
            }
            return result;
        }

        /// <summary>
        /// To Retrieve Capa Comment By Id
        /// </summary>
        /// <param name="commentId"></param>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public CapaCommentsViewModel GetCapaCommentById(Int16 commentId, int? organizationId, List<int> locationFilterId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Collects the organization's active top-level locations (ParentLocationId 0) that
                // this comment is mapped to and that also appear in locationFilterId. Example:
                // comment mapped to 4, 7 and 9, where 9 is a child location, with filter {4, 9}:
                // the list is {4}, because 7 is outside the filter and 9 is not top-level.
                var assignedPlantIds = (from location in context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active)
                                        from plant in context.EntityLocationMapping.Where(exp => exp.EntityID == commentId && exp.OrganizationId == organizationId && exp.EntityType == (int)LocationMapping.CapaComment && locationFilterId.Contains(exp.LocationId))
                                        where location.LocationId == plant.LocationId
                                        select location.LocationId).ToList();

                // Each matching row gets the same AssignedPlantIds list computed above, and only a
                // non-deleted comment of this organization matches.
                var matchingComments = (from comment in context.CapaComments
                             where comment.OrganizationId == organizationId && comment.CommentId == commentId && comment.IsDeleted != true
                             select new CapaCommentsViewModel
                             {
                                 OrganizationId = comment.OrganizationId,
                                 CommentId = comment.CommentId,
                                 CommentText = comment.CommentText,
                                 CreatedBy = comment.CreatedBy,
                                 CreatedDate = comment.CreatedDate,
                                 EditedBy = comment.EditedBy,
                                 EditedDate = comment.EditedDate,
                                 AssignedPlantIds = assignedPlantIds
                             });
                // Returns null when the comment is missing, belongs to another organization or is
                // flagged deleted.
                return matchingComments.ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// To get List of Organization Ids
        /// </summary>
        /// <returns></returns>
        public List<int> GetOrganizationIds()
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Returns every organization id, with no filter and no ordering.
                var data = from organization in context.OrganizationMaster
                           select organization.OrganizationId;

                return data.ToList();
            }
        }

        /// <summary>
        /// Update date of services when service has ran
        /// </summary>
        /// <param name="serviceIdentifier"></param>
        public void UpdateServiceRunLog(string serviceIdentifier)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Each call inserts a new log row rather than updating an existing one, so the
                // table keeps one row per run.
                var serviceData = new ServiceRunLog();
                serviceData.LastRunDate = DateTime.UtcNow;
                serviceData.ServiceIdentifier = serviceIdentifier;
                context.ServiceRunLog.Add(serviceData);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// To Retrieve Organization details by organization id
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public OrganizationMaster GetOrganizationInfo(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Returns the first match or null; the null branch gives the same result
                // FirstOrDefault already does.
                var dataEntry = context.OrganizationMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId);
                if (dataEntry != null)
                {
                    return dataEntry;
                }
                return null;
            }
        }

        /// <summary>
        /// To Check Organization Configuration has Completed or Not.
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public bool CheckOrganizationConfigurationComplete(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                bool configurationComplete = false;
                var response = context.OrganizationMaster.FirstOrDefault(expression => expression.OrganizationId == organizationId);
                if (response != null)
                {
                    // A null ConfigurationComplete reads as false, and so does a missing
                    // organization.
                    configurationComplete = response.ConfigurationComplete.HasValue ? response.ConfigurationComplete.Value : false;
                }
                return configurationComplete;
            }
        }

        /// <summary>
        /// To Retrieve Country Name By Id
        /// </summary>
        /// <param name="countryId"></param>
        /// <returns></returns>
        public string GetCountryName(short countryId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // An unknown country id yields an empty string rather than null.
                string countryName = string.Empty;
                var response = context.CountryMaster.FirstOrDefault(expression => expression.CountryId == countryId);
                if (response != null)
                {
                    countryName = response.CountryName;
                }
                return countryName;
            }
        }


        /// <summary>
        /// To Retrieve Contact Details of Organization
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public UserMaster GetContactUserInfo(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Keeps users whose default organization is this one and whose role entry for this
                // organization has the ClientSuperAdmin level. Ordering by CreatedDate makes the
                // earliest-created such user the contact, and the result is null when none
                // qualifies.
                var user = context.UserMaster.Where(x => x.DefaultOrganization == organizationId
                    && x.OrganizationRoleMaster.FirstOrDefault(y => y.OrganizationId == organizationId).RoleLevel == (int)RoleLevel.ClientSuperAdmin).OrderBy(x => x.CreatedDate);
                return user.FirstOrDefault();
            }
        }

        /// <summary>
        /// To Retrieve the product relation for an organization based on specific organizationId
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public List<LuminometerMaster> GetProductInfo(int organizationId)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Returns every LuminometerMaster row of the organization, or an empty list when
                // there are none.
                return context.LuminometerMaster.Where(expression => expression.OrganizationId == organizationId).ToList();
            }
        }

        /// <summary>
        /// To Delete Comments
        /// </summary>
        /// <param name="commentId"></param>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public bool DeleteComments(int[] commentId, int organizationId, int deletedBy)
        {
            using (DataModelContainer context = new DataModelContainer())
            {
                // Comments are handled one at a time, each with its own saves; an empty array
                // returns true without touching the database.
                for (int i = 0; i < commentId.Length; i++)
                {
                    int currentComment = commentId[i]; 
                    // A comment that is missing, belongs to another organization or is flagged
                    // deleted ends the loop with false. Comments earlier in the array stay
                    // deleted, because their saves have already run.
                    var comment = context.CapaComments.FirstOrDefault(x => x.CommentId == currentComment && x.OrganizationId == organizationId && x.IsDeleted != true);
                    if (comment != null)
                    {
                        // The editor is saved first as its own update, so the row carries
                        // deletedBy when it is removed.
                        comment.EditedBy = deletedBy;

                        context.SaveChanges();

                        // The row is removed outright rather than flagged through IsDeleted.
                        context.CapaComments.Remove(comment);
                        context.SaveChanges();
                        // The location ids are read first and then used to select the mapping rows
                        // to delete, so every CapaComment mapping of this comment is removed after
                        // the comment itself.
                        var assignedLocation = context.EntityLocationMapping.Where(el => el.OrganizationId == comment.OrganizationId && el.EntityType == (int)LocationMapping.CapaComment && el.EntityID == comment.CommentId).Select(ex => ex.LocationId).ToList();
                        context.EntityLocationMapping.RemoveRange(context.EntityLocationMapping.Where(el => el.OrganizationId == comment.OrganizationId && el.EntityType == (int)LocationMapping.CapaComment && el.EntityID == comment.CommentId && assignedLocation.Contains(el.LocationId)));
                        context.SaveChanges();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// To Update Current Configuration Step from Dashboard
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public int DashboardUpdateCurrentStep(int organizationId)
        {
            int currentConfigStep = 0;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                OrganizationMaster dbEntity = dbContext.OrganizationMaster.Single(expression => expression.OrganizationId == organizationId);
                // A non-null Fax value is converted to a step number, written to CurrentStep and
                // then cleared, so the move happens only once. Example: Fax "4" sets CurrentStep
                // to 4 and Fax to null. Convert.ToInt16 throws if the text is not a number within
                // Int16 range.
                if (dbEntity.Fax != null)
                {
                    dbEntity.CurrentStep = Convert.ToInt16(dbEntity.Fax);
                    dbEntity.Fax = null;
                    dbContext.SaveChanges();
                }
                // CurrentStep.Value throws when the stored step is null and no Fax value replaced
                // it.
                currentConfigStep = dbEntity.CurrentStep.Value;
            }
            return currentConfigStep;
        }

        /// <summary>
        /// To Update Capa Comment
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="assignedLocation"></param>
        /// <param name="locationFilterId"></param>
        /// <returns></returns>
        public bool UpdateCapaComment(CapaComments comment, List<int> assignedLocation, List<int> locationFilterId)
        {
            bool result = false;
            using (DataModelContainer context = new DataModelContainer())
            {
                // Only a non-deleted comment of the same organization is updated; otherwise
                // nothing is saved and false is returned.
                var data = context.CapaComments.Where(expression => expression.CommentId == comment.CommentId && expression.OrganizationId == comment.OrganizationId && expression.IsDeleted != true).FirstOrDefault();
                if (data != null)
                {
                    data.EditedBy = comment.EditedBy;
                    data.EditedDate = DateTime.UtcNow;
                    data.CommentText = comment.CommentText;
                    // Removes the mappings the caller dropped, but only among locations inside
                    // locationFilterId, so mappings outside the caller's filter stay. Example:
                    // mapped {1, 2, 5}, filter {1, 2, 3}, assigned {2, 3}: location 1 is removed
                    // and 5 is kept.
                    context.EntityLocationMapping.RemoveRange(context.EntityLocationMapping.Where(el => el.OrganizationId == comment.OrganizationId && el.EntityType == (int)LocationMapping.CapaComment && el.EntityID == comment.CommentId && !assignedLocation.Contains(el.LocationId) && locationFilterId.Contains(el.LocationId)));

                    // The locations to add are assignedLocation minus those already mapped in the
                    // database, which is {3} in the example. The removals above are not saved yet,
                    // but they never include assigned ids, so they do not change this difference.
                    // assignedLocation must be non-null, since ToList is called on it.
                    var existingAssignedLocation = assignedLocation.ToList().Except(context.EntityLocationMapping.Where(el => el.OrganizationId == comment.OrganizationId && el.EntityType == (int)LocationMapping.CapaComment && el.EntityID == comment.CommentId).Select(ex => ex.LocationId).ToList()).ToList();
                    if (existingAssignedLocation != null && existingAssignedLocation.Count > 0)
                    {
                        foreach (var locationId in existingAssignedLocation)
                        {
                            var mappingData = new EntityLocationMapping();
                            mappingData.OrganizationId = comment.OrganizationId;
                            mappingData.EntityType = (int)LocationMapping.CapaComment;
                            mappingData.EntityID = comment.CommentId;
                            mappingData.LocationId = locationId;
                            context.EntityLocationMapping.Add(mappingData);
                        }
                    }
                    // One save writes the text change, the removals and the additions together.
                    context.SaveChanges();
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// To Retrieve Capa Comments List
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="pageViewModel"></param>
        /// <returns></returns>
        public List<CapaCommentsViewModel> GetCapaCommentsList(int organizationId, PageViewModel pageViewModel, List<int> locationFilterId)
        {
            List<CapaCommentsViewModel> capaCommentsList = new List<CapaCommentsViewModel>();
            using (DataModelContainer context = new DataModelContainer())
            {
                var data = new List<CapaCommentsViewModel>();
                // With a null locationFilterId the data list stays empty, so the filter below
                // never runs its lambda and the method returns an empty list.
                if (locationFilterId != null)
                {
                    // TotalPlantsCount is the organization's number of active top-level locations,
                    // the same for every row. AssignedPlantIds keeps only the mapped active
                    // top-level locations that lie inside locationFilterId.
                    data = context.CapaComments.Where(comments => comments.OrganizationId == organizationId && comments.IsDeleted != true).Select(comments => new CapaCommentsViewModel
                    {
                        OrganizationId = comments.OrganizationId,
                        CommentId = comments.CommentId,
                        CommentText = comments.CommentText,
                        TotalPlantsCount = context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active).Select(location => location.LocationId).Count()
,
                        AssignedPlantIds = (
                                  from location in context.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active)
                                  from plant in context.EntityLocationMapping.Where(exp => exp.EntityID == comments.CommentId && exp.OrganizationId == comments.OrganizationId && exp.EntityType == (int)LocationMapping.CapaComment)
                                  where location.LocationId == plant.LocationId && locationFilterId.Contains(location.LocationId)
                                  select location.LocationId
                              ).ToList()
                    }).ToList();
                }
                // Drops comments with no plant inside the filter; all later filtering, sorting and
                // paging run in memory.
                var result = data.ToList().Where(expression => expression.AssignedPlantIds.Any(q => locationFilterId.Contains(q))).ToList();

                // A non-null pageViewModel.LocationID further narrows the list to comments with at
                // least one plant in that list.
                if (pageViewModel.LocationID != null)
                {
                    result = result.Where(y => y.AssignedPlantIds.Any(x => pageViewModel.LocationID.Contains(x))).ToList();
                }

                if (!string.IsNullOrEmpty(pageViewModel.SearchText))
                {
                    // The search is an exact, case-sensitive match on the whole comment text
                    // against the trimmed search text, unlike the partial match in
                    // GetCommentsSearchResults.
                    result = result.Where(x => x.CommentText.Equals(pageViewModel.SearchText.Trim())).ToList();
                }

                // Only the exact string "Desc" sorts in descending order; any other value, null
                // included, sorts by text in ascending order.
                if (pageViewModel.Sorting == "Desc")
                {
                    result = result.ToList().OrderByDescending(x => x.CommentText).ToList();
                }
                else
                {
                    result = result.ToList().OrderBy(x => x.CommentText).ToList();
                }
                int totalRecords = result.ToList().Count();
                // A page size of 0 means one page holding every record, and a page number of 0
                // means page 1.
                int pageSize = (pageViewModel.PageSize == 0) ? totalRecords : pageViewModel.PageSize;
                int pageNumber = (pageViewModel.PageNumber == 0) ? 1 : pageViewModel.PageNumber;
                // Example: 12 records, page size 5, page number 4: the page count is ceil(12 /
                // 5.0) = 3, which is below 4, so page 1 (records 1 to 5) is returned. A page past
                // the end falls back to the first page rather than an empty one.
                double totalNumberOfPages = Math.Ceiling(totalRecords / (double)pageSize);
                if (totalNumberOfPages < pageNumber)
                {
                    pageNumber = 1;
                }
                // Example: page 2 with size 5 skips 5 records. With no records and a page size of
                // 0, Take(0) returns an empty list.
                int page = (pageNumber - 1) * pageSize;
                capaCommentsList = result.Skip(page).Take(pageSize).ToList();
            }
            return capaCommentsList;
        }

        /// <summary>
        /// To Retrieve Ids of Capa Comments
        /// </summary>
        /// <param name="orgnizationId"></param>
        /// <returns></returns>
        public List<int> GetAllCapaCommentsIds(int orgnizationId)
        {
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                var capaComments = from capaComment in dbContext.CapaComments
                    where capaComment.OrganizationId == orgnizationId && capaComment.IsDeleted != true
                                           select (int)capaComment.CommentId;
                return capaComments.ToList();
            }
        }

        /// <summary>
        /// To Retrieve Assigned Plant Name
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="assignedPlantIds"></param>
        /// <returns></returns>
        public string GetAssignedPlantName(int organizationId, List<int> assignedPlantIds)
        {
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // Matches only locations of this organization whose id is in the list, so an empty
                // list yields null.
                var plantNames = from location in dbContext.LocationMaster
                                 where location.OrganizationId == organizationId && assignedPlantIds.Contains(location.LocationId)
                                 select location.LocationName;
                // Returns just the first matching name, with no ordering applied, or null when
                // none of the ids match.
                return plantNames.FirstOrDefault();
            }
        }

        /// <summary>
        /// To Retrieve all Capa Comments for Device
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="locationsAssignedToLm"></param>
        /// <returns></returns>
        public List<CapaCommentsViewModel> GetCapaCommentsForDevice(int organizationId, List<int> locationsAssignedToLm)
        {
            IQueryable<CapaCommentsViewModel> resultSet;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // AssignedPlantIds here holds every location in any CapaComment mapping of the
                // comment, with no check on the location's level or status or on the mapping's
                // organization.
                var query = dbContext.CapaComments.Where(capaComment => capaComment.OrganizationId == organizationId && capaComment.IsDeleted != true).Select(
                        capaComment => new CapaCommentsViewModel
                        {
                            CommentId = capaComment.CommentId,
                            CommentText = capaComment.CommentText,
                            AssignedPlantIds = (from ex
                                                    in dbContext.EntityLocationMapping
                                                where ex.EntityID == capaComment.CommentId
                                                      && ex.EntityType == (int)LocationMapping.CapaComment
                                                select ex.LocationId).ToList()
                        });
                // A comment is kept when at least one of its mapped locations is in
                // locationsAssignedToLm. The whole query, this filter included, runs at ToList
                // while the context is still open.
                resultSet = query.Where(ex => ex.AssignedPlantIds.Intersect(locationsAssignedToLm).Any());
                var result = resultSet.ToList();
                return result;
            }
        }

        public List<string> GetCommentsSearchResults(int organizationId, PageViewModel pageViewModel, List<int> locationFilterId)
        {
            List<string> comments;
            List<CapaCommentsViewModel> resultList;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // Builds the plant list the same way as GetCapaCommentsList, as mapped active
                // top-level locations, but with no filter inside the projection; filtering happens
                // in memory below.
                var data = dbContext.CapaComments.Where(capaComment => capaComment.OrganizationId == organizationId && capaComment.IsDeleted != true).Select(capaComment => new CapaCommentsViewModel
                {
                    CommentId = capaComment.CommentId,
                    CommentText = capaComment.CommentText,
                    AssignedPlantIds = (
                                  from location in dbContext.LocationMaster.Where(exp => exp.OrganizationId == organizationId && exp.ParentLocationId == 0 && exp.Status == (int)LocationStatus.Active)
                                  from plant in dbContext.EntityLocationMapping.Where(exp => exp.EntityID == capaComment.CommentId && exp.OrganizationId == capaComment.OrganizationId && exp.EntityType == (int)LocationMapping.CapaComment)
                                  where location.LocationId == plant.LocationId
                                  select location.LocationId
                              ).ToList()
                });
                resultList = data.ToList();
                // A null locationFilterId means no location filter here, whereas
                // GetCapaCommentsList returns nothing in that case.
                if (locationFilterId != null)
                {
                    resultList = resultList.Where(expression => expression.AssignedPlantIds.Any(q => locationFilterId.Contains(q))).ToList();
                }
                if (pageViewModel.LocationID != null)
                {
                    resultList = resultList.Where(y => y.AssignedPlantIds.Any(x => pageViewModel.LocationID.Contains(x))).ToList();
                }
                comments = new List<string>();
                if (resultList.Count > 0)
                {
                    // A null SearchText reads as empty. With no remaining comments, an empty list
                    // is returned without reading it.
                    var searchkey = (pageViewModel.SearchText ?? string.Empty).ToLower();
                    // Matching is a case-insensitive substring test, with ToLower applied on both
                    // sides, so an empty key matches every comment.
                    comments = resultList.ToList().Where(exp => exp.CommentText.ToLower().Contains(searchkey)).Select(x => x.CommentText).ToList();
                    // Sorting alphabetically first makes alphabetical order the tie-breaker for
                    // the position sort below.
                    comments.Sort();
                    List<int> searchIndex = new List<int>();
                    foreach (string comment in comments)
                    {
                        // Records the position where the key first appears in each comment, kept
                        // in step with the comments list.
                        int Index = comment.ToLower().IndexOf(searchkey.ToLower());
                        searchIndex.Add(Index);
                    }
                    // A bubble sort orders comments by match position, swapping each comment
                    // together with its position. Only strictly greater positions swap, so equal
                    // positions keep alphabetical order. Example: key "ab" with "abc" at position
                    // 0 and "cab" at position 1 ends as "abc", "cab".
                    for (int write = 0; write < comments.Count - 1; write++)
                    {
                        for (int sort = 0; sort < comments.Count - write - 1; sort++)
                        {
                            if (searchIndex[sort] > searchIndex[sort + 1])
                            {
                                int tempData = searchIndex[sort];
                                string temp = comments[sort];
                                searchIndex[sort] = searchIndex[sort + 1];
                                comments[sort] = comments[sort + 1];
                                searchIndex[sort + 1] = tempData;
                                comments[sort + 1] = temp;
                            }
                        }
                    }
                    // At most five suggestions are returned, the earliest matches first.
                    comments = comments.Take(5).ToList();
                }
            }
            return comments;
        }

        /// <summary>
        /// To retrieve PlantList if comment name already exits
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="commentName"></param>
        /// <returns></returns>
        public List<string> CheckCommentNameExistAtLocation(int organizationId, string commentName, List<int> assignedLocation)
        {
            List<string> commentPlants = new List<string>();
            IQueryable<string> resultSet;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // A null or empty location list returns an empty list without querying.
                if (assignedLocation != null && assignedLocation.Count > 0)
                {
                    // The Any check skips the join when no live comment has this text. The
                    // comparison runs in the database, so its case sensitivity follows the
                    // column's collation.
                    if (dbContext.CapaComments.Any(expression => expression.OrganizationId == organizationId && expression.CommentText == commentName && expression.IsDeleted != true))
                    {
                        // Finds the distinct locations among assignedLocation that already carry a
                        // comment with this exact text. Example: text mapped at 3 and 8 with
                        // assigned {8, 9} gives {8}.
                        var existingCCLocationIds = dbContext.CapaComments.Where(expression => expression.OrganizationId == organizationId && expression.CommentText == commentName).SelectMany(cc => dbContext.EntityLocationMapping.Where(elm => elm.OrganizationId == organizationId && elm.EntityID == cc.CommentId && elm.EntityType == (int)LocationMapping.CapaComment && assignedLocation.Contains(elm.LocationId)), (cc, elm) => new { LocationId = elm.LocationId }).Select(ex => ex.LocationId).Distinct();
                        var result = dbContext.LocationMaster.Where(expression => expression.OrganizationId == organizationId && existingCCLocationIds.Contains(expression.LocationId));
                        resultSet = result.Select(location => location.LocationName);
                        // The query runs here and returns the names of the plants where the text
                        // would clash; an empty list means no clash.
                        commentPlants = result.Select(location => location.LocationName).ToList();
                    }
                }
            }
            return commentPlants;
        }

        /// <summary>
        /// To retrieve PlantList if comment name already exits for update
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="commentName"></param>
        /// <returns></returns>
        public List<string> CheckCommentNameExistAtLocationForUpdate(int organizationId, int commentId, string commentName, List<int> assignedLocation)
        {
            List<string> commentPlants = new List<string>();
            IQueryable<string> resultSet;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // A null or empty location list returns an empty list without querying.
                if (assignedLocation != null && assignedLocation.Count() > 0)
                {
                    var result = dbContext.CapaComments.Where(expression => expression.OrganizationId == organizationId && expression.CommentId == commentId && expression.IsDeleted != true).FirstOrDefault();
                    // When the comment is missing, or the new text equals its current text
                    // ignoring case, the empty list is returned, so keeping a name never reports a
                    // clash with itself.
                    if (result != null && !string.Equals(result.CommentText, commentName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (dbContext.CapaComments.Any(expression => expression.OrganizationId == organizationId && expression.CommentText == commentName && expression.IsDeleted != true))
                        {
                            // Like the add check, this collects the distinct assigned locations
                            // that already hold a live comment with the new text, and the names of
                            // those plants become the result.
                            var existingCCLocationIds = dbContext.CapaComments.Where(expression => expression.OrganizationId == organizationId && expression.CommentText == commentName && expression.IsDeleted != true).SelectMany(cc => dbContext.EntityLocationMapping.Where(elm => elm.OrganizationId == organizationId && elm.EntityID == cc.CommentId && elm.EntityType == (int)LocationMapping.CapaComment && assignedLocation.Contains(elm.LocationId)), (cc, elm) => new { LocationId = elm.LocationId }).Select(ex => ex.LocationId).Distinct();
                            var plants = dbContext.LocationMaster.Where(expression => expression.OrganizationId == organizationId && existingCCLocationIds.Contains(expression.LocationId));
                            resultSet = plants.Select(location => location.LocationName);
                            commentPlants = plants.Select(location => location.LocationName).ToList();
                        }
                    }
                }
            }
            return commentPlants;
        }

        /// <summary>
        /// To Retrieve Organization Configuration Mobile Data
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public List<OrganizationConfiguration> RetriveOrganizationSessionMobileData(int organizationId)
        {
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // Returns every configuration row of the organization.
                return dbContext.OrganizationConfiguration.Where(x => x.OrganizationId == organizationId).ToList();
            }
        }

        /// <summary>
        /// To Add the state.
        /// </summary>
        /// <returns></returns>
        public int AddState(string name, int countryId)
        {
            int stateId = 0;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // The new state is given StateId 9999 before saving, its CountryCode is set to
                // "NA", and the name is reused as both short name and state code.
                States_Master state = new States_Master()
                {
                    StateId = 9999,
                    CountryId = countryId,
                    Name = name,
                    ShortName = name,
                    StateCode = name,
                    CountryCode = "NA"
                };
                dbContext.States_Master.Add(state);
                try
                {
                    dbContext.SaveChanges();
                    // The returned id is the largest StateId in the table after the save, not a
                    // value read from the added entity.
                    stateId = dbContext.States_Master.Max(s => s.StateId);
                }
                catch (Exception e)
                {
                    // Only the inner exception's message (the exception's own when it has no
                    // inner one) is carried over; its type and stack trace are not.
                    throw new Exception((e.InnerException ?? e).Message);
                }
            }
            return stateId;
        }

        /// <summary>
        /// To Add the city.
        /// </summary>
        /// <returns></returns>
        public int AddCity(string name, int stateId, int countryId)
        {
            int cityId = 0;
            using (DataModelContainer dbContext = new DataModelContainer())
            {
                // The name is reused as the state code and CountryCode is set to "NA", the same as
                // in AddState.
                Cities_Master city = new Cities_Master()
                {
                    CountryId = countryId,
                    StateId = stateId,
                    Name = name,
                    StateCode = name,
                    CountryCode = "NA"
                };
                dbContext.Cities_Master.Add(city);
                dbContext.SaveChanges();
                // The returned id is the largest CityID in the table after the save, not a value
                // read from the added entity.
                cityId = dbContext.Cities_Master.Max(c => c.CityID);
            }
            return cityId;
        }
    }
}
