namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// Which first-use notification pop-ups the logged-in user still gets (kept in
    /// Session["NotificationPopupStatus"]; all on at log-on, each turned off once shown).
    /// </summary>
    public class NotificationModelForUser
    {
        /// <summary>Gets or sets a value indicating whether the test point pop-up shows.</summary>
        public bool DisplayTestPointPopup { get; set; }

        /// <summary>Gets or sets a value indicating whether the test type pop-up shows.</summary>
        public bool DisplayTestTypePopup { get; set; }

        /// <summary>Gets or sets a value indicating whether the location pop-up shows.</summary>
        public bool DisplayLocationPopup { get; set; }

        /// <summary>Gets or sets a value indicating whether the cleaning chemical pop-up shows.</summary>
        public bool DisplayCleaningChemicalPopup { get; set; }

        /// <summary>Gets or sets a value indicating whether the luminometer management pop-up shows.</summary>
        public bool DisplayLMManageSectionPopup { get; set; }

        /// <summary>Gets or sets a value indicating whether the luminometer testing pop-up shows.</summary>
        public bool DisplayLMTestingSectionPopup { get; set; }
    }
}
