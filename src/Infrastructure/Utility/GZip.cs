using System.IO;
using System.IO.Compression;

namespace TaldeLix.Infrastructure.Utility
{
    /// <summary>
    /// GZip压缩与Zip解压
    /// </summary>
    public static class GZip
    {
        /// <summary>
        /// 压缩
        /// </summary>
        public static byte[] CompressBytes(byte[] data)
        {
            using (MemoryStream ms = CompressBytesToMemoryStream(data))
            {
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 压缩，返回内存流
        /// </summary>
        public static MemoryStream CompressBytesToMemoryStream(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                gzip.Write(data, 0, data.Length);
            }
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// 解压
        /// </summary>
        public static byte[] DecompressBytes(byte[] data)
        {
            using (MemoryStream ms = DecompressBytesToMemoryStream(data))
            {
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 解压，返回内存流
        /// </summary>
        public static MemoryStream DecompressBytesToMemoryStream(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                gzip.CopyTo(ms);
            }
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// 创建文件所在的文件夹
        /// </summary>
        /// <param name="path">文件路径</param>
        public static void CreateDirectory(string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// 将folder下的Zip文件解压到targetFolder，覆盖已有文件
        /// </summary>
        public static void Decompress(string folder, string targetFolder, string zipFileName)
        {
            using (ZipArchive archive = ZipFile.OpenRead(folder + zipFileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(targetFolder, entry.FullName);
                    CreateDirectory(target);
                    if (entry.Name != "")
                    {
                        entry.ExtractToFile(target, true);
                    }
                }
            }
        }
    }
}
