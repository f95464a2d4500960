namespace Torrador.Healthcare.Spark.Model
{
    using System;

    /// <summary>
    /// Status codes and source names of the dashboard service's answers.
    /// </summary>
    public static class Enumerators
    {
        /// <summary>
        /// The status codes put on answers.
        /// </summary>
        public enum StatusCode
        {
            /// <summary>
            /// The workflow id does not exist (see ErrorStatusCode).
            /// </summary>
            WorkflowIdNotExist = 609,

            /// <summary>
            /// An unexpected error (see ErrorStatusCode).
            /// </summary>
            InternalServerError = 608
        }

        /// <summary>
        /// The source names put on answers; the member name is the name sent.
        /// </summary>
        public enum Source
        {
            /// <summary>
            /// The web application.
            /// </summary>
            SPARK_WEBAPP
        }
    }
}
