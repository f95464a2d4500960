namespace Torrador.Healthcare.Spark.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// A user sent to devices.
    /// </summary>
    public class UserInformationModel
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the log on name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the device PIN.
        /// </summary>
        public int UserPin { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the preferred language.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user must log on at the device.
        /// </summary>
        public bool IsLoginRequired { get; set; }

        /// <summary>
        /// Gets or sets the role level.
        /// </summary>
        public short UserRole { get; set; }

        /// <summary>
        /// Gets or sets the first level locations of the user.
        /// </summary>
        public List<int> AssignedLevelOneLocation { get; set; }

        /// <summary>
        /// Gets or sets the permission to reset a luminometer.
        /// </summary>
        public short LuminometerReset { get; set; }

        /// <summary>
        /// Gets or sets the permission to add comments.
        /// </summary>
        public short CommentsPermission { get; set; }
    }
}
