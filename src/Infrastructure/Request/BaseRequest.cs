/*
 * Defines the abstract base that requests derive from: client details for logging, trace and
 * request identifiers, a flag asking for SQL output, and an overridable Validate that does nothing
 * here. IsBinaryRequest decides from the runtime type whether a request can go through binary
 * serialization, and subclasses name the response they expect through GetResponseType.
 */
using TaldeLix.Infrastructure.Model;
using System;
using System.Runtime.Serialization;


namespace TaldeLix.Infrastructure.Request
{
    /// <summary>
    /// 基础请求
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class BaseRequest
    {
        /// <summary>
        /// 写日志使用的请求终端信息
        /// </summary>
        [DataMember]
        public SoftWareClient Client { get; set; }

        /// <summary>
        /// 验证必须的数据
        /// </summary>
        public virtual void Validate()
        {

        }
        /// <summary>
        /// 客户端异常跟踪编号
        /// </summary>
        [DataMember]
        public string TraceID { get; set; }

        /// <summary>
        /// 客户端UUID
        /// </summary>
        [DataMember]
        public string UUID { get; set; }
        /// <summary>
        /// 是否执行sql语句输出
        /// </summary>
        [DataMember]
        public bool IsReturnSqlCmd { get; set; }
        /// <summary>
        /// 请求唯一编号
        /// </summary>
        [DataMember]
        public string RequestID { get; set; }

        /// <summary>
        /// 是否能使用二进制序列化
        /// </summary>
        /// <returns></returns>
        public bool IsBinaryRequest()
        {
            // GetType returns the concrete subclass, so every check below applies to that subclass
            // and not to BaseRequest.
            Type requestType = this.GetType();

            // [Serializable] is not inherited, so a subclass that does not carry it itself returns
            // false here.
            if (!requestType.IsSerializable)
            {
                return false;
            }

            // Only the direct base is checked. For a type deriving from GeneralRequest<X>, the
            // result is whether X is serializable. A type two levels below GeneralRequest, or with
            // a non-generic base, returns true.
            if (requestType.BaseType.IsGenericType)
            {
                requestType = requestType.BaseType;
                Type[] paramTypes = requestType.GetGenericArguments();

                if (paramTypes.Length == 1)
                {
                    return paramTypes[0].IsSerializable;
                }
            }

            return true;
        }

        /// <summary>
        /// 获取当前请求对应的响应类型
        /// </summary>
        /// <returns></returns>
        public abstract Type GetResponseType();
    }
}
