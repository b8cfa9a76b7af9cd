/*
 * Builds WCF custom bindings for HTTP and TCP with very large message sizes and reader quotas. A
 * static constructor turns off compression for the HTTP binding when a marker file named
 * NO_HTTP_COMPRESS.txt sits beside this assembly. The HTTP binding and the plain TCP binding wrap
 * the binary encoder in a CompressEncodingBindingElement and use two-hour send and receive
 * timeouts; the TCP one does this regardless of the marker file. The keep-alive binding adds a
 * reliable session and uses one-minute timeouts, with no compression. In each binding the
 * transport element is added last, as the bottom of the channel stack.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;

namespace TaldeLix.Infrastructure
{
    public static class WCFBindingHelper
    {
        /// <summary>
        /// This is read once per process, so creating or deleting the marker file later has no
        /// effect until the process restarts.
        /// </summary>
        static bool ENABLE_HTTP_COMPRESS = true;

        static WCFBindingHelper()
        {
            string assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

            string assemblyFolder = assemblyPath.Substring(0, assemblyPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));

            // Only whether the file exists matters, not its content.
            if (System.IO.File.Exists(assemblyFolder + "\\NO_HTTP_COMPRESS.txt"))
            {
                ENABLE_HTTP_COMPRESS = false;
            }
        }

        public static System.ServiceModel.Channels.Binding CreateHttpBinding()
        {
            List<BindingElement> elements = new List<BindingElement>();

            // Buffered transfer with int.MaxValue limits lets one whole message of up to
            // 2,147,483,647 bytes be held in memory.
            HttpTransportBindingElement httpTransportElement
                = new HttpTransportBindingElement()
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferPoolSize = int.MaxValue,
                    MaxBufferSize = Int32.MaxValue,
                    TransferMode = TransferMode.Buffered
                };

            BinaryMessageEncodingBindingElement MsgEncBindingElement
                = new BinaryMessageEncodingBindingElement();

            MsgEncBindingElement.ReaderQuotas.MaxArrayLength = int.MaxValue;
            // HTTP allows a nesting depth of 10000, while the TCP bindings below keep 64;
            // MaxBytesPerRead is raised only in this binding.
            MsgEncBindingElement.ReaderQuotas.MaxDepth = 10000;
            MsgEncBindingElement.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            MsgEncBindingElement.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            MsgEncBindingElement.ReaderQuotas.MaxBytesPerRead = int.MaxValue;

            // Exactly one encoding element is added: either the binary encoder wrapped for
            // compression or the bare binary encoder.
            if (ENABLE_HTTP_COMPRESS)
            {
                CompressEncodingBindingElement compressEncodingBindingElement = new CompressEncodingBindingElement(MsgEncBindingElement);
                elements.Add(compressEncodingBindingElement);
            }
            else
            {
                elements.Add(MsgEncBindingElement);
            }

            elements.Add(httpTransportElement);

            // TimeSpan(0, 120, 0) is 120 minutes, so sends and receives may take up to two hours.
            return new System.ServiceModel.Channels.CustomBinding(elements) { ReceiveTimeout = new TimeSpan(0, 120, 0), SendTimeout = new TimeSpan(0, 120, 0) };
        }

        public static CustomBinding CreateCustomTcpBinding()
        {
            List<BindingElement> elements = new List<BindingElement>();

            // The large accept, pending-connection and backlog limits and the 20-minute channel
            // initialization timeout are shared with CreateKeepAliveBinding.
            TcpTransportBindingElement tcpListenerElement
                = new TcpTransportBindingElement()
                {
                    MaxReceivedMessageSize = Int32.MaxValue,
                    MaxBufferPoolSize = Int32.MaxValue,
                    MaxBufferSize = Int32.MaxValue,
                    TransferMode = TransferMode.Buffered,
                    MaxPendingAccepts = 10000,  //需要放宽这两个设置，以Tcp方式发文件后，马上发下一个文件
                    MaxPendingConnections = 10000,
                    ListenBacklog = 10000,       //需要放宽这两个设置，以Tcp方式发文件后，马上发下一个文件

                    ChannelInitializationTimeout = new TimeSpan(0, 20, 0)
                };

            BinaryMessageEncodingBindingElement MsgEncBindingElement
                = new BinaryMessageEncodingBindingElement();

            MsgEncBindingElement.ReaderQuotas.MaxArrayLength = int.MaxValue;
            MsgEncBindingElement.ReaderQuotas.MaxDepth = 64;
            MsgEncBindingElement.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            MsgEncBindingElement.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;


            // Unlike CreateHttpBinding, this binding compresses even when the marker file is
            // present.
            CompressEncodingBindingElement compressEncodingBindingElement = new CompressEncodingBindingElement(MsgEncBindingElement);

            elements.Add(compressEncodingBindingElement);

            elements.Add(tcpListenerElement);

            return new System.ServiceModel.Channels.CustomBinding(elements) { ReceiveTimeout = new TimeSpan(0, 120, 0), SendTimeout = new TimeSpan(0, 120, 0) };
        }

        public static CustomBinding CreateKeepAliveBinding()
        {
            List<BindingElement> elements = new List<BindingElement>();

            TcpTransportBindingElement tcpListenerElement
                = new TcpTransportBindingElement()
                {
                    MaxReceivedMessageSize = Int32.MaxValue,
                    MaxBufferPoolSize = Int32.MaxValue,
                    MaxBufferSize = Int32.MaxValue,
                    TransferMode = TransferMode.Buffered,
                    MaxPendingAccepts = 10000,  //需要放宽这两个设置，以Tcp方式发文件后，马上发下一个文件
                    MaxPendingConnections = 10000,
                    ListenBacklog = 10000,       //需要放宽这两个设置，以Tcp方式发文件后，马上发下一个文件

                    ChannelInitializationTimeout = new TimeSpan(0, 20, 0)
                };

            BinaryMessageEncodingBindingElement MsgEncBindingElement
                = new BinaryMessageEncodingBindingElement();

            MsgEncBindingElement.ReaderQuotas.MaxArrayLength = int.MaxValue;
            MsgEncBindingElement.ReaderQuotas.MaxDepth = 64;
            MsgEncBindingElement.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            MsgEncBindingElement.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;


            // The reliable session element goes first, above the encoder and the transport; its
            // one-minute inactivity timeout matches this binding's one-minute send and receive
            // timeouts.
            ReliableSessionBindingElement reliableSessionBindingElement = new ReliableSessionBindingElement();
            reliableSessionBindingElement.InactivityTimeout = new TimeSpan(0, 1, 0);
            elements.Add(reliableSessionBindingElement);

            elements.Add(MsgEncBindingElement);

            elements.Add(tcpListenerElement);

            return new System.ServiceModel.Channels.CustomBinding(elements) { ReceiveTimeout = new TimeSpan(0, 1, 0), SendTimeout = new TimeSpan(0, 1, 0) };
        }
    }
}
