/*
 * Defines the fields every response carries: a business-error flag with its message, a trace ID, a
 * status code, a list of SQL commands and an untyped extra value. Generic subclasses add the typed
 * result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TaldeLix.Infrastructure.Response
{
    /// <summary>
    /// 基础响应对象
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class BaseResponse
    {
        /// <summary>
        /// 表示是否是业务异常
        /// </summary>
        [DataMember]
        public bool IsError { get; set; }

        /// <summary>
        /// 如果请求出现异常，表示异常错误描述
        /// </summary>
        [DataMember]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 客户端异常跟踪编号
        /// </summary>
        [DataMember]
        public string TraceID { get; set; }

        /// <summary>
        /// 响应状态编码
        /// </summary>
        [DataMember]
        public string ResponseCode { get; set; }

        [DataMember]
        public List<string> SqlCmds { get; set; }

        /// <summary>
        /// Typed as object, so whatever is stored here must be serializable by the serializer that
        /// carries the response.
        /// </summary>
        [DataMember]
        public object Info { get; set; }
    }
}
