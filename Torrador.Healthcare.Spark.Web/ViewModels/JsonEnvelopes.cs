namespace Torrador.Healthcare.Spark.Web
{
    /// <summary>
    /// A JSON reply that carries only its data.
    /// </summary>
    /// <typeparam name="T">The type of the data.</typeparam>
    public class PlainJsonResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainJsonResult{T}"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PlainJsonResult(T data)
        {
            this.Data = data;
        }

        /// <summary>
        /// Gets the data: the payload, the message or the address, as the reply's kind says.
        /// </summary>
        public T Data { get; private set; }
    }

    /// <summary>
    /// A JSON reply of a failed request; Data holds the message shown to the user.
    /// </summary>
    /// <typeparam name="T">The type of the message.</typeparam>
    public class ErrorJsonResult<T> : PlainJsonResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorJsonResult{T}"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ErrorJsonResult(T message)
            : base(message)
        {
        }

        /// <summary>
        /// Gets the status, "Error".
        /// </summary>
        public string Status
        {
            get { return "Error"; }
        }
    }

    /// <summary>
    /// A JSON reply of a request that succeeded; Data holds the message shown to the user.
    /// </summary>
    /// <typeparam name="T">The type of the message.</typeparam>
    public class SuccessJsonResult<T> : PlainJsonResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SuccessJsonResult{T}"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public SuccessJsonResult(T message)
            : base(message)
        {
        }

        /// <summary>
        /// Gets the status, "Success".
        /// </summary>
        public string Status
        {
            get { return "Success"; }
        }
    }

    /// <summary>
    /// A JSON reply that sends the page on; Data holds the address to open.
    /// </summary>
    /// <typeparam name="T">The type of the address.</typeparam>
    public class RedirectJson<T> : PlainJsonResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RedirectJson{T}"/> class.
        /// </summary>
        /// <param name="url">The address to open.</param>
        public RedirectJson(T url)
            : base(url)
        {
        }

        /// <summary>
        /// Gets the status, "Redirect".
        /// </summary>
        public string Status
        {
            get { return "Redirect"; }
        }
    }

    /// <summary>
    /// A JSON reply of a failed service call; Data holds the message or log id.
    /// </summary>
    /// <typeparam name="T">The type of the message.</typeparam>
    public class ServiceJsonResult<T> : ErrorJsonResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJsonResult{T}"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ServiceJsonResult(T message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A JSON reply of a failed request; Data holds the message.
    /// </summary>
    /// <typeparam name="T">The type of the message.</typeparam>
    public class ErrorInfo<T> : ErrorJsonResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorInfo{T}"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ErrorInfo(T message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A JSON reply of a failed request; Data holds the message.
    /// </summary>
    /// <typeparam name="T">The type of the message.</typeparam>
    public class JsonMessage<T> : ErrorJsonResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JsonMessage{T}"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JsonMessage(T message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A JSON reply of a failed request; Data holds the message.
    /// </summary>
    /// <typeparam name="T">The type of the message.</typeparam>
    public class Result<T> : ErrorJsonResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Result{T}"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public Result(T message)
            : base(message)
        {
        }
    }
}
