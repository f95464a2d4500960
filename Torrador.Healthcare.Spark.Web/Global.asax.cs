using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// The web application: registers the areas and the routes at start.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// Registers the areas (Configuration, Masters) and the routes.
        /// </summary>
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
