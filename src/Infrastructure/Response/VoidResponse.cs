namespace TaldeLix.Infrastructure.Response
{
    /// <summary>
    /// 无返回值响应类
    /// </summary>
    public class VoidResponse : BaseResponse
    {
    }
}
