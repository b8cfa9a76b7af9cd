/*
 * Holds one application log entry: a numeric request type id, the request type name, the request
 * data, the log text, the creation date and the operator's user id. Each property is a bare
 * get/set over its field.
 */
using System;

namespace TaldeLix.Infrastructure.Model
{
    public class Sy_Applog
    {
        /// <summary>
        /// Reads 0 until assigned; no set of type ids is defined in this class.
        /// </summary>
        private int _itype;
        private string _crequesttypename;
        private string _creqeustdata;
        private string _clog;
        /// <summary>
        /// Reads DateTime.MinValue until assigned, since nothing here stamps the current time.
        /// </summary>
        private DateTime _dlogdate;
        private int _iuserid;

        /// <summary>
        /// 用于存放调用方法，请求的类型Id，以便于在数据库，查询起来更好。
        /// </summary>
        public int Itype
        {
            set { _itype = value; }
            get { return _itype; }
        }
        /// <summary>
        /// 调用方法，请求的类型ASMX服务类型，WCF服务类型
        /// </summary>
        public string CrequestTypeName
        {
            set { _crequesttypename = value; }
            get { return _crequesttypename; }
        }
        /// <summary>
        /// 调用方法，请求的数据
        /// </summary>
        public string CreqeustData
        {
            set { _creqeustdata = value; }
            get { return _creqeustdata; }
        }
        /// <summary>
        /// 日志描述
        /// </summary>
        public string Clog
        {
            set { _clog = value; }
            get { return _clog; }
        }

        /// <summary>
        /// 日志创建日期
        /// </summary>
        public DateTime DlogDate
        {
            set { _dlogdate = value; }
            get { return _dlogdate; }
        }
        /// <summary>
        /// 操作人Id
        /// </summary>
        public int IuserId
        {
            set { _iuserid = value; }
            get { return _iuserid; }
        }
    }
}
