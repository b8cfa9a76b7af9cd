using TaldeLix.Infrastructure.Response;

namespace TaldeLix.Infrastructure.Request
{
    /// <summary>
    /// 获取编辑器的文件md5
    /// </summary>
    public class GetInstallFileInfoRequest : GeneralRequest<FileListMD5Response>
    {
        /// <summary>
        /// 安装的类型
        /// </summary>
        public InstallType InstallType { get; set; }
        /// <summary>
        /// 是否是64位系统
        /// </summary>
        public bool Is64BitSystem { get; set; }
    }
}
