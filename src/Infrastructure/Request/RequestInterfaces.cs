using TaldeLix.Infrastructure.Model;
using System.ServiceModel;

namespace TaldeLix.Infrastructure.Request
{
    public interface IAuthorizeRequest
    {
        UserInfo LoginState { get; set; }
    }

    public interface IReportServiceRequest : IAuthorizeRequest
    {
        /// <summary>
        /// 是否不调用报表解析服务
        /// </summary>
        bool NotInvokeReportService { get; set; }
    }

    public interface IPOSSyncDataRequest
    {
        /// <summary>
        /// 同步类型
        /// </summary>
        int ISyncType { get; set; }
        /// <summary>
        /// 是否是主动触发的卸载下载
        /// </summary>
        bool IsSpecialDown { get; set; }
    }

    public interface IPOSCallDMSRequest
    {
        /// <summary>
        /// 微信上传时所需机构ID
        /// </summary>
        string OrgID { get; set; }
        /// <summary>
        /// 当前登录用户账户，用于WEBSERVER
        /// </summary>
        string AccountName { get; set; }
        /// <summary>
        /// POSID
        /// </summary>
        string POSID { get; set; }
    }
    /// <summary>
    /// 调用DMS主服务的请求
    /// </summary>
    public interface IDMSMasterServiceRequest
    {
    }

    /// <summary>
    /// 调用POS主服务的请求
    /// </summary>
    public interface IPOSMasterServiceRequest
    {
    }

    /// <summary>
    /// 调用导出服务的请求
    /// </summary>
    public interface IExportServiceRequest
    {
    }

    /// <summary>
    /// CMS请求
    /// </summary>
    public interface ICMSRequest
    {
    }

    public enum InstallType
    {
        Client = 0,
        POS = 1,
        DP = 2,
        POSServer = 3,
        POSWithServer = 4,
        ReportDesigner = 5,
        Server = 6
    }
}
