using System.ServiceModel.Channels;
using System.Xml;

namespace TaldeLix.Infrastructure
{
    public class CompressEncodingBindingElement : MessageEncodingBindingElement
    {
        MessageEncodingBindingElement innerBindingElement;
        // The transport's MaxReceivedMessageSize, taken when the binding is built; it bounds the
        // decompressed message as well as the compressed one.
        long maxReceivedMessageSize = int.MaxValue;

        public CompressEncodingBindingElement(MessageEncodingBindingElement innerBindingElement)
        {
            this.innerBindingElement = innerBindingElement;
        }

        public override MessageVersion MessageVersion
        {
            get { return this.innerBindingElement.MessageVersion; }
            set { this.innerBindingElement.MessageVersion = value; }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new CompressEncoderFactory(this.innerBindingElement, this.maxReceivedMessageSize);
        }

        public override BindingElement Clone()
        {
            return new CompressEncodingBindingElement((MessageEncodingBindingElement)this.innerBindingElement.Clone()) { maxReceivedMessageSize = this.maxReceivedMessageSize };
        }

        public override T GetProperty<T>(BindingContext context)
        {
            if (typeof(T) == typeof(XmlDictionaryReaderQuotas))
            {
                return this.innerBindingElement.GetProperty<T>(context);
            }
            return base.GetProperty<T>(context);
        }

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            TakeMaxReceivedMessageSize(context);
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            TakeMaxReceivedMessageSize(context);
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.CanBuildInnerChannelListener<TChannel>();
        }

        void TakeMaxReceivedMessageSize(BindingContext context)
        {
            this.maxReceivedMessageSize = context.RemainingBindingElements.Find<TransportBindingElement>().MaxReceivedMessageSize;
        }
    }
}
