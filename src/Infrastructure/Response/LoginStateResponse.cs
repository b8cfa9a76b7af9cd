/*
 * Returns a LoginState result together with a flag for whether the software is registered.
 */
using System;

using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Infrastructure.Response
{
    /// <summary>
    /// 登录状态
    /// </summary>
    [Serializable]
    public class LoginStateResponse : GeneralResponse<LoginState>
    {
        public bool IsRegSoftware { get; set; }
    }
}
