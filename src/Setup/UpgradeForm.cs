/*
 * Runs an upgrade in three steps: it reads the server connection settings from one of two config
 * files beside the executable, parses the list of files to fetch from a JSON string, and downloads
 * them into a temp subfolder with DownLoadForm. The constructor chooses between two paths from the
 * finish path. When that path ends with the service executable name, the download runs on this
 * thread without UI, and a generated batch file stops the processes, copies temp over the install
 * folder and restarts them. Otherwise the download dialog is shown, and MoveFile copies temp into
 * place and starts the finish program. The form stays hidden and closes itself once Load ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows.Forms;
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.ServiceProxy;
using TaldeLix.Infrastructure.Utility;
using System.Threading;

namespace TaldeLix.Setup
{
    public partial class UpgradeForm : Form
    {
        /// <summary>
        /// A JSON array of FileMD5Info entries, parsed in MainForm_Load.
        /// </summary>
        public string UpgradeFilesJSon { get; private set; }

        public string FinshRunFilePath { get; private set; }

        /// <summary>
        /// True selects the unattended path: no dialogs, replacement by batch file, and errors
        /// written to a text file rather than shown.
        /// </summary>
        private bool IsFinshRunSvc;

        /// <summary>
        /// The preferred config file. MainForm_Load switches to the alternate name when only that
        /// file exists, and every later read uses the one chosen.
        /// </summary>
        private string ConfigFileName = "Setting.config";

        public Proxy Proxy = new Proxy();

        public UpgradeForm(string upgradeFilesJSon, string finshRunFilePath)
        {
            InitializeComponent();
            ConfigFileHelper.CreateConfigFile(string.Empty);
            UpgradeFilesJSon = upgradeFilesJSon;
            FinshRunFilePath = finshRunFilePath;
            // A null or blank path gives false, and the suffix match ignores case.
            IsFinshRunSvc = !string.IsNullOrWhiteSpace(finshRunFilePath) && finshRunFilePath.EndsWith(@"TaldeLix.WindowsService.exe", StringComparison.OrdinalIgnoreCase);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Startup stops only when neither config file exists next to the assembly.
            if (!AppSettings.ExistsFile(ConfigFileName) && !AppSettings.ExistsFile("POSConfig.config"))
            {
                MessageBox.Show("缺少配置文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SysLog.WriteLocalCouponLog("缺少配置文件...");
                Application.Exit();
                return;
            }

            // Stays 0 when the chosen file has no UpgradePort value or a blank one.
            int upgradePort = 0;

            var setting = new ProxySetting();

            if (AppSettings.ExistsFile(ConfigFileName))
            {
                setting.IP = AppSettings.GetValue(ConfigFileName, "ServerIP");
                // GetValue returns "" for a missing key, and Convert.ToInt32 throws
                // FormatException on "", so ServerPort must hold an integer.
                setting.Port = Convert.ToInt32(AppSettings.GetValue(ConfigFileName, "ServerPort"));
                if (!string.IsNullOrWhiteSpace(AppSettings.GetValue(ConfigFileName, "UpgradePort")))
                {
                    upgradePort = Convert.ToInt32(AppSettings.GetValue(ConfigFileName, "UpgradePort"));
                }
            }
            else if (AppSettings.ExistsFile("POSConfig.config"))
            {
                ConfigFileName = "POSConfig.config";

                // A POSMode of "1", or no POSMode key, selects the DMSServer keys; any other value
                // selects the LocalService keys.
                if (AppSettings.GetValue(ConfigFileName, "POSMode") == "1" || AppSettings.GetValue(ConfigFileName, "POSMode") == "")
                {
                    setting.IP = AppSettings.GetValue(ConfigFileName, "DMSServerIP");
                    setting.Port = Convert.ToInt32(AppSettings.GetValue(ConfigFileName, "DMSServerPort"));
                }
                else
                {
                    setting.IP = AppSettings.GetValue(ConfigFileName, "LocalServiceIP");
                    setting.Port = Convert.ToInt32(AppSettings.GetValue(ConfigFileName, "LocalServicePort"));
                }

                if (!string.IsNullOrWhiteSpace(AppSettings.GetValue(ConfigFileName, "UpgradePort")))
                {
                    upgradePort = Convert.ToInt32(AppSettings.GetValue(ConfigFileName, "UpgradePort"));
                }
            }

            // The settings are applied before the proxy is handed to DownLoadForm below.
            Proxy.ApplySetting(setting);

            List<FileMD5Info> lstFiles;
            var serializer = new DataContractJsonSerializer(typeof(List<FileMD5Info>));
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(UpgradeFilesJSon)))
            {
                // Because the result is cast with as, JSON of another shape yields null rather
                // than an exception, while malformed JSON throws.
                lstFiles = serializer.ReadObject(ms) as List<FileMD5Info>;
            }

            Visible = false;
            var strAsmPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Derives the directory the same way as AppSettings.AppConfig; downloads go to its
            // temp subfolder.
            var dirPath = strAsmPath.Substring(0, strAsmPath.LastIndexOf(Path.DirectorySeparatorChar));
            var dlf = new DownLoadForm
            {
                Proxy = Proxy,
                InstallPort = upgradePort,
                AutoFinshClose = true,
                DownLoadFiles = lstFiles,
                DownLoadPath = dirPath + "\\temp\\"
            };
            if (IsFinshRunSvc)
            {
                try
                {
                    // Calls the download worker directly on this thread with null arguments, so it
                    // finishes before the batch file is written.
                    dlf.bwDownLoad_DoWork(null, null);
                    //下载完成才替换文件
                    CreateBatUpgradeMainFile(dirPath);
                }
                catch (Exception ex)
                {
                    // A failure in the download or the batch step is only logged, and the form
                    // still closes.
                    SysLog.WriteLocalErrLog(" dlf.bwDownLoad_DoWork(null, null):" + ex.Message);
                }
            }
            else
            {
                // Files are copied into place only when the dialog returns OK; any other result
                // leaves them in temp.
                if (dlf.ShowDialog() == DialogResult.OK)
                {
                    MoveFile(dirPath, lstFiles);
                }
            }
            Close();
        }

        private void MoveFile(string curDirectory, List<FileMD5Info> lst)
        {
            try
            {
                SysLog.WriteLocalLog("1223456" + FinshRunFilePath);
                try
                {
                    // If LoopMoveFolderTo rethrows, the application exits here without deleting
                    // temp, so the downloaded files remain there.
                    LoopMoveFolderTo(curDirectory + "\\temp", curDirectory);
                }
                catch
                {
                    Application.Exit();
                    return;
                }
                try
                {
                    // Errors while deleting are ignored, so a leftover temp folder does not stop
                    // the restart below.
                    System.IO.Directory.Delete(curDirectory + "\\temp", true);
                }
                catch (Exception)
                {
                }

                if (!string.IsNullOrWhiteSpace(FinshRunFilePath))
                {
                    if (!IsFinshRunSvc)
                    {
                        if (File.Exists(FinshRunFilePath))
                        {
                            // Starts the finish program with the argument "upgrade". On the
                            // service path the batch file handles the restart instead.
                            System.Diagnostics.Process.Start(FinshRunFilePath, "upgrade");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Interactive runs show the exception. The service path writes it to
                // upgradesvcerror.txt in the install folder and overwrites any earlier file.
                if (!IsFinshRunSvc)
                {
                    MessageBox.Show("迁移文件时发生错误，请重新安装。\r\n" + ex.ToString(), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    using (StreamWriter sw = new StreamWriter(curDirectory + "\\upgradesvcerror.txt"))
                    {
                        sw.WriteLine(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 创建自动更新批处理命令
        /// </summary>
        private static void CreateBatUpgradeMainFile(string path)
        {
            try
            {
                // When the download produced no temp folder there is nothing to copy, and no batch
                // file is written or run.
                if (!Directory.Exists(path + @"\temp"))
                    return;
                string strFileName = path + @"\Upgrade.bat";
                // File.Delete does not throw for a missing file, so the append-mode writer below
                // always starts on an empty script.
                System.IO.File.Delete(strFileName);
                using (StreamWriter sw = new StreamWriter(strFileName, true,
                    Encoding.Default))
                {
                    sw.WriteLine("@echo off");
                    sw.WriteLine("taskkill /F /IM TaldeLix.ServiceMgr.exe");
                    sw.WriteLine("taskkill /F /IM TaldeLix.WindowsService.exe");
                    sw.WriteLine("PUSHD %~dp0");
                    // Pinging the loopback address twice gives a pause of about a second after the
                    // processes are killed, before copying starts.
                    sw.WriteLine("ping -n 2 127.0.0.1 > nul");
                    sw.WriteLine(string.Format(@"xcopy ""{0}"" ""{1}"" /E /Y", path + @"\temp",
                        path));
                    // An errorlevel test means "at least", so the tests go from high to low: any
                    // non-zero xcopy exit jumps to the message, and 0 continues to restart the
                    // service and manager.
                    sw.WriteLine("if errorlevel 1 goto showmsg");
                    sw.WriteLine("if errorlevel 0 goto execapp");
                    sw.WriteLine(":execapp");
                    sw.WriteLine("net start \"k9 pos service\"");
                    sw.WriteLine("TaldeLix.ServiceMgr.exe");
                    sw.WriteLine("exit");
                    sw.WriteLine(":showmsg");
                    sw.WriteLine("echo 替换文件发生错误,请手工替换temp文件夹文件到根目录后,重启服务!");
                    sw.Close();
                }
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = strFileName;
                startInfo.UseShellExecute = true;
                startInfo.ErrorDialog = true;
                // Shell execution runs the .bat as a separate process, so this method returns at
                // once while the script kills the running service processes.
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                SysLog.WriteLocalCouponLog("CreateBatUpgradeMainFile:" + ex.Message);
            }
        }

        /// <summary>
        /// Recursively copies every file and then each subfolder from source into target, creating
        /// target folders as needed. Files are copied, not moved, and the caller deletes the source
        /// afterwards.
        /// </summary>
        private void LoopMoveFolderTo(string directorySource, string directoryTarget)
        {
            if (!Directory.Exists(directoryTarget))
            {
                Directory.CreateDirectory(directoryTarget);
            }

            DirectoryInfo dir = new DirectoryInfo(directorySource);
            if (!dir.Exists) return;
            var files = dir.GetFiles();

            foreach (var file in files)
            {
                var destFile = Path.Combine(directoryTarget, file.Name);
                // Retries each file until it copies, the user cancels, or the error is rethrown;
                // the break after a good copy moves on to the next file.
                while (true)
                {
                    try
                    {
                        try
                        {
                            var fl = new FileInfo(destFile);
                            // Clears read-only so CopyTo can overwrite the target. Errors here are
                            // ignored, such as when the target file does not exist yet.
                            fl.IsReadOnly = false;
                        }
                        catch (Exception)
                        {
                        }
                        file.CopyTo(destFile, true);
                    }
                    catch (Exception ex)
                    {
                        if (!IsFinshRunSvc)
                        {
                            // Only interactive runs look for running client processes that may
                            // hold the target file open.
                            var ps = Process.GetProcessesByName("TaldeLix.Client")
                            .Union(Process.GetProcessesByName("TaldeLix.POS"))
                            .Union(Process.GetProcessesByName("TaldeLix.KBDP"));
                            if (ps.Count() > 0)
                            {
                                if (MessageBox.Show("升级程序必须关闭已打开的程序才能升级，是否现在结束？。", "更新文件", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                                {
                                    foreach (var p in ps)
                                    {
                                        // Only processes whose executable folder is a prefix of
                                        // the target path are killed, each followed by a
                                        // one-second wait; continue then retries the same file.
                                        if (directoryTarget.StartsWith(new System.IO.DirectoryInfo(p.MainModule.FileName).Parent.FullName))
                                        {
                                            p.Kill();
                                            Thread.Sleep(1000);
                                        }
                                    }
                                    continue;
                                }
                            }
                        }
                        // On the service path, or when the user picks Cancel, the exception is
                        // rethrown, which ends the whole copy and reaches the catch in MoveFile.
                        if (!IsFinshRunSvc && MessageBox.Show("替换文件【" + destFile + "】发生错误。请检查此文件被其他程序占用，后重试。", "更新文件", MessageBoxButtons.RetryCancel, MessageBoxIcon.Information) ==
                        DialogResult.Retry)
                        {
                            continue;
                        }
                        throw ex;
                    }
                    break;
                }

            }
            // Subfolders are handled only after every file at this level has been copied.
            var subs = dir.GetDirectories();
            foreach (var sub in subs)
            {
                LoopMoveFolderTo(Path.Combine(directorySource, sub.Name), Path.Combine(directoryTarget, sub.Name));
            }
        }
    }
}
