namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A common task of a role's menu with the role's permission on it.
    /// </summary>
    public class CommonTaskPermissionEntity
    {
        /// <summary>
        /// The common task id.
        /// </summary>
        public int CommonTaskId { get; set; }

        /// <summary>
        /// The resource key of the task's name.
        /// </summary>
        public string CommonTaskKey { get; set; }

        /// <summary>
        /// The display order.
        /// </summary>
        public short DisplayOrder { get; set; }

        /// <summary>
        /// The menu id.
        /// </summary>
        public short MenuId { get; set; }

        /// <summary>
        /// The permission.
        /// </summary>
        public short Permission { get; set; }

        /// <summary>
        /// The address that adds an item of the task.
        /// </summary>
        public string AddUrl { get; set; }

        /// <summary>
        /// The address that lists the task's items.
        /// </summary>
        public string ViewUrl { get; set; }

        /// <summary>
        /// Whether the task is shown.
        /// </summary>
        public bool IsDisplay { get; set; }

        /// <summary>
        /// The image name.
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// The opening mode.
        /// </summary>
        public short OpeningMode { get; set; }
    }
}
