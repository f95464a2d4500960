/*
 * Stores one version of an organization's test point at a location, with its name, status, group,
 * optional thresholds, description, image and import and audit fields; TestPointId with
 * TestPointVersion names a version and IsCurrent marks the current one.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class TestPointMaster
    {
        public int OrganizationId { get; set; }
        public int TestPointId { get; set; }
        public short TestPointVersion { get; set; }
        public int LocationId { get; set; }
        public string TestPointName { get; set; }
        public short Status { get; set; }
        public bool IsCurrent { get; set; }
        /// <summary>
        /// These thresholds are nullable ints, while TestPointTestMethodMapping keeps its
        /// thresholds as decimals.
        /// </summary>
        public Nullable<int> PassThreshold { get; set; }
        public Nullable<int> FailThreshold { get; set; }
        public string Description { get; set; }
        public byte[] TestPointImage { get; set; }
        public Nullable<bool> IsImported { get; set; }
        public Nullable<int> ImportId { get; set; }
        public int TestPointGroupId { get; set; }
        public Nullable<System.DateTime> ImageLastEditedDate { get; set; }
        public int CreatedBy { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<int> LastEditedBy { get; set; }
        public Nullable<System.DateTime> LastEditDate { get; set; }

    }
}
