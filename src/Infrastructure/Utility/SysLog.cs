/*
 * Gives the application one-call logging to text files whose names encode the kind of log, the day
 * and an optional prefix. Most methods build a relative path such as Log\\KBLog_<yyyy-MM-dd>.log
 * and hand it to LocalLogManager, while error and performance logs go through
 * MutexLocalLogManager; the overloads with iswrite do nothing when it is false. Debug and
 * interface logs write their files directly: debug logs roll over to a single backup at 10 MB, and
 * interface logs take turns on a private lock under the application base directory. IsWriteLog
 * reads an on/off switch from AppService.config.
 */
using TaldeLix.Infrastructure.Model;
using System;
using System.IO;
using System.Reflection;

namespace TaldeLix.Infrastructure.Utility
{
    /// <summary>
    /// 系统日志
    /// </summary>
    public static class SysLog
    {
        /// <summary>
        /// 写一般文本日志
        /// </summary>
        /// <param name="text">文件内容</param>
        public static void WriteLocalLog(string text)
        {
            // The yyyy-MM-dd stamp in the name gives one file per day; the path is passed on still
            // relative.
            string fileFullPath = string.Format("Log\\KBLog_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));

            LocalLogManager llm = new LocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = text}, fileFullPath);
        }
        /// <summary>
        /// 写一般文本日志
        /// </summary>
        /// <param name="text">文件内容</param>
        /// <param name="iswrite">是否写日志</param>
        public static void WriteLocalLog(string text, bool iswrite)
        {
            // With iswrite false, nothing is built or written; the true branch matches the
            // one-argument overload.
            if (iswrite)
            {
                string fileFullPath = string.Format("Log\\KBLog_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));
                LocalLogManager llm = new LocalLogManager();
                llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
            }
        }

        /// <summary>
        /// 写一般文本日志（可添加日志前缀）
        /// </summary>
        /// <param name="text">文件内容</param>
        /// <param name="filePrefix">前缀</param>
        public static void WriteLocalLog(string text, string filePrefix)
        {
            // The prefix goes in front of the fixed name: prefix POS gives
            // Log\\POSKBLog_<yyyy-MM-dd>.log, and a null or empty prefix gives the plain name.
            string fileFullPath = string.Format("Log\\{1}KBLog_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"), filePrefix);

            LocalLogManager llm = new LocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
        }

        /// <summary>
        /// 写一般文本日志
        /// </summary>
        /// <param name="text">文件内容</param>
        /// <param name="filePrefix">前缀</param>
        /// <param name="iswrite">是否写日志</param>
        public static void WriteLocalLog(string text, string filePrefix, bool iswrite)
        {
            if (iswrite)
            {
                string fileFullPath = string.Format("Log\\{1}KBLog_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"), filePrefix);
                LocalLogManager llm = new LocalLogManager();
                llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
            }
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="text">文件内容</param>
        /// <param name="filePrefix">前缀标识</param>
        public static void WriteLocalErrLog(string text, string filePrefix)
        {
            // Error logs use MutexLocalLogManager, which resolves the path against the assembly
            // directory and keeps one static lock for all its instances, so a new instance on each
            // call still takes turns with the others.
            string fileFullPath = string.Format("Log\\{1}KBErrLog_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"), filePrefix);

