/*
 * Creates the single CompressEncoder for a binding and holds the two settings that encoder reads
 * back: the inner message encoding binding element and the largest allowed decompressed message
 * size.
 */
using System.ServiceModel.Channels;

namespace TaldeLix.Infrastructure
{
    /// <summary>
    /// Each factory owns one CompressEncoder instance. The Encoder property hands out that same
    /// instance on every access.
    /// </summary>
    public class CompressEncoderFactory : MessageEncoderFactory
    {
        /// <summary>
        /// Source of the inner encoder and of the message version this factory reports.
        /// </summary>
        MessageEncodingBindingElement innerMessageEncodingBindingElement;
        /// <summary>
        /// Built once in the constructor and shared by every caller of Encoder.
        /// </summary>
        CompressEncoder messageEncoder;
        /// <summary>
        /// Upper bound, in bytes, on a message after gunzipping.
        /// </summary>
        long maxReceivedMessageSize;

        /// <summary>
        /// The two fields must be assigned before the encoder is created, because the
        /// CompressEncoder constructor reads InnerMessageEncodingBindingElement from this factory.
        /// </summary>
        public CompressEncoderFactory(MessageEncodingBindingElement innerMessageEncodingBindingElement, long maxReceivedMessageSize)
        {
            this.innerMessageEncodingBindingElement = innerMessageEncodingBindingElement;
            this.maxReceivedMessageSize = maxReceivedMessageSize;
            this.messageEncoder = new CompressEncoder(this);
        }

        /// <summary>
        /// Delegates to the base MessageEncoderFactory implementation.
        /// </summary>
        public override MessageEncoder CreateSessionEncoder()
        {
            return base.CreateSessionEncoder();
        }

        public override MessageEncoder Encoder
        {
            get { return this.messageEncoder; }
        }

        /// <summary>
        /// Taken from the inner binding element, so it matches the version the inner encoder
        /// reports.
        /// </summary>
        public override MessageVersion MessageVersion
        {
            get { return this.innerMessageEncodingBindingElement.MessageVersion; }
        }

        /// <summary>
        /// Read by the CompressEncoder constructor to build the inner encoder.
        /// </summary>
        public MessageEncodingBindingElement InnerMessageEncodingBindingElement
        {
            get { return this.innerMessageEncodingBindingElement; }
        }

        /// <summary>
        /// 解压后消息的最大字节数
        /// </summary>
        public long MaxReceivedMessageSize
        {
            // CompressEncoder passes this to DecompressBuffer on every buffered read, and
            // DecompressBuffer throws QuotaExceededException once the unzipped total goes past it.
            get { return this.maxReceivedMessageSize; }
        }

    }
}
