namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Web.Mvc;
    using Common;
    using Kendo.Mvc.Extensions;
    using Kendo.Mvc.UI;
    using Model;
    using Services.Interfaces;
    using Web.App_Code;
    using Web.App_LocalResources;

    /// <summary>
    /// Defines the <see cref="VariableController" />
    /// </summary>
    [SessionFilter]
    public class VariableController : BaseController
    {
        /// <summary>
        /// Defines the successMessage
        /// </summary>
        private string successMessage = string.Empty;

        /// <summary>
        /// Defines the exceptionMessage
        /// </summary>
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// The Index
        /// </summary>
        /// <returns>The <see cref="ActionResult" /></returns>
        public ActionResult Index()
        {
            // The CustomParameter feature level decides access to this page; the view also gets it
            // through ViewBag.Permission so it can adjust what the user may do.
            PermissionLevel level = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.CustomParameter);
            ViewBag.Permission = level;

            // A None level sends the user to the unauthorized page through Response.Redirect
            // rather than returning an ActionResult.
            if (level == PermissionLevel.None)
            {
                Response.Redirect("~/home/unauthorized");
            }

            // Records this page's step through the shared RedirectToStep helper before the view
            // data is built.
            CommonFunctions.RedirectToStep((int)Enums.Steps.CustomParamters);
            ViewBag.TestStatus = CommonFunctions.GetEnumTestStatus();
            ViewBag.TestTypeNames = CommonFunctions.GetEnumTestTypeNames();
            ViewBag.TestType = CommonFunctions.GetEnumTestTypes();
            // GetLevelOneName also sets ViewBag.AllowEdit and, on failure, ViewBag.Message, and
            // returns null, so the view has to cope with a missing level name.
            ViewBag.LevelOne = this.GetLevelOneName();

            // Sets these seven session entries to null on every visit so a later reader of any of
            // them finds them unset rather than holding values from an earlier visit.
            this.Session["AfterUploaderror"] = null;
            this.Session["NG3Level"] = null;
            this.Session["NG3RadioButton"] = null;
            this.Session["IsNG3Checked"] = null;
            this.Session["MDBConvertedFileName"] = null;
            this.Session["NoSampleID"] = null;
            this.Session["IsALreadyConverted"] = null;
            return this.View();
        }

        /// <summary>
        /// The GetCleaningVariable
        /// </summary>
        /// <returns>The <see cref="ActionResult" /></returns>
        public ActionResult GetCleaningVariable()
        {
            // This page is guarded by the CleaningVariable feature, not CustomParameter; a None
            // level renders the LogOn view instead of redirecting.
            PermissionLevel level = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.CleaningVariable);
            if (level == PermissionLevel.None)
            {
                return this.View("LogOn");
            }

            // The permission is stored only after the None check, so the LogOn view never receives
            // it.
            ViewBag.Permission = level;

            // This local hides the class field of the same name; only the catch block below
            // assigns it.
            string exceptionMessage = string.Empty;

            try
            {
                CommonFunctions.RedirectToStep((int)Enums.Steps.CleaningVariable);
                // Clears the all-levels audit log entry in session when the cleaning-variable page
                // is opened.
                this.Session["AllLevelsAuditLog"] = null;

                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                // ServicePointManager.ServerCertificateValidationCallback is a static,
                // process-wide setting, so this assignment affects every outgoing HTTPS call in
                // the application domain; the lambda accepts a server certificate only when the
                // SslPolicyErrors value is None.
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();

                CultureInfo culture = CultureInfo.CurrentCulture;

                ViewBag.TestStatus = CommonFunctions.GetEnumTestStatus();
                ViewBag.TestTypeNames = CommonFunctions.GetEnumTestTypeNames();
                ViewBag.TestType = CommonFunctions.GetEnumTestTypes();
                ViewBag.LevelOne = this.GetLevelOneName();

                // Resets the same seven session entries that Index resets, so either entry page
                // starts from the same session state.
                this.Session["AfterUploaderror"] = null;
                this.Session["NG3Level"] = null;
                this.Session["NG3RadioButton"] = null;
                this.Session["IsNG3Checked"] = null;
                this.Session["MDBConvertedFileName"] = null;
                this.Session["NoSampleID"] = null;
                this.Session["IsALreadyConverted"] = null;

                // The view is named explicitly because the action name differs from the view name.
                return this.View("CleaningVariable");
            }
            catch (Exception ex)
            {
                // On failure the caller gets JSON carrying the message returned by LogException
                // instead of the CleaningVariable view.
                exceptionMessage = CommonFunctions.LogException(ex, "LocationController.GetLocationDetails");
                return this.Json(new { Message = exceptionMessage });
            }
        }

        /// <summary>
        /// The GetOrganizationTestMethods
        /// </summary>
        /// <param name="pageModel">The pageModel<see cref="PageModel"/></param>
        /// <param name="isPageLoadingFirstime">The isPageLoadingFirstime<see cref="bool"/></param>
        /// <param name="testTypeFilterArray">The testTypeFilterArray<see cref="List{int}"/></param>
        /// <returns>The <see cref="JsonResult"/></returns>
        public JsonResult GetOrganizationTestMethods(PageModel pageModel, bool isPageLoadingFirstime, List<int> testTypeFilterArray)
        {
            // Starts as an empty list so the variable is assigned before the try block runs.
            List<OrganizationTestMethodMasterModel> lstTestTypeMasterModel = new List<OrganizationTestMethodMasterModel>();
            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                // Replaces the process-wide certificate callback again; the rule is the same as in
                // every other action of this controller.
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();

                CultureInfo culture = CultureInfo.CurrentCulture;
                // The cast yields null when no user is stored in session; the check below handles
                // that case.
                UserModel user = (UserModel)this.Session["LoggedInUser"];
                List<int> dashboardLocationIds = new List<int>();
                // The location filter stays an empty list unless the user, the dashboard filter
                // and a non-empty LocationPlantArray are all present; for example, a user whose
                // filter holds plants 4 and 9 sends [4, 9].
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    dashboardLocationIds = user.DashboardFilter.LocationPlantArray.ToList();
                }

                // A page number of 0 is treated as page 1, and the value is written back so the
                // service also receives 1.
                int defaultPageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;

                pageModel.PageNumber = defaultPageNumber;

                // Sort direction rules: a first load stores the client's direction in session; a
                // header click flips it; any other request, such as paging, ignores the client's
                // value and reuses the stored one.
                if (isPageLoadingFirstime)
                {
                    this.Session["SortingOrder"] = pageModel.Sorting;
                }
                else if (pageModel.IsHeaderClick)
                {
                    // The flip compares the incoming value with "Asc" only: "Asc" becomes "Desc",
                    // and anything else, including "Desc" or null, becomes "Asc"; the result is
                    // saved and also used for this request.
                    this.Session["SortingOrder"] = pageModel.Sorting == "Asc" ? "Desc" : "Asc";
                    pageModel.Sorting = (string)this.Session["SortingOrder"];
                }
                else
                {
                    // The cast gives null when "SortingOrder" has never been set in this session.
                    pageModel.Sorting = (string)this.Session["SortingOrder"];
                }

                // The service receives the paging and sorting model, the dashboard locations and
                // the client's test type filter, and returns only the rows for the requested page.
                lstTestTypeMasterModel =
                    customParameterService.GetTestTypesList(
                        messageDetail,
                        culture.Name,
                        pageModel,
                        dashboardLocationIds,
                        testTypeFilterArray);

                // The total is read from the first returned row's TestTypesMasterCount field; a
                // null or empty list leaves it at 0.
                int totalcount = 0;

                if (lstTestTypeMasterModel != null && lstTestTypeMasterModel.Count() > 0)
                {
                    totalcount = lstTestTypeMasterModel.FirstOrDefault().TestTypesMasterCount;
                }

                // A page size of 0 means one page holding every record, so the total count is used
                // as the page size.
                int defaultPageSize = pageModel.PageSize == 0 ? totalcount : pageModel.PageSize;
                // For example, 45 records with a page size of 20 give Math.Ceiling(2.25) = 3
                // pages; a page size of 0 with 45 records gives 1 page; and 0 records with a page
                // size of 0 gives 0 pages, which avoids division by zero.
                double totalPages = defaultPageSize == 0 ? 0 : Math.Ceiling((double)totalcount / defaultPageSize);

                // A requested page past the last one, say page 5 of 3, is reported back as page 1;
                // the service was already queried with page 5, so the returned rows still belong
                // to that request.
                if (defaultPageNumber > totalPages)
                {
                    defaultPageNumber = 1;
                }

                // CurrentCount carries the effective page size, while PageSize echoes the raw
                // value the client sent, which can be 0.
                JsonResult jsonResult = this.Json(
                        new
                        {
                            TestTypeMasterModel = lstTestTypeMasterModel,
                            TotalPages = totalPages,
                            PageNumber = defaultPageNumber,
                            TotalRecords = totalcount,
                            CurrentCount = defaultPageSize,
                            PageSize = pageModel.PageSize,
                            Sorting = pageModel.Sorting,
                            SortingColumn = pageModel.SortingColumn
                        },
                        JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit above its default so a large page of rows
                // can still be serialized.
                jsonResult.MaxJsonLength = 2147483644;
                return jsonResult;
            }
            catch (Exception ex)
            {
                // Any failure, including a null pageModel, comes back as JSON with only the logged
                // message.
                return this.Json(new { Message = CommonFunctions.LogException(ex, "VariableController.GetOrganizationTestMethods") });
            }
        }

        /// <summary>
        /// The GetOrganizationOtherCustomParameters
        /// </summary>
        /// <param name="pageModel">The pageModel<see cref="PageModel"/></param>
        /// <param name="isPageLoadingFirstime">The isPageLoadingFirstime<see cref="bool"/></param>
        /// <returns>The <see cref="JsonResult"/></returns>
        public JsonResult GetOrganizationOtherCustomParameters(PageModel pageModel, bool isPageLoadingFirstime)
        {
            // Follows the same paging and sorting steps as GetOrganizationTestMethods, but returns
            // custom parameters plus a package-settings flag.
            List<CustomParameterModel> lstOtherCustomParameters = new List<CustomParameterModel>();
            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();

                CultureInfo culture = CultureInfo.CurrentCulture;
                UserModel user = (UserModel)this.Session["LoggedInUser"];
                List<int> dashboardLocationIds = new List<int>();
                // Same location filter rule: an empty list unless the session user has a non-empty
                // LocationPlantArray.
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    dashboardLocationIds = user.DashboardFilter.LocationPlantArray.ToList();
                }

                int defaultPageNumber = pageModel.PageNumber == 0 ? 1 : pageModel.PageNumber;

                pageModel.PageNumber = defaultPageNumber;

                // Uses the same "SortingOrder" session key as GetOrganizationTestMethods, so a
                // header click on one list changes the direction the other list applies on its
                // next non-first, non-header request.
                if (isPageLoadingFirstime)
                {
                    this.Session["SortingOrder"] = pageModel.Sorting;
                }
                else if (pageModel.IsHeaderClick)
                {
                    this.Session["SortingOrder"] = pageModel.Sorting == "Asc" ? "Desc" : "Asc";
                    pageModel.Sorting = (string)this.Session["SortingOrder"];
                }
                else
                {
                    pageModel.Sorting = (string)this.Session["SortingOrder"];
                }

                // Item1 holds the page of parameters; Item2 is the flag returned to the client as
                // CustomerSpecificPackageSettingsExist.
                Tuple<List<CustomParameterModel>, bool> customParameterTuple = customParameterService.GetCustomParameters(messageDetail, culture.Name, pageModel, dashboardLocationIds);

                lstOtherCustomParameters = customParameterTuple.Item1;

                int totalcount = 0;

                if (lstOtherCustomParameters != null && lstOtherCustomParameters.Count() > 0)
                {
                    // The total comes from the first row's TestVariableMasterCount; a null or
                    // empty list gives 0.
                    totalcount = lstOtherCustomParameters.FirstOrDefault().TestVariableMasterCount;
                }

                // Same page-size and page-count arithmetic as the test type list: a size of 0
                // means a single page holding everything.
                int defaultPageSize = pageModel.PageSize == 0 ? totalcount : pageModel.PageSize;
                double totalPages = defaultPageSize == 0 ? 0 : Math.Ceiling((double)totalcount / defaultPageSize);

                // A requested page beyond the computed page count is reported back as page 1.
                if (defaultPageNumber > totalPages)
                {
                    defaultPageNumber = 1;
                }

                JsonResult jsonResult = this.Json(
                        new
                        {
                            CustomParameterModel = lstOtherCustomParameters,
                            TotalPages = totalPages,
                            PageNumber = defaultPageNumber,
                            TotalRecords = totalcount,
                            CurrentCount = defaultPageSize,
                            PageSize = pageModel.PageSize,
                            Sorting = pageModel.Sorting,
                            SortingColumn = pageModel.SortingColumn,
                            CustomerSpecificPackageSettingsExist = customParameterTuple.Item2
                        },
                        JsonRequestBehavior.AllowGet);

                // Raises the serializer's length limit so large result sets serialize.
                jsonResult.MaxJsonLength = 2147483644;

                return jsonResult;
            }
            catch (Exception ex)
            {
                return this.Json(new { Message = CommonFunctions.LogException(ex, "VariableController.GetOrganizationOtherCustomParameters") });
            }
        }

        /// <summary>
        /// The EditingInline_Update
        /// </summary>
        /// <param name="request">The request <see cref="DataSourceRequest" /></param>
        /// <returns>The <see cref="JsonResult" /></returns>
        public JsonResult EditingInline_Update([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")] DataSourceRequest request)
        {
            return null;
        }

        /// <summary>
        /// The SaveCustomParameters
        /// </summary>
        /// <param name="testTypes">The testTypes<see cref="List{OrganizationTestMethodMasterModel}"/></param>
        /// <param name="customParameters">The customParameters<see cref="List{CustomParameterModel}"/></param>
        /// <param name="otherTestTypes">The otherTestTypes<see cref="List{OrganizationTestMethodMasterModel}"/></param>
        /// <param name="userDefinedFields">The userDefinedFields<see cref="Dictionary{string, string}"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public ActionResult SaveCustomParameters(List<OrganizationTestMethodMasterModel> testTypes, List<CustomParameterModel> customParameters, List<OrganizationTestMethodMasterModel> otherTestTypes, Dictionary<string, string> userDefinedFields)
        {
            // These locals hide the class fields; exactly one of them ends up non-empty depending
            // on whether the try block completes.
            string successMessage = string.Empty;
            string exceptionMessage = string.Empty;

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // Entries whose value is null are dropped before the update; a null dictionary
                // makes Where throw, and that exception is caught and reported below.
                Dictionary<string, string> notNullFields = userDefinedFields.Where(kvp => kvp.Value != null)
            .ToDictionary(item => item.Key, item => item.Value);

                // Custom parameters are updated first, then the test type list, then the other
                // test types; if a later call throws, this method does nothing to undo the calls
                // that already finished.
                customParameterService.UpdateCustomParameters(
                    messageDetail,
                    customParameters,
                    notNullFields,
                    culture.Name);

                // The same UpdateTestMethods service call handles both test type lists, once per
                // list.
                customParameterService.UpdateTestMethods(
                         messageDetail,
                         testTypes,
                         culture.Name);

                customParameterService.UpdateTestMethods(
                         messageDetail,
                         otherTestTypes,
                         culture.Name);

                // The success text is set only when all three service calls have returned without
                // throwing.
                successMessage = Resources.UpdateSuccess;
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "VariableController.SaveCustomParameters");
            }

            // Both keys are always present: Message stays empty on success, and SuccessMessage
            // stays empty when an exception was caught.
            return this.Json(new { Message = exceptionMessage, SuccessMessage = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The UpdateCurrentStep
        /// </summary>
        /// <param name="currentStep">The currentStep<see cref="short"/></param>
        /// <returns>The <see cref="JsonResult"/></returns>
        [HttpPost]
        public JsonResult UpdateCurrentStep(short currentStep)
        {
            try
            {
                // The session user can be null here; whatever CommonFunctions.UpdateCurrentStep
                // does with it, any exception it throws is caught and returned as a message.
                UserModel user = (UserModel)this.Session["LoggedInUser"];
                // The step number from the client is passed straight through, together with the
                // session user and a false flag.
                CommonFunctions.UpdateCurrentStep(currentStep, user, false);
                return this.Json(new { UserUpdated = true }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                string exceptionMessage = CommonFunctions.LogException(ex, "UserPreferences.UpdateCurrentStep");
                return this.Json(new { Message = exceptionMessage }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Defaults the values under Organization
        /// </summary>
        /// <returns> Returns action result </returns>
        public ActionResult DefaultValues()
        {
            // The level only goes to the view through ViewBag.Permission; this action itself does
            // not branch on it.
            PermissionLevel level = CommonFunctions.GetRoleFeaturePermissionLevel(RoleFeature.CustomParameter);
            ViewBag.Permission = level;
            // Records the default-values step before the unit list is loaded.
            CommonFunctions.RedirectToStep((int)Enums.Steps.DefaultValues);
            List<UnitModel> lstUnits = new List<UnitModel>();
            ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
            CultureInfo culture = CultureInfo.CurrentCulture;

            // There is no try block, so a failing service call propagates out of the action.
            lstUnits = customParameterService.GetUnitNames(
                        messageDetail,
                        culture.Name);
            // The units go to the view through ViewBag.Units.
            ViewBag.Units = lstUnits;
            return this.View();
        }

        /// <summary>
        /// The GetApplicableOrganizationTestTypes
        /// </summary>
        /// <param name="request">The request<see cref="DataSourceRequest"/></param>
        /// <returns>The <see cref="JsonResult"/></returns>
        public JsonResult GetApplicableOrganizationTestTypes([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")]DataSourceRequest request)
        {
            // Serves a Kendo grid: the full list is fetched and then paged, sorted and filtered in
            // memory by ToDataSourceResult.
            List<OrganizationTestMethodMasterModel> lstTestTypeMasterModel = new List<OrganizationTestMethodMasterModel>();
            List<SelectListItem> listSelectListItems = new List<SelectListItem>();
            ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();

            CultureInfo culture = CultureInfo.CurrentCulture;
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            List<int> dashboardLocationIds = new List<int>();
            // Same dashboard location filter rule as the other list actions.
            if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
            {
                dashboardLocationIds = user.DashboardFilter.LocationPlantArray.ToList();
            }

            // Unlike GetOrganizationTestMethods, no paging model is sent, so the service returns
            // every applicable test type for the locations.
            lstTestTypeMasterModel =
                customParameterService.GetTestTypes(
                    messageDetail,
                    culture.Name,
                    dashboardLocationIds);
            DataSourceResult result;
            // Calls GetAllPossibleUnits, which makes a separate GetUnitNames service call, and
            // turns each unit into a select item with its name as text and its id as value.
            foreach (UnitModel unitResult in this.GetAllPossibleUnits())
            {
                listSelectListItems.Add(new SelectListItem { Text = unitResult.UnitName, Value = unitResult.UnitId.ToString() });
            }

            // The Kendo request controls which slice of the list, in which order, reaches the
            // grid.
            result = lstTestTypeMasterModel.ToDataSourceResult(request);

            return this.Json(result);
        }

        /// <summary>
        /// The SaveDefaultValues
        /// </summary>
        /// <param name="otherTestTypes">The otherTestTypes<see cref="List{OrganizationTestMethodMasterModel}"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public ActionResult SaveDefaultValues(List<OrganizationTestMethodMasterModel> otherTestTypes)
        {
            // Saves only the other test types list, through the same UpdateTestMethods call that
            // SaveCustomParameters uses.
            string successMessage = string.Empty;
            string exceptionMessage = string.Empty;

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                customParameterService.UpdateTestMethods(
                         messageDetail,
                         otherTestTypes,
                         culture.Name);

                // The success text is set only if the update returned without throwing.
                successMessage = Resources.UpdateSuccess;
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "VariableController.SaveDefaultValues");
            }

            // Message and SuccessMessage follow the same rule as in SaveCustomParameters: only one
            // is non-empty.
            return this.Json(new { Message = exceptionMessage, SuccessMessage = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The AddTestType
        /// </summary>
        /// <returns>The <see cref="ActionResult"/></returns>
        public ActionResult AddTestType()
        {
            // A null short name is passed to the defaults helper because no test type exists yet
            // when a new one is being added.
            ViewBag.TestTypeDefaultValues = CommonFunctions.GetEnumTestTypeDefaultValues(null);
            return this.View();
        }

        /// <summary>
        /// The AddCustomTesttype
        /// </summary>
        /// <param name="otherTestType">The otherTestType<see cref="OrganizationTestMethodMasterModel"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public ActionResult AddCustomTesttype(OrganizationTestMethodMasterModel otherTestType)
        {
            // The local message variables hide the class fields for this request.
            string successMessage = string.Empty;
            string exceptionMessage = string.Empty;

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // The posted model goes to the service unchanged; a null model is passed as is,
                // and any exception it causes is caught below.
                customParameterService.AddTestMethod(
                         messageDetail,
                         otherTestType,
                         culture.Name);
                // Uses the test-type-added text, not the generic update text.
                successMessage = Resources.TestTypeAdded_Text;
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "VariableController.AddCustomTesttype");
            }

            // Returns the same Message/SuccessMessage JSON shape as the other write actions, so
            // the client handles every write response the same way.
            return this.Json(new { Message = exceptionMessage, SuccessMessage = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The DeleteCustomTestTypes
        /// </summary>
        /// <param name="lstDeleteTestTypes">The lstDeleteTestTypes<see cref="List{int}"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public ActionResult DeleteCustomTestTypes(List<int> lstDeleteTestTypes)
        {
            // Deletes the test types whose ids are posted; the list goes straight to the service.
            string successMessage = string.Empty;
            string exceptionMessage = string.Empty;

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                customParameterService.DeleteTestMethods(
                         messageDetail,
                         lstDeleteTestTypes,
                         culture.Name);

                // The deleted-text message is set only after the service call returns.
                successMessage = Resources.TestTypeDeleted_Text;
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "VariableController.DeleteCustomTestTypes");
            }

            // Same JSON shape: a logged error in Message, or the deleted text in SuccessMessage.
            return this.Json(new { Message = exceptionMessage, SuccessMessage = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The EditTestType
        /// </summary>
        /// <param name="testMethodId">The testMethodId<see cref="int"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        public ActionResult EditTestType(int testMethodId)
        {
            // The placeholder instance is replaced by the service result before it is used.
            OrganizationTestMethodMasterModel organizationTestMethodMasterModel = new OrganizationTestMethodMasterModel();
            ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
            CultureInfo culture = CultureInfo.CurrentCulture;

            // Get the testtype details to display
            organizationTestMethodMasterModel =
                customParameterService.GetTestType(
                    messageDetail,
                    testMethodId,
                    culture.Name);

            // Numeric and PassFail test types, and any type whose ShortName is exactly "Chemical"
            // (case-sensitive), get no default value list; every other type gets the list looked
            // up by its short name.
            if (organizationTestMethodMasterModel.TestType == (int)Enums.TestType.Numeric ||
                    organizationTestMethodMasterModel.TestType == (int)Enums.TestType.PassFail ||
                    organizationTestMethodMasterModel.ShortName == "Chemical")
            {
                // An empty string is stored here, while the other branch stores the helper's
                // result, so the view must accept either form.
                ViewBag.TestTypeDefaultValues = "";
            }
            else
            {
                ViewBag.TestTypeDefaultValues = CommonFunctions.GetEnumTestTypeDefaultValues(organizationTestMethodMasterModel.ShortName);
            }

            // The status list feeds the edit view's status choices.
            ViewBag.TestStatus = CommonFunctions.GetEnumTestStatus();
            // There is no try block, so a service failure or a null result propagates out of the
            // action instead of rendering the view.
            return this.View(organizationTestMethodMasterModel);
        }

        /// <summary>
        /// The AddTestVariable
        /// </summary>
        /// <returns>The <see cref="ActionResult"/></returns>
        public ActionResult AddTestVariable()
        {
            // Renders the empty add-variable dialog; the HttpPost overload below performs the
            // save.
            return this.View();
        }

        /// <summary>
        /// The AddTestVariable
        /// </summary>
        /// <param name="variableName">The variableName<see cref="object"/></param>
        /// <param name="assignedLocation">The assignedLocation<see cref="int[]"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public ActionResult AddTestVariable(object variableName, int[] assignedLocation)
        {
            // Posts a new custom parameter by name together with the locations it is assigned to.
            string successMessage = string.Empty;
            string exceptionMessage = string.Empty;

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // variableName is turned into text with ToString; a null name throws inside the
                // try and comes back as the logged message.
                customParameterService.AddCustomParameter(
                         messageDetail,
                         variableName.ToString(),
                         culture.Name,
                         assignedLocation);
                // The added-variable text is set only when AddCustomParameter returns without
                // throwing.
                successMessage = Resources.TestVariableAdded_Text;
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "VariableController.AddTestVariable");
            }

            return this.Json(new { Message = exceptionMessage, SuccessMessage = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The EditTestVariable
        /// </summary>
        /// <param name="categoryId">The categoryId<see cref="int"/></param>
        /// <param name="parameterId">The parameterId<see cref="int"/></param>
        /// <param name="parameterVersion">The parameterVersion<see cref="int"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        public ActionResult EditTestVariable(int categoryId, int parameterId, int parameterVersion)
        {
            // Loads one custom parameter, identified by category, parameter id and version, for
            // the edit view.
            CustomParameterModel customParameter = new CustomParameterModel();

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                UserModel user = (UserModel)this.Session["LoggedInUser"];
                List<int> dashboardLocationIds = new List<int>();
                // Same dashboard location filter rule; the service receives the user's plant ids
                // with the lookup keys.
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    dashboardLocationIds = user.DashboardFilter.LocationPlantArray.ToList();
                }

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // The returned model is rendered as is; a null result still goes to the view.
                customParameter =
                    customParameterService.GetTestVariable(
                        messageDetail,
                        culture.Name,
                        categoryId,
                        parameterId,
                        parameterVersion,
                        dashboardLocationIds);

                ViewBag.TestStatus = CommonFunctions.GetEnumTestStatus();
                return this.View(customParameter);
            }
            catch (Exception ex)
            {
                ViewBag.Message = CommonFunctions.LogException(ex, "VariableController.EditTestVariable");
                // Returning null from an MVC action produces an empty response; the logged text is
                // left only in ViewBag.Message.
                return null;
            }
        }

        /// <summary>
        /// The UpdateTestType
        /// </summary>
        /// <param name="testType">The testType<see cref="List{OrganizationTestMethodMasterModel}"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public ActionResult UpdateTestType(List<OrganizationTestMethodMasterModel> testType)
        {
            // isActionSuccess is initialized to false here and reported as IsSuccess in the
            // response.
            string successMessage = string.Empty;
            string exceptionMessage = string.Empty;
            bool isActionSuccess = false;
            bool isDNTVChecked = false;
            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // The boolean returned by UpdateTestMethods is passed to the client unchanged as
                // IsDNTVChecked; it stays false if the call throws.
                isDNTVChecked = customParameterService.UpdateTestMethods(
                         messageDetail,
                         testType, culture.Name);
                // The generic update-success text is set once the service call returns.
                successMessage = Resources.UpdateSuccess;
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "VariableController.UpdateTestType");
            }

            // The response adds IsSuccess and IsDNTVChecked to the usual Message/SuccessMessage
            // pair.
            return this.Json(new { Message = exceptionMessage, SuccessMessage = successMessage, IsSuccess = isActionSuccess, IsDNTVChecked = isDNTVChecked }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The DeleteCustomTestVariables
        /// </summary>
        /// <param name="lstDeleteCustomVariables">The lstDeleteCustomVariables<see cref="List{CustomParameterModel}"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public ActionResult DeleteCustomTestVariables(List<CustomParameterModel> lstDeleteCustomVariables)
        {
            // Deletes custom parameters sent as full models rather than ids, unlike
            // DeleteCustomTestTypes.
            string successMessage = string.Empty;
            string exceptionMessage = string.Empty;

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // The posted list goes to the service as is, with the culture name.
                customParameterService.DeleteCustomParameters(
                         messageDetail,
                         lstDeleteCustomVariables,
                         culture.Name);

                // The variable-deleted text is set only after the delete call returns.
                successMessage = Resources.TestVariableDeleted_Text;
            }
            catch (Exception ex)
            {
                exceptionMessage = CommonFunctions.LogException(ex, "VariableController.DeleteCustomTestVariables");
            }

            return this.Json(new { Message = exceptionMessage, SuccessMessage = successMessage }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The UpdateCustomParameter
        /// </summary>
        /// <param name="parameterDetails">The parameterDetails<see cref="CustomParameterModel"/></param>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public ActionResult UpdateCustomParameter(CustomParameterModel parameterDetails)
        {
            // isSuccess starts false and takes the boolean returned by the service call.
            string successMessage = string.Empty;
            string exceptionMessage = string.Empty;
            bool isSuccess = false;

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                UserModel user = (UserModel)this.Session["LoggedInUser"];
                List<int> dashboardLocationIds = new List<int>();
                // Same dashboard location filter rule as the other actions that read the session
                // user.
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    dashboardLocationIds = user.DashboardFilter.LocationPlantArray.ToList();
                }

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;
                // The service's boolean becomes IsSuccess, while SuccessMessage is set whenever no
                // exception occurs, even when the boolean is false, so the client has to check
                // both.
                isSuccess =
                customParameterService.UpdateCustomParameter(
                        messageDetail,
                        parameterDetails,
                        culture.Name,
                        dashboardLocationIds);

                successMessage = Resources.UpdateSuccess;
            }
            catch (Exception ex)
            {
                // On an exception, isSuccess keeps its initial false and only Message carries
                // text.
                exceptionMessage = CommonFunctions.LogException(ex, "VariableController.UpdateCustomParameter");
            }

            return this.Json(new { Message = exceptionMessage, SuccessMessage = successMessage, IsSuccess = isSuccess }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The GetAllPossibleUnits
        /// </summary>
        /// <returns>The <see cref="List{UnitModel}"/></returns>
        public List<UnitModel> GetAllPossibleUnits()
        {
            // Returns the unit list directly rather than as JSON;
            // GetApplicableOrganizationTestTypes calls it, and it has no try block, so service
            // errors reach the caller.
            List<UnitModel> lstUnits = new List<UnitModel>();
            ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
            CultureInfo culture = CultureInfo.CurrentCulture;

            // Uses the same GetUnitNames call as DefaultValues, with the current culture name.
            lstUnits = customParameterService.GetUnitNames(
                        messageDetail,
                        culture.Name);
            return lstUnits;
        }

        /// <summary>
        /// The GetAllTestMethodsIds
        /// </summary>
        /// <returns>The <see cref="JsonResult"/></returns>
        public JsonResult GetAllTestMethodsIds()
        {
            // The service client is obtained and the certificate callback set outside the try, so
            // failures in those two steps are not caught here.
            List<int> lstIds = new List<int>();
            ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // Returns every test method id, with no paging or location filter.
                lstIds =
                customParameterService.GetAllTestMethodIds(
                        messageDetail,
                        culture.Name);
                // The success response has only Ids; the error response below has Message and
                // SuccessMessage instead.
                return this.Json(new { Ids = lstIds });
            }
            catch (Exception ex)
            {
                string exceptionMessage = CommonFunctions.LogException(ex, "VariableController.GetAllTestMethodsIds");
                return this.Json(new { Message = exceptionMessage, SuccessMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The GetAllCustomParameterIds
        /// </summary>
        /// <returns>The <see cref="JsonResult"/></returns>
        public JsonResult GetAllCustomParameterIds()
        {
            // Same structure as GetAllTestMethodsIds, but for custom parameter ids.
            List<int> lstIds = new List<int>();
            ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;
            try
            {
                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                lstIds =
                customParameterService.GetAllCustomParameterIds(
                        messageDetail,
                        culture.Name);
                return this.Json(new { Ids = lstIds });
            }
            catch (Exception ex)
            {
                CommonFunctions.LogException(ex, "VariableController.GetAllCustomParameterIds");
                // This catch returns the raw exception message, not the value that LogException
                // returns.
                return this.Json(new { Message = ex.Message, SuccessMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The GetDefaultTestMethods
        /// </summary>
        /// <returns>The <see cref="ActionResult"/></returns>
        [HttpPost]
        public JsonResult GetDefaultTestMethods()
        {
            // Starts as an empty list; on success it holds the default test methods returned by
            // the service.
            List<TestMethodMasterModel> lstTestMethods = new List<TestMethodMasterModel>();
            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                lstTestMethods =
                customParameterService.GetDefaultTestMethods(
                        messageDetail,
                        culture.Name);
                // Writes the class field rather than a local; the field is returned below with a
                // resource text for this success case.
                this.successMessage = Resources.Luminometer_DetailsUpdate;
            }
            catch (Exception ex)
            {
                // On failure the response is a Kendo DataSourceResult whose Errors holds the
                // logged message, a different shape from the success response.
                return this.Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "VariableController.GetDefaultTestMethods") });
            }

            // ExceptionMessage comes from the class field, which nothing in this action sets, so
            // it keeps its initial value.
            return this.Json(new { ExceptionMessage = this.exceptionMessage, SuccessMessage = this.successMessage, TestMethods = lstTestMethods });
        }

        /// <summary>
        /// The GetDefaultTestTypeBylocation
        /// </summary>
        /// <param name="ttName">The ttName<see cref="string"/></param>
        /// <param name="shortName">The shortName<see cref="string"/></param>
        /// <param name="locationId">The locationId<see cref="int"/></param>
        /// <returns>The <see cref="JsonResult"/></returns>
        [HttpPost]
        public JsonResult GetDefaultTestTypeBylocation(string ttName, string shortName, int locationId)
        {
            // The placeholder instance is replaced by the service lookup by test type name, short
            // name and location.
            OrganizationTestMethodMasterModel organizationTestMethodMasterModel = new OrganizationTestMethodMasterModel();
            ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

            MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
            CultureInfo culture = CultureInfo.CurrentCulture;

            // Get the testtype details to display
            organizationTestMethodMasterModel =
                customParameterService.GetDefaultTestTypeBylocation(
                    messageDetail,
                    ttName,
                    shortName,
                    locationId,
                    culture.Name);

            List<KeyValuePair<string, string>> testTypeDefaultValues = new List<KeyValuePair<string, string>>();
            // Default values are looked up when no test type was found, or when it is not Numeric,
            // not PassFail and its ShortName is not "Chemical"; otherwise the list stays empty.
            if (organizationTestMethodMasterModel == null ||
                     (organizationTestMethodMasterModel.TestType != (int)Enums.TestType.Numeric &&
                         organizationTestMethodMasterModel.TestType != (int)Enums.TestType.PassFail &&
                         organizationTestMethodMasterModel.ShortName != "Chemical"))
            {
                // Prefers the stored test type's short name and falls back to the shortName
                // argument; for example, a null result with shortName "X" looks up defaults for
                // "X".
                if (organizationTestMethodMasterModel != null && organizationTestMethodMasterModel.ShortName != null)
                {
                    testTypeDefaultValues = CommonFunctions.GetEnumTestTypeDefaultValues(organizationTestMethodMasterModel.ShortName);
                }
                else
                {
                    testTypeDefaultValues = CommonFunctions.GetEnumTestTypeDefaultValues(shortName);
                }
            }

            // Sets ViewBag.TestStatus even though this action returns JSON and renders no view.
            ViewBag.TestStatus = CommonFunctions.GetEnumTestStatus();
            // Both message fields still hold their initial values here because nothing in this
            // action assigns them.
            return this.Json(
                new
                {
                    ExceptionMessage = this.exceptionMessage,
                    SuccessMessage = this.successMessage,
                    TestTypepartial = organizationTestMethodMasterModel,
                    TestTypeDefaultValues = testTypeDefaultValues
                },
                JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The GetTestTypeSearchResults
        /// </summary>
        /// <param name="pageModel">The pageModel<see cref="PageModel"/></param>
        /// <param name="testtypeFilter">The testtypeFilter<see cref="string[]"/></param>
        /// <returns>The <see cref="JsonResult"/></returns>
        public JsonResult GetTestTypeSearchResults(PageModel pageModel, string[] testtypeFilter)
        {
            // Holds the text results returned by the test type search.
            List<string> lstSerachResults = new List<string>();

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                UserModel user = (UserModel)this.Session["LoggedInUser"];
                List<int> dashboardLocationIds = new List<int>();
                // Same dashboard location filter rule as the list actions.
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    dashboardLocationIds = user.DashboardFilter.LocationPlantArray.ToList();
                }

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // The service receives the page model, the user's locations and the test type
                // filter, and returns a list of strings.
                lstSerachResults =
                    customParameterService.GetTestTypeSearchResults(
                        messageDetail,
                        culture.Name,
                        pageModel,
                        dashboardLocationIds,
                        testtypeFilter);
                var result = Json(new { SearchResults = lstSerachResults }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit so a long result list serializes.
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                // The logged text is stored in the class field, but the response carries the raw
                // exception message.
                this.exceptionMessage = CommonFunctions.LogException(ex, "VariableController.GetTestTypeSearchResults");
                return this.Json(new { Message = ex.Message, SuccessMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The GetTestVariableSearchResults
        /// </summary>
        /// <param name="pageModel">The pageModel<see cref="PageModel"/></param>
        /// <returns>The <see cref="JsonResult"/></returns>
        public JsonResult GetTestVariableSearchResults(PageModel pageModel)
        {
            // Same as GetTestTypeSearchResults but for test variables, with no test type filter.
            List<string> lstSerachResults = new List<string>();

            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                UserModel user = (UserModel)this.Session["LoggedInUser"];
                List<int> dashboardLocationIds = new List<int>();
                // Same dashboard location filter rule as the other actions.
                if (user != null && user.DashboardFilter != null && user.DashboardFilter.LocationPlantArray != null && user.DashboardFilter.LocationPlantArray.Length > 0)
                {
                    dashboardLocationIds = user.DashboardFilter.LocationPlantArray.ToList();
                }

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                // Returns a list of strings matched against the page model and the user's
                // locations.
                lstSerachResults =
                    customParameterService.GetTestVariableSearchResults(
                        messageDetail,
                        culture.Name,
                        pageModel,
                        dashboardLocationIds);
                var result = Json(new { SearchResults = lstSerachResults }, JsonRequestBehavior.AllowGet);
                // Raises the serializer's length limit so a long result list serializes.
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                // The class field receives the logged text, and the response carries the raw
                // exception message.
                this.exceptionMessage = CommonFunctions.LogException(ex, "VariableController.GetTestTypeSearchResults");
                return this.Json(new { Message = ex.Message, SuccessMessage = string.Empty }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The CheckATPTypeActive
        /// </summary>
        /// <returns>The <see cref="JsonResult"/></returns>
        public JsonResult CheckATPTypeActive()
        {
            // Returns whether the ATP test type is active, as reported by the service.
            try
            {
                ICustomParameterService customParameterService = ServiceHelper.GetServiceChannel<ICustomParameterService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();
                CultureInfo culture = CultureInfo.CurrentCulture;

                bool isAtpActive = customParameterService.IsATPTypeActive(
                        messageDetail,
                        culture.Name);
                // The property name is camel-cased as isAtpActive, so the client must read it with
                // that exact casing.
                var result = Json(new { isAtpActive = isAtpActive }, JsonRequestBehavior.AllowGet);
                result.MaxJsonLength = 2147483644;
                return result;
            }
            catch (Exception ex)
            {
                // The error response uses a lower-case message property, unlike the Message
                // property the other actions return.
                return this.Json(new { message = CommonFunctions.LogException(ex, "VariableController.GetOrganizationTestMethods") });
            }
        }

        /// <summary>
        /// The GetLevelOneName
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        private string GetLevelOneName()
        {
            // Requires a logged-in user in session; this read and the dereference below run before
            // the try block, so a missing user is not caught here.
            UserModel user = (UserModel)this.Session["LoggedInUser"];
            // Editing is allowed only when the user's base organization equals the default
            // organization.
            ViewBag.AllowEdit = (user.BaseOrganizationId == user.DefaultOrganization) ? true : false;

            // The process-wide certificate callback is set here and again inside the try; the
            // second assignment installs the same rule.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

            try
            {
                ILocationService locationService = ServiceHelper.GetServiceChannel<ILocationService>();
                ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, error) => error == SslPolicyErrors.None;

                MessageDetail messageDetail = CommonFunctions.GetMessageDetailInstance();

                CultureInfo culture = CultureInfo.CurrentCulture;
                
                // Takes the first level returned by the location service; an empty or null list
                // throws and is handled by the catch below.
                return locationService.GetLevelName(messageDetail, culture.Name)[0].LevelName;
            }
            catch (Exception ex)
            {
                // On failure the logged text goes to ViewBag.Message and null is returned, so
                // callers store null in ViewBag.LevelOne.
                ViewBag.Message = CommonFunctions.LogException(ex, "VariableController.GetLevelOneName");
                return null;
            }
        }
    }
}
