namespace Torrador.Healthcare.Spark.Web
{
    public class TestPointAudit
    {
    }
}
