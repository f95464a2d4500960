namespace Torrador.Healthcare.Spark.Web
{
    public class RandomizationSamplePlanModel
    {
    }
}
