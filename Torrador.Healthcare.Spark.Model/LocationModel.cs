namespace Torrador.Healthcare.Spark.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A location of the hierarchy with its address, preferences, children and edit state.
    /// </summary>
    public class LocationModel
    {
        /// <summary>
        /// Gets or sets the organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        public int LocationId { get; set; }

        /// <summary>
        /// Gets or sets the version of the location.
        /// </summary>
        public short LocationVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the location.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the text shown for the location in the tree.
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the level of the location.
        /// </summary>
        public short Level { get; set; }

        /// <summary>
        /// Gets or sets the id of the parent location (0 for a first-level location).
        /// </summary>
        public int? ParentLocationId { get; set; }

        /// <summary>
        /// Gets or sets the status of the location (see LocationModelStatus).
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets the status of the location a test point node stands for.
        /// </summary>
        public short LocationStatus { get; set; }

        /// <summary>
        /// Gets or sets the edit state of the location (see LocationModelState).
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is the current version.
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the location is selected.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the location has children.
        /// </summary>
        public bool HasChildren { get; set; }

        /// <summary>
        /// Gets or sets the child locations.
        /// </summary>
        public List<LocationModel> Children { get; set; }

        /// <summary>
        /// Gets or sets the country id.
        /// </summary>
        public int CountryId { get; set; }

        /// <summary>
        /// Gets or sets the country name.
        /// </summary>
        public string CountryName { get; set; }

        /// <summary>
        /// Gets or sets the state id.
        /// </summary>
        public int StateId { get; set; }

        /// <summary>
        /// Gets or sets the state name.
        /// </summary>
        public string StateName { get; set; }

        /// <summary>
        /// Gets or sets the city id.
        /// </summary>
        public int CityId { get; set; }

        /// <summary>
        /// Gets or sets the city name.
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// Gets or sets the time zone.
        /// </summary>
        public string TimeZone { get; set; }

        /// <summary>
        /// Gets or sets the preferences of the location.
        /// </summary>
        public LocationPreferenceModel LocationPreference { get; set; }

        /// <summary>
        /// Gets or sets the number of test points of the location.
        /// </summary>
        public int LocationTestPointCount { get; set; }

        /// <summary>
        /// Gets or sets the location path of the test point a node stands for.
        /// </summary>
        public string HierarchialLocationForTestPoint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plant name was made by the system.
        /// </summary>
        public bool isPlantNameSystemGenerated { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who created the location.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the id of the user who last edited the location.
        /// </summary>
        public int? LastEditedBy { get; set; }

        /// <summary>
        /// Gets or sets the date of the last edit.
        /// </summary>
        public DateTime? LastEditDate { get; set; }
    }
}
