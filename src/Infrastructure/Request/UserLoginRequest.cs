/*
 * Carries login credentials and client details to the server and expects a LoginStateResponse. The
 * constructor takes MachineCode from the local machine and sets LastLoginUserID to -1 until a
 * caller sets it. Validate rejects only a blank account name or user name, so every other field
 * may be left empty.
 */
using TaldeLix.Infrastructure.Response;
using TaldeLix.Infrastructure.Utility;
using System;
using System.Runtime.Serialization;

namespace TaldeLix.Infrastructure.Request
{
    /// <summary>
    /// 登录
    /// </summary>
    [DataContract]
    public class UserLoginRequest : GeneralRequest<LoginStateResponse>
    {
        public UserLoginRequest()
        {
            // Runs whenever a request is built in code. DataContractSerializer does not call
            // constructors when deserializing, so a received request keeps the values that were
            // sent instead of the receiving machine's code.
            this.MachineCode = SystemInfo.GetMachineCode();
            this.LastLoginUserID = -1;
        }

        /// <summary>
        /// 账套名称
        /// </summary>
        [DataMember]
        public string AccountName { get; set; }

        /// <summary>
        /// 可用于登录的职员号
        /// </summary>
        [DataMember]
        public string EmpID { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 账套密码的MD5形式
        /// </summary>
        [DataMember]
        public string Pwd { get; set; }

        /// <summary>
        /// 登录的机器码
        /// MachineCode的大小增加会导致相应客户端的同步出现问题，谨慎考虑后改大
        /// </summary>
        [DataMember]
        public string MachineCode { get; set; }

        /// <summary>
        /// 1-POS 2-总部客户端
        /// </summary>
        [DataMember]
        public int LoginType { get; set; }

        /// <summary>
        /// POS登录后是否执行相应存储过程
        /// </summary>
        [DataMember]
        public bool RunProc { get; set; }

        /// <summary>
        /// 客户端的描述，用于日志记录。如POS32_00601XP_1.1.9820.45
        /// </summary>
        [DataMember]
        public string ClientName { get; set; }

        /// <summary>
        /// 上次使用的配置
        /// </summary>
        [DataMember]
        public int LastLoginUserID { get; set; }


        /// <summary>
        /// 机构编号
        /// </summary>
        [DataMember]
        public string OrgID { get; set; }

        /// <summary>
        /// 部门编号
        /// </summary>
        [DataMember]
        public string DeptID { get; set; }
        /// <summary>
        /// 是否是在主窗口到登录界面
        /// </summary>
        [DataMember]
        public bool IsReChkLogin { get; set; }
        /// <summary>
        /// 设置客户端的信息
        /// </summary>
        [DataMember]
        public string ComputerInfo { get; set; }

        [DataMember]
        public string ClientVersion { get; set; }

        [DataMember]
        public int AccPort { get; set; }

        public override void Validate()
        {
            // Runs any checks in the base class before the login-specific ones.
            base.Validate();
            // IsNullOrWhiteSpace rejects null, "" and whitespace such as " ". The account name is
            // checked first, so when both names are blank, only the account name message is
            // thrown.
            if (string.IsNullOrWhiteSpace(this.AccountName))
            {
                throw new Exception("账套名称不能为空。");
            }
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                throw new Exception("用户名称不能为空。");
            }
        }
    }
}
