namespace Torrador.Healthcare.Spark.Web.Enums
{
    public enum EnumAuthenticationMode
    {
        SPARK = 1
    }
}
