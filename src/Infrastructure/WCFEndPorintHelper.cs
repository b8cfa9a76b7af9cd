using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace TaldeLix.Infrastructure
{
    public static class WCFEndPorintHelper
    {

        static readonly IEndpointBehavior EndpointBehavior = typeof(ChannelFactory<>).Assembly.CreateInstance(
            "System.ServiceModel.Dispatcher.DataContractSerializerServiceBehavior", true,
            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.CreateInstance, null,
            new object[] { false, int.MaxValue }, null, null) as IEndpointBehavior;

        public static ServiceEndpoint CreateServiceEndpoint(Type implementedContract, Binding binding, EndpointAddress adress)
        {
            ServiceEndpoint serEndpoint = new ServiceEndpoint(ContractDescription.GetContract(implementedContract), binding, adress);
            serEndpoint.Name = "K9";
            serEndpoint.Behaviors.Add(EndpointBehavior);
            return serEndpoint;
        }
    }
}
