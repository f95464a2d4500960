using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A user as a luminometer downloads it.
    /// </summary>
    public class UserInformation
    {
        /// <summary>
        /// The user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// The user's login name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// The last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// The user pin.
        /// </summary>
        public int UserPin { get; set; }

        /// <summary>
        /// The language.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// The status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// The is login required.
        /// </summary>
        public bool IsLoginRequired { get; set; }

        /// <summary>
        /// The level of the user's role.
        /// </summary>
        public short UserRole { get; set; }

        /// <summary>
        /// The ids of the user's level one locations.
        /// </summary>
        public List<int> AssignedLevelOneLocation { get; set; }

        /// <summary>
        /// The user's permission to reset a luminometer.
        /// </summary>
        public int LuminometerReset { get; set; }

        /// <summary>
        /// The user's permission on comments.
        /// </summary>
        public int CommentsPermission { get; set; }
    }
}
