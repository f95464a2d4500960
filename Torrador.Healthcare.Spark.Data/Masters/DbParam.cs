/*
 * Names one typed stored-procedure parameter and its value, for GenericFetchFromDb.
 */
using System.Data;

namespace Torrador.Healthcare.Spark.Data.Masters
{
    public class DbParam
    {
        public DbType DbType { get; set; }
        public string parameterName { get; set; }
        public object Value { get; set; }
    }
}
