namespace Torrador.Healthcare.Spark.Web.Models
{
    /// <summary>
    /// A menu entry shown by the layout's menu.
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Menu"/> class.
        /// </summary>
        /// <param name="menuId">The menu id.</param>
        /// <param name="menuKey">The resource key of the menu text.</param>
        /// <param name="parentId">The id of the parent entry, 0 for a top entry.</param>
        /// <param name="url">The address the entry opens.</param>
        /// <param name="imageName">The entry's image.</param>
        public Menu(int menuId, string menuKey, int parentId, string url, string imageName)
        {
            this.MenuId = menuId;
            this.MenuKey = menuKey;
            this.ParentId = parentId;
            this.Url = url;
            this.ImageName = imageName;
        }

        /// <summary>
        /// Gets the menu id.
        /// </summary>
        public int MenuId { get; private set; }

        /// <summary>
        /// Gets the resource key of the menu text.
        /// </summary>
        public string MenuKey { get; private set; }

        /// <summary>
        /// Gets the id of the parent entry, 0 for a top entry.
        /// </summary>
        public int ParentId { get; private set; }

        /// <summary>
        /// Gets the address the entry opens.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Gets the entry's image.
        /// </summary>
        public string ImageName { get; private set; }
    }
}
