/*
 * Holds a custom category's name and whether it is user-defined and numeric.
 */
using System;
namespace Torrador.Healthcare.Spark.Entities
{
    public partial class CustomCategory
    {
        public int Id { get; set; }
        public string Category { get; set; }
        public bool IsUserDefine { get; set; }
        public bool IsNumericType { get; set; }
    }
}
