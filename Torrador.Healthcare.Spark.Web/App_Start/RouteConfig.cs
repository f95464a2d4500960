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
        /// Registers the Utilities area's route (it has no area registration), the Home routes and
        /// the default route, whose start page is LogOn/LogOn.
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

            // The code redirects to "~/home/unauthorized" and "~/home/Introduction1", and the
            // services' reset mail links to "password/resetpassword"; these routes give such
            // addresses the controller and action names the view files carry (view lookup is
            // case-sensitive on Linux).
            routes.MapRoute(
                "PasswordReset",
                "password/resetpassword",
                new { controller = "Password", action = "ResetPassword" },
                new[] { "Torrador.Healthcare.Spark.Web.Controllers" });

            routes.MapRoute(
                "HomeUnauthorized",
                "home/unauthorized",
                new { controller = "Home", action = "Unauthorized" },
                new[] { "Torrador.Healthcare.Spark.Web.Controllers" });

            routes.MapRoute(
                "Home",
                "home/{action}/{id}",
                new { controller = "Home", id = UrlParameter.Optional },
                new[] { "Torrador.Healthcare.Spark.Web.Controllers" });

            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "LogOn", action = "LogOn", id = UrlParameter.Optional },
                new[] { "Torrador.Healthcare.Spark.Web.Controllers" });
        }
    }
}
