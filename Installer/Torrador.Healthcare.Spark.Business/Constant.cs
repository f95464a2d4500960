namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// Names in the product database the installer creates and fills: the database, its login,
    /// the stored procedures' parameters and the ApplicationInformation columns.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// The product database, the name Configure writes as DATABASE_NAME.
        /// </summary>
        public const string DBSparkDatabase = "Spark";

        /// <summary>
        /// The SQL login the product uses.
        /// </summary>
        public const string DBSparkUserName = "SparkUser";

        /// <summary>
        /// The product login's password, as the database scripts set it.
        /// </summary>
        public const string DBSparkUserPassword = "<SPARK_USER_PASSWORD>";

        /// <summary>
        /// The product login's password in earlier versions, replaced by ChangeSparkUserPassword.
        /// </summary>
        public const string LatestDBSPassword = "<SPARK_USER_LEGACY_PASSWORD>";

        public const string DBCreateDatabaseSP = "CreateDatabase";

        public const string DBOrganizationNameSPParameter = "@OrganizationName";

        public const string DBDomainNameSPParameter = "@DomainName";

        public const string DBOrganizationLocaleSPParameter = "@OrganizationLocale";

        public const string DBFirstNameSPParameter = "@FirstName";

        public const string DBLastNameSPParameter = "@LastName";

        public const string DBLoginNameSPParameter = "@LoginName";

        public const string DBHostName = "HostName";

        public const string DBIpAddress = "IPAddress";

        public const string DBCommonServicePort = "CommonServicePort";

        public const string DBDeviceServicePort = "DeviceServicePort";

        public const string DBIsUninstall = "IsUninstall";
    }
}
