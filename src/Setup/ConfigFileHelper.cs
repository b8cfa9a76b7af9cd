/*
 * Writes a default application configuration file only when none exists, so an existing file is
 * left untouched. The written content makes the default proxy use default credentials, declares
 * the .NET Framework 4.0 runtime and disables FIPS policy enforcement.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace TaldeLix.Setup
{
    public static class ConfigFileHelper
    {
        public static void CreateConfigFile(string fileName)
        {
            if (String.IsNullOrWhiteSpace(fileName))
            {
                // A null, empty or whitespace name falls back to the running executable's path
                // with ".config" appended.
                fileName = Application.ExecutablePath + ".config";
            }

            if (!File.Exists(fileName))
            {
                // 确保目标文件夹存在
                TaldeLix.Infrastructure.Utility.GZip.CreateDirectory(fileName);

                File.WriteAllText(fileName,
                                            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<configuration>\r\n" +
                                            "  <system.net>\r\n    <defaultProxy useDefaultCredentials=\"true\"/>\r\n  </system.net>\r\n" +
                                            "<startup>\r\n  <supportedRuntime version=\"v4.0\" sku=\".NETFramework,Version=v4.0\"/>\r\n</startup>\r\n" +
                                            "  <runtime>\r\n    <enforceFIPSPolicy enabled=\"false\"/>\r\n  </runtime>\r\n</configuration>\r\n");
            }
        }
    }
}
