using System;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Response;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    /// <summary>
    /// 服务代理
    /// </summary>
    public class Proxy
    {
        private LoadBalanceMgr loadBalanceMgr = new LoadBalanceMgr();

        public Proxy()
        {
            Setting = new ProxySetting();
        }

        /// <summary>
        /// 代理设置
        /// </summary>
        public ProxySetting Setting { get; private set; }

        /// <summary>
        /// 应用代理设置
        /// </summary>
        public void ApplySetting(ProxySetting setting)
        {
            Setting = setting;
        }

        /// <summary>
        /// 执行请求；服务端的错误响应或调用异常以IsError和ErrorMessage返回
        /// </summary>
        public TResponse Execute<TResponse>(GeneralRequest<TResponse> request) where TResponse : BaseResponse, new()
        {
            try
            {
                request.Validate();
                BaseResponse response = loadBalanceMgr.LBExecute(Setting, request);
                if (response is ErrorResponse)
                {
                    return new TResponse { IsError = true, ErrorMessage = response.ErrorMessage };
                }
                return (TResponse)response;
            }
            catch (Exception ex)
            {
                return new TResponse { IsError = true, ErrorMessage = ex.Message };
            }
        }
    }
}
