using System;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    /// <summary>
    /// Returns the endpoint at the index currently stored for the request's service type, so
    /// repeated calls repeat the same address until that index changes.
    /// </summary>
    public class AssignLoadBalance : ILoadBalance
    {
        public override string GetServiceAddress(string IP, int Port, BaseRequest request)
        {
            string serviceType = GetServiceType(request);

            // Falls back to "IP:Port" when there is no type or it has no registered endpoints.
            if (serviceType == null || Services == null || Services.Count == 0 || !diServices.ContainsKey(serviceType))
                return String.Format("{0}:{1}", IP, Port);
            ServiceInfo service = diServices[serviceType][diIndex[serviceType]];
            return service.IP + ":" + service.Port;
        }
    }
}
