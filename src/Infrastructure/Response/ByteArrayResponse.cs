/*
 * Returns raw bytes, such as an upgrade file, in Result.
 */
namespace TaldeLix.Infrastructure.Response
{
    public class ByteArrayResponse : GeneralResponse<byte[]>
    {

    }
}
