/*
 * Holds a service channel together with the request meant for it and the address it was created
 * for, as returned by LoadBalanceMgr.GetChannelInfo.
 */
using TaldeLix.Infrastructure.Request;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    public class ChannelInfo
    {
        /// <summary>
        /// Plain backing fields with no checks; any of them may be null.
        /// </summary>
        private IService _Channel;
        /// <summary>
        /// 通道
        /// </summary>
        public IService Channel
        {
            get { return _Channel; }
            set { _Channel = value; }
        }


        private BaseRequest _CurrentRequestData;
        /// <summary>
        /// 当前调用请求
        /// </summary>
        public BaseRequest CurrentRequestData
        {
            get { return _CurrentRequestData; }
            set { _CurrentRequestData = value; }
        }


        private string _Address;
        /// <summary>
        /// 当前服务地址
        /// </summary>
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
    }
}
