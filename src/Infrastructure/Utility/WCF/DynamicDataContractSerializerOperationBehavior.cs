/*
 * Attaches one shared data contract resolver to an operation's serializer, on both the client and
 * the dispatch side. The attribute builds a fresh serializer behavior for each side and forwards
 * the apply call to it, so every operation carrying the attribute ends up using the single static
 * SharedTypeResolver instance.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;


namespace TaldeLix.Infrastructure.Utility.WCF
{
    /// <summary>
    /// 动态类型反序列化器
    /// </summary>
    public class DynamicDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
    {
        //自定义动态类型解析器
        static SharedTypeResolver _resolver = new SharedTypeResolver();

        public DynamicDataContractSerializerOperationBehavior(OperationDescription operationDescription)
            : base(operationDescription)
        {
            // The resolver is set only after the base constructor has run. Every instance gets the
            // same static resolver.
            this.DataContractResolver = _resolver;

        }


    }

    /// <summary>
    /// Preserving
    /// </summary>
    public class DynamicPreservingDataContractFormatAttribute : Attribute, IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription description, System.ServiceModel.Channels.BindingParameterCollection parameters)
        {

        }

        public void ApplyClientBehavior(OperationDescription description, ClientOperation proxy)
        {
            // A new behavior is built on every call instead of being cached; its constructor
            // installs the shared resolver before the proxy is configured.
            IOperationBehavior innerBehavior = new DynamicDataContractSerializerOperationBehavior(description);
            innerBehavior.ApplyClientBehavior(description, proxy);
        }

        public void ApplyDispatchBehavior(OperationDescription description, DispatchOperation dispatch)
        {
            IOperationBehavior innerBehavior = new DynamicDataContractSerializerOperationBehavior(description);
            innerBehavior.ApplyDispatchBehavior(description, dispatch);
        }

        public void Validate(OperationDescription description)
        {

        }
    }
}
