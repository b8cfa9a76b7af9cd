/*
 * Ties each request class to its response type through the generic argument, which must be a
 * BaseResponse with a parameterless constructor.
 */
using TaldeLix.Infrastructure.Response;
using System;
using System.Runtime.Serialization;


namespace TaldeLix.Infrastructure.Request
{
    /// <summary>
    /// 一般请求
    /// </summary>
    [Serializable]
    [DataContract]
    public class GeneralRequest<TResponse> : BaseRequest where TResponse : BaseResponse, new()
    {
        public override Type GetResponseType()
        {
            return typeof(TResponse);
        }
    }
}
