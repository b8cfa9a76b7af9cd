using System;



namespace TaldeLix.Infrastructure.Response
{
    /// <summary>
    /// 错误响应
    /// </summary>
    [Serializable]
    public class ErrorResponse : BaseResponse
    {
    }
}
