/*
 * Entry point of the setup executable, which picks its behaviour from its own file name. When run
 * as Upgrader.exe, it takes a JSON file list from the command line. If there is none, it fetches
 * the server's file manifest, keeps the entries whose local copy is missing or has a different
 * MD5, and opens UpgradeForm with that list. Under any other name it opens InstallForm. parse and
 * stringify move the list to and from JSON with DataContractJsonSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Json;
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Utility;

namespace TaldeLix.Setup
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string ModuleName = Path.GetFileName(Application.ExecutablePath);
            //解决MAC机器telnet访问异常
            System.Net.ServicePointManager.DefaultConnectionLimit = 1000;
            // The comparison ignores case, so "UPGRADER.EXE" also selects upgrade mode.
            if (ModuleName.ToLower() == ("Upgrader.exe").ToLower())
            {
                string upgradefiles = string.Empty;
                string runpath = string.Empty;

                string[] args = Environment.GetCommandLineArgs();
                foreach (string arg in args)
                {
                    if (arg.StartsWith("upgradefiles="))
                    {
                        // The JSON arrives with single quotes for double quotes and ￥ for spaces.
                        // This line undoes both substitutions.
                        upgradefiles = arg.Substring("upgradefiles=".Length).Replace("'", "\"").Replace("￥", " ");
                    }
                    else if (arg.StartsWith("runpath="))
                    {
                        // In runpath, '|' stands for a space.
                        runpath = arg.Substring("runpath=".Length).Replace('|', ' ');
                    }
                }
                if (!string.IsNullOrWhiteSpace(upgradefiles))
                {
                    Application.Run(new UpgradeForm(upgradefiles, runpath));
                }
                else
                {
                    #region 客户端更新

                    int port = 8099;
                    string settingFile = "Setting.config";
                    string ip = string.Empty;
                    // Setting.config is checked first. POSConfig.config is used only when it is
                    // absent, and with neither file the program exits silently.
                    if (!AppSettings.ExistsFile(settingFile))
                    {
                        settingFile = "POSConfig.config";
                        if (!File.Exists(settingFile))
                        {
                            return;
                        }
                        // A POSMode of "1", or an empty one, points at DMSServerIP. Any other
                        // value points at LocalServiceIP.
                        if (AppSettings.GetValue(settingFile, "POSMode") == "1" || AppSettings.GetValue(settingFile, "POSMode") == "")
                            ip = AppSettings.GetValue(settingFile, "DMSServerIP");
                        else
                            ip = AppSettings.GetValue(settingFile, "LocalServiceIP");

                        if (!string.IsNullOrWhiteSpace(AppSettings.GetValue(settingFile, "UpgradePort")))
                        {
                            // Convert.ToInt32 throws on a non-numeric UpgradePort, so a bad value
                            // stops startup here. The same holds in the other branch.
                            port = Convert.ToInt32(AppSettings.GetValue(settingFile, "UpgradePort"));
                        }
                    }
                    else
                    {

                        ip = AppSettings.GetValue(settingFile, "ServerIP");

                        if (!string.IsNullOrWhiteSpace(AppSettings.GetValue(settingFile, "UpgradePort")))
                        {
                            port = Convert.ToInt32(AppSettings.GetValue(settingFile, "UpgradePort"));
                        }
                    }

                    string baseUrl = "http://{0}:" + port + "/?do=l&type={1}";

                    baseUrl = string.Format(baseUrl, ip, TaldeLix.Infrastructure.Request.InstallType.Client);
                    string fileconfig = "";
                    try
                    {
                        // If the request throws, fileconfig stays empty. The list then ends up
                        // empty, and UpgradeForm receives "[]".
                        fileconfig = HttpRequestHelper.GetHttp(baseUrl,null,null);
                    }
                    catch (Exception ex) { }
                    List<FileMD5Info> updateList = new List<FileMD5Info>();
                    List<FileMD5Info> ls = string.IsNullOrWhiteSpace(fileconfig) ? null : parse<List<FileMD5Info>>(fileconfig);
                    if (ls == null)
                    {
                        ls = new List<FileMD5Info>();
                    }
                    foreach (var l in ls)
                    {
                        // The local path is built from the current working directory, not the
                        // executable's folder.
                        string saveFileFullName = Environment.CurrentDirectory + "\\" + l.Name;
                        //判断是否存在，如果不存在则不需要比较
                        if (File.Exists(saveFileFullName))
                        {
                            //比较两个文件的MD5
                            string md5 = FileHelper.GetMD5(saveFileFullName);
                            //如果相等，则本地的文件不需要进行更新
                            if (md5 == l.MD5)
                            {
                                continue;
                            }
                        }
                        // A file is queued when it is missing locally or its MD5 differs. For
                        // example, a manifest of three files with one matching copy queues two.
                        updateList.Add(l);
                    }
                    // Here the JSON keeps real double quotes and spaces, unlike the encoded
                    // command-line form.
                    upgradefiles = stringify(updateList);
                    Application.Run(new UpgradeForm(upgradefiles, runpath));
                    #endregion
                }
            }
            else
            {
                Application.Run(new InstallForm());
            }
        }

        /// <summary>
        /// 字符串转换Json对象数据类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strjson"></param>
        /// <returns></returns>
        private static T parse<T>(string strjson)
        {
            // Applies the same quote and ￥ substitutions as Main, so both encoded and plain JSON
            // parse.
            strjson = strjson.Replace("'", "\"").Replace("￥", " ");
            // The serializer always reads List<FileMD5Info> and then casts to T.
            DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(List<FileMD5Info>));
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(strjson)))
            {
                return (T)Serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// object转字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static string stringify(Object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Serializes by the object's runtime type and returns the output as UTF-8 text.
                DataContractJsonSerializer Serializer = new DataContractJsonSerializer(obj.GetType());
                Serializer.WriteObject(stream, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
