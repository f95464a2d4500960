/*
 * Records one edit of a stored measurement as plain data, with paired Old and New fields. It
 * carries no logic, and being partial, other code can add members to it.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class EditMeasurement
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public long ResultId { get; set; }
        public short MeasurementId { get; set; }
        public string ReasonForChange { get; set; }
        public System.DateTime EditDate { get; set; }
        public int EditedBy { get; set; }
        /// <summary>
        /// Each Old/New pair is either nullable or a string, so either side of an edit may be
        /// absent.
        /// </summary>
        public Nullable<short> OldResult { get; set; }
        public Nullable<short> NewResult { get; set; }
        public Nullable<double> OldResultValue { get; set; }
        public Nullable<double> NewResultValue { get; set; }
        public string OldCapaComments { get; set; }
        public string NewCapaComments { get; set; }
        public string OldTester { get; set; }
        public string NewTester { get; set; }
    }
}
