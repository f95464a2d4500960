using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A user with the organization, roles, configuration and preferences read at log-on.
    /// </summary>
    public class UserViewModel
    {
        /// <summary>
        /// The user id.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// The title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// The last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// The email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// The phone no.
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// The reset password.
        /// </summary>
        public bool ResetPassword { get; set; }

        /// <summary>
        /// The preference set.
        /// </summary>
        public bool PreferenceSet { get; set; }

        /// <summary>
        /// The is dashboard loaded.
        /// </summary>
        public bool IsDashboardLoaded { get; set; }

        /// <summary>
        /// The last login date time.
        /// </summary>
        public Nullable<DateTime> LastLoginDateTime { get; set; }

        /// <summary>
        /// The days left before the password expires.
        /// </summary>
        public int PExpireInDays { get; set; }

        /// <summary>
        /// The application id.
        /// </summary>
        public short ApplicationId { get; set; }

        /// <summary>
        /// The application authentication mode.
        /// </summary>
        public short ApplicationAuthenticationMode { get; set; }

        /// <summary>
        /// The application version.
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// The base organization id.
        /// </summary>
        public int BaseOrganizationId { get; set; }

        /// <summary>
        /// The default organization.
        /// </summary>
        public int DefaultOrganization { get; set; }

        /// <summary>
        /// The default organization name.
        /// </summary>
        public string DefaultOrganizationName { get; set; }

        /// <summary>
        /// The default organization type.
        /// </summary>
        public short DefaultOrganizationType { get; set; }

        /// <summary>
        /// The default organization configuration step.
        /// </summary>
        public int DefaultOrganizationConfigurationStep { get; set; }

        /// <summary>
        /// The default organization hierarchy level.
        /// </summary>
        public short DefaultOrganizationHierarchyLevel { get; set; }

        /// <summary>
        /// The default organization valid till.
        /// </summary>
        public Nullable<DateTime> DefaultOrganizationValidTill { get; set; }

        /// <summary>
        /// The display confirmation message.
        /// </summary>
        public bool DisplayConfirmationMessage { get; set; }

        /// <summary>
        /// The is configuration complete.
        /// </summary>
        public bool IsConfigurationComplete { get; set; }

        /// <summary>
        /// The contract organization.
        /// </summary>
        public Nullable<int> ContractOrganization { get; set; }

        /// <summary>
        /// The organization locale.
        /// </summary>
        public string OrganizationLocale { get; set; }

        /// <summary>
        /// The organization logo.
        /// </summary>
        public byte[] OrganizationLogo { get; set; }

        /// <summary>
        /// The user organization roles.
        /// </summary>
        public List<OrganizationRolesViewModel> UserOrganizationRoles { get; set; }

        /// <summary>
        /// The organization configuration.
        /// </summary>
        public OrganizationConfiguration OrganizationConfiguration { get; set; }

        /// <summary>
        /// The preferences.
        /// </summary>
        public UserPreferences Preferences { get; set; }
    }
}
