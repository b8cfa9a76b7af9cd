/*
 * Reads and writes XML configuration files with XmlDocument. Each call loads the file fresh and,
 * when it writes, saves the whole file back, so calls share no state. Most methods turn a bare
 * file name into a path in the folder of the executing assembly through AppConfig, while
 * GetOtherValue and SetOtherValue use the path exactly as given. The keyed methods find add
 * elements by their key attribute, and the node-based overloads take raw XPath expressions from
 * the caller. Readers return an empty string when nothing matches, and writers report success as a
 * bool.
 */
using System;
using System.Xml;
using System.Reflection;

namespace TaldeLix.Infrastructure.Utility
{
    /// <summary>
    /// C#中对于： 更改app.config / web.config文件中内容的 代码
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Cuts the assembly location at its last directory separator and joins the given name, so
        /// an assembly at C:\App\bin\lib.dll with "Setting.config" gives C:\App\bin\Setting.config.
        /// </summary>
        public static string AppConfig(string sSetFileName)
        {
            string strAsmPath = Assembly.GetExecutingAssembly().Location;
            string dirPath = strAsmPath.Substring(0, strAsmPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
            return System.IO.Path.Combine(dirPath, sSetFileName);
        }

        public static bool ExistsFile(string sSetFileName)
        {
            return System.IO.File.Exists(AppConfig(sSetFileName));
        }

        #region appSettings节点的键值

        /// 获取配置文件的值
        /// <summary>
        /// 获取配置文件的值
        /// </summary>
        /// <param name="appKey">配置文件中要获取的键</param>
        /// <returns></returns>
        public static string GetValue(string sSetFileName, string appKey)
        {
            // Setting the resolver to null keeps Load from fetching external DTDs or entities.
            // Nothing here is wrapped in try, so a missing file or a missing appSettings node
            // throws to the caller instead of returning "".
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(AppConfig(sSetFileName));
            XmlNode xn = doc.SelectSingleNode("//appSettings");
            // The key is placed inside single quotes in the XPath. The leading // searches the
            // whole document, not only below appSettings, so the first add with that key anywhere
            // is the one used.
            XmlElement xe1 = (XmlElement)xn.SelectSingleNode("//add[@key='" + appKey + "']");
            // A missing key and an empty value both give "", and ExistsKey is the way to tell them
            // apart.
            if (xe1 != null)
                return xe1.GetAttribute("value");
            else
                return "";
        }

        /// <summary>
        /// 判断配置项键是否存在
        /// </summary>
        /// <param name="sSetFileName"></param>
        /// <param name="appKey"></param>
        /// <returns></returns>
        public static bool ExistsKey(string sSetFileName, string appKey)
        {
            // Uses the same load and lookup as GetValue, so it throws under the same conditions
            // instead of returning false.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(AppConfig(sSetFileName));
            XmlNode xn = doc.SelectSingleNode("//appSettings");
            XmlElement xe1 = (XmlElement)xn.SelectSingleNode("//add[@key='" + appKey + "']");
            if (xe1 != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 写入配置文件的值
        /// </summary>
        /// <param name="AppKey">配置文件中的键</param>
        /// <param name="AppValue">配置文件中的值</param>
        public static bool SetValue(string sSetFileName, string AppKey, string AppValue)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(AppConfig(sSetFileName));
                XmlNode xNode;
                XmlElement xElem1;
                XmlElement xElem2;
                xNode = xDoc.SelectSingleNode("//appSettings");

                xElem1 = (XmlElement)xNode.SelectSingleNode("//add[@key='" + AppKey + "']");
                // An existing entry is updated in place; otherwise a new add element is appended
                // under the first appSettings node.
                if (xElem1 != null)
                {
                    xElem1.SetAttribute("value", AppValue);
                }
                else
                {
                    xElem2 = xDoc.CreateElement("add");
                    xElem2.SetAttribute("key", AppKey);
                    xElem2.SetAttribute("value", AppValue);
                    xNode.AppendChild(xElem2);
                }
                // Rewrites the whole file. Any exception from load, lookup or save, including a
                // missing appSettings node, is caught and reported as false.
                xDoc.Save(AppConfig(sSetFileName));
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 指定节点元素的属性
        /// <summary>
        /// sNode and sElem are full XPath expressions and sGetValue is an attribute name.
        /// GetAttribute gives "" for a missing attribute, and any exception is caught and also
        /// gives "", such as an sNode that matches nothing or an sElem that selects a non-element.
        /// </summary>
        public static string GetValue(string sSetFileName, string sNode, string sElem, string sGetValue)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(AppConfig(sSetFileName));
                XmlNode xn = doc.SelectSingleNode(sNode);
                XmlElement xe1 = (XmlElement)xn.SelectSingleNode(sElem);
                if (xe1 != null)
                    return xe1.GetAttribute(sGetValue);
                else
                    return "";
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// 写入配置文件的值
        /// </summary>
        /// <param name="sNode">配置文件中的节点名称</param>
        /// <param name="sElem">配置文件中的节点元素</param>
        /// <param name="sSetValue">配置节点元素中的属性名称</param>
        /// <param name="sValue">节点元素属性值</param>
        public static bool SetValue(string sSetFileName, string sNode, string sElem, string sSetValue, string sValue)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(AppConfig(sSetFileName));
                XmlNode xn = doc.SelectSingleNode(sNode);
                XmlElement xe1 = (XmlElement)xn.SelectSingleNode(sElem);
                // Unlike the keyed SetValue, a missing element is not created; the method returns
                // false and leaves the file unchanged.
                if (xe1 == null)
                {
                    return false;
                }
                // SetAttribute adds the attribute when it is absent and overwrites it when
                // present.
                xe1.SetAttribute(sSetValue, sValue);
                doc.Save(AppConfig(sSetFileName));
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 其它类型配置文件
        /// <summary>
        /// 获取其它类型配置文件的值
        /// </summary>
        /// <param name="AppConfigFileName">其它类型配置文件名(如：stock.config)</param>
        /// <param name="AppConfigString">配置节点字符串(如：/stock/ConnString)</param>
        /// <returns></returns>
        public static string GetOtherValue(string AppConfigFileName, string AppConfigString)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                // The path is loaded as passed, so a relative name resolves against the current
                // working directory, not the assembly folder.
                xDoc.Load(AppConfigFileName);
                XmlNode xNode;
                xNode = xDoc.SelectSingleNode(AppConfigString);
                if (xNode != null)
                {
                    // Returns the combined text of the first matching node and all of its
                    // descendants.
                    return xNode.InnerText;
                }
                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 修改与增加其它类型配置文件的值
        /// </summary>
        /// <param name="AppConfigFileName">其它类型配置文件名(如：stock.config)</param>
        /// <param name="AppConfigString">配置节点字符串(如：/stock/ConnString)</param>
        /// <returns></returns>
        public static bool SetOtherValue(string AppConfigFileName, string AppConfigString, string AppValue)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(AppConfigFileName);
                XmlNode xNode;
                xNode = xDoc.SelectSingleNode(AppConfigString);
                if (xNode != null)
                {
                    // Assigning InnerText replaces all child nodes of the match with one text
                    // node. A path that matches nothing returns false without saving, so this
                    // method only changes nodes and never adds them.
                    xNode.InnerText = AppValue;
                    xDoc.Save(AppConfigFileName);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
