/*
 * Wraps another WCF message encoder so that buffered messages travel as gzip data. WriteMessage
 * lets the inner encoder serialize the message and then gzips the bytes after the offset.
 * ReadMessage gunzips the incoming bytes before the inner encoder parses them. The inner encoder
 * comes from the binding element held by CompressEncoderFactory, and that factory's
 * MaxReceivedMessageSize caps how large a decompressed message may grow. Content type, media type,
 * message version and properties are all reported by the inner encoder, and the stream-based
 * overloads pass through uncompressed. Both buffer helpers take fresh arrays from the
 * BufferManager and return the arrays they were handed.
 */
using System;
using System.ServiceModel.Channels;
using System.IO;
using System.Diagnostics;
using System.IO.Compression;


namespace TaldeLix.Infrastructure
{
    /// <summary>
    /// Only the buffered ReadMessage and WriteMessage overloads change the bytes. Every other
    /// member forwards to the inner encoder, so nothing in the content type marks a payload as
    /// compressed, and both ends must use this encoder.
    /// </summary>
    public class CompressEncoder : MessageEncoder
    {
        /// <summary>
        /// Kept so that each buffered read can fetch the current decompression limit.
        /// </summary>
        CompressEncoderFactory factory;
        /// <summary>
        /// Does the real serialization and parsing. It is built once, in the constructor, and then
        /// reused for every message.
        /// </summary>
        MessageEncoder innerEncoder;

        public CompressEncoder(CompressEncoderFactory encoderFactory)
        {
            this.factory = encoderFactory;
            // This needs the factory's InnerMessageEncodingBindingElement to be set already, which
            // is why CompressEncoderFactory assigns it before it constructs this encoder.
            this.innerEncoder = factory.InnerMessageEncodingBindingElement.CreateMessageEncoderFactory().Encoder;
        }

        public override string ContentType
        {
            get { return this.innerEncoder.ContentType; }
        }

        public override string MediaType
        {
            get { return this.innerEncoder.MediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return this.innerEncoder.MessageVersion; }
        }

        public override bool IsContentTypeSupported(string contentType)
        {
            return this.innerEncoder.IsContentTypeSupported(contentType);
        }

