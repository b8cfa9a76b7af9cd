/*
 * Picks a service address for a request by round-robin within the request's service type. It reads
 * the grouped lists and per-type cursors that ILoadBalance builds when Services is set, advances
 * the cursor on each call, and marks the chosen entry current with its Count raised. When no list
 * exists for the type, it falls back to the given IP and port; for Report requests, that port
 * comes from the login state's report setting. Master-service requests go to the master entry of
 * the type, and other requests that land on a master are moved to a non-master of the same type
 * through a separate cursor.
 */
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Request;
using System.Collections.Generic;
using System.Linq;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    /// <summary>
    /// 平均负载均衡器实现2，此只试用于客户端模式
    /// </summary>
    public class AverageLoadBalance : ILoadBalance
    {
        /// <summary>
        /// 主子模式专用索引
        /// </summary>
        Dictionary<string, int> MasterIndex = new Dictionary<string, int>();

        /// <summary>
        /// 客户端模式负载均衡实现
        /// </summary>
        /// <param name="IP">IP地址</param>
        /// <param name="Port">端口</param>
        /// <param name="request">请求</param>
        /// <returns></returns>
        public override string GetServiceAddress(string IP, int Port, BaseRequest request)
        {
            string type = GetServiceType(request);
            // Falls back when the type is unknown, no services are loaded, or the type has no
            // grouped list. diServices is null only while Services was never set, and then
            // Services == null short-circuits before diServices is touched.
            if (type == null || Services == null || Services.Count == 0 || !diServices.ContainsKey(type))
            {
                if (type == "Report")
                {
                    if (request is IAuthorizeRequest)
                    {
                        IAuthorizeRequest authRequest = request as IAuthorizeRequest;
                        if (authRequest.LoginState != null && !string.IsNullOrWhiteSpace(authRequest.LoginState.ReportIPPort))
                        {
                            var setting = new ProxySetting() { Port = Port };
                            // ReportIPPort is split on ':'. With two parts, a web proxy port uses
                            // the second part, or the first if the second is zero or less;
                            // otherwise the first part is used. For example, "8001:8080" on a web
                            // proxy port gives 8080, and on any other port it gives 8001. The IP
                            // is never changed here.
                            string[] array = authRequest.LoginState.ReportIPPort.Split(new char[] { ':' });
                            if (array.Length > 1)
                            {
                                if (setting.IsWebProxyPort)
                                {
                                    Port = System.Convert.ToInt32(array[1]);
                                    if (Port <= 0)
                                    {
                                        Port = System.Convert.ToInt32(array[0]);
                                    }
                                }
                                else
                                {
                                    Port = System.Convert.ToInt32(array[0]);
                                }
                            }
                            else
                            {
                                Port = System.Convert.ToInt32(array[0]);
                            }
                        }
                    }
                }
                return string.Format("{0}:{1}", IP, Port);
            }
            // The cursor moves before it is used, so after Services is set the first pick is index
            // 1. With 3 entries the picks run 1, 2, 0, 1, and with 1 entry the pick is always 0.
            diIndex[type]++;
            if (diIndex[type] >= diServices[type].Count)
            {
                diIndex[type] = 0;
            }
            // Clears the flag on every entry so only the entry returned by this call stays marked
            // current.
            foreach (var item in Services)
            {
                item.IsCurrent = false;
            }
            ServiceInfo service = null;
            //主服务情况专用：当请求是元数据调用时。则查询主服务标记为主服务的的服务
            if (request is IDMSMasterServiceRequest || request is IPOSMasterServiceRequest)
            {
                // First throws InvalidOperationException when no entry of this type is flagged as
                // master.
                service = Services.First(s => s.ServiceType == type && s.IsMaster == true);
            }
            else
            {
                service = diServices[type][diIndex[type]];
                //主服务情况专用：当请求不是元数据调用时。则查询主服务标记为不是主服务的的服务
                if (service.IsMaster && type != "Report")
                {
                    // A master hit is redirected only when the type has more than one entry; a
                    // lone master is still returned.
                    if (diServices[type].Count > 1)//当该类型服务数量大于1时，则轮询服务
                    {
                        ServiceInfo tempService = null;
                        List<ServiceInfo> nonMasterList = Services.Where(s => s.ServiceType == type && s.IsMaster == false).ToList();
                        if (nonMasterList.Count > 0)
                        {
                            // MasterIndex also advances before use, so with non-masters [A, B] the
                            // first redirect picks B, then A, then B.
                            if (!MasterIndex.ContainsKey(type))
                            {
                                MasterIndex[type] = 0;
                            }
                            MasterIndex[type]++;
                            if (MasterIndex[type] >= nonMasterList.Count)
                            {
                                MasterIndex[type] = 0;
                            }
                            tempService = nonMasterList[MasterIndex[type]];
                        }
                        if (tempService != null)
                        {
                            service = tempService;
                        }
                    }
                }
            }

            // Count is carried across reassignments of Services by the base class setter, matched
            // by IP and port.
            service.Count = service.Count + 1;
            service.IsCurrent = true;
            return service.IP + ":" + service.Port;
        }
    }
}
