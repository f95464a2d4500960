namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// Resource keys of the messages the role service answers with.
    /// </summary>
    public static class ErrorMessage
    {
        /// <summary>
        /// The resource key of the message shown when the roles cannot be read.
        /// </summary>
        public const string GetRolesFailed = "GetRolesFailed";
    }
}