        public override T GetProperty<T>()
        {
            return this.innerEncoder.GetProperty<T>();
        }

        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            // The incoming array goes back to the pool inside DecompressBuffer, so only the
            // returned segment may be used from here on. The segment keeps the original offset.
            ArraySegment<byte> deCompressedSample = DecompressBuffer(buffer, bufferManager, factory.MaxReceivedMessageSize);
            Message message = this.innerEncoder.ReadMessage(deCompressedSample, bufferManager);
            // Records this compressing encoder on the message in place of the inner encoder that
            // parsed it.
            message.Properties.Encoder = this;
            return message;
        }

        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            // The inner encoder leaves messageOffset bytes free at the front. CompressBuffer then
            // takes ownership of the returned array and hands it back to the pool.
            ArraySegment<byte> buffer = this.innerEncoder.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
            return CompressBuffer(buffer, bufferManager, messageOffset);
        }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            // Streamed transfers skip compression entirely, so only buffered transfer mode gets
            // gzip.
            return this.innerEncoder.ReadMessage(stream, maxSizeOfHeaders, contentType);
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            this.innerEncoder.WriteMessage(message, stream);
        }

        /// <summary>
        /// Builds the output as the prefix bytes up to messageOffset followed by the gzip of the
        /// payload. It copies that into a pooled array and returns a segment that starts at the
        /// same offset as the input.
        /// </summary>
        static ArraySegment<byte> CompressBuffer
            (ArraySegment<byte> buffer, BufferManager bufferManager, int messageOffset)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Keeps the reserved prefix in front of the compressed data, so the returned
                // segment can start at messageOffset just as the input did.
                stream.Write(buffer.Array, 0, messageOffset);
                // leaveOpen is true so the MemoryStream survives the GZipStream's disposal.
                // Disposing the gzip stream at the end of this block flushes its final block,
                // which has to happen before ToArray.
                using (GZipStream gzip = new GZipStream(stream, CompressionMode.Compress, true))
                {
                    gzip.Write(buffer.Array, messageOffset, buffer.Count);
                }
                byte[] compressedBytes = stream.ToArray();
                // TakeBuffer may hand out an array larger than requested, so the segment length,
                // not the array length, marks where the data ends.
                byte[] bufferedBytes = bufferManager.TakeBuffer(compressedBytes.Length);
                Array.Copy(compressedBytes, 0, bufferedBytes, 0, compressedBytes.Length);
                // The original array goes back to the pool only after its bytes have been written
                // into the gzip stream.
                bufferManager.ReturnBuffer(buffer.Array);

                // With messageOffset 8 and 108 bytes in the stream (8 prefix bytes plus 100
                // compressed bytes), the segment covers offset 8 with count 100.
                return new ArraySegment<byte>(bufferedBytes, messageOffset, compressedBytes.Length - messageOffset);
            }
        }

        /// <summary>
        /// Gunzips the segment's bytes in fixed-size blocks and enforces maxSize on the running
        /// total. It then rebuilds a pooled array that has the same prefix and the same offset as
        /// the input.
        /// </summary>
        static ArraySegment<byte> DecompressBuffer
            (ArraySegment<byte> buffer, BufferManager bufferManager, long maxSize)
        {
            using (MemoryStream memoryStream = new MemoryStream(buffer.Array, buffer.Offset, buffer.Count))
            using (MemoryStream decompressedStream = new MemoryStream())
            {
                int totalRead = 0;
                // Read granularity. The size check below therefore fires on the first block that
                // pushes the total past the limit.
                int blockSize = 2048;
                byte[] tempBuffer = bufferManager.TakeBuffer(blockSize);
                using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    while (true)
                    {
                        int bytesRead = gZipStream.Read(tempBuffer, 0, blockSize);
                        if (bytesRead == 0)
                            break;
                        decompressedStream.Write(tempBuffer, 0, bytesRead);
                        totalRead += bytesRead;
                        // With maxSize 5000, the totals after each block run 2048, 4096 and then
                        // 6144, so the exception is thrown on the third block.
                        if (totalRead > maxSize)
                        {
                            throw new System.ServiceModel.QuotaExceededException(string.Format("解压后的消息超过最大接收大小{0}。", maxSize));
                        }
                    }
                }
                // Returned only after the read loop ends normally.
                bufferManager.ReturnBuffer(tempBuffer);

                byte[] decompressedBytes = decompressedStream.ToArray();
                // Sized as prefix plus data, so the result can sit at the same offset as the
                // incoming segment.
                byte[] bufferManagerBuffer = bufferManager.TakeBuffer(decompressedBytes.Length +
                                         buffer.Offset);

                // Copies the bytes ahead of the offset, so any framing kept there survives
                // decompression.
                Array.Copy(buffer.Array, 0, bufferManagerBuffer, 0, buffer.Offset);
                Array.Copy(decompressedBytes, 0, bufferManagerBuffer,
                           buffer.Offset, decompressedBytes.Length);
                ArraySegment<byte> decompressedSegment = new ArraySegment<byte>(bufferManagerBuffer,
                                                                            buffer.Offset,
                                                                            decompressedBytes.Length);

                // The caller's array is handed back to the pool here, so the original segment must
                // not be read after this call.
                bufferManager.ReturnBuffer(buffer.Array);
                return decompressedSegment;
            }
        }

        /// <summary>
        /// Debug.WriteLine is marked Conditional on DEBUG, so calls to this method produce output
        /// only in debug builds.
        /// </summary>
        void LogWrite(string format, params object[] args)
        {
            Debug.WriteLine(format, args);
        }
    }
}
