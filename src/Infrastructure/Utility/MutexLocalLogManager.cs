/*
 * Appends a log entry's text as one line to a file whose relative name is resolved against the
 * directory of the executing assembly, creating the folder and the file first when they are
 * missing. A static lock makes concurrent writers in this process take turns, and any exception
 * raised while writing is swallowed, so a failed write is silent.
 */
using System;
using System.IO;
using System.Threading;
using TaldeLix.Infrastructure.Model;
using System.Reflection;

namespace TaldeLix.Infrastructure.Utility
{
    /// <summary>
    /// 本地文件日志管理类（带互斥处理）
    /// </summary>
    public class MutexLocalLogManager : ILogManager
    {
        #region 私有字段

        /// <summary>
        /// 锁对象
        /// </summary>
        private static object ObjLock = new object();
        private static Mutex mutex = new Mutex();

        #endregion

        #region 接口方法实现

        /// <summary>
        /// 将日志写入文件中
        /// </summary>
        /// <param name="model">日志实体</param>
        public void WriteLog(Sy_Applog model, string filename)
        {

            string location = Assembly.GetExecutingAssembly().Location;
            string path = location.Substring(0, location.LastIndexOf(Path.DirectorySeparatorChar));

            // filename may carry subfolders, as in Log\\KBErrLog_<yyyy-MM-dd>.log, so the
            // directory of the full path, not the assembly directory, is the one checked and
            // created.
            string logPath = path + "\\" + filename;
            try
            {
                lock (ObjLock)
                {
                    if (!Directory.Exists(Path.GetDirectoryName(logPath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(logPath));
                    }
                    //当日志文件被删除时会再创建
                    if (!System.IO.File.Exists(logPath))
                    {
                        using (FileStream fs1 = File.Create(logPath))
                        {
                        }
                    }
                    using (StreamWriter w = File.AppendText(logPath))
                    {
                        // The timestamp uses the current culture's default format, and a tab
                        // separates it from the text.
                        w.WriteLine("{0}", DateTime.Now.ToString() + "\t" + model.Clog);
                        w.Flush();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion
    }
}
