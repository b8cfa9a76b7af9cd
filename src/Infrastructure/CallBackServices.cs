/*
 * Defines a duplex service contract: clients call Register and KeepAlive and wait for each reply,
 * while the server pushes DuplexCallBackData to them through a one-way callback.
 */
using System;
using System.ServiceModel;
using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Infrastructure
{
    [ServiceContract(SessionMode = SessionMode.Allowed, CallbackContract = typeof(ICallBackServices))]
    public interface IDuplexService : IDisposable
    {

        [OperationContract(IsOneWay = false)]
        void Register(DuplexClientInfo info);

        [OperationContract(IsOneWay = false)]
        void KeepAlive();

    }

    public interface ICallBackServices
    {
        /// <summary>
        /// Being one-way, the server gets no reply or fault back from the client when it pushes a
        /// message.
        /// </summary>
        [OperationContract(IsOneWay = true)]//此处的回调方法也要求为OneWay
        void CallBackMessage(DuplexCallBackData callbackData);

    }
}
