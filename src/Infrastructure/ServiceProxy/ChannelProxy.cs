/*
 * Wraps a service channel so it can be used both as IService and as its underlying
 * ICommunicationObject. Every service call forwards to the wrapped channel. If starting a Begin
 * call throws, the Begin method also aborts the channel before rethrowing, so a channel that
 * failed to start does not stay open. The ICommunicationObject members and events forward through
 * a cast of the wrapped channel. That cast is null when the channel is not a communication object,
 * and those members then throw NullReferenceException.
 */
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Response;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    public class ChannelProxy : IService, IDisposable, ICommunicationObject
    {
        /// <summary>
        /// The wrapped channel is set once in the constructor and receives every IService call.
        /// </summary>
        private IService Service;
        public ICommunicationObject CommunicationObject
        {
            get
            {
                // Recomputed on each access with 'as', so it yields null rather than throwing when
                // the wrapped channel is not a communication object.
                return Service as ICommunicationObject;
            }
        }
        public ChannelProxy(IService service)
        {
            Service = service;
        }

        #region IService Members


        /// <summary>
        /// Unlike the Begin methods, the synchronous call does not abort the channel on failure;
        /// the caller must deal with the channel's state.
        /// </summary>
        public BaseResponse Execute(BaseRequest request)
        {
            return Service.Execute(request);
        }

        public IAsyncResult BeginAsyncExecute(BaseRequest request, AsyncCallback callBack, Object asyncState)
        {
            try
            {
                return Service.BeginAsyncExecute(request, callBack, asyncState);
            }
            catch (Exception ex)
            {
                // Aborts before rethrowing so the faulted channel is torn down. Abort moves a WCF
                // channel to Closed, which fires its Closed handlers, including the one in
                // LoadBalanceMgr.CreateChannel that aborts the factory.
                CommunicationObject.Abort();
                throw ex;
            }
        }

        /// <summary>
        /// End methods do not abort on failure; any exception from the wrapped End call reaches the
        /// caller directly.
        /// </summary>
        public BaseResponse EndAsyncExecute(IAsyncResult result)
        {
            return Service.EndAsyncExecute(result);
        }

        #region 2016-09-22 新增（旧）
        public IAsyncResult BeginExecute(BaseRequest request, AsyncCallback callBack, Object asyncState)
        {
            try
            {
                // Same abort-then-rethrow rule as BeginAsyncExecute.
                return Service.BeginExecute(request, callBack, asyncState);
            }
            catch (Exception ex)
            {
                CommunicationObject.Abort();
                throw ex;
            }
        }

        public BaseResponse EndExecute(IAsyncResult result)
        {
            return Service.EndExecute(result);
        }

        #endregion

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Calls the wrapped channel's own Dispose rather than going through
            // CommunicationObject, so it does not depend on the cast succeeding.
            Service.Dispose();
        }

        #endregion

        #region ICommunicationObject Members

        public void Abort()
        {
            // All members in this region need the wrapped channel to be an ICommunicationObject,
            // or they throw NullReferenceException.
            CommunicationObject.Abort();
        }

        public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return CommunicationObject.BeginClose(timeout, callback, state);
        }

        public IAsyncResult BeginClose(AsyncCallback callback, object state)
        {
            return CommunicationObject.BeginClose(callback, state);
        }

        public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
        {
            return CommunicationObject.BeginOpen(timeout, callback, state);
        }

        public IAsyncResult BeginOpen(AsyncCallback callback, object state)
        {
            return CommunicationObject.BeginOpen(callback, state);
        }

        public void Close(TimeSpan timeout)
        {
            CommunicationObject.Close(timeout);
        }

        public void Close()
        {
            CommunicationObject.Close();
        }

        public event EventHandler Closed
        {
            // Handlers attach to the wrapped channel's events, so they are raised by that channel
            // and not by this proxy.
            add { CommunicationObject.Closed += value; }
            remove { CommunicationObject.Closed -= value; }
        }

        public event EventHandler Closing
        {
            add { CommunicationObject.Closing += value; }
            remove { CommunicationObject.Closing -= value; }
        }

        public void EndClose(IAsyncResult result)
        {
            CommunicationObject.EndClose(result);
        }

        public void EndOpen(IAsyncResult result)
        {
            CommunicationObject.EndOpen(result);
        }

        public event EventHandler Faulted
        {
            add { CommunicationObject.Faulted += value; }
            remove { CommunicationObject.Faulted -= value; }
        }

        public void Open(TimeSpan timeout)
        {
            CommunicationObject.Open(timeout);
        }

        public void Open()
        {
            CommunicationObject.Open();
        }

        public event EventHandler Opened
        {
            add { CommunicationObject.Opened += value; }
            remove { CommunicationObject.Opened -= value; }
        }

        public event EventHandler Opening
        {
            add { CommunicationObject.Opening += value; }
            remove { CommunicationObject.Opening -= value; }
        }

        public CommunicationState State
        {
            // Reports the wrapped channel's state, so a channel aborted by a failed Begin call
            // reads as Closed here.
            get { return CommunicationObject.State; }
        }


        #endregion

        #region IService Members


        public MemoryStream StreamExecute(MemoryStream requestStream)
        {
            // Stream variant of Execute, with the same rule: no abort on failure.
            return Service.StreamExecute(requestStream);
        }

        public IAsyncResult BeginStreamExecute(MemoryStream requestStream, AsyncCallback callBack, Object asyncState)
        {
            try
            {
                return Service.BeginStreamExecute(requestStream, callBack, asyncState);
            }
            catch (Exception ex)
            {
                // Same abort-then-rethrow rule as the request-based Begin methods.
                CommunicationObject.Abort();
                throw ex;
            }
        }

        public MemoryStream EndStreamExecute(IAsyncResult result)
        {
            return Service.EndStreamExecute(result);
        }


        public IAsyncResult BeginAsyncStreamExecute(MemoryStream requestStream, AsyncCallback callBack, Object asyncState)
        {
            try
            {
                return Service.BeginAsyncStreamExecute(requestStream, callBack, asyncState);
            }
            catch (Exception ex)
            {
                // Same abort-then-rethrow rule as the other Begin methods.
                CommunicationObject.Abort();
                throw ex;
            }
        }

        public MemoryStream EndAsyncStreamExecute(IAsyncResult result)
        {
            return Service.EndAsyncStreamExecute(result);
        }

        public void KeepAlive(DuplexClientInfo info)
        {
            // Forwarded as is, with no abort on failure.
            Service.KeepAlive(info);
        }
        #endregion
    }
}
