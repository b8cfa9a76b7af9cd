using TaldeLix.Infrastructure.Utility;
using System;
using System.Collections.Generic;

namespace TaldeLix.Infrastructure.Model
{
    /// <summary>
    /// 登录用户信息
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        /// <summary>
        /// Session token; the constructor sets it to an empty string, so callers never see null
        /// unless they assign null themselves.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 账套编码
        /// </summary>
        public string AccountCode { get; set; }

        /// <summary>
        /// 账套名称
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// 登录成功后会话编号,也是登录用户的编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 登录用户的人员名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 登录用户所在机构编号。总部单据部签为StopID门店编号，连锁单据的部签为ChainStopId
        /// </summary>
        public string OrgID { get; set; }
        /// <summary>
        /// 登录用户所在机构名称。
        /// </summary>
        public string OrgName { get; set; }
        /// <summary>
        /// 登录用户所在公司编号。
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// 登录用户所在公司的销售类型。
        /// </summary>
        public string CompanySaleType { get; set; }
        /// <summary>
        /// 公司的收货人
        /// </summary>
        public string CompanyConsignee { get; set; }
        /// <summary>
        /// 公司的发货人
        /// </summary>
        public string CompanyConsigner { get; set; }

        /// <summary>
        /// 登录用户所在部门编号
        /// </summary>
        public string DeptID { get; set; }

        /// <summary>
        /// 登录用户所在机构类型
        /// </summary>
        public int OrgType { get; set; }

        /// <summary>
        /// 职员编号，如果没有对应的职员记录，需要进行注册申请，会在服务端自动增加一个职员。
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// 登录用户的人员名称。
        /// </summary>
        public string EmployeeName { get; set; }
        /// <summary>
        /// 登录用户所在机构全称。
        /// </summary>
        public string OrgFullName { get; set; }
        /// <summary>
        /// 登录用户所在机构电话。
        /// </summary>
        public string OrgTel { get; set; }
        /// <summary>
        /// 登录用户所在机构地址。
        /// </summary>
        public string OrgAddress { get; set; }
        /// <summary>
        /// 登录用户当前所在的仓库编号。
        /// </summary>
        public string CKID { get; set; }
        /// <summary>
        /// 服务器当前时间。
        /// </summary>
        public DateTime Now { get; set; }

        /// <summary>
        /// 用户能操作的模块组ID，用逗号分隔的字符串
        /// </summary>
        public string MenuGroupIDs { get; set; }
        /// <summary>
        /// 账套密码的MD5形式
        /// </summary>
        public string Pwd { get; set; }

        /// <summary>
        /// 当前登录的程序，取值为POS或MIS
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// 用户是否具有查看成本的权限。
        /// </summary>
        public bool HasCostPermission { get; set; }


        /// <summary>
        /// 判断是否允许检查总部商品修改单
        /// </summary>
        public bool IsWMrechk { get; set; }

        /// <summary>
        /// 判断是否允许检查门店商品修改单
        /// </summary>
        public bool IsCMrechk { get; set; }


        /// <summary>
        /// 判断是否允许维护总部商品修改单
        /// </summary>
        public bool IsWMmaintain { get; set; }

        /// <summary>
        /// 判断是否允许维护门店商品修改单
        /// </summary>
        public bool IsCMmmaintain { get; set; }

        /// <summary>
        /// 判断登录人员是否审核权限md
        /// </summary>
        public bool IsChk { get; set; }

        /// <summary>
        /// 判断登录人员是否下发专柜权限md
        /// </summary>
        public bool IsSpegoodspur { get; set; }

        /// <summary>
        /// 判断登录人员是否申请专柜权限md
        /// </summary>
        public bool IsSpegoodschk { get; set; }

        /// <summary>
        /// 判断登录人员是否审核专柜权限md
        /// </summary>
        public bool IsSpegoodsrechk { get; set; }
        /// <summary>
        /// 是否是店长
        /// </summary>
        public bool IsDoctor { get; set; }
        /// <summary>
        /// 业务模式
        /// </summary>
        public string Trade { get; set; }

        /// <summary>
        /// Version and ComputerName are plain strings; nothing in this class checks their format.
        /// </summary>
        public string Version { get; set; }
        public string ComputerName { get; set; }

        /// <summary>
        /// Kept as a single string rather than separate IP and port; the constructor sets it to
        /// empty, and it is not parsed here.
        /// </summary>
        public string ReportIPPort { get; set; }

        public int InstallPort { get; set; }

        public int ProcessId { get; set; }

        /// <summary>
        /// Read-only alias with no storage of its own: it always returns EmployeeCode, so it is
        /// null whenever EmployeeCode was never set.
        /// </summary>
        public string UserAccountNO
        {
            get
            {
                return EmployeeCode;
            }
        }

        public bool PointFloor { get; set; }

        public string MachineCode { get; set; }

        public bool EnablePerformanceLoger { get; set; }

        public int EBSPort { get; set; }

        /// <summary>
        /// True only when CompanySaleType is exactly "30". The comparison is ordinal, so "30 " or
        /// null gives false.
        /// </summary>
        public bool IsShopVersion { get { return CompanySaleType == "30"; } }
        /// <summary>
        /// 能操作的公司的ID集合，用逗号分割
        /// </summary>
        public string PermissionCompanyID { get; set; }

        /// <summary>
        /// Nested map; the constructor creates an empty outer dictionary, so lookups need no null
        /// check unless the property is later replaced.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> RegCodes { get; set; }
        
        /// <summary>
        /// 同大客户划转差异单时使用
        /// </summary>
        public string BigCustID { get; set; }
        /// <summary>
        /// 构造函数，初始化必须的内容
        /// </summary>
        public UserInfo()
        {
            // Strings that a caller may display or concatenate start as empty rather than null.
            // EmployeeCode, CompanyID, DeptID, CKID, Pwd and the others stay null.
            this.Token = string.Empty;
            this.AccountCode = string.Empty;
            this.AccountName = string.Empty;
            this.Name = string.Empty;
            this.OrgID = string.Empty;
            this.OrgName = string.Empty;
            this.OrgFullName = string.Empty;
            this.OrgTel = string.Empty;
            this.OrgAddress = string.Empty;
            // Client local time at construction. It stands in for the server time until the
            // server's value is assigned.
            this.Now = DateTime.Now;
            this.Trade = string.Empty;
            this.Version = string.Empty;
            this.ReportIPPort = string.Empty;
            this.RegCodes = new Dictionary<string, Dictionary<string, string>>();
        }
    }
}
