namespace Torrador.Healthcare.CleanTrace.SyncManager.Enum
{
    /// <summary>
    /// Enum for error message status codes
    /// </summary>
    public enum ErrorStatusCode
    {
        /// <summary>
        /// Status code: 601
        /// </summary>
        FirmwareNotCompatiable = 601,
        /// <summary>
        /// Status code: 602
        /// </summary>
        InterfaceVersionNotSupported = 602,
        /// <summary>
        /// Status code: 603
        /// </summary>
        DeviceHardwareNotSupported = 603,
        /// <summary>
        /// Status code: 604
        /// </summary>
        AuthenticationDetailIncorrect = 604,
        /// <summary>
        /// Status code: 605
        /// </summary>
        OrganizationConfigurationNotCompleted = 605,
        /// <summary>
        /// Status code: 606
        /// </summary>
        RootEventNotSupported = 606,
        /// <summary>
        /// Status code: 607
        /// </summary>
        PlatformNotSupported = 607,
        /// <summary>
        /// Status code: 608
        /// </summary>
        InternalServerError = 608,
        /// <summary>
        /// Status code: 609
        /// </summary>
        WorkflowIdNotExist = 609,
        /// <summary>
        /// Status code: 610
        /// </summary>
        WorkflowIdNotAuthenticated = 610,
        /// <summary>
        /// Status code: 611
        /// </summary>
        ResultDataIncorrect = 611,
        /// <summary>
        /// Status code: 612
        /// </summary>
        OriginalMeasurementIdNotProvided = 612,
        /// <summary>
        /// Status code: 613
        /// </summary>
        TORRADORTechnicalSupportUser = 613,
        /// <summary>
        /// Status code: 614
        /// </summary>
        ShowPasswordGenerationByDate = 614,
        /// <summary>
        /// Status code: 615
        /// </summary>
        InputDataIncorrect = 615,
        /// <summary>
        /// Status code: 616
        /// </summary>
        DeviceAlreadyRegistered = 616
   }

}
