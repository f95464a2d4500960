using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.App_Code
{
    /// <summary>
    /// Base class of every controller of the web app.
    /// </summary>
    public class BaseController : Controller
    {
    }
}
