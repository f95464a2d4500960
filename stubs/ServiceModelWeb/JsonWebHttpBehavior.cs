// Stand-in for the JSON side of the .NET Framework's WebHttpBehavior. Mono's WebHttpBehavior cannot
// write or read a wrapped JSON body that holds several parameters, and Mono's runtime lacks
// WebFaultException<T>. This subclass replaces the formatters on both sides (client: requests as
// {"param1": ..., "param2": ...}, replies read from {"OperationResult": ..., "outParam": ...};
// service: the reverse), sends and answers with application/json, and turns a
// WebFaultException<T> into an HTTP response with its status code and its detail as JSON body.
// Bodies are written with DataContractJsonSerializer, as the framework does.
namespace ServiceModelWeb
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Web;
    using System.Xml;

    /// <summary>
    /// WebHttpBehavior whose formatters exchange wrapped JSON bodies.
    /// </summary>
    internal class JsonWebHttpBehavior : WebHttpBehavior
    {
        /// <summary>
        /// The content type of every body sent.
        /// </summary>
        public const string JsonContentType = "application/json; charset=utf-8";

        /// <summary>
        /// Gets the formatter that writes a request on the client.
        /// </summary>
        protected override IClientMessageFormatter GetRequestClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new JsonOperationFormatter(operationDescription, endpoint.Address.Uri);
        }

        /// <summary>
        /// Gets the formatter that reads a reply on the client.
        /// </summary>
        protected override IClientMessageFormatter GetReplyClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new JsonOperationFormatter(operationDescription, endpoint.Address.Uri);
        }

        /// <summary>
        /// Gets the formatter that reads a request on the service.
        /// </summary>
        protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new JsonOperationFormatter(operationDescription, endpoint.Address.Uri);
        }

        /// <summary>
        /// Gets the formatter that writes a reply on the service.
        /// </summary>
        protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new JsonOperationFormatter(operationDescription, endpoint.Address.Uri);
        }

        /// <summary>
        /// Puts the JSON error handler in place of Mono's.
        /// </summary>
        protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Clear();
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new JsonErrorHandler());
        }

        /// <summary>
        /// Makes a message whose body is JSON.
        /// </summary>
        internal static Message CreateJsonMessage(MessageVersion version, BodyWriter body)
        {
            Message message = Message.CreateMessage(version, null, body);
            message.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Json));
            return message;
        }

        /// <summary>
        /// Makes the serializer of one body member.
        /// </summary>
        internal static DataContractJsonSerializer Serializer(Type type, string name)
        {
            return new DataContractJsonSerializer(type, name, null, int.MaxValue, false, null, false);
        }
    }

    /// <summary>
    /// Writes a JSON object of named members, or one bare value.
    /// </summary>
    internal class JsonBodyWriter : BodyWriter
    {
        private readonly IList<KeyValuePair<string, KeyValuePair<Type, object>>> members;
        private readonly bool wrapped;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonBodyWriter"/> class.
        /// </summary>
        /// <param name="members">Name, type and value of each member.</param>
        /// <param name="wrapped">True for an object of members; false for the first member's bare value.</param>
        public JsonBodyWriter(IList<KeyValuePair<string, KeyValuePair<Type, object>>> members, bool wrapped)
            : base(true)
        {
            this.members = members;
            this.wrapped = wrapped;
        }

        /// <summary>
        /// Writes the body.
        /// </summary>
        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            if (!this.wrapped)
            {
                var member = this.members[0];
                JsonWebHttpBehavior.Serializer(member.Value.Key, "root").WriteObject(writer, member.Value.Value);
                return;
            }

            writer.WriteStartElement("root");
            writer.WriteAttributeString("type", "object");
            foreach (var member in this.members)
            {
                JsonWebHttpBehavior.Serializer(member.Value.Key, member.Key).WriteObject(writer, member.Value.Value);
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The client and service formatter of one operation.
    /// </summary>
    internal class JsonOperationFormatter : IClientMessageFormatter, IDispatchMessageFormatter
    {
        private readonly OperationDescription operation;
        private readonly Uri address;
        private readonly string method = "POST";
        private readonly string uriTemplate;
        private readonly bool wrappedRequest;
        private readonly bool wrappedResponse;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonOperationFormatter"/> class.
        /// </summary>
        public JsonOperationFormatter(OperationDescription operation, Uri address)
        {
            this.operation = operation;
            this.address = address;
            this.uriTemplate = operation.Name;
            WebMessageBodyStyle style = WebMessageBodyStyle.Bare;
            WebInvokeAttribute invoke = operation.Behaviors.Find<WebInvokeAttribute>();
            WebGetAttribute get = operation.Behaviors.Find<WebGetAttribute>();
            if (invoke != null)
            {
                this.method = invoke.Method ?? this.method;
                this.uriTemplate = invoke.UriTemplate ?? this.uriTemplate;
                style = invoke.BodyStyle;
            }
            else if (get != null)
            {
                this.method = "GET";
                this.uriTemplate = get.UriTemplate ?? this.uriTemplate;
                style = get.BodyStyle;
            }

            this.wrappedRequest = style == WebMessageBodyStyle.Wrapped || style == WebMessageBodyStyle.WrappedRequest;
            this.wrappedResponse = style == WebMessageBodyStyle.Wrapped || style == WebMessageBodyStyle.WrappedResponse;
        }

        private MessagePartDescriptionCollection RequestParts
        {
            get { return this.operation.Messages[0].Body.Parts; }
        }

        private MessagePartDescriptionCollection ReplyParts
        {
            get { return this.operation.Messages[1].Body.Parts; }
        }

        private MessagePartDescription ReturnValue
        {
            get { return this.operation.Messages[1].Body.ReturnValue; }
        }

        /// <summary>
        /// Client: writes the input parameters as the request body.
        /// </summary>
        public Message SerializeRequest(MessageVersion messageVersion, object[] parameters)
        {
            var members = new List<KeyValuePair<string, KeyValuePair<Type, object>>>();
            for (int i = 0; i < this.RequestParts.Count; i++)
            {
                members.Add(Member(this.RequestParts[i].Name, this.RequestParts[i].Type, parameters[this.Position(parameters, this.RequestParts, i)]));
            }

            Message message = JsonWebHttpBehavior.CreateJsonMessage(messageVersion, new JsonBodyWriter(members, this.wrappedRequest || members.Count != 1));
            string baseAddress = this.address.AbsoluteUri.TrimEnd('/');
            message.Headers.To = new Uri(baseAddress + "/" + this.uriTemplate.TrimStart('/'));
            var http = new HttpRequestMessageProperty { Method = this.method };
            http.Headers[HttpRequestHeader.ContentType] = JsonWebHttpBehavior.JsonContentType;
            message.Properties.Add(HttpRequestMessageProperty.Name, http);
            return message;
        }

        /// <summary>
        /// Client: reads the return value and the out parameters from the reply body.
        /// </summary>
        public object DeserializeReply(Message message, object[] parameters)
        {
            object result = null;
            object status;
            if (message.Properties.TryGetValue(HttpResponseMessageProperty.Name, out status) && (int)((HttpResponseMessageProperty)status).StatusCode >= 400)
            {
                // A server error (5xx; Mono reports 4xx itself): its body is the error message.
                var response = (HttpResponseMessageProperty)status;
                string text = response.StatusDescription;
                try
                {
                    this.ReadBody(message, false, this.ReplyParts, typeof(string), null, out result);
                    text = result as string ?? text;
                }
                catch (Exception)
                {
                }

                throw new CommunicationException(string.Format("The remote server returned an error: ({0}) {1}: {2}", (int)response.StatusCode, response.StatusDescription, text));
            }

            Type returnType = this.ReturnValue == null ? typeof(void) : this.ReturnValue.Type;
            var values = this.ReadBody(message, this.wrappedResponse, this.ReplyParts, returnType, this.operation.Name + "Result", out result);
            for (int i = 0; i < this.ReplyParts.Count; i++)
            {
                parameters[this.Position(parameters, this.ReplyParts, i)] = values[i];
            }

            return result;
        }

        /// <summary>
        /// Service: reads the input parameters from the request body.
        /// </summary>
        public void DeserializeRequest(Message message, object[] parameters)
        {
            object unused;
            var values = this.ReadBody(message, this.wrappedRequest || this.RequestParts.Count != 1, this.RequestParts, typeof(void), null, out unused);
            if (!this.wrappedRequest && this.RequestParts.Count == 1)
            {
                values[0] = unused;
            }

            for (int i = 0; i < this.RequestParts.Count; i++)
            {
                parameters[this.Position(parameters, this.RequestParts, i)] = values[i];
            }
        }

        /// <summary>
        /// Service: writes the return value and the out parameters as the reply body.
        /// </summary>
        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            var members = new List<KeyValuePair<string, KeyValuePair<Type, object>>>();
            if (this.ReturnValue != null && this.ReturnValue.Type != typeof(void))
            {
                members.Add(Member(this.operation.Name + "Result", this.ReturnValue.Type, result));
            }

            for (int i = 0; i < this.ReplyParts.Count; i++)
            {
                members.Add(Member(this.ReplyParts[i].Name, this.ReplyParts[i].Type, parameters[this.Position(parameters, this.ReplyParts, i)]));
            }

            Message message = JsonWebHttpBehavior.CreateJsonMessage(messageVersion, new JsonBodyWriter(members, this.wrappedResponse || members.Count != 1));
            var http = new HttpResponseMessageProperty();
            http.Headers[HttpResponseHeader.ContentType] = JsonWebHttpBehavior.JsonContentType;
            message.Properties.Add(HttpResponseMessageProperty.Name, http);
            return message;
        }

        /// <summary>
        /// Index in the parameters array of part i: the array holds either the message's parts or,
        /// as Mono's client passes it, all the method's parameters.
        /// </summary>
        private int Position(object[] parameters, MessagePartDescriptionCollection parts, int i)
        {
            if (parameters.Length == parts.Count || this.operation.SyncMethod == null)
            {
                return i;
            }

            return Array.FindIndex(this.operation.SyncMethod.GetParameters(), p => p.Name == parts[i].Name);
        }

        private static KeyValuePair<string, KeyValuePair<Type, object>> Member(string name, Type type, object value)
        {
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }

            return new KeyValuePair<string, KeyValuePair<Type, object>>(name, new KeyValuePair<Type, object>(type, value));
        }

        private static object DefaultOf(Type type)
        {
            if (type.IsByRef)
            {
                type = type.GetElementType();
            }

            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// Reads the body: members matched by name to the parts (and to the result name), or one
        /// bare value returned as result.
        /// </summary>
        private object[] ReadBody(Message message, bool wrapped, MessagePartDescriptionCollection parts, Type resultType, string resultName, out object result)
        {
            var values = new object[parts.Count];
            for (int i = 0; i < parts.Count; i++)
            {
                values[i] = DefaultOf(parts[i].Type);
            }

            result = DefaultOf(resultType);
            if (message.IsEmpty)
            {
                return values;
            }

            using (XmlDictionaryReader reader = message.GetReaderAtBodyContents())
            {
                reader.MoveToContent();
                if (!wrapped)
                {
                    Type type = resultType != typeof(void) ? resultType : parts[0].Type;
                    if (type.IsByRef)
                    {
                        type = type.GetElementType();
                    }

                    result = JsonWebHttpBehavior.Serializer(type, reader.LocalName).ReadObject(reader, false);
                    return values;
                }

                if (reader.IsEmptyElement)
                {
                    return values;
                }

                reader.ReadStartElement();
                reader.MoveToContent();
                while (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    Type type = null;
                    int index = -1;
                    if (name == resultName && resultType != typeof(void))
                    {
                        type = resultType;
                    }
                    else
                    {
                        for (int i = 0; i < parts.Count; i++)
                        {
                            if (parts[i].Name == name)
                            {
                                index = i;
                                type = parts[i].Type.IsByRef ? parts[i].Type.GetElementType() : parts[i].Type;
                                break;
                            }
                        }
                    }

                    if (type == null)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        object value = JsonWebHttpBehavior.Serializer(type, name).ReadObject(reader, false);
                        if (index < 0)
                        {
                            result = value;
                        }
                        else
                        {
                            values[index] = value ?? DefaultOf(type);
                        }
                    }

                    reader.MoveToContent();
                }
            }

            return values;
        }
    }

    /// <summary>
    /// Answers a WebFaultException&lt;T&gt; with its status code and its detail as the JSON body; any
    /// other exception with 500 and its message.
    /// </summary>
    internal class JsonErrorHandler : IErrorHandler
    {
        /// <summary>
        /// The error is not handled here beyond the reply.
        /// </summary>
        public bool HandleError(Exception error)
        {
            return false;
        }

        /// <summary>
        /// Makes the error reply.
        /// </summary>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            HttpStatusCode statusCode = HttpStatusCode.InternalServerError;
            Type detailType = typeof(string);
            object detail = error.Message;
            Type errorType = error.GetType();
            // Matched by name: the type is compiled into each project that throws it.
            if (errorType.IsGenericType && errorType.GetGenericTypeDefinition().FullName == "System.ServiceModel.Web.WebFaultException`1")
            {
                statusCode = (HttpStatusCode)errorType.GetProperty("StatusCode").GetValue(error, null);
                detailType = errorType.GetGenericArguments()[0];
                detail = errorType.GetProperty("Detail").GetValue(error, null);
            }

            var members = new List<KeyValuePair<string, KeyValuePair<Type, object>>>
            {
                new KeyValuePair<string, KeyValuePair<Type, object>>("root", new KeyValuePair<Type, object>(detailType, detail))
            };
            fault = JsonWebHttpBehavior.CreateJsonMessage(version, new JsonBodyWriter(members, false));
            var http = new HttpResponseMessageProperty { StatusCode = statusCode };
            http.Headers[HttpResponseHeader.ContentType] = JsonWebHttpBehavior.JsonContentType;
            fault.Properties.Add(HttpResponseMessageProperty.Name, http);
        }
    }
}
