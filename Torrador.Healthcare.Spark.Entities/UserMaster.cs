using System;
using System.Collections.Generic;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class UserMaster
    {
        public UserMaster()
        {
            this.OrganizationRoleMaster = new HashSet<OrganizationRoleMaster>();
        }

        public int UserId { get; set; }
        public string LoginName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNo { get; set; }
        public Nullable<int> Pin { get; set; }
        public string Notes { get; set; }
        public string DomainName { get; set; }
        public short Status { get; set; }
        public int DefaultOrganization { get; set; }
        public short CurrentRole { get; set; }
        public Nullable<int> ContractOrganization { get; set; }
        public bool ResetPassword { get; set; }
        public bool IsLoginRequired { get; set; }
        public bool IsEnableLuminometerPin { get; set; }
        public bool PreferencesSet { get; set; }
        public bool IsUserNotifiedForPasswordExpiry { get; set; }
        public Nullable<System.DateTime> LastChangePasswordDate { get; set; }
        public Nullable<System.DateTime> LastLoginDateTime { get; set; }
        public string Title { get; set; }
        public bool IsDashboardLoaded { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public int CreatedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        /// <summary>
        /// The user's full name, first name then last name, as user lists show it (not stored).
        /// </summary>
        public string Name
        {
            get { return this.FirstName + " " + this.LastName; }
        }
        /// <summary>
        /// The user's e-mail address under the name user lists read (not stored).
        /// </summary>
        public string EmailAddress
        {
            get { return this.Email; }
        }
        /// <summary>
        /// The user's login name under the name user lists read (not stored).
        /// </summary>
        public string UserName
        {
            get { return this.LoginName; }
        }
    
        public virtual ICollection<OrganizationRoleMaster> OrganizationRoleMaster { get; set; }
        public virtual UserPreferences UserPreferences { get; set; }
    }
}
