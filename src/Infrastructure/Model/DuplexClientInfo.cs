/*
 * Plain mutable record describing one connected client: account and organisation, user and
 * employee, client type, terminal and machine identity, keep-alive flag, process id, a UUID and an
 * IP. Every property simply reads or writes its own private field, so nothing is validated,
 * defaulted or derived here, and unset strings stay null.
 */
namespace TaldeLix.Infrastructure.Model
{
    public class DuplexClientInfo
    {
        private string accountName;
        private string orgID;
        private string orgName;
        /// <summary>
        /// An int like UserID in DuplexCallBackData, so the two can be compared without conversion,
        /// while OrgID and POSID are strings.
        /// </summary>
        private int userID;
        private string employee;
        private int clientType;
        private string posID;
        private string machineCode;
        private string machineName;
        /// <summary>
        /// Reads false until set, since a bool field defaults to false.
        /// </summary>
        private bool netKeepAlive;
        private int processid;
        /// <summary>
        /// Kept as a plain string, not a Guid, so no format is checked on assignment.
        /// </summary>
        private string uuid;
        private string ip;

        #region  属性
        
        public string AccountName
        {
            get { return accountName; }
            set { accountName = value; }
        }
        
        public string OrgID
        {
            get { return orgID; }
            set { orgID = value; }
        }
      
        public string OrgName
        {
            get { return orgName; }
            set { orgName = value; }
        }
       
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }
      
        public string Employee
        {
            get { return employee; }
            set { employee = value; }
        }
      
        public int ClientType
        {
            get { return clientType; }
            set { clientType = value; }
        }
      
        public string POSID
        {
            get { return posID; }
            set { posID = value; }
        }
       
        public string MachineCode
        {
            get { return machineCode; }
            set { machineCode = value; }
        }
     
        public string MachineName
        {
            get { return machineName; }
            set { machineName = value; }
        }
      
        public bool NetKeepAlive
        {
            get { return netKeepAlive; }
            set { netKeepAlive = value; }
        }
       
        public int Processid
        {
            get { return processid; }
            set { processid = value; }
        }
     
        public string UUID
        {
            get { return uuid; }
            set { uuid = value; }
        }
      
        public string IP
        {
            get { return ip; }
            set { ip = value; }
        }

        #endregion
    }
}
