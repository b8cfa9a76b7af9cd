/*
 * Unit tests for the infrastructure helpers, each building its own inputs. They cover
 * serialization with compression, config and registry access, and the type and size checks on
 * uploads. They also cover upload writes to a folder or a share, service address rotation, request
 * validation in Proxy, the queued task handler and local logs. Files go to uniquely named
 * temporary paths, except the logs, which SysLog writes beside its assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.ServiceProxy;
using TaldeLix.Infrastructure.Utility;
using Xunit;

namespace TaldeLix.Tests
{
    public class InfrastructureTests
    {
        [Fact]
        public void SerializeAndCompressRoundTrips()
        {
            var result = new Result { Success = true, Message = new string('x', 5000) };
            byte[] packed = SerializeBinary.SerializeAndCompress(result);
            // 5000 repeated characters compress well, so a packed size under 5000 bytes shows that
            // compression happened as well as serialization.
            Assert.True(packed.Length < 5000);
            var back = (Result)SerializeBinary.DeCompressAndDeSerialize(packed);
            Assert.True(back.Success);
            Assert.Equal(result.Message, back.Message);
        }

        [Fact]
        public void AppSettingsSetsAndReadsValues()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            File.WriteAllText(file, "<configuration><appSettings /></configuration>");
            Assert.True(AppSettings.SetValue(file, "ServerIP", "127.0.0.1"));
            // The second set overwrites the first, so the read returns the later value.
            Assert.True(AppSettings.SetValue(file, "ServerIP", "localhost"));
            Assert.Equal("localhost", AppSettings.GetValue(file, "ServerIP"));
            // A key that is absent reads back as an empty string, not null.
            Assert.Equal("", AppSettings.GetValue(file, "ServerPort"));
            // A path that matches no element stores nothing and says so.
            Assert.False(AppSettings.SetValue(file, "//appSettings", "//add[@key='ServerPort']", "value", "8088"));
        }

        [Fact]
        public void RegistryReadOfMissingKeyGivesDefault()
        {
            // The key path holds a new GUID, so the key cannot exist and the read falls back to
            // the supplied default.
            Assert.Equal("default", SystemInfo.RegReadWrite(false, Registry.CurrentUser, "Software\\TaldeLixTests\\" + Guid.NewGuid(), "Value", "default"));
        }

        /// <summary>
        /// The config holds three comma-separated lists aligned by position: allowed types, size
        /// limits in MB and header codes, so jpg pairs with 1 and 255216 and png with 2 and 13780.
        /// Each row breaks one rule: an unlisted extension; a png whose first bytes, 255 and 216,
        /// give header 255216 rather than 13780; and a jpg of 1048577 bytes, one byte over 1 MB.
        /// </summary>
        [Theory]
        [InlineData("a.exe", 1024, "仅允许上传[jpg，png]格式的文件！")]
        [InlineData("a.png", 1024, "上传文件类型[png]文件头[255216]与配置[13780]不符合")]
        [InlineData("a.jpg", 1024 * 1024 + 1, "上传文件类型[jpg]超出限制大小[1]MB")]
        public void FileTypeChickingRefusesBadFiles(string name, int length, string message)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + name);
            byte[] data = new byte[length];
            // Only the first two bytes are set; the rest stay zero.
            data[0] = 255;
            data[1] = 216;
            File.WriteAllBytes(file, data);
            Result result = FileHelper.FileTypeChicking(new Proxy(), file, "jpg|png,1|2,255216|13780", data);
            Assert.False(result.Success);
            Assert.Equal(message, result.Message);
        }

        [Fact]
        public void UploadFilePathWritesUnderFolderOnly()
        {
            string root = Path.Combine(Path.GetTempPath(), "upload-" + Guid.NewGuid());
            // The tuple's first item is the upload folder with a trailing backslash; with the last
            // flag false the bytes are written straight under it, while the share test sets that
            // flag to true.
            var config = Tuple.Create(Path.Combine(root, "folder") + "\\", "", "", false, false);
            Assert.True(FileHelper.UploadFilePath("2026\\", "a.txt", new byte[] { 1, 2 }, config).Success);
            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(root, "folder", "2026", "a.txt")));

            // A name with ..\ that would land beside the folder is refused through Success false
            // rather than an exception.
            Result refused = FileHelper.UploadFilePath("", "..\\out.txt", new byte[] { 3 }, config);
            Assert.False(refused.Success);
            Assert.False(File.Exists(Path.Combine(root, "out.txt")));
        }

        [Fact]
        public void UploadFilePathCopiesToShareAfterLogon()
        {
            string share = Path.Combine(Path.GetTempPath(), "share-" + Guid.NewGuid());
            Directory.CreateDirectory(share);
            // Here the first item is the share path itself and the last flag is true, so the
            // upload logs on with the given user and password and copies into the share's 2026
            // subfolder.
            Result result = FileHelper.UploadFilePath("2026\\", "b.txt", new byte[] { 4 }, Tuple.Create(share, "user", "pass", false, true));
            Assert.True(result.Success, result.Message);
            Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(Path.Combine(share, "2026", "b.txt")));

            // A share that cannot be reached: the logon fails and nothing is copied.
            Assert.False(FileHelper.UploadFilePath("", "c.txt", new byte[] { 5 }, Tuple.Create(share + "-missing", "user", "pass", false, true)).Success);
            // A share whose disk is full: the copy fails, and so does the upload.
            Assert.False(FileHelper.UploadFilePath("", "full", new byte[100000], Tuple.Create("/dev", "user", "pass", false, true)).Success);
        }

        /// <summary>
        /// Three DMS services on distinct addresses, the second marked master; tests either clear
        /// that flag or rely on it.
        /// </summary>
        private static AverageLoadBalance CreateBalance()
        {
            return new AverageLoadBalance
            {
                Services = new List<ServiceInfo>
                {
                    new ServiceInfo { IP = "127.0.0.1", Port = "1", ServiceType = "DMS" },
                    new ServiceInfo { IP = "127.0.0.2", Port = "2", ServiceType = "DMS", IsMaster = true },
                    new ServiceInfo { IP = "127.0.0.3", Port = "3", ServiceType = "DMS" },
                }
            };
        }

        [Fact]
        public void AverageLoadBalanceRotatesAndFallsBack()
        {
            var balance = CreateBalance();
            // With no master, every request rotates across all three services.
            balance.Services.ForEach(s => s.IsMaster = false);
            var request = new TestConnectServerRequest();
            // Four calls in a row show the rotation: it starts at the second service, wraps after
            // the third back to the first, and the fourth call repeats the second.
            var addresses = Enumerable.Range(0, 4).Select(i => balance.GetServiceAddress("h", 9, request)).ToList();
            Assert.Equal(new[] { "127.0.0.2:2", "127.0.0.3:3", "127.0.0.1:1", "127.0.0.2:2" }, addresses);

            // A POS front end has no POS server in the list: the configured address is used.
            Assert.Equal("h:9", balance.GetServiceAddress("h", 9, new TestConnectServerRequest { UUID = "1-pos" }));
            // With no services at all, the configured host and port are returned as host:port.
            Assert.Equal("h:9", new AverageLoadBalance().GetServiceAddress("h", 9, request));
        }

        [Fact]
        public void AverageLoadBalanceSendsMasterRequestsToTheMaster()
        {
            var balance = CreateBalance();
            for (int i = 0; i < 3; i++)
            {
                // GetUpgradeFileRequest goes to the master on all three calls, with no rotation.
                Assert.Equal("127.0.0.2:2", balance.GetServiceAddress("h", 9, new GetUpgradeFileRequest()));
            }
        }

        [Fact]
        public void ProxyReturnsValidationErrorAsResponse()
        {
            // No server is configured; the login fails its own validation because no account name
            // is set, and that message comes back as the response's error.
            var response = new Proxy().Execute(new UserLoginRequest { Name = "admin" });
            Assert.True(response.IsError);
            Assert.Equal("账套名称不能为空。", response.ErrorMessage);
        }

        [Fact]
        public void QueueTaskHandlerRunsQueuedTasks()
        {
            var done = new List<string>();
            // Items are appended under a lock, since DoWorkAction may run on worker threads.
            var handler = new QueueTaskHandler<string> { DoWorkAction = s => { lock (done) done.Add(s); } };
            handler.EnqueueTask("a");
            handler.EnqueueTask("b");
            // Two tasks are queued before Start and one after, so both the backlog and later work
            // must be picked up, in that order.
            handler.Start();
            handler.EnqueueTask("c");
            // Polls for up to five seconds (100 × 50 ms), stopping as soon as all three have run.
            for (int i = 0; i < 100 && done.Count < 3; i++)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(new[] { "a", "b", "c" }, done);
        }

        [Fact]
        public void QueueTaskHandlerStartsTheWorkersSetBeforeStart()
        {
            var together = new Barrier(3);
            // The barrier opens only when three actions wait on it at once, so the test passes
            // only if the MaxWorkCount of 3 set before Start yields three workers running
            // together; each waits at most five seconds.
            var handler = new QueueTaskHandler<string> { MaxWorkCount = 3, DoWorkAction = s => together.SignalAndWait(5000) };
            handler.Start();
            for (int i = 0; i < 3; i++)
            {
                handler.EnqueueTask("t");
                Thread.Sleep(100);
            }
            // The phase number moves from 0 to 1 when the barrier opens; polling gives the workers
            // up to five seconds.
            for (int i = 0; i < 100 && together.CurrentPhaseNumber == 0; i++)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(1, together.CurrentPhaseNumber);
        }

        [Fact]
        public void SysLogWritesLogFile()
        {
            string text = Guid.NewGuid().ToString();
            SysLog.WriteLocalLog(text);
            string folder = Path.GetDirectoryName(typeof(SysLog).Assembly.Location);
            // The expected path is a Log folder beside the assembly and a file named by today's
            // date.
            string log = Path.Combine(folder, "Log", "KBLog_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
            Assert.Contains(text, File.ReadAllText(log));

            // A payment reply with braces and no arguments is written as it is.
            SysLog.WriteLocalAliPayLog("{\"code\":\"" + text + "\"}");
            // The reply goes to its own dated file under a POSLog folder beside the assembly.
            Assert.Contains("{\"code\":\"" + text + "\"}", File.ReadAllText(Path.Combine(folder, "POSLog", "AliPay_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log")));
        }
    }
}
