/*
 * Response carrying a string payload; it adds nothing to GeneralResponse<string>.
 */
using System;

namespace TaldeLix.Infrastructure.Response
{
    [Serializable]
    public class StringResponse : GeneralResponse<string>
    {
    }
}
