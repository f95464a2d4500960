using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Areas.Masters
{
    /// <summary>
    /// Class masters area registration
    /// </summary>
    public class MastersAreaRegistration : AreaRegistration
    {
        /// <summary>
        /// Override area name
        /// </summary>
        public override string AreaName
        {
            get
            {
                // This name must match the "Masters" prefix of the route below for controllers in
                // this area to be found.
                return "Masters";
            }
        }

        /// <summary>
        /// Override method to register area
        /// </summary>
        /// <param name="context">Register context instance</param>
        public override void RegisterArea(AreaRegistrationContext context)
        {
            // The action defaults to Index and id is optional. The controller has no default, so
            // the URL must name one.
            context.MapRoute(
                "Masters_default",
                "Masters/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional });
        }
    }
}
