// Stand-in for the .NET Framework's System.ServiceModel.Activation.WebServiceHostFactory, named in
// the Factory attribute of each .svc file. Mono's factory throws NotImplementedException from
// CreateServiceHost(string, Uri[]); this one finds the service type among the site's assemblies and
// opens a WebServiceHost whose endpoints (one per service contract, WebHttpBinding with large quotas)
// carry JsonWebHttpBehavior.
namespace ServiceModelWeb
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Description;
    using System.ServiceModel.Web;
    using System.Web.Compilation;

    /// <summary>
    /// Service host factory for REST services that exchange JSON bodies.
    /// </summary>
    public class JsonWebServiceHostFactory : WebServiceHostFactory
    {
        /// <summary>
        /// Creates the host of the service named in the .svc file.
        /// </summary>
        /// <param name="constructorString">The Service attribute of the .svc file.</param>
        /// <param name="baseAddresses">The addresses of the .svc file.</param>
        public override ServiceHostBase CreateServiceHost(string constructorString, Uri[] baseAddresses)
        {
            return this.CreateServiceHost(BuildManager.GetType(constructorString, true), baseAddresses);
        }

        /// <summary>
        /// Creates the host of a service type.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <param name="baseAddresses">The addresses of the .svc file.</param>
        protected override ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            var host = new WebServiceHost(serviceType, baseAddresses);

            // WebHttpBinding has no session, so .NET makes a new service object for each call;
            // Mono keeps one for the channel, and a field set by one call (a service's
            // exceptionMessage) would fail every later call.
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.PerCall;
            foreach (Type contract in serviceType.GetInterfaces())
            {
                if (contract.GetCustomAttributes(typeof(ServiceContractAttribute), true).Length == 0)
                {
                    continue;
                }

                var binding = new WebHttpBinding();
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.MaxBufferPoolSize = int.MaxValue;
                binding.ReaderQuotas.MaxDepth = 64;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                ServiceEndpoint endpoint = host.AddServiceEndpoint(contract, binding, string.Empty);
                endpoint.Behaviors.Add(new JsonWebHttpBehavior());
            }

            return host;
        }
    }
}
