namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Regions only group features by area; numbering runs from 1 to 14 across all regions with no
    /// gaps.
    /// </summary>
    public enum RoleFeature
    {
        #region ConfigurationFeatures
        Testpoints = 1,
        Sampleplans = 2,
        Testtypes = 3,
        Comments = 4,
        Cleaningchemicals = 5,
       #endregion

        #region MonitoringFeatures
        Reports = 6,
       #endregion

        #region CHPFeatures
        Results = 7,
        #endregion

        #region AdministeringFeatures
        Dataimportexportandarchival = 8,
        Activitylog = 9,
        LM1luminometerreset = 10,
        Organizationpreferences = 11,
        Locationsandfacilities = 12,
        Usersandroles = 13,
        Luminometers = 14
        #endregion
    }
}
