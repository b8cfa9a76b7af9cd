/*
 * Adds a typed Result to the base response. Concrete responses fix TResult, for example byte[] or
 * DataTable.
 */
using System;
using System.Runtime.Serialization;


namespace TaldeLix.Infrastructure.Response
{
    /// <summary>
    /// 通用响应对象
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    [Serializable]
    [DataContract]
    public abstract class GeneralResponse<TResult> : BaseResponse
    {
        [DataMember]
        public TResult Result { get; set; }
    }
}
