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
            ServiceType serviceType = GetServiceType(request);

            // Falls back to "IP:Port" when the type is none or has no registered endpoints.
            if (ServiceType.none == serviceType || Services == null || Services.Count == 0 || !diServices.ContainsKey(serviceType))
                return String.Format("{0}:{1}", IP, Port);
            return diServices[serviceType][diIndex[serviceType]];
        }
    }
}
