/*
 * Static Log overloads take a request or a response together with a message; their bodies are
 * empty, so calling them has no effect.
 */
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Response;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    /// <summary>
    /// 日志记录器
    /// </summary>
    public static class Loger
    {
        private static string logFilePath;

        /// <summary>
        /// 记录请求日志
        /// </summary>
        public static void Log(BaseRequest request, string msg)
        {
        }

        /// <summary>
        /// 记录响应日志
        /// </summary>
        public static void Log(BaseResponse response, string msg)
        {
        }

        static object ObjLock = new object();
    }
}
