/*
 * Creates a service endpoint for a contract type. Except on Mono, it also adds an endpoint
 * behavior that is built once by reflection from the non-public
 * DataContractSerializerServiceBehavior type in the WCF assembly, using the arguments false and
 * int.MaxValue.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace TaldeLix.Infrastructure
{
    public static class WCFEndPorintHelper
    {

        // Mono的DataContractSerializerServiceBehavior构造函数是公开的且成员未实现，加上后每次调用都会失败：在Mono上不用它
        static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        static readonly IEndpointBehavior EndpointBehavior = IsMono ? null : typeof(ChannelFactory<>).Assembly.CreateInstance(
            "System.ServiceModel.Dispatcher.DataContractSerializerServiceBehavior", true,
            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.CreateInstance, null,
            new object[] { false, int.MaxValue }, null, null) as IEndpointBehavior;

        public static ServiceEndpoint CreateServiceEndpoint(Type implementedContract, Binding binding, EndpointAddress adress)
        {
            ServiceEndpoint serEndpoint = new ServiceEndpoint(ContractDescription.GetContract(implementedContract), binding, adress);
            // Every endpoint made here gets the same name, "K9".
            serEndpoint.Name = "K9";
            if (!IsMono)
            {
                // The single static behavior instance is shared by every endpoint this method
                // creates.
                serEndpoint.Behaviors.Add(EndpointBehavior);
            }
            return serEndpoint;
        }
    }
}
