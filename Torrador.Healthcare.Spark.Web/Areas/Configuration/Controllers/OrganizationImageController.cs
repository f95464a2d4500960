/*
 * Accepts an uploaded organization logo, resizes it to a JPEG no larger than 120 by 120 pixels,
 * and keeps the bytes in session; it also serves either that pending image or the organization's
 * stored logo as Base64 JSON. Upload and GetImage share state through the session key
 * OrganizationLogo, so a logo uploaded first is returned by a later GetImage call that prefers the
 * session image. Upload also leaves a copy named org_logo.jpg in the temp image folder, which a
 * post without a file removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using ImageResizer;
using Torrador.Healthcare.Spark.Model;
using Torrador.Healthcare.Spark.Services.Interfaces;
using Torrador.Healthcare.Spark.Web.App_Code;
using Resources = Torrador.Healthcare.Spark.Web.App_LocalResources.Resources;

namespace Torrador.Healthcare.Spark.Web.Areas.Configuration.Controllers
{
    [SessionFilter]
    public class OrganizationImageController : BaseController
    {
        public ActionResult Index()
        {
            return this.View();
        }

        public ActionResult Upload()
        {
            // Load the organization logo.
            var file = this.Request.Files["OrganizationLogo"];

            // A post without the OrganizationLogo file field takes the else branch, which deletes
            // the temporary org_logo.jpg and redirects to Index.
            if (file != null)
            {
                var br = new BinaryReader(file.InputStream);
                // Reading the whole upload leaves the stream at its end, which is why it is
                // rewound before resizing.
                var imagedata = br.ReadBytes((int)file.InputStream.Length);

                try
                {
                    // An empty file yields zero bytes and falls through to the file-not-chosen
                    // message below.
                    if ((imagedata != null) && (imagedata.Length > 0))
                    {
                        var extn = new FileInfo(file.FileName).Extension;

                        if (!string.IsNullOrWhiteSpace(extn))
                        {
                            // The extension is compared lower-cased, so .PNG or .Jpg pass; any
                            // other or missing extension reaches the file-type message.
                            if (extn.ToLower() == ".jpeg"
                                || extn.ToLower() == ".jpg"
                                || extn.ToLower() == ".png"
                                || extn.ToLower() == ".gif")
                            {
                                var createParam = new Dictionary<string, string>();
                                var savePath = this.Server.MapPath("~/Images/TempImages/");
                                // Fits the image within 120 by 120 keeping its aspect ratio and
                                // writes it as JPEG; for example, a 600 by 300 upload becomes 120
                                // by 60.
                                createParam.Add("temp", "maxwidth=120&maxheight=120&format=jpg");
                                file.InputStream.Seek(0, SeekOrigin.Begin);
                                string filenameonly = new FileInfo(file.FileName).Name;
                                this.Session["OrganizationLogoName"] = filenameonly;
                                // Writes the resized output under the uploaded file's own name in
                                // the temp folder.
                                ImageBuilder.Current.Build(new ImageJob(file.InputStream, savePath + filenameonly, new Instructions(createParam["temp"])));
                                // Keeps a copy under a fixed name, overwriting any earlier one;
                                // this copy stays on disk after the request.
                                System.IO.File.Copy(savePath + filenameonly, savePath + "org_logo.jpg", true);
                                var filepath = this.Server.MapPath("~/Images/TempImages/" + filenameonly);
                                // The session logo becomes the resized bytes, not the original
                                // upload, and the name-specific temp file is then removed.
                                imagedata = System.IO.File.ReadAllBytes(filepath);
                                if (System.IO.File.Exists(filepath))
                                {
                                    System.IO.File.Delete(filepath);
                                }

                                this.Session["OrganizationLogo"] = imagedata;

                                this.ViewBag.Success = Resources.OrganizationLogo_UploadImage;
                                return this.View("Index", new OrganizationImageMasterModel() { OrganizationId = 999 });
                            }
                        }

                        this.ViewBag.Message = Resources.LogoConf_filetype;
                        return this.View("Index");
                    }

                    this.ViewBag.Message = Resources.OrganizationLogo_FileNotChosen;
                    return this.View("Index");
                }
                catch (Exception ex)
                {
                    // Any failure in reading, resizing or file handling shows the logged exception
                    // message instead.
                    this.ViewBag.Message = CommonFunctions.LogException(ex, "OrganizationImageController.Upload");
                    return this.View("Index");
                }
            }
            else
            {
                if (System.IO.File.Exists(this.Server.MapPath("~/Images/TempImages/org_logo.jpg")))
                {
                    System.IO.File.Delete(this.Server.MapPath("~/Images/TempImages/org_logo.jpg"));
                }

                return this.RedirectToAction("Index");
            }
        }

        /// <summary>
        /// When preferSessionImage is set and the session holds a pending uploaded logo, that logo
        /// is returned; otherwise the service's stored logo is used.
        /// </summary>
        public JsonResult GetImage(bool preferSessionImage = false)
        {
            byte[] imagedata = null;
            if (this.Session["LoggedInUser"] != null)
            {
                var user = (UserModel)this.Session["LoggedInUser"];
                int currentuserorg = 0;
                currentuserorg = user.DefaultOrganization;
                try
                {
                    byte[] sessionImage = null;
                    var client = ServiceHelper.GetServiceChannel<IOrganizationConfigurationService>();

                    // The stored logo is fetched on every call, even when the session image is the
                    // one returned.
                    OrganizationImageMasterModel image = client.GetOrganizationLogo(currentuserorg);
                    sessionImage = (byte[])this.Session["OrganizationLogo"];
                    if (preferSessionImage)
                    {
                        if (sessionImage != null)
                        {
                            imagedata = sessionImage;
                        }
                        else
                        {
                            imagedata = image.Logo;
                        }
                    }
                    else
                    {
                        imagedata = image.Logo;
                    }

                    // Writing the choice back means a call without the preference replaces any
                    // pending upload in session with the stored logo.
                    this.Session["OrganizationLogo"] = imagedata;
                }
                catch (Exception ex)
                {
                    // The failure is logged and a result is still returned, empty if no logo was
                    // chosen.
                    this.ViewBag.Message = CommonFunctions.LogException(ex, "OrganizationImageController.GetImage"); ;
                }
            }

            // Null data, including when no user is logged in, becomes an empty Base64 string;
            // AllowGet is required because MVC refuses JSON to GET requests by default.
            return new JsonResult { Data = Convert.ToBase64String(imagedata ?? new byte[0]), JsonRequestBehavior = JsonRequestBehavior.AllowGet };
        }
    }
}
