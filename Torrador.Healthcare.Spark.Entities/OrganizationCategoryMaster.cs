/*
 * Names one category of an organization, with flags for whether users defined it and whether it is
 * numeric.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class OrganizationCategoryMaster
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public int OrganizationCategoryId { get; set; }
        public string CategoryName { get; set; }
        public bool IsUserDefine { get; set; }
        public bool IsNumericType { get; set; }
    }
}
