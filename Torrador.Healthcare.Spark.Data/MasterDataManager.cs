namespace Torrador.Healthcare.Spark.Data
{
    using System.Transactions;
    using Torrador.Healthcare.Spark.Entities;
    using Torrador.Healthcare.Spark.Entities.CustomEntities;
    using System.Data.SqlClient;
    using System.Data.Entity;

    /// <summary>
    /// Manages master data such as device plant mappings, test plan user mappings and device sample plans.
    /// </summary>
    public partial class MasterDataManager
    {
    }
}
