namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A user as listed and edited on the user pages.
    /// </summary>
    public class UserListModel
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the log on name.
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the e-mail address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the device PIN.
        /// </summary>
        public int? Pin { get; set; }

        /// <summary>
        /// Gets or sets the password (encrypted).
        /// </summary>
        public string SensitiveInfo { get; set; }

        /// <summary>
        /// Gets or sets the status (see UserStatus).
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets the status as text.
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// Gets or sets the role id.
        /// </summary>
        public short RoleId { get; set; }

        /// <summary>
        /// Gets or sets the role level.
        /// </summary>
        public short RoleLevel { get; set; }

        /// <summary>
        /// Gets or sets the role name.
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// Gets or sets the role name before the edit.
        /// </summary>
        public string RoleNameOld { get; set; }

        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int DefaultOrganization { get; set; }

        /// <summary>
        /// Gets or sets the organization name.
        /// </summary>
        public string DefaultOrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the contract organization id.
        /// </summary>
        public int? ContractOrganization { get; set; }

        /// <summary>
        /// Gets or sets the contract organization name.
        /// </summary>
        public string ContractOrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the primary location id.
        /// </summary>
        public int PrimaryLocation { get; set; }

        /// <summary>
        /// Gets or sets the primary location name.
        /// </summary>
        public string PrimaryLocationName { get; set; }

        /// <summary>
        /// Gets or sets the first level locations of the user.
        /// </summary>
        public int[] PlantIds { get; set; }

        /// <summary>
        /// Gets or sets the active first level locations of the user.
        /// </summary>
        public int[] ActivePlantIds { get; set; }

        /// <summary>
        /// Gets or sets the sample plans of the user.
        /// </summary>
        public int[] SamplePlanIds { get; set; }

        /// <summary>
        /// Gets or sets the preferred language.
        /// </summary>
        public string LanguagePreference { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user may use a device PIN.
        /// </summary>
        public bool IsEnableLuminometerPin { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user must log on at the device.
        /// </summary>
        public bool IsLoginRequired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the password must be reset.
        /// </summary>
        public bool ResetPassword { get; set; }

        /// <summary>
        /// Gets or sets the last log on time.
        /// </summary>
        public DateTime? LastLoginDateTime { get; set; }

        /// <summary>
        /// Gets or sets the last log on time as text.
        /// </summary>
        public string LastLoginDateTimeDisplay { get; set; }

        /// <summary>
        /// Gets or sets when the password was last changed.
        /// </summary>
        public DateTime? LastChangePasswordDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the user.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the user.
        /// </summary>
        public int? LastEditedBy { get; set; }

        /// <summary>
        /// Gets or sets the last edit date.
        /// </summary>
        public DateTime? LastEditDate { get; set; }

        /// <summary>
        /// Gets or sets the roles of the user.
        /// </summary>
        public IList<OrganizationRolesModel> UserOrganizationRoles { get; set; }

        /// <summary>
        /// Gets or sets the number of users.
        /// </summary>
        public int UsersCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user is the only administrator with access to a location.
        /// </summary>
        public bool isOnlyAdminWithPlantAccess { get; set; }

        /// <summary>
        /// Gets or sets the preferences form of the user.
        /// </summary>
        public EditUserPreferencesModel EditUserPreferences { get; set; }
    }
}
