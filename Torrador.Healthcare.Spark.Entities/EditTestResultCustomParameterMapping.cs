/*
 * Pairs an old category and parameter id with new ones as plain data. EditedDate and EditedBy are
 * nullable, so a row may lack them.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class EditTestResultCustomParameterMapping
    {
        public int Id { get; set; }
        public int OldOrganizationCategoryId { get; set; }
        public short OldParameterId { get; set; }
        public int NewOrganizationCategoryId { get; set; }
        public short NewParameterId { get; set; }
        public Nullable<System.DateTime> EditedDate { get; set; }
        public Nullable<int> EditedBy { get; set; }
    }
}
