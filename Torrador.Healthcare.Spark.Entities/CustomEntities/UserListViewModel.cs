using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A user as the user lists and forms show it.
    /// </summary>
    public class UserListViewModel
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
        /// The user's first and last name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The login name.
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// The password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// The email address.
        /// </summary>
        public string EmailAddress { get; set; }

        /// <summary>
        /// The phone no.
        /// </summary>
        public string PhoneNo { get; set; }

        /// <summary>
        /// The pin.
        /// </summary>
        public Nullable<int> Pin { get; set; }

        /// <summary>
        /// The notes.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// The status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// The status name.
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// The default organization.
        /// </summary>
        public int DefaultOrganization { get; set; }

        /// <summary>
        /// The default organization name.
        /// </summary>
        public string DefaultOrganizationName { get; set; }

        /// <summary>
        /// The contract organization.
        /// </summary>
        public Nullable<int> ContractOrganization { get; set; }

        /// <summary>
        /// The contract organization name.
        /// </summary>
        public string ContractOrganizationName { get; set; }

        /// <summary>
        /// The role id.
        /// </summary>
        public short RoleId { get; set; }

        /// <summary>
        /// The role name.
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// The role level.
        /// </summary>
        public short RoleLevel { get; set; }

        /// <summary>
        /// The user organization roles.
        /// </summary>
        public List<OrganizationRolesViewModel> UserOrganizationRoles { get; set; }

        /// <summary>
        /// The language preference.
        /// </summary>
        public string LanguagePreference { get; set; }

        /// <summary>
        /// The is login required.
        /// </summary>
        public bool IsLoginRequired { get; set; }

        /// <summary>
        /// The is enable luminometer pin.
        /// </summary>
        public bool IsEnableLuminometerPin { get; set; }

        /// <summary>
        /// The reset password.
        /// </summary>
        public bool ResetPassword { get; set; }

        /// <summary>
        /// The last change password date.
        /// </summary>
        public Nullable<DateTime> LastChangePasswordDate { get; set; }

        /// <summary>
        /// The last login date time.
        /// </summary>
        public Nullable<DateTime> LastLoginDateTime { get; set; }

        /// <summary>
        /// The created by.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// The last edit date.
        /// </summary>
        public Nullable<DateTime> LastEditDate { get; set; }

        /// <summary>
        /// The last edited by.
        /// </summary>
        public Nullable<int> LastEditedBy { get; set; }

        /// <summary>
        /// The employee ID.
        /// </summary>
        public string EmployeeID { get; set; }

        /// <summary>
        /// The user first name.
        /// </summary>
        public string UserFirstName { get; set; }

        /// <summary>
        /// The user last name.
        /// </summary>
        public string UserLastName { get; set; }

        /// <summary>
        /// The roles list.
        /// </summary>
        public List<string> RolesList { get; set; }

        /// <summary>
        /// The role levels list.
        /// </summary>
        public List<short> RoleLevelsList { get; set; }
    }
}
