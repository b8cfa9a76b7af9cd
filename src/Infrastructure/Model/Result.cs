/*
 * Carries the outcome of an operation as a success flag and a descriptive message.
 */
using System;

namespace TaldeLix.Infrastructure.Model
{
    /// <summary>
    /// Serializable lets formatters that require this attribute carry a Result.
    /// </summary>
    [Serializable]
    public class Result
    {
        private bool success;
        private string message;
        /// <summary>
        ///  获取或设置一个值表示处理成功
        /// </summary>
        public bool Success
        {
            get { return success; }
            set { success = value; }
        }
        /// <summary>
        /// 操作描述信息
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
