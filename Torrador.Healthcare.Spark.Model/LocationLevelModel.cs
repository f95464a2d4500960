namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// A level of the location hierarchy and its name.
    /// </summary>
    public class LocationLevelModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the level id.
        /// </summary>
        public int LevelId { get; set; }

        /// <summary>
        /// Gets or sets the name of the level.
        /// </summary>
        public string LevelName { get; set; }

        /// <summary>
        /// Gets or sets the order of the level.
        /// </summary>
        public short Order { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the level.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the level.
        /// </summary>
        public int? EditedBy { get; set; }

        /// <summary>
        /// Gets or sets the date of the last edit.
        /// </summary>
        public DateTime? EditedDate { get; set; }
    }
}
