/*
 * Sends a request to a service over WCF. The address comes either from the settings directly or
 * from the LoadBalanceStrategy, and the port and mode decide between an HTTP and a net.tcp
 * endpoint. LBExecute resolves the address and may assign a TraceID. SyncExecute then builds a new
 * factory and channel, adds account and assembly headers, makes the call and closes both in
 * finally. GetChannelInfo instead returns a wrapped channel for the caller to use and close; its
 * factory is aborted when that channel closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Response;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Utility;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Reflection;
using System.Diagnostics;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    public class LoadBalanceMgr
    {
        /// <summary>
        /// 使用负载均衡策略执行
        /// </summary>
        public BaseResponse LBExecute(ProxySetting setting, BaseRequest request)
        {
            string address = null;
            if (!setting.EnableLoadBalance)
            {
                // With load balancing off and neither a web proxy port nor web proxy mode, the
                // port comes from the login state's EBSPort and is written back into setting.Port.
                if ((!setting.IsWebProxyPort) && (!setting.IsWebProxyMode))
                {
                    setting.Port = setting.GetLoginState().EBSPort;
                }
                address = string.Format("{0}:{1}", setting.IP, setting.Port);
            }
            else
            {
                address = LoadBalanceStrategy.GetServiceAddress(setting.IP, setting.Port, request);
            }
            // A TraceID is created only when performance logging is on and none is present.
            // SyncExecute starts its stopwatch only when a TraceID exists.
            if (setting.EnablePerformanceLoger && string.IsNullOrWhiteSpace(request.TraceID))
            {
                request.TraceID = Guid.NewGuid().ToString();
            }
            return SyncExecute(address, request, setting);
        }

        #region 同步调用
        /// <summary>
        /// 同步执行请求。
        /// </summary>
        private BaseResponse SyncExecute(string address, BaseRequest request, ProxySetting setting)
        {
            string traceID = null;
            Stopwatch stopwatch = null;
            DateTime invokeTime = DateTime.Now;
            if (!string.IsNullOrWhiteSpace(request.TraceID))
            {
                stopwatch = Stopwatch.StartNew();
            }
            BaseResponse response = null;
            IService channel = null;
            ChannelFactory<IService> factory = null;
            // The URL suffix is appended only to HTTP endpoints; net.tcp addresses ignore it. The
            // default is /dms, or /pos when the entry assembly's name contains "POS".
            string urlPara = "/dms";
            if (Assembly.GetEntryAssembly() != null)
            {
                if (Assembly.GetEntryAssembly().GetName().Name.Contains("POS"))
                {
                    urlPara = "/pos";
                }
            }
            // The checks run in order and later matches overwrite urlPara, so the master, export
            // and report interfaces take precedence over the test and install request types. If a
            // request is both a DMS and a POS master request, it ends on /posmaster. For
            // ClinetType, 0 gives /dms and any other value gives /pos.
            if (request is TestConnectServerRequest)
            {
                urlPara = (request as TestConnectServerRequest).ClinetType == 0 ? "/dms" : "/pos";
            }
            else if (request is GetInstallAccountListRequest)
            {
                urlPara = (request as GetInstallAccountListRequest).ClinetType == 0 ? "/dms" : "/pos";
            }
            //安装POS需要先连接POS服务器
            else if (request is ValidInstallPOSShopRequest || request is ValidInstallLocalPOSMachineRequest || request is ValidInstallPOSMachineRequest)
            {
                urlPara = "/pos";
            }
            else if (request is GetInstallFileInfoRequest)
            {
                urlPara = "/install";
            }
            if (request is IDMSMasterServiceRequest)
            {
                urlPara = "/dmsmaster";
            }
            if (request is IPOSMasterServiceRequest)
            {
                urlPara = "/posmaster";
            }
            else if (request is IExportServiceRequest)
            {
                urlPara = "/export";
            }
            else if (request is IReportServiceRequest)
            {
                // A report request with NotInvokeReportService set keeps whatever suffix was
                // chosen above.
                if (!(request as IReportServiceRequest).NotInvokeReportService)
                {
                    urlPara = "/report";
                }
            }
            try
            {
                // The factory and channel are closed in finally after every call, so no
                // connection is reused between requests; on an error the channel is aborted first.
                factory = CreateChannelFactory(address, setting.IsWebProxyMode, urlPara);
                channel = factory.CreateChannel();
                IAsyncResult asyncResult = null;
                // The scope makes this channel's operation context current, so headers added to
                // OperationContext.Current go out with this call only.
                using (var context = new OperationContextScope(channel as IContextChannel))
                {
                    //写入客户端帐套
                    if (request is IAuthorizeRequest)
                    {
                        // The AccountName header, in the empty namespace, carries the login's
                        // account name and is added only when a login state exists.
                        if ((request as IAuthorizeRequest).LoginState != null)
                        {
                            MessageHeader messageheader = MessageHeader.CreateHeader("AccountName", string.Empty, (request as IAuthorizeRequest).LoginState.AccountName);
                            OperationContext.Current.OutgoingMessageHeaders.Add(messageheader);
                        }
                    }
                    var type = request.GetType();
                    //如果非系统的派生类
                    if (!type.Assembly.FullName.Contains("TaldeLix"))
                    {
                        MessageHeader messageheader = MessageHeader.CreateHeader("Assembly", string.Empty, type.Assembly.FullName);
                        OperationContext.Current.OutgoingMessageHeaders.Add(messageheader);
                    }
                    // Calling Begin and then End at once blocks this thread until the reply
                    // arrives, so the call is synchronous.
                    asyncResult = channel.BeginAsyncExecute(request, null, null);
                    response = channel.EndAsyncExecute(asyncResult);
                    // traceID is kept for the finally block, where it is parsed as a tick count; a
                    // value that is not numeric yields 0.
                    traceID = response.TraceID;
                    return response;
                }
            }
            catch (Exception e)
            {
                try
                {
                    // The channel is still null if creating the factory or the channel failed; in
                    // that case the error is only logged.
                    var co = channel as ICommunicationObject;
                    if (co != null)
                    {
                        co.Abort();
                    }
                    else
                    {
                        SysLog.WriteLocalErrLog(string.Format("(channel as ICommunicationObject).Abort()异常，co is null。异常信息：{0}", e.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    SysLog.WriteLocalErrLog(string.Format("co.Abort()异常。异常信息：{0}", ex.ToString()));
                }
                // The original exception propagates after the abort attempt, and the finally block
                // still runs.
                throw e;
            }
            finally
            {
                if (stopwatch != null)
                {
                    stopwatch.Stop();
                    long elapsedTicks = stopwatch.Elapsed.Ticks;
                    stopwatch = null;
                    long serverElapsedTicks = 0;
                    Int64.TryParse(traceID, out serverElapsedTicks);
                }
                try
                {
                    // Disposing an empty using block closes the channel, then the factory, and any
                    // close error is swallowed so it cannot replace the result or the exception.
                    using (channel)
                    {
                    }
                    using (factory)
                    {
                    }
                }
                catch (Exception) { }
            }
        }

        public ChannelInfo GetChannelInfo(ProxySetting setting, BaseRequest request)
        {
            // Unlike LBExecute, this always goes through the strategy and ignores
            // EnableLoadBalance. The caller owns the returned channel and must close or abort it.
            string address = LoadBalanceStrategy.GetServiceAddress(setting.IP, setting.Port, request);
            IService channel = GetChannel(address);
            return new ChannelInfo() { Channel = channel, CurrentRequestData = request, Address = address };
        }

        public ChannelInfo GetChannelInfo(string address, BaseRequest request)
        {
            // Uses the given address as it is, with no load balancing.
            IService channel = GetChannel(address);
            return new ChannelInfo() { Channel = channel, CurrentRequestData = request, Address = address };
        }

        private object ChannelFactoryLock = new object();
        private object ChannelLock = new object();

        /// <summary>
        /// 通道工厂字典
        /// </summary>
        private Dictionary<string, ChannelFactory<IService>> ChannelFactoryPool = new Dictionary<string, ChannelFactory<IService>>();
        private ChannelFactory<IService> GetChannelFactory(string address)
        {
            // Builds a new factory on every call. Web mode is off and there is no suffix, so only
            // a web proxy port selects HTTP, and then the URL has no path.
            return CreateChannelFactory(address);
        }

        private ChannelFactory<IService> CreateChannelFactory(string address, bool webMode = false, string urlPara = "")
        {
            // The port is the last ':'-separated part of the address, so "host:8080" gives 8080. A
            // temporary ProxySetting is built only to ask whether that port is a web proxy port.
            string[] address_arr = address.Split(new char[] { ':' });
            Binding binding;
            string endpointAddress = string.Empty;
            var setting = new ProxySetting() { Port = Convert.ToInt32(address_arr[address_arr.Length - 1]) };
            if (setting.IsWebProxyPort || webMode)
            {
                binding = WCFBindingHelper.CreateHttpBinding();
                endpointAddress = "http://" + address + urlPara;
            }
            else
            {
                binding = WCFBindingHelper.CreateCustomTcpBinding();
                endpointAddress = "net.tcp://" + address;
            }
            try
            {
                ServiceEndpoint serviceEndpoint = WCFEndPorintHelper.CreateServiceEndpoint(
                        typeof(IService),
                        binding,
                        new EndpointAddress(endpointAddress)
                        );
                var factory = new ChannelFactory<IService>(serviceEndpoint);
                //设置方法描述里的对象图最大数量
                foreach (OperationDescription od in factory.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = od.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        // Raised on every operation so the serializer does not reject large object
                        // graphs.
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }
                return factory;
            }
            catch (Exception ex)
            {
                // Logs the endpoint that failed, then rethrows to the caller.
                SysLog.WriteLocalLog(ex.ToString() + " endpointAddress " + endpointAddress);
                throw ex;
            }
        }

        /// <summary>
        /// 通道字典
        /// </summary>
        private Dictionary<string, IService> ChannelPool = new Dictionary<string, IService>();
        private IService GetChannel(string address)
        {
            return CreateChannel(address);
        }

        /// <summary>
        /// The channel is wrapped so that a failing Begin call aborts it straight away; its factory
        /// is released when the channel is closed or aborted.
        /// </summary>
        private IService CreateChannel(string address)
        {
            var factory = GetChannelFactory(address);
            // The raw channel is not opened here; the Closed handler ties the factory's lifetime
            // to this channel.
            var cs = factory.CreateChannel();
            ((ICommunicationObject)cs).Closed += (sender, e) => factory.Abort();
            return new ChannelProxy(cs);
        }
        #endregion


        /// <summary>
        /// 负载均衡器
        /// </summary>
        public ILoadBalance LoadBalanceStrategy = new AverageLoadBalance();

        private string logFilePath;
    }
}
