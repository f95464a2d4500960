namespace Torrador.Healthcare.Spark.Web.Enums
{
    public enum ResetUserPassword
    {
        UserPasswordReset = 12,
        EmailNotSent = 13
    }
}
