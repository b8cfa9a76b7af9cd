/*
 * Asks for the install account list, answered as a DataTable, for a given client type code.
 */
using TaldeLix.Infrastructure.Response;

namespace TaldeLix.Infrastructure.Request
{
    /// <summary>
    /// 获取配置列表
    /// </summary>
    public class GetInstallAccountListRequest : GeneralRequest<DataTableResponse>
    {
        public int ClinetType { get; set; }
    }
}
