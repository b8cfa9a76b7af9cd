/*
 * Exercises a web-mode Proxy against the shared test server: install lookups, a request the server
 * does not handle, and a port with nothing listening. It also checks that the compressing WCF
 * encoder applies the transport's size limit to the unpacked message.
 */
using System;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;
using TaldeLix.Infrastructure;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Utility;
using Xunit;

namespace TaldeLix.Tests
{
    public class ProxyTests
    {
        [Fact]
        public void InstallRequestsPickAccountAndShop()
        {
            var proxy = TestServer.WebProxy(TestServer.ServerPort);
            Assert.False(proxy.Execute(new TestConnectServerRequest { ClinetType = 1 }).IsError);
            DataTable accounts = proxy.Execute(new GetInstallAccountListRequest { ClinetType = 1 }).Result;
            // The row comes from the accounts.txt line TestServer writes: the value demo, its
            // display text, and shops 001 and 002.
            Assert.Equal("demo", accounts.Rows[0]["Value"]);
            Assert.Equal("演示账套", accounts.Rows[0]["Text"]);

            // Shop 003 is not among demo's shops, so validation fails with a message naming both;
            // shop 002 is listed and passes.
            var wrongShop = proxy.Execute(new ValidInstallPOSShopRequest { SystemCode = "m", AccountName = "demo", POSShopId = "003" });
            Assert.False(wrongShop.Result.Success);
            Assert.Equal("账套[demo]没有门店[003]", wrongShop.Result.Message);
            Assert.True(proxy.Execute(new ValidInstallPOSMachineRequest { SystemCode = "m", AccountName = "demo", ShopID = "002" }).Result.Success);
        }

        [Fact]
        public void UnansweredRequestComesBackWithServerMessage()
        {
            var response = TestServer.WebProxy(TestServer.ServerPort).Execute(new UserLoginRequest { AccountName = "demo", Name = "admin" });
            Assert.True(response.IsError);
            Assert.Equal("服务器不处理请求UserLoginRequest", response.ErrorMessage);
        }

        [Fact]
        public void StoppedServerComesBackAsError()
        {
            // FreePort hands back a port it has just released, with no server on it, so the call
            // cannot connect and the failure returns as an error response.
            var response = TestServer.WebProxy(TestServer.FreePort()).Execute(new TestConnectServerRequest { ClinetType = 1 });
            Assert.True(response.IsError);
            Assert.False(string.IsNullOrEmpty(response.ErrorMessage));
        }

        [Fact]
        public void CompressedMessageLargerThanTransportAllowsIsRefused()
        {
            var element = new CompressEncodingBindingElement(new BinaryMessageEncodingBindingElement());
            // Building the channel factory lets the element pick up the transport's 4096-byte
            // MaxReceivedMessageSize; the encoder is taken only after that.
            element.BuildChannelFactory<IRequestChannel>(new BindingContext(new CustomBinding(new HttpTransportBindingElement { MaxReceivedMessageSize = 4096 }), new BindingParameterCollection()));
            MessageEncoder encoder = element.CreateMessageEncoderFactory().Encoder;
            // 10000 zero bytes compress to well under 4096, so only the decompressed size can
            // break the limit, and reading must throw QuotaExceededException.
            byte[] packed = GZip.CompressBytes(new byte[10000]);
            Assert.True(packed.Length < 4096);
            Assert.Throws<QuotaExceededException>(() => encoder.ReadMessage(new ArraySegment<byte>(packed), BufferManager.CreateBufferManager(0, int.MaxValue)));
        }
    }
}
