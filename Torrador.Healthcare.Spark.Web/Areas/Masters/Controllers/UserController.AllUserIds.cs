/*
 * Exposes the ids of every user the user service returns as a JSON list, using the session's
 * logged-in user for culture, timezone and caller id. Any failure while fetching is logged and
 * returned as the errors of a DataSourceResult instead of the list.
 */
#region

using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Mvc;
using ImageResizer;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Globalization;

#endregion

namespace Torrador.Healthcare.Spark.Web.Areas.Masters.Controllers
{
    public partial class UserController : BaseController
    {
        /// <summary>
        ///     Function will gete all users for sync with syteline
        /// </summary>
        /// <returns>List of user ids.</returns>
        public JsonResult GetAllUsersIds()
        {
            var allUsersIdList = new List<int>();
            // If the session holds no user, the property access inside the try throws and comes
            // back as an error result.
            var userObject = (UserModel)Session["LoggedInUser"];
            try
            {
                IUserService userService = ServiceHelper.GetServiceChannel<IUserService>();

                // Call service to get users
                var messageDetail = CommonFunctions.GetMessageDetailInstance(false);
                var culture = CultureInfo.CurrentCulture;
                allUsersIdList = userService.GetAllUsersIds(messageDetail, culture.Name, userObject.OrganizationConfiguration.TimezoneName, userObject.UserId);
            }
            catch (Exception ex)
            {
                return Json(new DataSourceResult { Errors = CommonFunctions.LogException(ex, "UserController.Read") });
            }

            // The ids are wrapped under the key list so the response is an object rather than a
            // bare array.
            var result = Json(new { list = allUsersIdList }, JsonRequestBehavior.AllowGet);
            // Raising the limit lets very long id lists serialize without exceeding the default
            // maximum JSON length.
            result.MaxJsonLength = Int32.MaxValue - 3;
            return result;
        }
    }
}
