using System;
namespace Torrador.Healthcare.Spark.Entities.CustomEntities
{
    /// <summary>
    /// A test method of an organization as a luminometer downloads it.
    /// </summary>
    public class TestMethodViewModel
    {
        /// <summary>
        /// The test method id.
        /// </summary>
        public short TestMethodId { get; set; }

        /// <summary>
        /// The test method name.
        /// </summary>
        public string TestMethodName { get; set; }

        /// <summary>
        /// The short name.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// The threshold type.
        /// </summary>
        public short ThresholdType { get; set; }

        /// <summary>
        /// The test type.
        /// </summary>
        public short TestType { get; set; }

        /// <summary>
        /// The unit id.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// The unit name.
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// The is applicable.
        /// </summary>
        public bool IsApplicable { get; set; }

        /// <summary>
        /// The order.
        /// </summary>
        public Nullable<int> Order { get; set; }
    }
}
