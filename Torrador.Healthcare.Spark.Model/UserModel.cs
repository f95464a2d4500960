namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The signed-in user with the organization's configuration, permissions and filters, kept in the web session.
    /// </summary>
    public class UserModel
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public int UserId { get; set; }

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
        /// Gets or sets the e-mail address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// Gets or sets the device PIN.
        /// </summary>
        public int? Pin { get; set; }

        /// <summary>
        /// Gets or sets the application id.
        /// </summary>
        public short ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the authentication mode (see AuthenticationMode).
        /// </summary>
        public int ApplicationAuthenticationMode { get; set; }

        /// <summary>
        /// Gets or sets the application version.
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Gets or sets the organization the user belongs to.
        /// </summary>
        public int BaseOrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the organization the user works in.
        /// </summary>
        public int DefaultOrganization { get; set; }

        /// <summary>
        /// Gets or sets the name of that organization.
        /// </summary>
        public string DefaultOrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the type of that organization (see OrganizationalType).
        /// </summary>
        public short DefaultOrganizationType { get; set; }

        /// <summary>
        /// Gets or sets the hierarchy level of that organization.
        /// </summary>
        public short DefaultOrganizationHierarchyLevel { get; set; }

        /// <summary>
        /// Gets or sets the set-up step the organization has reached.
        /// </summary>
        public int DefaultOrganizationConfigurationStep { get; set; }

        /// <summary>
        /// Gets or sets until when the organization is valid.
        /// </summary>
        public DateTime? DefaultOrganizationValidTill { get; set; }

        /// <summary>
        /// Gets or sets the contract organization id.
        /// </summary>
        public int? ContractOrganization { get; set; }

        /// <summary>
        /// Gets or sets the organization's language.
        /// </summary>
        public string OrganizationLocale { get; set; }

        /// <summary>
        /// Gets or sets the organization's logo.
        /// </summary>
        public byte[] OrganizationLogo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the organization set-up is complete.
        /// </summary>
        public bool IsConfigurationComplete { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a confirmation message is shown.
        /// </summary>
        public bool DisplayConfirmationMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the password must be reset.
        /// </summary>
        public bool ResetPassword { get; set; }

        /// <summary>
        /// Gets or sets in how many days the password expires.
        /// </summary>
        public int PExpireInDays { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user's password is still to be migrated.
        /// </summary>
        public bool Is3MUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the generated password is shown.
        /// </summary>
        public bool ShowPasswordGenerationByDate { get; set; }

        /// <summary>
        /// Gets or sets the last log on time.
        /// </summary>
        public DateTime? LastLoginDateTime { get; set; }

        /// <summary>
        /// Gets or sets the session timeout in minutes.
        /// </summary>
        public int SessionTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the dashboard was loaded.
        /// </summary>
        public bool IsDashboardLoaded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user has set preferences.
        /// </summary>
        public bool PreferencesSet { get; set; }

        /// <summary>
        /// Gets or sets the preferences.
        /// </summary>
        public UserPreferencesMasterModel Preferences { get; set; }

        /// <summary>
        /// Gets or sets the organization's configuration.
        /// </summary>
        public OrganizationConfigurationModel OrganizationConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the roles of the user.
        /// </summary>
        public IList<OrganizationRolesModel> UserOrganizationRoles { get; set; }

        /// <summary>
        /// Gets or sets the feature permissions of the user's role.
        /// </summary>
        public List<PermissionMasterModel> RoleFeaturePermissions { get; set; }

        /// <summary>
        /// Gets or sets the common task permissions.
        /// </summary>
        public List<CommonTaskPermissionModel> CommonTaskPermissions { get; set; }

        /// <summary>
        /// Gets or sets the menus the user may open.
        /// </summary>
        public List<MenuModel> Menus { get; set; }

        /// <summary>
        /// Gets or sets the dashboard filter.
        /// </summary>
        public DashboardFilter DashboardFilter { get; set; }

        /// <summary>
        /// Gets or sets the dashboard filter before the last change.
        /// </summary>
        public DashboardFilter OldDashboardFilter { get; set; }

        /// <summary>
        /// Gets or sets the report being printed or mailed.
        /// </summary>
        public ReportFilter ReportFilter { get; set; }
    }
}
