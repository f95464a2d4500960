using System.Web.Mvc;
using System.Web.Routing;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// The routes of the application outside the registered areas.
    /// </summary>
    public static class RouteConfig
    {
        /// <summary>
        /// Registers the Utilities area's route (it has no area registration) and the default
        /// route, whose start page is LogOn/LogOn.
        /// </summary>
        /// <param name="routes">The route table.</param>
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            var utilities = routes.MapRoute(
                "Utilities_default",
                "Utilities/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new[] { "Torrador.Healthcare.Spark.Web.Areas.Utilities.Controllers" });
            utilities.DataTokens["area"] = "Utilities";
            utilities.DataTokens["UseNamespaceFallback"] = false;

            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "LogOn", action = "LogOn", id = UrlParameter.Optional },
                new[] { "Torrador.Healthcare.Spark.Web.Controllers" });
        }
    }
}
