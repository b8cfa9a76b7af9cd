/*
 * Drives DownLoadForm's download routine against the shared test server and checks that files
 * arrive byte for byte under a fresh temporary folder. Each test gets a file list, either from the
 * upgrade port's JSON or from a proxy request. It hands the list to a form built by NewForm and
 * then either runs the work method synchronously through Download or shows the dialog. The wcf.txt
 * flag is deleted in the constructor and in Dispose, so the flag written by one test never carries
 * into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Utility;
using TaldeLix.Setup;
using Xunit;

namespace TaldeLix.Tests
{
    /// <summary>
    /// DownLoadForm's downloads. wcf.txt beside the library switches them to WCF, so every test that
    /// downloads stays in this class and none runs at the same time as another.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        readonly string wcfFlag = AppSettings.AppConfig("wcf.txt");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named install
        /// folder.
        /// </summary>
        readonly string target = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid(), "app");

        public DownloadTests()
        {
            File.Delete(wcfFlag);
        }

        public void Dispose()
        {
            File.Delete(wcfFlag);
        }

        /// <summary>
        /// Fetches the type's list over HTTP from the upgrade port and deserializes the JSON with
        /// DataContractJsonSerializer, so the list is the one that port serves.
        /// </summary>
        static List<FileMD5Info> HttpFileList(string type)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(TestServer.FileListJson(type))))
            {
                return (List<FileMD5Info>)new DataContractJsonSerializer(typeof(List<FileMD5Info>)).ReadObject(stream);
            }
        }

        /// <summary>
        /// Points the form's proxy at the server port and its file transfers at the upgrade port;
        /// DownLoadPath is target with a trailing backslash.
        /// </summary>
        DownLoadForm NewForm(List<FileMD5Info> files)
        {
            return new DownLoadForm
            {
                Proxy = TestServer.WebProxy(TestServer.ServerPort),
                InstallPort = TestServer.UpgradePort,
                DownLoadFiles = files,
                DownLoadPath = target + "\\"
            };
        }

        void Download(List<FileMD5Info> files)
        {
            // Calls the DoWork handler directly on the test thread with null sender and arguments,
            // so the download finishes, or its exception surfaces, before this returns.
            NewForm(files).bwDownLoad_DoWork(null, null);
        }

        void AssertLanded(params string[] names)
        {
            foreach (string name in names)
            {
                // Compares whole file contents with the server's Client folder; a file that never
                // arrived makes ReadAllBytes throw, which fails the test.
                Assert.Equal(File.ReadAllBytes(Path.Combine(TestServer.Folder, "Client", name)), File.ReadAllBytes(Path.Combine(target, name)));
            }
        }

        [Fact]
        public void HttpDownloadLandsEveryFile()
        {
            List<FileMD5Info> files = HttpFileList("Client");
            // Guards the premise that Big.bin is still over 204800 bytes after compression, so a
            // large transfer is exercised.
            Assert.Contains(files, f => f.Name == "Big.bin" && f.GZipSize > 204800);
            Download(files);
            AssertLanded("Big.bin", Path.Combine("Plugins", "Report.dll"), "TaldeLix.Client.exe");
        }

        [Fact]
        public void WcfDownloadLandsEveryFile()
        {
            var files = TestServer.WebProxy(TestServer.ServerPort).Execute(new GetInstallFileInfoRequest { InstallType = InstallType.Client });
            Assert.False(files.IsError, files.ErrorMessage);
            // The flag goes down just before the download; Dispose removes it so later tests
            // download over HTTP again.
            File.WriteAllText(wcfFlag, "");
            Download(files.Result);
            AssertLanded("Big.bin", Path.Combine("Plugins", "Report.dll"), "TaldeLix.Client.exe");
        }

        [Fact]
        public void MySqlZipIsExtractedAndServiceConfigured()
        {
            // The service setup leaves its commands in cmd.log in the current directory; deleting
            // the log first keeps an earlier run's lines from passing the checks.
            string log = Path.Combine(Environment.CurrentDirectory, "cmd.log");
            File.Delete(log);
            Download(HttpFileList("POSServer"));
            // The server's mysql.zip holds bin/mysqld.exe with the text mysqld, so finding it
            // under target/mysql shows that the zip was extracted into a folder named after it.
            Assert.Equal("mysqld", File.ReadAllText(Path.Combine(target, "mysql", "bin", "mysqld.exe")));
            Assert.Contains("\\mysql\\bin\\mysqld.exe --install K9_MySQL", File.ReadAllText(log));
            Assert.Contains("net start K9_MySQL", File.ReadAllText(log));
        }

        [Fact]
        public void CancelStopsTheDownload()
        {
            var form = NewForm(HttpFileList("Client"));
            var cancel = (Button)form.Controls.Find("btnCancel", false)[0];
            // Clicking Cancel from the Load handler cancels before any transfer can run, and
            // ShowDialog then returns Cancel.
            form.Load += (sender, e) => cancel.PerformClick();
            Assert.Equal(DialogResult.Cancel, form.ShowDialog());
            // Pumps messages for about two seconds (20 × 100 ms) so any completion callbacks run
            // before the folder and button text are checked.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            // The download stopped as cancelled: it did not go on, nor end in an error ("关闭").
            Assert.Empty(Directory.GetFiles(target, "*", SearchOption.AllDirectories));
            Assert.Equal("正在取消", cancel.Text);
        }

        [Fact]
        public void NameLeadingOutOfDownloadFolderIsRefused()
        {
            // A name that climbs out of the download folder through .. must make the download
            // throw before anything is written beside target.
            var files = new List<FileMD5Info> { new FileMD5Info { Name = "..\\Report.dll", MD5 = "x", GZipSize = 30 } };
            Assert.Throws<InvalidOperationException>(() => Download(files));
            Assert.False(File.Exists(Path.Combine(target, "..", "Report.dll")));
        }
    }
}
