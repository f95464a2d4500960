using Kendo.Mvc.UI;
using Microsoft.Reporting.WebForms;
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.Models;
using System.Web.Mvc;
using ReportViewer = Microsoft.Reporting.WebForms.ReportViewer;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    /// <summary>
    /// This class represents dashbaord report operation
    /// </summary>
    public partial class DashboardController : BaseController
    {
    }
}
