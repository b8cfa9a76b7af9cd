using System.Collections.Generic;

using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Infrastructure.Response
{
    /// <summary>
    /// 文件列表MD5响应
    /// </summary>
    public class FileListMD5Response : GeneralResponse<List<FileMD5Info>>
    {
    }
}
