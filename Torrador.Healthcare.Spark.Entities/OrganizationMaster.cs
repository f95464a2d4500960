/*
 * Holds one organization as plain data: name, address fields, country, primary contact, setup
 * progress, status, key, locale and audit stamps.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationMaster
    {
        public int OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        public string Address { get; set; }
        public string ZipCode { get; set; }
        public Nullable<short> CountryId { get; set; }
        public string Fax { get; set; }
        public Nullable<int> PrimaryContact { get; set; }
        /// <summary>
        /// CurrentStep and ConfigurationComplete are nullable, so a row may carry neither.
        /// </summary>
        public Nullable<short> CurrentStep { get; set; }
        public Nullable<bool> ConfigurationComplete { get; set; }
        public bool IsHavingMultiLocationSamplePlan { get; set; }
        public short Status { get; set; }
        public string OrganizationKey { get; set; }
        public string OrganizationLocale { get; set; }
        public System.DateTime CreatedDate { get; set; }
        /// <summary>
        /// Only the last edit is stamped here, and there is no CreatedBy field.
        /// </summary>
        public Nullable<System.DateTime> LastEditDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
    }
}
