/*
 * Builds a client proxy for a REST service contract TClass from the custom BindingSection in the
 * configuration file. The section whose Name equals the contract's simple type name supplies a
 * BindingType, which is then used as a property name on Section to pick the Http or Https URL. No
 * matching section, or a binding type other than Http or Https, ends in a FaultException.
 */
using Torrador.Healthcare.Spark.Services.Interfaces;
using System;
using System.Configuration;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.ServiceModel.Web;

namespace TORRADOR.Healthcare.Spark.WindowsServices
{
    /// <summary>
    /// Defines service helper class.
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// Get service channel.
        /// </summary>
        /// <typeparam name="TClass">type of object.</typeparam>
        /// <returns>channel based on binding in config file.</returns>
        public static TClass GetServiceChannel<TClass>()
            where TClass : class
        {
            string bindingKey = string.Empty;
            string serviceURL = string.Empty;
            BindingSection bindingSection = ConfigurationManager.GetSection("BindingSection") as BindingSection;
            if (bindingSection != null)
            {
                foreach (Section section in bindingSection.ServiceInfo)
                {
                    // The match uses the simple type name without namespace, so IUserService finds
                    // a section named IUserService, and the first match wins.
                    if (section.Name == typeof(TClass).Name)
                    {
                        bindingKey = section.BindingType;
                        // Reflection turns the binding type into a property read: BindingType
                        // Https reads Section.Https. A value naming no property of Section makes
                        // GetProperty return null, so this line throws a NullReferenceException
                        // instead of the fault below.
                        serviceURL = section.GetType().GetProperty(bindingKey).GetValue(section).ToString();
                        break;
                    }
                }
            }

            WebChannelFactory<TClass> channel = null;
            // Only the exact strings Https and Http build a factory; anything else, including the
            // empty key left when nothing matched, falls to default.
            switch (bindingKey)
            {
                case "Https":
                    WebHttpBinding webHttpS = new WebHttpBinding();
                    // Message size and most reader quotas are raised to int.MaxValue so large
                    // responses are not rejected, while depth and bytes per read keep bounded
                    // values; the Http branch uses the same quotas.
                    webHttpS.MaxReceivedMessageSize = int.MaxValue;
                    webHttpS.MaxBufferPoolSize = int.MaxValue;
                    webHttpS.ReaderQuotas.MaxDepth = 64;
                    webHttpS.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    webHttpS.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    webHttpS.ReaderQuotas.MaxBytesPerRead = 4096;
                    webHttpS.ReaderQuotas.MaxNameTableCharCount = 16384;
                    // Transport security makes this binding require an https address, whereas the
                    // Http branch uses none.
                    webHttpS.Security.Mode = WebHttpSecurityMode.Transport;
                    channel = new WebChannelFactory<TClass>(webHttpS, new Uri(serviceURL));
                    channel.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.ChainTrust;
                    break;
                case "Http":
                    WebHttpBinding webHttp = new WebHttpBinding();
                    webHttp.MaxReceivedMessageSize = int.MaxValue;
                    webHttp.MaxBufferPoolSize = int.MaxValue;
                    webHttp.ReaderQuotas.MaxDepth = 64;
                    webHttp.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    webHttp.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    webHttp.ReaderQuotas.MaxBytesPerRead = 4096;
                    webHttp.ReaderQuotas.MaxNameTableCharCount = 16384;
                    webHttp.Security.Mode = WebHttpSecurityMode.None;
                    channel = new WebChannelFactory<TClass>(webHttp, new Uri(serviceURL));
                    break;
                default:
                    break;
            }

            if (channel == null)
            {
                throw new FaultException("Service binding not found in configuration.");
            }

            return channel.CreateChannel();
        }
    }
}
