using System.ServiceModel.Channels;

namespace TaldeLix.Infrastructure
{
    public class CompressEncoderFactory : MessageEncoderFactory
    {
        MessageEncodingBindingElement innerMessageEncodingBindingElement;
        CompressEncoder messageEncoder;

        public CompressEncoderFactory(MessageEncodingBindingElement innerMessageEncodingBindingElement)
        {
            this.innerMessageEncodingBindingElement = innerMessageEncodingBindingElement;
            this.messageEncoder = new CompressEncoder(this);
        }

        public override MessageEncoder CreateSessionEncoder()
        {
            return base.CreateSessionEncoder();
        }

        public override MessageEncoder Encoder
        {
            get { return this.messageEncoder; }
        }

        public override MessageVersion MessageVersion
        {
            get { return this.innerMessageEncodingBindingElement.MessageVersion; }
        }

        public MessageEncodingBindingElement InnerMessageEncodingBindingElement
        {
            get { return this.innerMessageEncodingBindingElement; }
        }

    }
}
