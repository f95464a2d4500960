using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test method (test type) of an organization with its current version.
    /// </summary>
    public class OrganizationTestMethodViewModel
    {
        /// <summary>
        /// The organization id.
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// The test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// The test type.
        /// </summary>
        public short TestType { get; set; }

        /// <summary>
        /// The is applicable.
        /// </summary>
        public bool IsApplicable { get; set; }

        /// <summary>
        /// The is deleted.
        /// </summary>
        public Nullable<bool> IsDeleted { get; set; }

        /// <summary>
        /// The order.
        /// </summary>
        public Nullable<int> Order { get; set; }

        /// <summary>
        /// The location id.
        /// </summary>
        public Nullable<int> LocationId { get; set; }

        /// <summary>
        /// The location name.
        /// </summary>
        public string LocationName { get; set; }

        /// <summary>
        /// The unit name.
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// The edited by.
        /// </summary>
        public Nullable<int> EditedBy { get; set; }

        /// <summary>
        /// The method's current version.
        /// </summary>
        public OrganizationTestMethodVersions OrganizationTestMethodVersions { get; set; }
    }
}
