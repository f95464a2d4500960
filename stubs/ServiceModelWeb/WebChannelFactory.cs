// Stand-in for System.ServiceModel.Web.WebChannelFactory<T> of the .NET Framework, compiled as
// source into each client project, where it takes the place of Mono's type (warning CS0436), so
// that ServiceHelper.GetServiceChannel stays as written. Where Mono's falls short, this one:
// - adds JsonWebHttpBehavior (wrapped JSON bodies with several parameters) instead of Mono's
//   WebHttpBehavior;
// - rebuilds the WebHttpBinding it is handed with JsonMessageEncodingBindingElement, so requests
//   are sent as application/json (same quotas, timeouts and transport);
// - makes an error status (4xx) reach the caller as the framework reports it, a ProtocolException
//   whose InnerException is the WebException holding the response (Mono throws the bare
//   WebException), so the callers can read the fault's JSON body.
namespace System.ServiceModel.Web
{
    using System.Net;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using ServiceModelWeb;

    /// <summary>
    /// A channel factory for REST services that exchange JSON bodies.
    /// </summary>
    /// <typeparam name="TChannel">The service contract.</typeparam>
    public class WebChannelFactory<TChannel> : ChannelFactory<TChannel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebChannelFactory{TChannel}"/> class.
        /// </summary>
        /// <param name="binding">The binding (a WebHttpBinding).</param>
        /// <param name="remoteAddress">The address of the service.</param>
        public WebChannelFactory(Binding binding, Uri remoteAddress)
            : base(JsonBinding(binding), new EndpointAddress(remoteAddress))
        {
        }

        /// <summary>
        /// Creates a channel whose error statuses are reported as ProtocolException.
        /// </summary>
        public override TChannel CreateChannel(EndpointAddress address, Uri via)
        {
            return (TChannel)new ProtocolErrorProxy(base.CreateChannel(address, via)).GetTransparentProxy();
        }

        /// <summary>
        /// Adds the JSON behavior to the endpoint before the factory opens.
        /// </summary>
        protected override void OnOpening()
        {
            if (this.Endpoint.Behaviors.Find<WebHttpBehavior>() == null)
            {
                this.Endpoint.Behaviors.Add(new JsonWebHttpBehavior());
            }

            base.OnOpening();
        }

        private static Binding JsonBinding(Binding binding)
        {
            BindingElementCollection elements = binding.CreateBindingElements();
            WebMessageEncodingBindingElement encoding = elements.Find<WebMessageEncodingBindingElement>();
            if (encoding == null)
            {
                return binding;
            }

            elements[elements.IndexOf(encoding)] = new JsonMessageEncodingBindingElement(encoding);
            return new CustomBinding(elements)
            {
                OpenTimeout = binding.OpenTimeout,
                CloseTimeout = binding.CloseTimeout,
                SendTimeout = binding.SendTimeout,
                ReceiveTimeout = binding.ReceiveTimeout
            };
        }

        /// <summary>
        /// Forwards each call to the channel and turns a WebException with an error status into
        /// a ProtocolException.
        /// </summary>
        private class ProtocolErrorProxy : RealProxy, IRemotingTypeInfo
        {
            private readonly object channel;

            public ProtocolErrorProxy(object channel)
                : base(typeof(TChannel))
            {
                this.channel = channel;
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsInstanceOfType(this.channel);
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object[] args = call.Args;
                try
                {
                    object result = call.MethodBase.Invoke(this.channel, args);
                    return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException exception)
                {
                    Exception error = exception.InnerException;
                    var webException = error as WebException;
                    var response = webException == null ? null : webException.Response as HttpWebResponse;
                    if (response != null && webException.Status == WebExceptionStatus.ProtocolError)
                    {
                        error = new ProtocolException(string.Format("The remote server returned an unexpected response: ({0}) {1}.", (int)response.StatusCode, response.StatusDescription), webException);
                    }

                    return new ReturnMessage(error, call);
                }
            }
        }
    }
}
