/*
 * Backs a service execution grid: Index renders the page, and Read returns rows in Kendo data
 * source form. The rows are four fixed samples whose dates are computed from the current UTC time
 * on each call.
 */
using System;
using System.Collections.Generic;

using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Web.App_Code;
using System.Web;
using System.ServiceModel;
using System.Web.Mvc;
using System.Web.UI;

using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Model;


namespace Torrador.Healthcare.Spark.Web.Areas.Utilities.Controllers
{
    public class ServiceExecutionController : BaseController
    {
        public ActionResult Index()
        {
            return View();
        }

        public JsonResult Read([Bind(Include = "Aggregates,Filters,Groups,Page,PageSize,Sorts")]DataSourceRequest datasouceRequest)
        {
            List<ServiceExecutionModel> myResult = new List<ServiceExecutionModel>();

            ServiceExecutionModel item = new ServiceExecutionModel();
            // At call time T, this row starts at T and last runs at T+12 days. The others start 2
            // to 4 days before T.
            item.Name = "MDE1234";
            item.InitialRunDateTime = DateTime.UtcNow;
            item.LastRunDateTime = DateTime.UtcNow.AddDays(12);
            myResult.Add(item);

            item = new ServiceExecutionModel();
            item.Name = "MSCD23456";
            item.InitialRunDateTime = DateTime.UtcNow.AddDays(-4);
            item.LastRunDateTime = DateTime.UtcNow.AddDays(7);
            myResult.Add(item);

            item = new ServiceExecutionModel();
            item.Name = "KKKK23456";
            item.InitialRunDateTime = DateTime.UtcNow.AddDays(-2);
            item.LastRunDateTime = DateTime.UtcNow.AddDays(4);
            myResult.Add(item);

            item = new ServiceExecutionModel();
            item.Name = "DDD23456";
            item.InitialRunDateTime = DateTime.UtcNow.AddDays(-3);
            item.LastRunDateTime = DateTime.UtcNow.AddDays(1);
            myResult.Add(item);

            // Paging, sorting, filtering, grouping and aggregates from the request are applied in
            // memory to the four rows.
            DataSourceResult reslt = myResult.ToDataSourceResult(datasouceRequest);

            // No JsonRequestBehavior is given, so MVC's default denies GET and only POST reads
            // succeed.
            return Json(reslt);
        }
    }
}
