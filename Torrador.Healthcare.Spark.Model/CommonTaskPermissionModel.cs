namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A common task (shortcut) of the home page and the user's permission on it.
    /// </summary>
    public class CommonTaskPermissionModel
    {
        /// <summary>
        /// Gets or sets the id of the common task.
        /// </summary>
        public int CommonTaskId { get; set; }

        /// <summary>
        /// Gets or sets the resource key of the task name.
        /// </summary>
        public string CommonTaskKey { get; set; }

        /// <summary>
        /// Gets or sets the display name of the task.
        /// </summary>
        public string CommonTaskDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the id of the menu the task belongs to.
        /// </summary>
        public int MenuId { get; set; }

        /// <summary>
        /// Gets or sets the permission level (see PermissionLevel).
        /// </summary>
        public short Permission { get; set; }

        /// <summary>
        /// Gets or sets the address the task opens.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the name of the task's image.
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Gets or sets how the task opens.
        /// </summary>
        public short OpeningMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the task is shown.
        /// </summary>
        public bool IsDisplay { get; set; }

        /// <summary>
        /// Gets or sets the display order.
        /// </summary>
        public int DisplayOrder { get; set; }
    }
}
