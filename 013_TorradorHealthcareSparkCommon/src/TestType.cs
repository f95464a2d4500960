using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// TestType enum 
    /// </summary>
    public enum TestType
    {
        /// <summary>
        ///  ATP type test
        /// </summary>
        [Description("TestTypeATP")]
        ATP = 1,        

        /// <summary>
        /// other test type
        /// </summary>
        [Description("TestTypeOthers")]
        Other                
    }
}
