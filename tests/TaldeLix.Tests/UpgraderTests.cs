using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace TaldeLix.Tests
{
    public class UpgraderTests
    {
        [Fact]
        public void UpgraderFetchesFilesThatDiffer()
        {
            string dir = Path.Combine(Path.GetTempPath(), "upgrader-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(bin, "Setup.exe"), Path.Combine(dir, "Upgrader.exe"));
            foreach (string dll in Directory.GetFiles(bin, "*.dll"))
            {
                File.Copy(dll, Path.Combine(dir, Path.GetFileName(dll)));
            }
            File.WriteAllText(Path.Combine(dir, "Setting.config"), string.Format(
                "<configuration><appSettings><add key=\"ServerIP\" value=\"127.0.0.1\" /><add key=\"ServerPort\" value=\"{0}\" />" +
                "<add key=\"UpgradePort\" value=\"{1}\" /></appSettings></configuration>", TestServer.ServerPort, TestServer.UpgradePort));
            File.WriteAllText(Path.Combine(dir, "TaldeLix.Client.exe"), "old");

            using (var upgrader = Process.Start(new ProcessStartInfo("mono", "Upgrader.exe") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true }))
            {
                bool exited = upgrader.WaitForExit(120000);
                if (!exited)
                {
                    upgrader.Kill();
                }
                Assert.True(exited, upgrader.StandardError.ReadToEnd());
            }
            Assert.Equal("client", File.ReadAllText(Path.Combine(dir, "TaldeLix.Client.exe")));
            Assert.Equal("report", File.ReadAllText(Path.Combine(dir, "Plugins", "Report.dll")));
            Assert.False(Directory.Exists(Path.Combine(dir, "temp")));
        }
    }
}
