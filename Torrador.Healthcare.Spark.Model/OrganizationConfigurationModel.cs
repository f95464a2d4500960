namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// The configuration of an organization: time zone, formats, thresholds, security, synchronisation and e-mail settings.
    /// </summary>
    public class OrganizationConfigurationModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the organization name.
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or sets the country name.
        /// </summary>
        public string CountryName { get; set; }

        /// <summary>
        /// Gets or sets the time zone id of the organization.
        /// </summary>
        public string TimezoneName { get; set; }

        /// <summary>
        /// Gets or sets the date format.
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether times are shown in 24 hour format.
        /// </summary>
        public bool IsMilitaryTime { get; set; }

        /// <summary>
        /// Gets or sets the number format (see NumberFormatOptions).
        /// </summary>
        public short? NumberFormat { get; set; }

        /// <summary>
        /// Gets or sets the device synchronisation type.
        /// </summary>
        public short SyncType { get; set; }

        /// <summary>
        /// Gets or sets the temperature unit id.
        /// </summary>
        public short TemperatureUnit { get; set; }

        /// <summary>
        /// Gets or sets how long devices keep data.
        /// </summary>
        public int MobileDataStoragePeriod { get; set; }

        /// <summary>
        /// Gets or sets the session timeout in minutes.
        /// </summary>
        public int SessionTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether passwords must be strong.
        /// </summary>
        public bool RequireStrongPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether devices ask for a password.
        /// </summary>
        public bool RequirePasswordforDevice { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether test point thresholds may be changed.
        /// </summary>
        public bool ChangeTestPointThreshold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether objects may be deleted.
        /// </summary>
        public bool DeleteObjects { get; set; }

        /// <summary>
        /// Gets or sets the ATP pass threshold.
        /// </summary>
        public decimal? PassThreshold { get; set; }

        /// <summary>
        /// Gets or sets the ATP fail threshold.
        /// </summary>
        public decimal? FailThreshold { get; set; }

        /// <summary>
        /// Gets or sets the organization logo.
        /// </summary>
        public byte[] OrganizationLogo { get; set; }

        /// <summary>
        /// Gets or sets the logo file name.
        /// </summary>
        public string LogoFileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the logo is to be updated.
        /// </summary>
        public bool UpdateLogo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the logo is to be deleted.
        /// </summary>
        public bool IsLogoDeleted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the organization set-up is complete.
        /// </summary>
        public bool IsConfigurationComplete { get; set; }

        /// <summary>
        /// Gets or sets the e-mail settings.
        /// </summary>
        public EmailSettingModel EmailSettings { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the configuration.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the last edit date.
        /// </summary>
        public DateTime? LastEditDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the configuration.
        /// </summary>
        public int? LastEditedBy { get; set; }
    }
}
