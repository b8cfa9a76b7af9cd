/*
 * Returns the endpoint at the request type's current position in diIndex and advances that
 * position, so successive calls cycle through the type's endpoints; without a type or registered
 * endpoints it returns the given IP and Port.
 */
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

            if (serviceType == null || Services == null || Services.Count == 0 || !diServices.ContainsKey(serviceType))
                return String.Format("{0}:{1}", IP, Port);
            // Takes the type's endpoints in turn.
            ServiceInfo service = diServices[serviceType][diIndex[serviceType]];
            // The modulo wraps the index to the start, so with three endpoints index 2 becomes 0.
            diIndex[serviceType] = (diIndex[serviceType] + 1) % diServices[serviceType].Count;
            return service.IP + ":" + service.Port;
        }
    }
}
