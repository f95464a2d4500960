using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Web.App_Code;
using System;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// Random password controller class
    /// </summary>
    [SessionFilter]
    public class RandomPasswordController : BaseController
    {
        /// <summary>
        /// Default view function
        /// </summary>
        /// <returns>Index view</returns>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Method to get Povided date password
        /// </summary>
        /// <param name="date"> Date instance</param>
        /// <returns>DateTime password in Json format</returns>
        public JsonResult GenerateRandomPassword(DateTime date)
        {
            // The password is built from the date supplied in the request.
            var goodPassword = new PasswordGeneration();
            string generatedPassword = string.Empty;
            generatedPassword = goodPassword.Generate3MTSPassword(date);
            // AllowGet is needed because this action is reached by GET, and MVC refuses to return
            // JSON to a GET otherwise.
            return this.Json(new ReturnData { SuccessData = generatedPassword }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Return data class
        /// </summary>
        public class ReturnData
        {
            /// <summary>
            /// Success data property
            /// </summary>
            public string SuccessData { get; set; }
        }
    }
}
