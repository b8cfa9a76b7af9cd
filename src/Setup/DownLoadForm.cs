/*
 * Downloads a list of files into DownLoadPath while showing overall and per-file progress, then
 * installs and starts a MySQL service if mysql.zip is in the list. The Load handler sets the
 * overall bar's range and starts the background worker, whose DoWork handler walks DownLoadFiles
 * in order. For each file it first reuses a matching local copy, then fetches the bytes either in
 * base64 chunks over HTTP from Proxy.Setting.IP and InstallPort, or in one call through
 * Proxy.Execute when AppSettings reports a wcf.txt file. Progress, completion and cancel-button
 * handlers share the button text as the state that decides how the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Web;
using System.Net;
using System.IO;

using TaldeLix.Infrastructure.Utility;
using TaldeLix.Setup.Properties;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.ServiceProxy;
using TaldeLix.Infrastructure.Response;
using TaldeLix.Infrastructure.Model;

namespace TaldeLix.Setup
{
    public class DownLoadForm : Form
    {
        /// <summary>
        /// Backing value for InstallPort; the initial 0 means no port has been set.
        /// </summary>
        int installPort = 0;
        Button btnCancel;
        private BackgroundWorker bwDownLoad;
        private ProgressBar pgbState;
        private Label lblState;
        private PictureBox pictureBox1;
        private ProgressBar pgbFile;
        private Label labFile;
        /// <summary>
        /// Gives the server address (Setting.IP), the choice between WebRequest and
        /// HttpRequestHelper (Setting.IsWebProxyPort), and Execute for the WCF download path.
        /// </summary>
        private Proxy _proxy;

        #region 属性
        public Proxy Proxy
        {
            set { _proxy = value; }
            get { return _proxy; }
        }
        /// <summary>
        /// 安装程序端口 默认：8099
        /// </summary>
        public Int32 InstallPort
        {
            // Any stored 0 maps to 8099, so assigning 0 brings back the default port.
            get { return installPort == 0 ? 8099 : installPort; }
            set { installPort = value; }
        }
        private List<FileMD5Info> _downLoadFiles;
        /// <summary>
        /// 要下载的文件
        /// </summary>
        public List<FileMD5Info> DownLoadFiles
        {
            // Each entry's Name, MD5, Size and GZipSize drive lookup, skip checks and chunked
            // download; the list is read on the worker thread and Name is rewritten in place.
            get { return _downLoadFiles; }
            set { _downLoadFiles = value; }
        }
        private string _downLoadPath;
        /// <summary>
        /// 下载保存的文件路径
        /// </summary>
        public string DownLoadPath
        {
            // File names are appended straight onto this string, so it is expected to end with a
            // directory separator.
            get { return _downLoadPath; }
            set { _downLoadPath = value; }
        }
        private bool _autoFinshClose = false;
        /// <summary>
        /// 下载完成后自动退出
        /// </summary>
        public bool AutoFinshClose
        {
            get { return _autoFinshClose; }
            set { _autoFinshClose = value; }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 初始化
        /// </summary>
        public DownLoadForm()
        {
            InitializeComponent();
        }
        #endregion
        #region 函数
        /// <summary>
        /// 窗体加载
        /// </summary>
        private void DownLoadForm_Load(object sender, EventArgs e)
        {
            // The overall bar counts files; the worker reports the current file index as its
            // value.
            this.pgbState.Maximum = DownLoadFiles == null ? 0 : DownLoadFiles.Count;
            bwDownLoad.RunWorkerAsync();
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        public void bwDownLoad_DoWork(object sender, DoWorkEventArgs e)
        {
            #region 下载文件初始化
            // When DoWork is called with a null sender, every UI update, progress report and
            // cancellation check below is skipped, so it can run with no form events.
            byte[] fileBytes;
            string geturl = "";
            GZip.CreateDirectory(DownLoadPath);
            int size;
            int offset;
            if (sender != null)
            {
                this.Invoke(new Action(() =>
                {
                    labFile.Visible = true;
                    pgbFile.Visible = true;
                }));
            }
            #endregion
            int i;
            // i is kept outside the loop so the final progress report can pass the file count.
            for (i = 0; i < DownLoadFiles.Count; i++)
            {
                if (IsCancelled(sender, e))
                {
                    return;
                }

                #region 1、检测文件准备下载
                // Throws before any lookup if the name resolves outside the download directory,
                // which ends the worker with an error.
                EnsureInDownLoadPath(DownLoadFiles[i].Name);
                string downLoadFile = DownLoadPath + DownLoadFiles[i].Name;
                string getFilePath = downLoadFile;
                bool hadFile = false;
                // Checks at most two places: the target path, then the same name under
                // DownLoadPath's parent; when the computed parent path equals the one just
                // checked, the loop stops.
                while (true)
                {
                    //存在相同文件（备份文件夹）直接复制
                    if (File.Exists(getFilePath))
                    {
                        //文件存在，MD5相同 操作下一条
                        //判断文件MD5
                        if (FileHelper.GetMD5(getFilePath) == DownLoadFiles[i].MD5)
                        {
                            // A match found in the parent directory is copied into the download
                            // directory, overwriting any stale copy there.
                            if (getFilePath != downLoadFile)
                            {
                                File.Copy(getFilePath, downLoadFile, true);
                            }
                            hadFile = true;
                            break;
                        }
                        else
                        {
                            // With no MD5 on record, an equal byte length counts as a match; for
                            // example a Size of 1048576 accepts any local file of exactly 1048576
                            // bytes.
                            if (DownLoadFiles[i].MD5 == "")
                            {
                                Int32 hadDownLoadFileSize = (Int32)new FileInfo(getFilePath).Length;
                                if (hadDownLoadFileSize == DownLoadFiles[i].Size)
                                {
                                    if (getFilePath != downLoadFile)
                                    {
                                        File.Copy(getFilePath, downLoadFile, true);
                                    }
                                    hadFile = true;
                                    break;
                                }
                            }
                        }
                    }
                    string parentFilePath = Path.GetFullPath(DownLoadPath + @"\..\") + DownLoadFiles[i].Name;
                    if (parentFilePath == getFilePath)
                    {
                        break;
                    }
                    getFilePath = parentFilePath;
                }
                if (hadFile)
                {
                    continue;
                }
                //复制文件出错再次下载（执行文件下载文件），如果该目录不存在则创建目录
                DownLoadFiles[i].Name = DownLoadFiles[i].Name.Replace(">>", @"\");
                if (sender != null)
                {
                    this.bwDownLoad.ReportProgress(i, "正在下载：" + DownLoadFiles[i].Name);
                }
                #endregion
                #region 2、下载文件
                #region 新版本下载
                // GZipSize is the byte count of the compressed payload, so the buffer and progress
                // bar are sized from it rather than from the final file size.
                size = DownLoadFiles[i].GZipSize;
                // mysql.zip is requested and saved as-is; every other file is asked for
                // gzip-compressed and decompressed after download.
                string isgzip = DownLoadFiles[i].Name == "mysql.zip" ?
                    "" : "&gzip=1";

                //如果这个文件存在，则下载wcf
                var isWCFDownLoad = AppSettings.ExistsFile("wcf.txt");
                if (!isWCFDownLoad)
                {
                    //如果文件大小大于0 则需要计算偏移量
                    if (size > 0)
                    {
                        // A positive size is downloaded in chunks of at most 204800 bytes; a size
                        // of 500000 takes requests at offsets 0, 204800 and 409600 when each reply
                        // is full.
                        offset = 0;
                        fileBytes = new byte[size];
                        if (sender != null)
                        {
                            this.Invoke(new Action(() =>
                            {
                                pgbFile.Value = 0;
                                // The per-file bar works in whole kilobytes, so 500000 bytes shows
                                // as 488.
                                pgbFile.Maximum = size / 1024;
                            }));
                        }
                        while (size > offset)
                        {
                            if (IsCancelled(sender, e))
                            {
                                return;
                            }
                            if (sender != null)
                            {
                                this.Invoke(new Action(() =>
                                {
                                    labFile.Text = string.Format("{0}/{1}KB", offset / 1024, size / 1024);
                                    pgbFile.Value = offset / 1024;
                                }));
                            }
                            DownLoadFiles[i].Name = DownLoadFiles[i].Name.Replace(">>", @"\");
                            // The server returns each chunk as base64 text; offset is the number
                            // of compressed bytes already received.
                            geturl = string.Format("http://{0}:" + InstallPort + "/?do=f&n={1}&offset={2}&count=204800&format=text" + isgzip,
                               _proxy.Setting.IP, DownLoadFiles[i].Name, offset);
                            byte[] receiveBytes = null;
                            bool flag = false;
                            // A failed request is logged to log.txt in the download directory and
                            // retried after 500 ms; continue jumps to the while test, where flag
                            // is still false, so the same chunk is asked for again until it
                            // arrives or the user cancels.
                            do
                            {
                                if (IsCancelled(sender, e))
                                {
                                    return;
                                }
                                if (_proxy.Setting.IsWebProxyPort)
                                {
                                    try
                                    {
                                        WebRequest request = WebRequest.Create(geturl);
                                        request.UseDefaultCredentials = true;
                                        using (WebResponse response = request.GetResponse())
                                        {
                                            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                                            {
                                                string fileStr = sr.ReadToEnd();
                                                receiveBytes = Convert.FromBase64String(fileStr);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter(DownLoadPath + "\\log.txt", true))
                                        {
                                            sw.WriteLine(ex.ToString());
                                        }
                                        System.Threading.Thread.Sleep(500);
                                        continue;
                                    }
                                } //end of if
                                else
                                {
                                    try
                                    {
                                        receiveBytes = HttpRequestHelper.GetbyteHttp(geturl, null);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter(DownLoadPath + "\\log.txt", true))
                                        {
                                            sw.WriteLine(ex.ToString());
                                        }
                                        System.Threading.Thread.Sleep(500);
                                        continue;
                                    }
                                }
                                flag = true;
                            } while (!flag);
                            // Each chunk is copied into the preallocated buffer at the current
                            // offset, and the offset advances by the bytes actually received.
                            for (int j = 0; j < receiveBytes.Length; j++)
                            {
                                fileBytes[j + offset] = receiveBytes[j];
                            }
                            offset += receiveBytes.Length;
                        } //end of while
                    }
                    else
                    {
                        // With no known size the whole file is fetched in one request with no
                        // offset or count.
                        geturl = string.Format("http://{0}:" + InstallPort + "/?do=f&n={1}&format=text" + isgzip,
                        _proxy.Setting.IP, DownLoadFiles[i].Name);
                        fileBytes = HttpRequestHelper.GetbyteHttp(geturl, null);
                    }
                }
                else
                {
                    TaldeLix.Infrastructure.Response.ByteArrayResponse response;
                    while (true)
                    {
                        // On error the worker posts a Retry/Cancel dialog to the UI thread and
                        // blocks on the AutoResetEvent until the user answers; Retry repeats the
                        // request, Cancel throws, which ends the worker with that error.
                        response = Proxy.Execute(new GetUpgradeFileRequest
                        {
                            FileName = DownLoadFiles[i].Name
                        });
                        if (response.IsError)
                        {
                            AutoResetEvent are = new AutoResetEvent(false);
                            bool isTry = false;
                            this.BeginInvoke(new Action(() =>
                            {
                                if (MessageBox.Show("下载文件失败，消息：" + Environment.NewLine + response.ErrorMessage + Environment.NewLine + "是否重试？",
                                 "下载失败", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == System.Windows.Forms.DialogResult.Retry)
                                {
                                    isTry = true;
                                }
                                are.Set();
                            }));
                            are.WaitOne();
                            if (isTry)
                            {
                                continue;
                            }
                            throw new Exception(response.ErrorMessage);
                        }
                        break;
                    }
                    fileBytes = response.Result;
                }
                #endregion
                if (sender != null)
                {
                    // Fills the per-file bar to its end; for the WCF path the maximum stays from
                    // the previous chunked file, so 100 is used as the value.
                    this.Invoke(new Action(() =>
                    {
                        labFile.Text = string.Format("{0}/{1}KB",
                        isWCFDownLoad ? fileBytes.Length / 1024 : size / 1024,
                        isWCFDownLoad ? fileBytes.Length / 1024 : size / 1024);
                        pgbFile.Value = isWCFDownLoad ? 100 : (size / 1024);
                    }));
                }
                // Called with the full file path, so the file's directories exist before writing.
                GZip.CreateDirectory(DownLoadPath + DownLoadFiles[i].Name);
                // isgzip is empty only for mysql.zip, so only that file skips decompression.
                if (!string.IsNullOrWhiteSpace(isgzip))
                {
                    fileBytes = GZip.DecompressBytes(fileBytes);
                }
                try
                {
                    ////移除只读属性（写入前）
                    FileInfo fileInfo = new FileInfo(DownLoadPath + DownLoadFiles[i].Name);
                    // A read-only flag on an existing file is cleared so it can be overwritten.
                    if (fileInfo.Exists)
                    {
                        fileInfo.IsReadOnly = false;
                    }
                    // Opening with append set to false creates the file or empties an existing
                    // one.
                    using (StreamWriter sw = new StreamWriter(DownLoadPath + DownLoadFiles[i].Name, false))
                    {
                        //如果没有这个文件就创建一个
                    }
                    // FileMode.Create replaces the contents with the downloaded, decompressed
                    // bytes.
                    using (FileStream fs = new FileStream(DownLoadPath + DownLoadFiles[i].Name, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(fileBytes, 0, fileBytes.Length);
                    }
                }
                catch (Exception ex)
                {
                    // The error is shown to the user and rethrown, so the worker ends with it and
                    // RunWorkerCompleted reports it.
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    throw ex;
                }
                #endregion        
            }
            #region 下载完成后配置软件
            // Runs only after every file has been downloaded or skipped; a cancelled or failed run
            // never reaches this point.
            FileMD5Info eFile = DownLoadFiles.FirstOrDefault(c => c.Name == "mysql.zip");
            if (eFile != null)
            {
                if (sender != null)
                {
                    this.bwDownLoad.ReportProgress(i, "正在解压：" + eFile.Name);
                }
                //首先判断是否解压过
                if (!Directory.Exists(this.DownLoadPath + "\\mysql") || !File.Exists(this.DownLoadPath + "\\mysql\\bin\\mysqld.exe"))
                {
                    // Extraction is skipped when mysql\bin\mysqld.exe already exists; the service
                    // setup after it runs in either case.
                    GZip.Decompress(this.DownLoadPath, this.DownLoadPath + "\\mysql", "mysql.zip");
                    if (sender != null)
                    {
                        this.bwDownLoad.ReportProgress(i, "解压完成：" + eFile.Name);
                        this.bwDownLoad.ReportProgress(i, "正在配置MySQL");
                    }
                }
                //配置MySQL服务和启动状态
                ConfigMySQL(this.DownLoadPath + "mysql");
            }
            //提示下载已完成
            if (sender != null)
            {
                if (i == DownLoadFiles.Count)
                {
                    this.bwDownLoad.ReportProgress(i, "下载已完成。");                    
                }
            }
            #endregion
        }
        /// <summary>
        /// 已取消则停止下载
        /// </summary>
        private bool IsCancelled(object sender, DoWorkEventArgs e)
        {
            // Setting e.Cancel makes RunWorkerCompleted see Cancelled, so the success and error
            // branches there are both skipped.
            if (sender != null && bwDownLoad.CancellationPending)
            {
                e.Cancel = true;
                return true;
            }
            return false;
        }
        public bool DownLoadMySql(string fileName, object sender)
        {
            return false;
        }
        /// <summary>
        /// 确认文件位于下载目录内
        /// </summary>
        private void EnsureInDownLoadPath(string name)
        {
            // An empty DownLoadPath resolves against the current directory; a trailing separator
            // is added so a sibling folder whose name begins with the same text does not pass the
            // prefix test.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(DownLoadPath) ? "." : DownLoadPath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // ">>" is mapped to a backslash here as well, so "..>>x.dll" resolves to the parent
            // directory and is rejected.
            string fullPath = Path.GetFullPath(DownLoadPath + name.Replace(">>", @"\"));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("文件路径无效：" + name);
            }
        }
        /// <summary>
        /// 自动配置MySQL：启动并设置自启动
        /// </summary>
        /// <param name="path"></param>
        private void ConfigMySQL(string path)
        {
            // Registers mysqld.exe as the K9_MySQL service, sets it to start automatically, then
            // starts it, in that order, each through ExecuteDosCode.Execute.
            string shellExecStr = "\"" + path + "\\bin\\mysqld.exe\" --install K9_MySQL";
            ExecuteDosCode.Execute(shellExecStr, 0); //安装MySQL服务            
            shellExecStr = "sc config K9_MySQL start=auto";
            ExecuteDosCode.Execute(shellExecStr, 0); //让MySQL自启动
            ExecuteDosCode.Execute("net start K9_MySQL", 0);
        }
        /// <summary>
        /// 报告进度
        /// </summary>
        private void bwDownLoad_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The value is the index of the file being processed, or the file count when all are
            // done, which equals the bar's Maximum.
            if (e.ProgressPercentage >= 0)
            {
                this.pgbState.Value = e.ProgressPercentage;
            }
            this.lblState.Text = e.UserState.ToString();
        }
        /// <summary>
        /// 线程完成事件
        /// </summary>
        private void bwDownLoad_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On success the button becomes the close control, and with AutoFinshClose the OK
            // result closes the modal dialog at once.
            if (!e.Cancelled && e.Error == null)
            {
                this.btnCancel.Text = "完成";
                if (this.AutoFinshClose)
                {
                    this.DialogResult = DialogResult.OK;
                }
            }
            else if (e.Error != null)
            {
                this.btnCancel.Text = "关闭";
                this.lblState.Text = e.Error.Message;
                SysLog.WriteLocalErrLog("下载错误：" + e.Error.Message);
            }
        }
        /// <summary>
        /// 取消下载
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The button text is the state: only "完成" returns OK; any other text, including "关闭"
            // after an error, asks the worker to stop and closes with Cancel.
            if (this.btnCancel.Text == "完成")
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                this.btnCancel.Text = "正在取消";
                this.btnCancel.Enabled = false;
                bwDownLoad.CancelAsync();
                DialogResult = DialogResult.Cancel;
            }
        }
        /// <summary>
        /// 屏蔽ESC关闭窗体
        /// </summary>
        private void DownLoadForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is enabled, so the form sees keys first; every key is marked handled, not
            // only Escape.
            e.Handled = true;
        }
        #endregion
        #region 窗体设计
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The worker is set to report progress and support cancellation, both of which DoWork and
        /// btnCancel_Click rely on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownLoadForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.bwDownLoad = new System.ComponentModel.BackgroundWorker();
            this.pgbState = new System.Windows.Forms.ProgressBar();
            this.lblState = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pgbFile = new System.Windows.Forms.ProgressBar();
            this.labFile = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(316, 99);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // bwDownLoad
            // 
            this.bwDownLoad.WorkerReportsProgress = true;
            this.bwDownLoad.WorkerSupportsCancellation = true;
            this.bwDownLoad.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwDownLoad_DoWork);
            this.bwDownLoad.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bwDownLoad_ProgressChanged);
            this.bwDownLoad.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwDownLoad_RunWorkerCompleted);
            // 
            // pgbState
            // 
            this.pgbState.Location = new System.Drawing.Point(84, 70);
            this.pgbState.Name = "pgbState";
            this.pgbState.Size = new System.Drawing.Size(299, 17);
            this.pgbState.Step = 1;
            this.pgbState.TabIndex = 1;
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.Location = new System.Drawing.Point(82, 55);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(65, 12);
            this.lblState.TabIndex = 2;
            this.lblState.Text = "正在初始化";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::TaldeLix.Setup.Properties.Resources.classy_icons_007;
            this.pictureBox1.Location = new System.Drawing.Point(12, 31);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(55, 56);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // pgbFile
            // 
            this.pgbFile.Location = new System.Drawing.Point(84, 37);
            this.pgbFile.Name = "pgbFile";
            this.pgbFile.Size = new System.Drawing.Size(299, 15);
            this.pgbFile.Step = 1;
            this.pgbFile.TabIndex = 4;
            this.pgbFile.Visible = false;
            // 
            // labFile
            // 
            this.labFile.AutoSize = true;
            this.labFile.Location = new System.Drawing.Point(82, 22);
            this.labFile.Name = "labFile";
            this.labFile.Size = new System.Drawing.Size(65, 12);
            this.labFile.TabIndex = 5;
            this.labFile.Text = "正在初始化";
            this.labFile.Visible = false;
            // 
            // DownLoadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(410, 131);
            this.ControlBox = false;
            this.Controls.Add(this.labFile);
            this.Controls.Add(this.pgbFile);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.pgbState);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "DownLoadForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "正在下载";
            this.Load += new System.EventHandler(this.DownLoadForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DownLoadForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
