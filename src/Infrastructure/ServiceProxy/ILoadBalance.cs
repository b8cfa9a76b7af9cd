/*
 * Base class for load-balancing strategies. It holds the list of available services, regroups it
 * by service type whenever it is assigned, and maps each request to a service type. Assigning
 * Services rebuilds diServices and diIndex from scratch and carries each matching entry's Count
 * over from the old list, matched by IP and port. Subclasses use GetServiceType and these two
 * dictionaries in GetServiceAddress to choose an address.
 */
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Utility;
using System.Collections.Generic;
using System.Linq;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    /// <summary>
    /// 负载均衡
    /// </summary>
    public abstract class ILoadBalance
    {
        /// <summary>
        /// 服务端模式
        /// </summary>
        public bool IsServerMode { get; set; }

        /// <summary>
        /// 检查是否有子模块服务
        /// </summary>
        public bool CheckSubService(BaseRequest request)
        {
            // False before Services is first set, because diServices is still null. Otherwise it
            // is true only when the request's type has a loaded group.
            if (diServices != null && diServices.ContainsKey(GetServiceType(request))) return true;
            return false;
        }

        protected string GetServiceType(BaseRequest request)
        {
            //按UUID识别前端
            if (!string.IsNullOrWhiteSpace(request.UUID))
            {
                // A UUID starting with "1" sends the request to POS before any interface check.
                // For example, UUID "1abc" maps to POS even for a report or export request.
                if (request.UUID.StartsWith("1"))
                {
                    return "POS";
                }
            }
            if (request is IPOSMasterServiceRequest)
            {
                return "POS";
            }
            else if (request is IReportServiceRequest)
            {
                IReportServiceRequest r = request as IReportServiceRequest;
                // Report requests map to Report only when NotInvokeReportService is false and a
                // login state is present; otherwise they fall through to the checks below.
                if (!r.NotInvokeReportService)
                {
                    if (r.LoginState != null)
                    {
                        return "Report";
                    }
                }
            }
            if (request is IExportServiceRequest)
            {
                return "Report";
            }
            else if (request is IDMSMasterServiceRequest)
            {
                return "DMS";
            }
            // Before Services is set, every remaining request maps to DMS. Afterwards, CMS and
            // POS-calls-DMS requests prefer POS only when a POS group is loaded.
            if (diServices == null) return "DMS";//永远不会发生，如果其它请求需要调用POS方，请在这之前返回
            else if (request is ICMSRequest)
            {
                if (diServices.ContainsKey("POS")) return "POS";
                else return "DMS";
            }
            else if (request is IPOSCallDMSRequest)
            {
                if (diServices.ContainsKey("POS")) return "POS";
                else return "DMS";
            }
            else
            {
                return "DMS";
            }
        }

        private List<ServiceInfo> _services = null;

        //可用的服务列表
        public List<ServiceInfo> Services
        {
            get
            {
                return _services;
            }
            set
            {
                // Counts carry over only when both the old and the new list exist. A new entry
                // takes the Count of the first old entry with the same IP and Port; entries with
                // no match keep their own Count.
                if (value != null && _services != null)
                {
                    foreach (var item in value)
                    {
                        var sl = _services.Where(t => t.IP == item.IP && t.Port == item.Port).ToList();
                        if (sl.Count == 0) continue;
                        item.Count = sl[0].Count;
                    }
                }
                _services = value;
                // Both dictionaries are replaced, so every type's round-robin cursor returns to 0
                // after each assignment.
                diServices = new Dictionary<string, List<ServiceInfo>>();
                diIndex = new Dictionary<string, int>();
                // Each group keeps the order of the assigned list, and that is the order the
                // round-robin walks.
                foreach (var items in _services.GroupBy(t => t.ServiceType))
                {
                    diIndex.Add(items.Key, 0);
                    diServices.Add(items.Key, new List<ServiceInfo>());
                    foreach (var item in items.ToList())
                    {
                        diServices[items.Key].Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Per-type round-robin cursor, keyed like diServices and rebuilt with it.
        /// </summary>
        protected Dictionary<string, int> diIndex = null;
        protected Dictionary<string, List<ServiceInfo>> diServices = null;

        /// <summary>
        /// 负载均衡策略。子类需实现添加访问数及顺序访问策略。
        /// </summary>
        public abstract string GetServiceAddress(string IP, int Port, BaseRequest request);
    }
}
