// Stand-in for the product's back-end server, which is not here. It serves the install and upgrade
// files of a folder (one sub-folder per InstallType name, and accounts.txt) on 127.0.0.1 only:
// the upgrade port answers Program's and DownLoadForm's plain HTTP (do=l, do=f), the server port
// answers the install requests that Setup.exe sends through the WCF proxy.
// Start: mono UpgradeServer.exe <files folder> <upgrade port> <server port>
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Threading;
using System.Xml;
using TaldeLix.Infrastructure;
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Response;
using TaldeLix.Infrastructure.Utility;

namespace TaldeLix.Stubs
{
    /// <summary>
    /// Takes every WCF message; IService itself cannot be hosted under Mono.
    /// </summary>
    [ServiceContract]
    public interface IAnyMessage
    {
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Process(Message message);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class UpgradeServer : IAnyMessage
    {
        const string Ns = "http://tempuri.org/";
        readonly string folder;
        HttpListener listener;
        ServiceHost host;

        public UpgradeServer(string folder)
        {
            this.folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
        }

        public static void Main(string[] args)
        {
            new UpgradeServer(args[0]).Start(int.Parse(args[1]), int.Parse(args[2]));
            Console.WriteLine("Serving {0}: upgrade port {1}, server port {2}", args[0], args[1], args[2]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int upgradePort, int serverPort)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + upgradePort + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();

            host = new ServiceHost(this, new Uri("http://127.0.0.1:" + serverPort + "/"));
            host.AddServiceEndpoint(typeof(IAnyMessage), WCFBindingHelper.CreateHttpBinding(), "");
            host.Open();
            // Answer on every path (/install, /pos, /dms, /dmsmaster)
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
            {
                foreach (EndpointDispatcher endpoint in dispatcher.Endpoints)
                {
                    endpoint.AddressFilter = new MatchAllMessageFilter();
                }
            }
        }

        #region upgrade port
        void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(state => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string body;
            try
            {
                if (query["do"] == "l")
                {
                    using (var stream = new MemoryStream())
                    {
                        new DataContractJsonSerializer(typeof(List<FileMD5Info>)).WriteObject(stream, FileList(query["type"]));
                        body = Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
                else if (query["do"] == "f")
                {
                    byte[] bytes = File.ReadAllBytes(FindFile(query["n"]));
                    if (query["gzip"] == "1")
                    {
                        bytes = GZip.CompressBytes(bytes);
                    }
                    if (query["offset"] != null)
                    {
                        int offset = Math.Min(int.Parse(query["offset"]), bytes.Length);
                        int count = query["count"] == null ? bytes.Length - offset : Math.Min(int.Parse(query["count"]), bytes.Length - offset);
                        bytes = bytes.Skip(offset).Take(count).ToArray();
                    }
                    body = Convert.ToBase64String(bytes);
                }
                else
                {
                    throw new ArgumentException("unknown request");
                }
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 404;
                body = ex.Message;
            }
            byte[] data = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
        #endregion

        #region files
        /// <summary>
        /// The files of one install type; Name is relative to its folder, with "\" between folders.
        /// mysql.zip is fetched plain, so its GZipSize is its plain size.
        /// </summary>
        List<FileMD5Info> FileList(string type)
        {
            string typeFolder = Path.Combine(folder, type ?? "");
            if (type == null || type.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || !Directory.Exists(typeFolder))
            {
                throw new ArgumentException("没有安装类型[" + type + "]的文件");
            }
            return Directory.GetFiles(typeFolder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select(f =>
            {
                string name = f.Substring(typeFolder.Length + 1).Replace(Path.DirectorySeparatorChar, '\\');
                int size = (int)new FileInfo(f).Length;
                return new FileMD5Info { Name = name, MD5 = FileHelper.GetMD5(f), Size = size, GZipSize = name == "mysql.zip" ? size : FileHelper.GetGZipFileMD5(f) };
            }).ToList();
        }

        /// <summary>
        /// Looks the name up in the type folders, in name order.
        /// </summary>
        string FindFile(string name)
        {
            foreach (string typeFolder in Directory.GetDirectories(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                string path = Path.GetFullPath(Path.Combine(typeFolder, name.Replace('\\', '/')));
                if (!path.StartsWith(folder + Path.DirectorySeparatorChar))
                {
                    throw new UnauthorizedAccessException("文件路径无效：" + name);
                }
                if (File.Exists(path))
                {
                    return path;
                }
            }
            throw new FileNotFoundException("文件不存在：" + name);
        }

        /// <summary>
        /// accounts.txt: one account a line, "value|text|shop id,shop id,..."
        /// </summary>
        List<string[]> Accounts()
        {
            return File.ReadAllLines(Path.Combine(folder, "accounts.txt"), Encoding.UTF8)
                .Where(line => line.Trim() != "" && !line.StartsWith("#"))
                .Select(line => line.Split('|')).ToList();
        }

        bool IsShop(string account, string shop)
        {
            return Accounts().Any(a => a[0] == account && a.Length > 2 && a[2].Split(',').Contains(shop));
        }
        #endregion

        #region server port
        public Message Process(Message message)
        {
            BaseResponse response;
            try
            {
                BaseRequest request;
                using (XmlDictionaryReader reader = message.GetReaderAtBodyContents())
                {
                    reader.ReadStartElement("AsyncExecute", Ns);
                    request = (BaseRequest)Serializer(typeof(BaseRequest), "request").ReadObject(reader);
                }
                response = Execute(request);
            }
            catch (Exception ex)
            {
                response = new ErrorResponse { IsError = true, ErrorMessage = ex.Message };
            }
            return Message.CreateMessage(message.Version, message.Headers.Action + "Response", new ResponseWriter(response));
        }

        BaseResponse Execute(BaseRequest request)
        {
            if (request is TestConnectServerRequest)
            {
                return new VoidResponse();
            }
            if (request is GetInstallAccountListRequest)
            {
                var table = new DataTable("Accounts");
                table.Columns.Add("Value");
                table.Columns.Add("Text");
                Accounts().ForEach(a => table.Rows.Add(a[0], a.Length > 1 ? a[1] : a[0]));
                return new DataTableResponse { Result = table };
            }
            var shop = request as ValidInstallPOSShopRequest;
            if (shop != null)
            {
                return Valid(IsShop(shop.AccountName, shop.POSShopId), "账套[" + shop.AccountName + "]没有门店[" + shop.POSShopId + "]");
            }
            var machine = request as ValidInstallPOSMachineRequest;
            if (machine != null)
            {
                return ValidMachine(machine.SystemCode, machine.AccountName, machine.ShopID);
            }
            var localMachine = request as ValidInstallLocalPOSMachineRequest;
            if (localMachine != null)
            {
                return ValidMachine(localMachine.SystemCode, localMachine.AccountName, localMachine.ShopID);
            }
            var files = request as GetInstallFileInfoRequest;
            if (files != null)
            {
                return new FileListMD5Response { Result = FileList(files.InstallType.ToString()) };
            }
            var file = request as GetUpgradeFileRequest;
            if (file != null)
            {
                byte[] bytes = File.ReadAllBytes(FindFile(file.FileName));
                return new ByteArrayResponse { Result = file.FileName == "mysql.zip" ? bytes : GZip.CompressBytes(bytes) };
            }
            throw new NotSupportedException("服务器不处理请求" + request.GetType().Name);
        }

        ResultResponse ValidMachine(string systemCode, string account, string shopId)
        {
            if (string.IsNullOrEmpty(systemCode))
            {
                return Valid(false, "缺少POS系统编号");
            }
            return Valid(IsShop(account, shopId), "账套[" + account + "]没有门店[" + shopId + "]");
        }

        static ResultResponse Valid(bool success, string message)
        {
            return new ResultResponse { Result = new Result { Success = success, Message = success ? "" : message } };
        }

        static DataContractSerializer Serializer(Type type, string name)
        {
            return new DataContractSerializer(type, name, Ns, ServiceKnowTypeProvider.GetKnowTypes(null));
        }

        class ResponseWriter : BodyWriter
        {
            readonly BaseResponse response;

            public ResponseWriter(BaseResponse response) : base(true)
            {
                this.response = response;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement("AsyncExecuteResponse", Ns);
                Serializer(typeof(BaseResponse), "AsyncExecuteResult").WriteObject(writer, response);
                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
