using System;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    public class RotationLoadBalance : ILoadBalance
    {
        public override string GetServiceAddress(string IP, int Port, BaseRequest request)
        {
            string serviceType = GetServiceType(request);

            // Same fallback as the assign strategy: "IP:Port" when nothing is registered.
            if (serviceType == null || Services == null || Services.Count == 0 || !diServices.ContainsKey(serviceType))
                return String.Format("{0}:{1}", IP, Port);
            // Picks uniformly from the type's list; a new Random per call seeds from the clock, so
            // rapid calls may repeat one endpoint.
            ServiceInfo service = diServices[serviceType][new Random().Next(diServices[serviceType].Count)];
            return service.IP + ":" + service.Port;
        }
    }
}