            MutexLocalLogManager llm = new MutexLocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
        }
        /// <summary>
        /// 记录POS缓存数据
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="pathName"></param>
        public static void WriteDataBak(string datas, string pathName)
        {
            // A dot anywhere, even in a folder name, skips the .log suffix: cache\\orders becomes
            // cache\\orders.log, but v1.2\\orders stays as it is. A null pathName throws here.
            if (!pathName.Contains(".")) pathName += ".log";
            LocalLogManager llm = new LocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = datas }, pathName);
        }
        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="text">文件内容</param>
        public static void WriteLocalErrLog(string text)
        {
            string fileFullPath = string.Format("Log\\KBErrLog_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));

            MutexLocalLogManager llm = new MutexLocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="iswrite">是否写日志</param>
        public static void WriteLocalErrLog(string text, bool iswrite)
        {
            if (iswrite)
            {
                string fileFullPath = string.Format("Log\\KBErrLog_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));
                MutexLocalLogManager llm = new MutexLocalLogManager();
                llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
            }
        }

        /// <summary>
        /// 检查是否要写日志
        /// </summary>
        /// <returns>true 写入，false不写入</returns>
        public static bool IsWriteLog() 
        {
            string location = Assembly.GetExecutingAssembly().Location;
            string configPath = location.Substring(0, location.LastIndexOf(Path.DirectorySeparatorChar)) + @"\AppService.config";
            int NoBugJournalPort = 0;
            // TryParse leaves 0 when the value is missing or is not an integer, so only a nonzero
            // number turns logging on: 8080 gives true, while abc or 0 gives false.
            int.TryParse(AppSettings.GetValue(configPath, "NoBugJournalPort"), out NoBugJournalPort);

            if (NoBugJournalPort == 0)
            {
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// 写业务平台性能日志
        /// </summary>
        /// <param name="text"></param>
        public static void WritePerformanceLog(string text)
        {
            // Performance entries also go through MutexLocalLogManager, into their own daily file.
            string fileFullPath = string.Format("Log\\KBPerformanceLog_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));

            MutexLocalLogManager llm = new MutexLocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
        }

        /// <summary>
        /// 写会员优购券日志
        /// </summary>
        /// <param name="text">文件内容</param>
        public static void WriteLocalCouponLog(string text)
        {
            // Coupon logs follow the same daily pattern under Log, with their own Coupon_ name.
            string fileFullPath = string.Format("Log\\Coupon_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));

            LocalLogManager llm = new LocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
        }

        /// <summary>
        /// 写会员优购券日志
        /// </summary>
        /// <param name="text">文件内容</param>
        /// <param name="iswrite">是否写日志</param>
        public static void WriteLocalCouponLog(string text, bool iswrite)
        {
            if (iswrite)
            {
                string fileFullPath = string.Format("Log\\Coupon_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));
                LocalLogManager llm = new LocalLogManager();
                llm.WriteLog(new Sy_Applog() { Clog = text }, fileFullPath);
            }
        }


        /// <summary>
        /// 写上传订单错误日志
        /// </summary>
        /// <param name="text">文件内容</param>
        public static void WriteUploadOnlineOrderLog(string text)
        {
            string fileFullPath = string.Format("Log\\UploadOnlineOrder_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));

            LocalLogManager llm = new LocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = text  }, fileFullPath);
        }

        /// <summary>
        /// 写支付宝交易过程日志
        /// </summary>
        /// <param name="text">文件内容</param>
        public static void WriteLocalAliPayLog(string text, params object[] parmaes)
        {
            // Payment logs go under POSLog rather than Log.
            string fileFullPath = string.Format("POSLog\\AliPay_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));

            LocalLogManager llm = new LocalLogManager();
            // string.Format runs only when arguments are passed, so text with literal braces and
            // no arguments is logged as it is; with arguments, a malformed format string throws
            // FormatException to the caller before anything is written.
            llm.WriteLog(new Sy_Applog() { Clog = parmaes == null || parmaes.Length == 0 ? text : string.Format(text, parmaes) }, fileFullPath);
        }
        /// <summary>
        /// 写微信交易过程日志
        /// </summary>
        /// <param name="text">文件内容</param>
        public static void WriteLocalWechatPayLog(string text, params object[] parmaes)
        {
            string fileFullPath = string.Format("POSLog\\WechatPay_{0}.log", DateTime.Now.ToString("yyyy-MM-dd"));

            LocalLogManager llm = new LocalLogManager();
            llm.WriteLog(new Sy_Applog() { Clog = parmaes == null || parmaes.Length == 0 ? text : string.Format(text, parmaes) }, fileFullPath);
        }

        /// <summary>
        /// 写一般文本日志
        /// </summary>
        /// <param name="text">文件内容</param>
        public static void WriteDebugLog(string text, string filename = "Debug")
        {
            // Every step is inside the try, so any failure, such as a locked file, is swallowed
            // and the entry is lost without notice.
            try
            {
                string location = Assembly.GetExecutingAssembly().Location;
                string path = location.Substring(0, location.LastIndexOf(Path.DirectorySeparatorChar));

                // Debug files carry no date: the default name gives Log\\Debug.log and
                // Log\\Debug_bak.log beside the assembly.
                string logPath = path + "\\Log\\"+ filename + ".log";
                string logBakPath = path + "\\Log\\" + filename + "_bak.log";

                if (!Directory.Exists(path + "\\Log"))
                {
                    Directory.CreateDirectory(path + "\\Log");
                }

                // Each entry is a line break, a yyyy-MM-dd HH:mm:ss stamp, two spaces, the text,
                // another line break and a separator line.
                System.IO.File.AppendAllText(logPath, string.Format("{0}{1}  {2}{0}=====================================", Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), text));

                //如果日志文件达到10M则保存为备份
                if (new FileInfo(logPath).Length >= 1024 * 1024 * 10)
                {
                    // The size check runs after appending: once the file reaches 10,485,760 bytes
                    // it becomes the backup, replacing any older one, and the next entry starts a
                    // new file, so at most two files are kept per name.
                    if (System.IO.File.Exists(logBakPath))
                    {
                        System.IO.File.Delete(logBakPath);
                    }
                    System.IO.File.Move(logPath, logBakPath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 写一般文本日志
        /// </summary>
        /// <param name="text">文件内容</param>
        /// <param name="iswrite">是否写日志</param>
        public static void WriteDebugLog(string text, bool iswrite, string filename = "Debug")
        {
            if (iswrite)
            {
                // Same steps as the overload above, run only when iswrite is true.
                try
                {
                    string location = Assembly.GetExecutingAssembly().Location;
                    string path = location.Substring(0, location.LastIndexOf(Path.DirectorySeparatorChar));

                    string logPath = path + "\\Log\\" + filename + ".log";
                    string logBakPath = path + "\\Log\\" + filename + "_bak.log";

                    if (!Directory.Exists(path + "\\Log"))
                    {
                        Directory.CreateDirectory(path + "\\Log");
                    }

                    System.IO.File.AppendAllText(logPath, string.Format("{0}{1}  {2}{0}=====================================", Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), text));

                    //如果日志文件达到10M则保存为备份
                    if (new FileInfo(logPath).Length >= 1024 * 1024 * 10)
                    {
                        if (System.IO.File.Exists(logBakPath))
                        {
                            System.IO.File.Delete(logBakPath);
                        }
                        System.IO.File.Move(logPath, logBakPath);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Shared only by the two WriteInterfaceLog overloads; it orders their writes within this
        /// process, not across processes and not with the other log methods.
        /// </summary>
        private static readonly object logLock = new object();
        /// <summary>
        /// 写接口日志
        /// </summary>
        /// <param name="text">文件内容</param>
        public static void WriteInterfaceLog(string text, string file_Name = "接口")
        {
            // The file name starts with file_Name: the default gives Log\\接口日志_<yyyy-MM-dd>.log,
            // one file per name and day.
            string fileFullPath = string.Format("Log\\{0}日志_{1}.log", file_Name, DateTime.Now.ToString("yyyy-MM-dd"));
            // Interface logs use the application base directory, not the assembly location; when
            // BaseDirectory ends with a separator, cutting at its last one just drops that
            // separator.
            string location = AppDomain.CurrentDomain.BaseDirectory;
            string path = location.Substring(0, location.LastIndexOf(Path.DirectorySeparatorChar));
            string logPath = path + "\\" + fileFullPath;

            try
            {
                lock (logLock)
                {
                    if (!Directory.Exists(path + "\\Log"))
                    {
                        Directory.CreateDirectory(path + "\\Log");
                    }
                    if (!System.IO.File.Exists(logPath))
                    {
                        using (FileStream fs = File.Create(logPath)) { }
                    }

                    using (StreamWriter w = File.AppendText(logPath))
                    {
                        // The culture-default timestamp sits on its own line, with the text on the
                        // next line.
                        w.WriteLine("{0}", DateTime.Now.ToString() + Environment.NewLine + text);
                        w.Flush();
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 写接口日志
        /// </summary>
        /// <param name="text">文件内容</param>
        /// <param name="iswrite">是否写日志</param>
        public static void WriteInterfaceLog(string text, bool iswrite, string file_Name = "接口")
        {
            // Same as the overload above but gated by iswrite; it holds the same logLock, so both
            // overloads take turns on the same files.
            if (iswrite)
            {
                string fileFullPath = string.Format("Log\\{0}日志_{1}.log", file_Name, DateTime.Now.ToString("yyyy-MM-dd"));
                string location = AppDomain.CurrentDomain.BaseDirectory;
                string path = location.Substring(0, location.LastIndexOf(Path.DirectorySeparatorChar));
                string logPath = path + "\\" + fileFullPath;

                try
                {
                    lock (logLock)
                    {
                        if (!Directory.Exists(path + "\\Log"))
                        {
                            Directory.CreateDirectory(path + "\\Log");
                        }
                        if (!System.IO.File.Exists(logPath))
                        {
                            using (FileStream fs = File.Create(logPath)) { }
                        }

                        using (StreamWriter w = File.AppendText(logPath))
                        {
                            w.WriteLine("{0}", DateTime.Now.ToString() + Environment.NewLine + text);
                            w.Flush();
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
