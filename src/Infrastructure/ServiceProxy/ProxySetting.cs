using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    /// <summary>
    /// 代理设置
    /// </summary>
    public class ProxySetting
    {
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 服务器端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 是否启用负载均衡
        /// </summary>
        public bool EnableLoadBalance { get; set; }

        /// <summary>
        /// 是否启用性能日志
        /// </summary>
        public bool EnablePerformanceLoger { get; set; }

        /// <summary>
        /// 是否以HTTP（Web代理）方式访问服务
        /// </summary>
        public bool IsWebProxyMode { get; set; }

        /// <summary>
        /// 端口是否为服务器Web代理的HTTP端口（80）
        /// </summary>
        public bool IsWebProxyPort
        {
            get { return Port == 80; }
        }

        /// <summary>
        /// 登录状态
        /// </summary>
        public UserInfo LoginState { get; set; }

        /// <summary>
        /// 获取登录状态
        /// </summary>
        public UserInfo GetLoginState()
        {
            return LoginState;
        }
    }
}
