namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Test method kinds, as the test point service reads them through Common.Common.
    /// </summary>
    public static partial class Common
    {
        /// <summary>
        /// Test method kinds (as Common.TestType).
        /// </summary>
        public enum TestMethod
        {
            /// <summary>
            /// ATP (adenosine triphosphate).
            /// </summary>
            Adenosine_Triphosphate = TestType.ATP
        }
    }
}
