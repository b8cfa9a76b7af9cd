using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Response;

namespace TaldeLix.Infrastructure.Request
{
    /// <summary>
    /// 测试服务端是否能连接
    /// </summary>
    public class TestConnectServerRequest : GeneralRequest<VoidResponse>
    {
        /// <summary>
        /// 0 为POS，1为XCSetup，2为服务端
        /// </summary>
         public int ClinetType { get; set; }
    }
}
