/*
 * Registers the Configuration MVC area and its single default route pattern.
 */
using System.Web.Mvc;
namespace Torrador.Healthcare.Spark.Web.Areas.Configuration
{
    public class ConfigurationAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "Configuration";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // Missing action defaults to Index and id may be omitted, so
            // Configuration/OrganizationImage resolves to OrganizationImageController.Index.
            context.MapRoute("Configuration_default", "Configuration/{controller}/{action}/{id}", new { action = "Index", id = UrlParameter.Optional });
        }
    }
}
