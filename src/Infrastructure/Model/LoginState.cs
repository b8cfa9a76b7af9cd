/*
 * Bundles what a login check hands back: a Result for success and message, an integer state code,
 * the user's UserInfo, a set of DataTables with configuration and reference data, and a
 * SignalRServiceInfo. Each property reads or writes its own field directly with no copying, so the
 * receiver shares the very DataTable objects that were assigned, and changes made through one
 * reference show through the other. Every member is null or 0 until set.
 */
using System.Data;

namespace TaldeLix.Infrastructure.Model
{
    public class LoginState
    {
        private Result result;
        /// <summary>
        /// Despite its name, this field backs StateCode, not any type; its int default makes
        /// StateCode read 0 until set.
        /// </summary>
        private int type;
        private UserInfo userInfo;
        private DataTable config;
        private DataTable coupontype;
        private DataTable exchange;
        private DataTable unconfirmedAction;
        private DataTable lookUp;
        private DataTable msgCode;
        private DataTable group;
        private DataTable _sy_biltypecfg_gsp;
        private DataTable _sy_gspruledef;
        private DataTable _sy_biltypecfg;
        private DataTable _sy_accmonthcfg;
        /// <summary>
        /// Backs bf_rate; property and field names also differ for coupontype, which backs
        /// bf_coupontypeDT.
        /// </summary>
        private DataTable rate;
        private SignalRServiceInfo signalRService;

        /// <summary>
        /// 校验状态结果
        /// </summary>
        public Result State
        {
            get { return result; }
            set { result = value; }
        }
        /// <summary>
        /// A plain int with no values defined in this class; nothing ties it to State.Success, so
        /// callers must keep the two consistent themselves.
        /// </summary>
        public int StateCode
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// 登陆用户的用户信息
        /// </summary>
        public UserInfo Info
        {
            get { return userInfo; }
            set { userInfo = value; }
        }
        /// <summary>
        /// 参数数据
        ///类型：Release=1,WebRelease=2,Param=3,Set=4,User=5
        /// </summary>
        public DataTable ConfigDT
        {
            get { return config; }
            set { config = value; }
        }

        /// <summary>
        /// Unlike its neighbours this property carries no summary; it exposes the coupontype field.
        /// </summary>
        public DataTable bf_coupontypeDT
        {
            get { return coupontype; }
            set { coupontype = value; }
        }

        /// <summary>
        /// 兑换券数据
        /// </summary>
        public DataTable ExchangeDT
        {
            get { return exchange; }
            set { exchange = value; }
        }
        /// <summary>
        /// 未确定的账单
        /// </summary>
        public DataTable UnConfirmedactionDT
        {
            get { return unconfirmedAction; }
            set { unconfirmedAction = value; }
        }
        /// <summary>
        /// 按钮库存信息
        /// </summary>
        public DataTable LookUpDT
        {
            get { return lookUp; }
            set { lookUp = value; }
        }
        /// <summary>
        /// 常用联系人数据
        /// </summary>
        public DataTable MsgCodeDT
        {
            get { return msgCode; }
            set { msgCode = value; }
        }
        /// <summary>
        /// 用户组权限状态
        /// </summary>
        public DataTable GroupDT
        {
            get { return group; }
            set { group = value; }
        }
        /// <summary>
        /// gsp单据类型定义
        /// </summary>
        public DataTable sy_biltypecfg_gsp
        {
            get { return _sy_biltypecfg_gsp; }
            set { _sy_biltypecfg_gsp = value; }
        }
        /// <summary>
        /// gsp类型审核流程
        /// </summary>
        public DataTable sy_gspruledef
        {
            get { return _sy_gspruledef; }
            set { _sy_gspruledef = value; }
        }
        /// <summary>
        /// 系统单据类型定义
        /// </summary>
        public DataTable sy_biltypecfg
        {
            get { return _sy_biltypecfg; }
            set { _sy_biltypecfg = value; }
        }
        /// <summary>
        /// 系统期间设置记录
        /// </summary>
        public DataTable sy_accmonthcfg
        {
            get { return _sy_accmonthcfg; }
            set { _sy_accmonthcfg = value; }
        }
        /// <summary>
        /// 系统汇率设置
        /// </summary>
        public DataTable bf_rate
        {
            get { return rate; }
            set { rate = value; }
        }
        /// <summary>
        /// Holds the SignalRServiceInfo reference as given; it is not filled from any of the
        /// DataTables above.
        /// </summary>
        public SignalRServiceInfo SignalRService
        {
            get { return signalRService; }
            set { signalRService = value; }
        }
    }
}
