// Stand-in for the client half of the .NET Framework's WebHttpBinding encoder. Mono's
// WebMessageEncoder gives every request the content type application/xml, whatever the body, so
// a service reads a JSON body as XML. This binding element wraps Mono's encoder and labels the
// requests application/json; reading and writing stay Mono's. WebChannelFactory (stand-in) builds
// it into the binding it is handed.
namespace ServiceModelWeb
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Message encoding binding element that sends application/json.
    /// </summary>
    internal class JsonMessageEncodingBindingElement : MessageEncodingBindingElement
    {
        private readonly WebMessageEncodingBindingElement inner;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonMessageEncodingBindingElement"/> class.
        /// </summary>
        /// <param name="inner">Mono's web encoding element, with the binding's quotas.</param>
        public JsonMessageEncodingBindingElement(WebMessageEncodingBindingElement inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// Gets or sets the message version (None).
        /// </summary>
        public override MessageVersion MessageVersion
        {
            get { return this.inner.MessageVersion; }
            set { this.inner.MessageVersion = value; }
        }

        /// <summary>
        /// Creates the encoder factory.
        /// </summary>
        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new JsonMessageEncoderFactory(this.inner.CreateMessageEncoderFactory());
        }

        /// <summary>
        /// Builds the channel factory, with this element where the transport looks for the encoder.
        /// </summary>
        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            context.RemainingBindingElements.Add(this);
            context.BindingParameters.Add(this);
            return base.BuildChannelFactory<TChannel>(context);
        }

        /// <summary>
        /// Copies the element.
        /// </summary>
        public override BindingElement Clone()
        {
            return new JsonMessageEncodingBindingElement((WebMessageEncodingBindingElement)this.inner.Clone());
        }

        /// <summary>
        /// Gets a property of the inner element.
        /// </summary>
        public override T GetProperty<T>(BindingContext context)
        {
            return this.inner.GetProperty<T>(context);
        }

        private class JsonMessageEncoderFactory : MessageEncoderFactory
        {
            private readonly MessageEncoder encoder;

            public JsonMessageEncoderFactory(MessageEncoderFactory inner)
            {
                this.encoder = new JsonMessageEncoder(inner.Encoder);
            }

            public override MessageEncoder Encoder
            {
                get { return this.encoder; }
            }

            public override MessageVersion MessageVersion
            {
                get { return this.encoder.MessageVersion; }
            }
        }

        private class JsonMessageEncoder : MessageEncoder
        {
            private readonly MessageEncoder inner;

            public JsonMessageEncoder(MessageEncoder inner)
            {
                this.inner = inner;
            }

            public override string ContentType
            {
                get { return JsonWebHttpBehavior.JsonContentType; }
            }

            public override string MediaType
            {
                get { return "application/json"; }
            }

            public override MessageVersion MessageVersion
            {
                get { return this.inner.MessageVersion; }
            }

            public override bool IsContentTypeSupported(string contentType)
            {
                return this.inner.IsContentTypeSupported(contentType);
            }

            public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
            {
                return this.inner.ReadMessage(buffer, bufferManager, contentType);
            }

            public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
            {
                return this.inner.ReadMessage(stream, maxSizeOfHeaders, contentType);
            }

            public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
            {
                return this.inner.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
            }

            public override void WriteMessage(Message message, Stream stream)
            {
                this.inner.WriteMessage(message, stream);
            }
        }
    }
}
