/*
 * Runs Setup.exe under mono as a separate process, copied as Upgrader.exe into a fresh folder, and
 * checks what it leaves behind. PrepareFolder gives each test its own folder with the libraries, a
 * Setting.config pointing at the shared test server, and an outdated client file. RunUpgrader
 * waits up to two minutes and fails with the process's error output if it does not exit. The tests
 * cover a run with no arguments, a given list with a script to start afterwards, and a service
 * target whose files stay in temp.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace TaldeLix.Tests
{
    public class UpgraderTests
    {
        private static string PrepareFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "upgrader-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The program runs from this copy under the name Upgrader.exe.
            File.Copy(Path.Combine(bin, "Setup.exe"), Path.Combine(dir, "Upgrader.exe"));
            foreach (string dll in Directory.GetFiles(bin, "*.dll"))
            {
                File.Copy(dll, Path.Combine(dir, Path.GetFileName(dll)));
            }
            // ServerIP, ServerPort and UpgradePort point the upgrader at the test server's two
            // ports.
            File.WriteAllText(Path.Combine(dir, "Setting.config"), string.Format(
                "<configuration><appSettings><add key=\"ServerIP\" value=\"127.0.0.1\" /><add key=\"ServerPort\" value=\"{0}\" />" +
                "<add key=\"UpgradePort\" value=\"{1}\" /></appSettings></configuration>", TestServer.ServerPort, TestServer.UpgradePort));
            // The content old differs from the server's client, so there is a file to replace.
            File.WriteAllText(Path.Combine(dir, "TaldeLix.Client.exe"), "old");
            return dir;
        }

        private static void RunUpgrader(string dir, string arguments)
        {
            using (var upgrader = Process.Start(new ProcessStartInfo("mono", "Upgrader.exe " + arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true }))
            {
                // On timeout the process is killed and the assertion fails with whatever it wrote
                // to standard error.
                bool exited = upgrader.WaitForExit(120000);
                if (!exited)
                {
                    upgrader.Kill();
                }
                Assert.True(exited, upgrader.StandardError.ReadToEnd());
            }
        }

        /// <summary>
        /// The server's file list as an upgradefiles argument, its double quotes written as single ones. Mono splits
        /// the command line as a shell does, so the argument stands in double quotes with its backslashes doubled.
        /// </summary>
        private static string ServerList()
        {
            return "\"upgradefiles=" + TestServer.FileListJson("Client").Replace("\"", "'").Replace("\\", "\\\\") + "\"";
        }

        [Fact]
        public void UpgraderFetchesFilesThatDiffer()
        {
            string dir = PrepareFolder();
            // With no arguments the upgrader compares the folder with the server's list, fetches
            // the files that differ or are absent, and leaves no temp folder.
            RunUpgrader(dir, "");
            Assert.Equal("client", File.ReadAllText(Path.Combine(dir, "TaldeLix.Client.exe")));
            Assert.Equal("report", File.ReadAllText(Path.Combine(dir, "Plugins", "Report.dll")));
            Assert.False(Directory.Exists(Path.Combine(dir, "temp")));
        }

        [Fact]
        public void UpgraderFetchesGivenListAndStartsRunPath()
        {
            string dir = PrepareFolder();
            string script = Path.Combine(dir, "run.sh");
            // The script writes its arguments, joined by spaces, to ran.txt beside itself, showing
            // both that it started and what it was given.
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s' \"$*\" > \"$(dirname \"$0\")/ran.txt\"\n");
            // chmod +x lets the upgrader start the script directly.
            Process.Start("chmod", "+x " + script).WaitForExit();
            RunUpgrader(dir, ServerList() + " runpath=" + script);
            Assert.Equal("client", File.ReadAllText(Path.Combine(dir, "TaldeLix.Client.exe")));
            Assert.Equal("report", File.ReadAllText(Path.Combine(dir, "Plugins", "Report.dll")));
            string ran = Path.Combine(dir, "ran.txt");
            // The started program may still be running after the upgrader exits, so ran.txt is
            // polled for up to ten seconds.
            for (int i = 0; i < 100 && !File.Exists(ran); i++)
            {
                Thread.Sleep(100);
            }
            // The upgrader passes the single argument upgrade to the program it starts.
            Assert.Equal("upgrade", File.ReadAllText(ran));
        }

        [Fact]
        public void UpgraderForServiceLeavesFilesInTempAndWritesBatch()
        {
            string dir = PrepareFolder();
            // A run path naming TaldeLix.WindowsService.exe makes the upgrader leave the new files
            // in temp rather than overwrite the installation.
            RunUpgrader(dir, ServerList() + " runpath=" + Path.Combine(dir, "TaldeLix.WindowsService.exe"));
            Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "TaldeLix.Client.exe")));
            Assert.Equal("client", File.ReadAllText(Path.Combine(dir, "temp", "TaldeLix.Client.exe")));
            Assert.Equal("report", File.ReadAllText(Path.Combine(dir, "temp", "Plugins", "Report.dll")));
            // The batch copies temp over the folder with xcopy /E /Y, including subfolders and
            // without prompting.
            Assert.Contains(string.Format("xcopy \"{0}\\temp\" \"{0}\" /E /Y", dir), File.ReadAllText(Path.Combine(dir, "Upgrade.bat")));

            // A download that fails writes no batch to copy temp/ over the installation.
            string failed = PrepareFolder();
            // Missing.dll is not on the server, so its download fails.
            RunUpgrader(failed, "\"upgradefiles=[{'Name':'Missing.dll','MD5':'x','Size':1,'GZipSize':0}]\" runpath=" + Path.Combine(failed, "TaldeLix.WindowsService.exe"));
            Assert.False(File.Exists(Path.Combine(failed, "Upgrade.bat")));
        }
    }
}
