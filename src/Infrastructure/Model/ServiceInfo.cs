/*
 * Describes one service endpoint as an IP and port held as strings, plus a weight, a type-and-name
 * label, an install port, a count, and flags and an error counter for database server selection.
 * The constructor sets only ServiceType and Weight; everything else keeps its default, so IP, Port
 * and InstallPort start null, Count and ErrorCount start 0, and IsCurrent and IsMaster start
 * false.
 */
namespace TaldeLix.Infrastructure.Model
{
    public class ServiceInfo
    {
        public ServiceInfo()
        {
            // Empty string rather than null, so ServiceType can be compared or concatenated
            // without a null check.
            this.ServiceType = string.Empty;
            this.Weight = 1;
        }
        private string iP;
        /// <summary>
        /// IP地址
        /// </summary>
        public string IP
        {
            get { return iP; }
            set { iP = value; }
        }
        /// <summary>
        /// Kept as a string, so no numeric or range check applies to the port.
        /// </summary>
        private string port;
        /// <summary>
        /// 端口
        /// </summary>
        public string Port
        {
            get { return port; }
            set { port = value; }
        }
        private int weight;
        /// <summary>
        /// 权重，默认为1
        /// </summary>
        public int Weight
        {
            get { return weight; }
            set { weight = value; }
        }
        private string serviceType;
        /// <summary>
        /// 服务类型+服务名
        /// </summary>
        public string ServiceType
        {
            get { return serviceType; }
            set { serviceType = value; }
        }
        /// <summary>
        /// Held apart from Port; nothing in this class keeps the two in step.
        /// </summary>
        private string installPort;

        public string InstallPort
        {
            get { return installPort; }
            set { installPort = value; }
        }
        private int count;
        /// <summary>
        /// 次数
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }
        private bool isCurrent;
        private bool isMaster;
        private int errorCount;

        /// <summary>
        /// 是否为当前使用的数据库服务器
        /// </summary>
        public bool IsCurrent
        {
            get
            {
                return isCurrent;
            }
            set
            {
                isCurrent = value;
            }
        }
        /// <summary>
        /// 是否为主数据库
        /// </summary>
        public bool IsMaster
        {
            get
            {
                return isMaster;
            }
            set
            {
                isMaster = value;
            }
        }
        /// <summary>
        /// 错误次数
        /// </summary>
        public int ErrorCount
        {
            get
            {
                return errorCount;
            }
            set
            {
                errorCount = value;
            }
        }
    }
}
