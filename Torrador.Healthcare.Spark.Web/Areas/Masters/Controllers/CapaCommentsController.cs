/*
 * Serves the comments master screen: it renders its views and answers JSON calls to list, search,
 * add, edit, update and delete comments. Most actions take the logged-in user from session, open a
 * service channel through ServiceHelper and pass a message detail and the current culture name to
 * the organization service. The list, edit, update and search actions limit results to plant ids
 * from the user's dashboard filter, or else to the user's level-one locations. GetCapaCommentsList
 * keeps the sort direction in session under "SortingOrder", so a first-load call is needed before
 * later paging calls can reuse it. Failures are logged through CommonFunctions.LogException and
 * the returned text is sent back in the JSON.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.App_LocalResources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    /// <summary>
    /// CAPA Comments Controller
    /// </summary>
    [SessionFilterAttribute]
    public class CapaCommentsController : BaseController
    {
        /// <summary>
        /// Set to a resource message when AddComment or UpdateCapaComment succeeds and stays empty
        /// otherwise, so the client can tell the outcome by which reply value is filled.
        /// </summary>
        private string successMessage = string.Empty;
        /// <summary>
        /// Holds the logged exception text in AddComment and GetCommentsSearchResults; AddComment
        /// sends it to the client under the Success key.
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// CAPA Comments Controller Constructor
        /// </summary>
        public CapaCommentsController()
        {
        }

        /// <summary>
        /// Index Action
        /// </summary>
        /// <returns>ActionResult</returns>
        public ActionResult Index()
        {
            // The permission level for the Comments feature goes to the view through ViewBag, so
            // the page can show only what the role allows.
            PermissionLevel currentLevel = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.Comments);
            this.ViewBag.Permission = currentLevel;

            // On entering the page, these upload and conversion entries are reset to null, so
            // values left earlier in the session are not read afterwards.
            this.Session["AfterUploaderror"] = null;
            this.Session["NG3Level"] = null;
            this.Session["NG3RadioButton"] = null;
            this.Session["IsNG3Checked"] = null;
            this.Session["MDBConvertedFileName"] = null;
            this.Session["NoSampleID"] = null;
            this.Session["IsALreadyConverted"] = null;

            return View();
        }

        /// <summary>
        /// Update Current Step
        /// </summary>
        /// <param name="currentStep">Short Current Step</param>
        /// <returns>JsonResult, True if successfully updaed current step otherwise exception message.</returns>
        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep)
        {
            // Read before the try, so if the session has no user the cast yields null and that
            // null is passed to UpdateCurrentStep.
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            try
            {
                CommonFunctions.UpdateCurrentStep(currentStep, user, false);
                return this.Json(new { Success = true }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                string errorMessage = CommonFunctions.LogException(ex, "HomeController.UpdateCurrentStep");
                // A failure reply has a Value key and no Success key, so the client tells the two
                // cases apart by which key is present.
                return this.Json(new { Value = errorMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Get CAPA Comments List
        /// </summary>
        /// <param name="pageModel">Page Model</param>
        /// <param name="isPageLoadingFirstime">Is Page Loading First time</param>
        /// <returns>Json Result</returns>
        public JsonResult GetCapaCommentsList(PageModel pageModel, bool isPageLoadingFirstime)
        {
            var capaCommentsList = new List<CapaCommentsModel>();
            var user = (UserModel)this.Session["LoggedInUser"];
            try
            {
                IOrganizationService organizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;

                var listLocationPlantId = new List<int>();
                // With a dashboard filter of plants {4, 7} the query uses [4, 7]; with a null or
                // empty filter it uses the keys of the level-one locations assigned to the user.
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    listLocationPlantId = user.DashboardFilter.LocationPlantArray.ToList();
                }
                else
                {
                    // Until the dashboard has run, the session's filter has no plants: the user's
                    // top-level locations are taken, as the dashboard's run would.
                    listLocationPlantId = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(messageDetail, cultureInfo.Name).Select(x => x.Key).ToList();
                }

                // A page number of 0 is treated as page 1.
                pageModel.PageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;
                // On first load the client's sort is stored. On a header click it is flipped from
                // the client's value: "Asc" becomes "Desc", and any other value, null included,
                // becomes "Asc". On plain paging the stored value replaces the client's, and it is
                // null if no first load has stored one.
                if (isPageLoadingFirstime)
                {
                    Session["SortingOrder"] = pageModel.Sorting;
                }
                else if (pageModel.IsHeaderClick)
                {
                    if (pageModel.Sorting == "Asc")
                    {
                        Session["SortingOrder"] = "Desc";
                    }
                    else
                    {
                        Session["SortingOrder"] = "Asc";
                    }

                    pageModel.Sorting = (string)Session["SortingOrder"];
                }
                else
                {
                    pageModel.Sorting = (string)Session["SortingOrder"];
                }

                // The session user is dereferenced here, so a missing user raises an exception
                // that the catch turns into a Value reply.
                capaCommentsList = organizationService.GetCapaCommentsList(
                  messageDetail,
                  cultureInfo.Name,
                  user.OrganizationConfiguration.TimezoneName,
                  pageModel,
                  listLocationPlantId);

                var totalCount = 0;
                if (capaCommentsList != null && capaCommentsList.Count() > 0)
                {
                    // The total row count comes from CapaCommentsMasterCount on the first returned
                    // row, so each row is expected to carry the count of all matching comments,
                    // not only those on this page.
                    totalCount = capaCommentsList.FirstOrDefault().CapaCommentsMasterCount;
                }

                // A page size of 0 means "show all": the effective size becomes the total count.
                var toDisplayPageSize = pageModel.PageSize == 0 ? totalCount : pageModel.PageSize;

                // For 23 rows at size 10 this gives ceil(2.3) = 3 pages. At size 0 it gives 1
                // page. With no rows the size is 0 and the result is 0 pages, without dividing by
                // zero.
                double totalPages = toDisplayPageSize == 0 ? 0 : Math.Ceiling((double)totalCount / toDisplayPageSize);
                // A page beyond the last, such as page 5 when only 3 exist, is reported back as
                // page 1. The list itself was already fetched with the requested page number.
                if (pageModel.PageNumber > totalPages)
                {
                    pageModel.PageNumber = 1;
                }

                // pagesizes is the effective size after the show-all rule; shpagesize echoes the
                // size the client sent.
                var results = this.Json(new { CapaCommentsList = capaCommentsList, totalPages = totalPages, pageIndex = pageModel.PageNumber, totalRows = totalCount, pagesizes = toDisplayPageSize, shpagesize = pageModel.PageSize, Sorting = pageModel.Sorting, SortingColumn = pageModel.SortingColumn }, JsonRequestBehavior.AllowGet);
                // Raised above the serializer's default limit so a large list can still be
                // serialized.
                results.MaxJsonLength = 2147483644;
                return results;
            }
            catch (Exception ex)
            {
                // The error text is logged and returned under Value.
                return this.Json(new { Value = CommonFunctions.LogException(ex, "CapaCommentsController.GetCapaCommentsList") });
            }
        }

        /// <summary>
        /// Add CAPA Comment
        /// </summary>
        /// <param name="capaComment">CAPA Comments Model</param>
        /// <returns>Json Result</returns>
        public JsonResult AddComment([Bind(Include = "CommentText, AssignedPlantIds")] CapaCommentsModel capaComment)
        {
            var user = (UserModel)this.Session["LoggedInUser"];
            try
            {
                IOrganizationService organizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();

                var messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                // The binding accepts only CommentText and AssignedPlantIds. The new flag, the
                // creator and the organization come from the session user, not from the posted
                // data.
                capaComment.IsNew = true;
                capaComment.CreatedBy = user.UserId;
                capaComment.OrganizationId = user.DefaultOrganization;
                // The comment is saved through the organization service in the current culture.
                // Any exception skips the success message below.
                organizationService.AddCapaComment(messageDetail, capaComment, cultureInfo.Name);
                this.successMessage = Resources.CapaComment_DataSaved;
            }
            catch (Exception ex)
            {
                this.exceptionMessage = CommonFunctions.LogException(ex, "CapaCommentsController.AddCapaComment");
            }

            // Error text travels under Success and the success message under Value; the client
            // checks which one is non-empty.
            return this.Json(new { Success = this.exceptionMessage, Value = this.successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Edit CAPA Comment
        /// </summary>
        /// <param name="commentId">Comment Id</param>
        /// <returns>ActionResult</returns>
        public ActionResult EditCapaComment(short commentId)
        {
            // This empty model is replaced only when the fetch succeeds.
            CapaCommentsModel capaCommentData = new CapaCommentsModel();
            try
            {
                IOrganizationService organizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();

                var messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                var user = (UserModel)this.Session["LoggedInUser"];

                var listLocationPlantId = new List<int>();
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    listLocationPlantId = user.DashboardFilter.LocationPlantArray.ToList();
                }
                else
                {
                    // Until the dashboard has run, the session's filter has no plants: the user's
                    // top-level locations are taken, as the dashboard's run would.
                    listLocationPlantId = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(messageDetail, cultureInfo.Name).Select(x => x.Key).ToList();
                }
                // The comment is looked up within the same plant scope as the list, so an id
                // outside the user's plants may not come back.
                capaCommentData = organizationService.GetCapaCommentById(messageDetail, cultureInfo.Name, commentId, listLocationPlantId);
                
                // The edit view is rendered with the fetched comment.
                return this.View(capaCommentData);
            }
            catch (Exception ex)
            {
                CommonFunctions.LogException(ex, "CapaCommentsController.EditCapaComment");
                // A null action result is sent by MVC as an empty response, so a failed fetch
                // shows no view.
                return null;
            }
        }

        /// <summary>
        /// Update Capa Comment
        /// </summary>
        /// <param name="comment">CAPA Comment Model</param>
        /// <returns>JsonResult</returns>
        [HttpPost]
        public JsonResult UpdateCapaComment([Bind(Include = "CommentId,CommentText,CreatedDate,AssignedPlantIds")] CapaCommentsModel comment)
        {
            // This local variable is used in place of the field of the same name within this
            // action.
            string exceptionMessage = string.Empty;
            try
            {
                IOrganizationService organizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();

                var messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                UserModel user = (UserModel)this.Session["LoggedInUser"];

                // The binding accepts CommentId, CommentText, CreatedDate and AssignedPlantIds
                // only. The editor, the not-new flag and the organization are set from the session
                // user.
                comment.EditedBy = user.UserId;
                comment.IsNew = false;
                comment.OrganizationId = user.DefaultOrganization;

                var listLocationPlantId = new List<int>();
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    listLocationPlantId = user.DashboardFilter.LocationPlantArray.ToList();
                }
                else
                {
                    // Until the dashboard has run, the session's filter has no plants: the user's
                    // top-level locations are taken, as the dashboard's run would.
                    listLocationPlantId = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(messageDetail, cultureInfo.Name).Select(x => x.Key).ToList();
                }
                // The stored comment is read first because CreatedBy is not bound from the post.
                // Copying it keeps the original creator on update; if no comment is found,
                // CreatedBy keeps its default value.
                var storedComment = organizationService.GetCapaCommentById(messageDetail, cultureInfo.Name, (short)comment.CommentId, listLocationPlantId);
                if (storedComment != null)
                {
                    comment.CreatedBy = storedComment.CreatedBy;
                }

                // The update is sent with the same plant scope used for the lookup.
                organizationService.UpdateCapaComment(messageDetail, comment, cultureInfo.Name, listLocationPlantId);

                this.successMessage = Resources.CapaComments_Updated;
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "CapaCommentsController.UpdateCapaComments");
            }

            // The keys here are lowercase success/value, unlike the capitalized keys in
            // AddComment.
            return this.Json(new { success = exceptionMessage, value = this.successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Delete Capa Comments
        /// </summary>
        /// <param name="commentId">Comment Ids</param>
        /// <returns>JsonResult</returns>
        [HttpPost]
        public JsonResult DeleteComments(int[] commentId)
        {
            string message = string.Empty;
            string exceptionMessage = string.Empty;
            try
            {
                var user = (UserModel)this.Session["LoggedInUser"];
                IOrganizationService organizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();

                var messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                // The service reports the outcome as a bool. A false result gives the generic
                // Comment_Exception message, while a thrown exception gives the logged exception
                // text.
                if (organizationService.DeleteComments(messageDetail, commentId, CommonFunctions.GetLanguageInformation(user)))
                {
                    message = Resources.CommentDeletion_SuccessMessage;
                }
                else
                {
                    exceptionMessage = Resources.Comment_Exception;
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "CapacommentsController.DeleteComments");
            }

            // Uses the same lowercase success/value shape as UpdateCapaComment.
            return this.Json(new { success = exceptionMessage, value = message }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Get CAPA Comments Ids
        /// </summary>
        /// <returns>JsonResult</returns>
        public JsonResult GetAllCapaCommentsIds()
        {
            // Collects the comment ids returned by the service; the list is empty if the call
            // fails.
            var listAttendeeNames = new List<int>();
            var user = (UserModel)this.Session["LoggedInUser"];
            try
            {
                IOrganizationService organizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();
                var messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;

                // No plant list is passed here, unlike the list and search actions. The query
                // takes only the culture and the user's time zone.
                listAttendeeNames = organizationService.GetAllCapaCommentsIds(
                   messageDetail,
                   cultureInfo.Name,
                   user.OrganizationConfiguration.TimezoneName);
            }
            catch (Exception ex)
            {
               // On failure the logged text is returned in a Kendo DataSourceResult's Errors
               // property, not in the Value/Success shape used elsewhere.
               return this.Json(new Kendo.Mvc.UI.DataSourceResult { Errors = CommonFunctions.LogException(ex, "CapaCommentsController.Read") });
            }

            // The ids are sent under the key mdbIds. MaxJsonLength is set to int.MaxValue so a
            // long id list is not cut off by the serializer limit.
            var results = new JsonResult { Data = new { mdbIds = listAttendeeNames }, MaxJsonLength = int.MaxValue, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
            return results;
        }

        /// <summary>
        /// Add Capa Comment
        /// </summary>
        /// <returns>ActionResult</returns>
        public ActionResult AddCapaComment()
        {
            // Renders the empty add form; saving is done by a separate call to AddComment.
            return View();
        }

        /// <summary>
        /// Get Comments Search Results
        /// </summary>
        /// <param name="pageModel">Page Model</param>
        /// <returns>JsonResult</returns>
        public JsonResult GetCommentsSearchResults(PageModel pageModel)
        {
            // Holds the matching comment strings returned by the service.
            var capaCommentsSearchResults = new List<string>();
            try
            {
                IOrganizationService organizationService = ServiceHelper.GetServiceChannel<IOrganizationService>();
                var user = (UserModel)this.Session["LoggedInUser"];

                var messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                var listLocationPlantId = new List<int>();
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    listLocationPlantId = user.DashboardFilter.LocationPlantArray.ToList();
                }
                else
                {
                    // Until the dashboard has run, the session's filter has no plants: the user's
                    // top-level locations are taken, as the dashboard's run would.
                    listLocationPlantId = ServiceHelper.GetServiceChannel<ILocationService>().GetLevelOneLocationsAssignedToUser(messageDetail, cultureInfo.Name).Select(x => x.Key).ToList();
                }

                // The search runs within the same plant scope as the list, using the posted page
                // model.
                capaCommentsSearchResults = organizationService.GetCommentsSearchResults(
                    messageDetail,
                    cultureInfo.Name,
                    pageModel,
                    listLocationPlantId);

                // The JsonResult is built directly so that MaxJsonLength can be raised for long
                // result lists.
                var results = new JsonResult { Data = new { CommentsList = capaCommentsSearchResults }, MaxJsonLength = 2147483644, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
                return results;
            }
            catch (Exception ex)
            {
                // The logged text is kept in the field, but the reply below carries the raw
                // exception message under Value, with Success left empty.
                this.exceptionMessage = CommonFunctions.LogException(ex, "CapaCommentsController.GetCommentsSearchResults");
                return this.Json(new { Value = ex.Message, Success = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
