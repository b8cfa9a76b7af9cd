/*
 * Supplies branding strings and base64-encoded images, all read from the first row of the first
 * table of a DataSet that the static constructor loads once. The DataSet comes from OEM.xml beside
 * the assembly when that file exists; otherwise it is deserialized from a length-prefixed block at
 * the end of the assembly file itself. When neither source yields a DataSet, or a column is
 * absent, a property returns its built-in default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace TaldeLix.Infrastructure.Utility
{
    public static class OEMHelper
    {
        /// <summary>
        /// Stays null until a source loads; GetValue treats null as use the default.
        /// </summary>
        private static DataSet ds;

        static OEMHelper()
        {
            // ReadXml is outside any try, so a malformed OEM.xml makes the type initializer throw
            // and every later use of OEMHelper fail with TypeInitializationException.
            string filepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\OEM.xml";
            if (File.Exists(filepath))
            {
                ds = new DataSet();
                ds.ReadXml(filepath);
            }
            else
            {
                //从本地文件读取OEM配置
                List<byte> filebytes = null;

                try
                {
                    byte[] bytes;
                    // The whole assembly file is read into memory; its tail holds one or two
                    // trailers, each ending in a length byte.
                    using (FileStream fs = new FileStream(Assembly.GetExecutingAssembly().Location, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, bytes.Length);
                    }

                    // The last byte gives the size of an optional text trailer: with a last byte
                    // of 5, the five bytes before it are decoded as UTF-8.
                    int OEMlen = Convert.ToInt32(bytes[bytes.Length - 1]);

                    if (OEMlen > 0)
                    {
                        byte[] SubOEM = bytes.Skip(bytes.Length - OEMlen - 1).Take(OEMlen).ToArray();

                        try
                        {
                            string oem = Encoding.UTF8.GetString(SubOEM);

                            // Only a decoded trailer containing a colon is stripped, together with
                            // its length byte; otherwise the full file is used and its last byte
                            // is read again below as a digit count.
                            if (oem.Contains(":"))
                            {
                                filebytes = bytes.Take(bytes.Length - OEMlen - 1).ToList();
                            }
                            else
                            {
                                filebytes = File.ReadAllBytes(Assembly.GetExecutingAssembly().Location).ToList();
                            }
                        }
                        catch (Exception)
                        {
                            filebytes = File.ReadAllBytes(Assembly.GetExecutingAssembly().Location).ToList();
                        }
                    }
                    else
                    {
                        filebytes = File.ReadAllBytes(Assembly.GetExecutingAssembly().Location).ToList();
                    }

                    // This trailer spells its payload length in decimal, one byte per digit: len
                    // is the number of digit bytes, and each byte's numeric value is prepended as
                    // text. For a tail ending 1, 2, 0, 3, len is 3 and strlen becomes "120".
                    byte len = filebytes.LastOrDefault();
                    string strlen = "";
                    for (int i = 1; i <= len; i++)
                    {
                        byte b = filebytes[filebytes.Count - 1 - i];
                        strlen = b + strlen;
                    }
                    // The payload sits right before the digits: in the example, skipping Count -
                    // 120 - 3 - 1 bytes lands on its first byte, and exactly 120 bytes are taken.
                    byte[] OemBytes = filebytes.Skip(filebytes.Count - Convert.ToInt32(strlen) - strlen.Length - 1).Take(Convert.ToInt32(strlen)).ToArray();
                    // If the payload does not deserialize to a DataSet, the as cast leaves ds
                    // null; any exception in this branch is swallowed with the same result.
                    ds = SerializeBinary.DeSerialize(OemBytes) as DataSet;
                }
                catch (Exception)
                {
                }
            }
        }

        public static string Product
        {
            get
            {
                return GetValue("Product", "星云K9-ERP管理软件9.0");
            }
        }

        public static string Company
        {
            get
            {
                return GetValue("Company", "示例星云信息技术有限公司");
            }
        }

        public static string Website
        {
            get
            {
                return GetValue("Website", "http://www.erpvendor.example");
            }
        }

        public static string Tel
        {
            get
            {
                return GetValue("Tel", "000-00000000");
            }
        }

        public static string Address
        {
            get
            {
                return GetValue("Address", "");
            }
        }

        public static string Title
        {
            get
            {
                return GetValue("Title", "星云K9-ERP管理软件9.0-");
            }
        }

        public static string Copyright
        {
            get
            {
                return GetValue("Copyright", "示例星云信息技术有限公司");
            }
        }

        public static string ClientShortcut
        {
            get
            {
                return GetValue("ClientShortcut", "星云K9 客户端");
            }
        }

        public static string POSShortcut
        {
            get
            {
                return GetValue("POSShortcut", "星云K9 POS");
            }
        }
        /// <summary>
        /// posIconData and clientIconData cache decoded icons; a null result, meaning no value is
        /// configured, is not cached, so it is looked up again on the next read.
        /// </summary>
        static byte[] posIconData;
        public static byte[] ClientIconImage
        {
            get
            {
                if (clientIconData == null)
                {
                    clientIconData = GetImageData(GetValue("ClientIconImage", ""));
                }
                return clientIconData;
            }
        }
        static byte[] clientIconData;
        public static byte[] POSIconImage
        {
            get
            {
                if (posIconData==null)
                {
                    posIconData = GetImageData(GetValue("POSIconImage", ""));
                }
                return posIconData; 
            }
        }

        public static byte[] SetupIconImage
        {
            get
            {
                // Unlike the two icon properties, this and the remaining images are decoded again
                // on every read and return a new array each time.
                return GetImageData(GetValue("SetupIconImage", ""));
            }
        }

        public static byte[] SplashScreenImage
        {
            get
            {
                return GetImageData(GetValue("SplashScreenImage", ""));
            }
        }

        public static byte[] ClientLoginLogoImage
        {
            get
            {
                return GetImageData(GetValue("ClientLoginLogoImage", ""));
            }
        }

        public static byte[] POSLoginLogoImage
        {
            get
            {
                return GetImageData(GetValue("POSLoginLogoImage", ""));
            }
        }
        #region 私有方法

        private static string GetValue(string key, string defaultValue)
        {
            // Each check guards the next index: a missing DataSet, table, row or column falls back
            // to defaultValue, and a present column returns the row's value as text.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Columns.Contains(key))
            {
                return ds.Tables[0].Rows[0][key].ToString();
            }
            return defaultValue;
        }

        private static byte[] GetImageData(string base64Str)
        {
            // Blank or whitespace input yields null rather than an empty array; non-blank text
            // that is not valid base64 makes Convert.FromBase64String throw FormatException to the
            // caller.
            if (!string.IsNullOrWhiteSpace(base64Str))
            {
                return Convert.FromBase64String(base64Str);
            }
            return null;
        }
        #endregion
    }
}
