/*
 * Response whose payload is a Result object, created in the constructor so a new response starts
 * with a non-null Result.
 */
using TaldeLix.Infrastructure.Model;
using System;

namespace TaldeLix.Infrastructure.Response
{
    /// <summary>
    /// 返回Bool型结果的响应
    /// </summary>
    [Serializable]
    public class ResultResponse : GeneralResponse<Result>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ResultResponse()
        {
            Result = new Result();
        }
    }
}
