/*
 * Builds menu entries for two partial views from the logged-in user's menus held in session. Both
 * actions call GetMenus, which keeps menus with MenuId at most 4 and copies each into a view-model
 * Menu.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Web.App_Code;
using Torrador.Healthcare.Spark.Web.Models;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Torrador.Healthcare.Spark.Web.Controllers
{
    public class MenuController : BaseController
    {
        /// <summary>
        /// Child-action-only, so it can be rendered from another view but not requested directly by
        /// URL.
        /// </summary>
        [ChildActionOnly]
        public ActionResult IndexMenu()
        {
            return PartialView(GetMenus());
        }

        [ChildActionOnly]
        public ActionResult TreeView()
        {
            return PartialView(GetMenus());
        }

        private List<Models.Menu> GetMenus()
        {
            List<Models.Menu> menus = new List<Models.Menu>();
            try
            {
                // A missing session user or a failed cast throws here, and the catch returns
                // whatever was collected, possibly an empty list.
                var lMenus = ((UserModel)Session["LoggedInUser"]).Menus.Where(m => m.MenuId <= 4);
                foreach (var menu in lMenus)
                {
                    menus.Add(new Models.Menu(menu.MenuId, menu.MenuKey, 0, menu.Url, menu.ImageName));
                }
            }
            catch
            {

            }
            return menus;
        }
    }
}
