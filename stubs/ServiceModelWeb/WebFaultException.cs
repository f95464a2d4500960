// Stand-in for System.ServiceModel.Web.WebFaultException<T> of the .NET Framework, which Mono's
// runtime does not have. It is compiled as source into the projects that throw or catch it (the
// compiler prefers it to the reference assembly's type: warning CS0436). JsonWebHttpBehavior's
// error handler answers it with its StatusCode and its Detail as the JSON body.
namespace System.ServiceModel.Web
{
    using System.Net;
    using System.ServiceModel;

    /// <summary>
    /// A fault whose detail is sent back as the HTTP response body with the given status code.
    /// </summary>
    /// <typeparam name="T">The type of the detail.</typeparam>
    public class WebFaultException<T> : FaultException<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebFaultException{T}"/> class.
        /// </summary>
        /// <param name="detail">The detail sent as the response body.</param>
        /// <param name="statusCode">The HTTP status code of the response.</param>
        public WebFaultException(T detail, HttpStatusCode statusCode)
            : base(detail)
        {
            this.StatusCode = statusCode;
        }

        /// <summary>
        /// Gets the HTTP status code of the response.
        /// </summary>
        public HttpStatusCode StatusCode { get; private set; }
    }
}
