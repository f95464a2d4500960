namespace Torrador.Healthcare.Spark.Common
{
    /// <summary>
    /// Type of a sample plan (TestPlanMaster.TestPlanTypeId); an imported plan is Single, id 1.
    /// </summary>
    public enum TestPlanType
    {
        Single = 1
    }
}
