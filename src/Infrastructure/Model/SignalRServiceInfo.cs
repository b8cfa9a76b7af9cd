/*
 * Holds the sending end of the messaging service as plain strings: address, port and an enabled
 * flag.
 */
namespace TaldeLix.Infrastructure.Model
{
    /// <summary>
    /// 信使服务发送端的信息
    /// </summary>
    public class SignalRServiceInfo
    {
        public string IP { get; set; }

        public string Port { get; set; }
   
        /// <summary>
        /// 是否开启
        /// </summary>
        public string Enabled { get; set; }
    }
}
