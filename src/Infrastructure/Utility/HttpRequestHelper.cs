using System;
using System.IO;
using System.Net;
using System.Text;

namespace TaldeLix.Infrastructure.Utility
{
    /// <summary>
    /// HTTP请求
    /// </summary>
    public static class HttpRequestHelper
    {
        /// <summary>
        /// GET请求，返回响应文本
        /// </summary>
        /// <param name="encoding">响应文本的编码，null为UTF-8</param>
        /// <param name="proxy">代理服务器，null为直接连接</param>
        public static string GetHttp(string url, Encoding encoding, IWebProxy proxy)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Proxy = proxy;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// GET请求，响应为文件的base64文本，返回文件字节
        /// </summary>
        /// <param name="proxy">代理服务器，null为直接连接</param>
        public static byte[] GetbyteHttp(string url, IWebProxy proxy)
        {
            return Convert.FromBase64String(GetHttp(url, Encoding.ASCII, proxy));
        }
    }
}
