/*
 * Serves the technical support and client admin contact pages, plus a JSON endpoint that looks up
 * the first client admin through the user WCF service, using the logged-in user's language.
 */
using System.Web.Mvc;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// Contact Controller
    /// </summary>
    [SessionFilter]
    public class ContactController : BaseController
    {
        /// <summary>
        /// Technicals the support.
        /// </summary>
        /// <returns>Action Result</returns>
        public ActionResult TechnicalSupport()
        {
            return View();
        }

        /// <summary>
        /// Contact Client Admin.
        /// </summary>
        ///<returns>View.</returns>
        public ActionResult ContactClientAdmin()
        {
            return View();
        }

        /// <summary>
        /// Gets the admin detail.
        /// </summary>
        /// <returns>values</returns>
        public JsonResult GetAdminDetail()
        {
            try
            {
                // The user is read from session only to work out the language string passed to the
                // service.
                UserModel user = (UserModel)Session["LoggedInUser"];
                MessageDetail messageDetails = CommonFunctions.GetMessageDetailInstance(false);
                string language = CommonFunctions.GetLanguageInformation(user);
                IUserService userClient = ServiceHelper.GetServiceChannel<IUserService>();
                var clientAdmin = userClient.GetFirstClientAdminDetail(messageDetails, language);
                // AllowGet lets this endpoint answer GET requests, and on success the message
                // field is always empty.
                return Json(new { clientAdmin, message = string.Empty }, System.Web.Mvc.JsonRequestBehavior.AllowGet);
            }
            catch (System.Exception exception)
            {
                var message = CommonFunctions.LogException(exception, "ContactController.ContactClientAdmin");
                // On failure clientAdmin is an empty string and message carries whatever
                // LogException returns, so callers can test message to tell the two outcomes
                // apart.
                return Json(new { clientAdmin = string.Empty, message = message }, System.Web.Mvc.JsonRequestBehavior.AllowGet);
            }
        }
    }
}
