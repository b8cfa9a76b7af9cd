/*
 * Builds the upgrade folder once per test run and then starts UpgradeServer on two free ports. The
 * folder holds a Client set with a subfolder file and a 300 KB random file, a POSServer set
 * holding only mysql.zip, and an accounts list. The static constructor runs before the type is
 * first used, so every test shares one folder, one pair of ports and one server. FileListJson and
 * WebProxy give tests the two channels the installer uses to reach it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using TaldeLix.Infrastructure.ServiceProxy;
using TaldeLix.Infrastructure.Utility;
using TaldeLix.Stubs;

namespace TaldeLix.Tests
{
    /// <summary>
    /// One stand-in server for the test run, serving a files folder made here.
    /// </summary>
    public static class TestServer
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "upgrade-" + Guid.NewGuid());
        public static readonly int UpgradePort = FreePort();
        /// <summary>
        /// Both ports are chosen during type initialization, before the server starts on them.
        /// </summary>
        public static readonly int ServerPort = FreePort();

        static TestServer()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Client", "Plugins"));
            File.WriteAllText(Path.Combine(Folder, "Client", "TaldeLix.Client.exe"), "client");
            File.WriteAllText(Path.Combine(Folder, "Client", "Plugins", "Report.dll"), "report");
            var big = new byte[300 * 1024];
            // A fixed seed gives the same bytes each run, and random bytes barely compress, so
            // Big.bin stays above the 204800 bytes the download test checks for.
            new Random(7).NextBytes(big);
            File.WriteAllBytes(Path.Combine(Folder, "Client", "Big.bin"), big);

            Directory.CreateDirectory(Path.Combine(Folder, "POSServer", "source", "bin"));
            File.WriteAllText(Path.Combine(Folder, "POSServer", "source", "bin", "mysqld.exe"), "mysqld");
            ZipFile.CreateFromDirectory(Path.Combine(Folder, "POSServer", "source"), Path.Combine(Folder, "POSServer", "mysql.zip"));
            // The source folder is removed after zipping so the POSServer list holds only
            // mysql.zip.
            Directory.Delete(Path.Combine(Folder, "POSServer", "source"), true);

            // The line reads value, display text and comma-separated shop IDs, split by vertical
            // bars.
            File.WriteAllLines(Path.Combine(Folder, "accounts.txt"), new[] { "demo|演示账套|001,002" });
            new UpgradeServer(Folder).Start(UpgradePort, ServerPort);
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port; the listener stops at once, so another
            // process could take the port before it is used.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A type's file list as the upgrade port gives it (JSON).
        /// </summary>
        public static string FileListJson(string type)
        {
            // The do=l query with the type selects that type's file list.
            return HttpRequestHelper.GetHttp("http://127.0.0.1:" + UpgradePort + "/?do=l&type=" + type, null, null);
        }

        /// <summary>
        /// A proxy as the installer makes it: no login, requests over HTTP.
        /// </summary>
        public static Proxy WebProxy(int port)
        {
            var proxy = new Proxy();
            // IsWebProxyMode sends requests over HTTP to the given IP and port; no login is made.
            proxy.ApplySetting(new ProxySetting { IP = "127.0.0.1", Port = port, IsWebProxyMode = true });
            return proxy;
        }
    }
}
