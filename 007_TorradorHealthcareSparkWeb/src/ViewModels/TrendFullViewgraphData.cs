namespace Torrador.Healthcare.Spark.Web
{
    public class TrendFullViewgraphData
    {
    }
}
