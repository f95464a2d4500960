namespace Torrador.Healthcare.Spark.Model
{
    /// <summary>
    /// A menu entry of the web application.
    /// </summary>
    public class MenuModel
    {
        /// <summary>
        /// Gets or sets the menu id.
        /// </summary>
        public int MenuId { get; set; }

        /// <summary>
        /// Gets or sets the resource key of the menu text.
        /// </summary>
        public string MenuKey { get; set; }

        /// <summary>
        /// Gets or sets the address the menu opens.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the menu image name.
        /// </summary>
        public string ImageName { get; set; }
    }
}
