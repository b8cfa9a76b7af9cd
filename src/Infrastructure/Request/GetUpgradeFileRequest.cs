using TaldeLix.Infrastructure.Response;

namespace TaldeLix.Infrastructure.Request
{
    /// <summary>
    /// 获取升级文件
    /// </summary>
    public class GetUpgradeFileRequest : GeneralRequest<ByteArrayResponse>,IDMSMasterServiceRequest
    {
        /// <summary>
        /// 安装包路径
        /// </summary>
        public string FileName { get; set; }
    }
}
