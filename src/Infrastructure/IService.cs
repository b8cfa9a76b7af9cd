/*
 * Defines the main service contract. Requests go to Execute as BaseRequest/BaseResponse objects,
 * or to StreamExecute as raw MemoryStream payloads. Each form also has Begin/End async pairs, and
 * KeepAlive carries the client's identity. Extra serializable types come from
 * ServiceKnowTypeProvider.GetKnowTypes.
 */
using System;
using System.IO;
using System.ServiceModel;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Response;
using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Infrastructure
{
    [ServiceKnownType("GetKnowTypes", typeof(ServiceKnowTypeProvider))]
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IService : IDisposable
    {
        [TaldeLix.Infrastructure.Utility.WCF.DynamicPreservingDataContractFormat]
        [OperationContract()]
        BaseResponse Execute(BaseRequest request);

        /// <summary>
        /// WCF pairs this Begin method with EndExecute by name, so EndExecute carries no
        /// OperationContract attribute.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginExecute(BaseRequest request, AsyncCallback callBack, Object asyncState);

        BaseResponse EndExecute(IAsyncResult result);

        /// <summary>
        /// Because of its name, WCF exposes this as a separate operation called AsyncExecute,
        /// distinct from Execute.
        /// </summary>
        [TaldeLix.Infrastructure.Utility.WCF.DynamicPreservingDataContractFormat]
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAsyncExecute(BaseRequest request, AsyncCallback callBack, Object asyncState);

        BaseResponse EndAsyncExecute(IAsyncResult result);

        [OperationContract()]
        MemoryStream StreamExecute(MemoryStream requestStream);

        /// <summary>
        /// The Begin/End pattern here works like Execute's, but it passes whole MemoryStream
        /// payloads instead of typed requests.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginStreamExecute(MemoryStream requestStream, AsyncCallback callBack, Object asyncState);

        MemoryStream EndStreamExecute(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAsyncStreamExecute(MemoryStream requestStream, AsyncCallback callBack, Object asyncState);

        MemoryStream EndAsyncStreamExecute(IAsyncResult result);

        /// <summary>
        /// Unlike IDuplexService.KeepAlive, this takes the client's DuplexClientInfo with each
        /// call.
        /// </summary>
        [OperationContract()]
        void KeepAlive(DuplexClientInfo info);

    }

}
