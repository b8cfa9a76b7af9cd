/*
 * Collects machine-level information for the application: a hashed machine code built from disk,
 * network-adapter or CPU identifiers, process lookups, the first IPv4 address, registry reads and
 * writes, and setting the local clock. GetMachineCode drives the identifier helpers. It reads a
 * number through ExistsCloudFile to choose one source, or tries the sources in a fixed order when
 * that number is not positive. It then hashes the result with FileHelper.GetStringMD5 and caches
 * it in a static field for later calls. Hardware data comes from WMI queries, from NetBIOS calls
 * through NETAPI32 using the interop structs declared first, and from the native
 * TaldeLix.DiskSerial.dll.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Management;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TaldeLix.Infrastructure.Utility
{
    public class SystemInfo
    {
        #region 定义API参数

        /// <summary>
        /// Sequential layout of the NetBIOS adapter status block that an NCBASTAT call fills.
        /// GetMacAddress reads only the six adapter_address bytes, but every field must stay in
        /// place so that the marshaled size and offsets are correct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct ADAPTER_STATUS
        {
            /// <summary>
            /// An inline six-byte array, so the fields after it line up with the native layout.
            /// </summary>
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] adapter_address;

            public byte rev_major;
            public byte reserved0;
            public byte adapter_type;

            public byte rev_minor;
            public ushort duration;
            public ushort frmr_recv;
            public ushort frmr_xmit;

            public ushort iframe_recv_err;

            public ushort xmit_aborts;
            public uint xmit_success;
            public uint recv_success;


            public ushort iframe_xmit_err;

            public ushort recv_buff_unavail;
            public ushort t1_timeouts;
            public ushort ti_timeouts;
            public uint reserved1;
            public ushort free_ncbs;
            public ushort max_cfg_ncbs;
            public ushort max_ncbs;
            public ushort xmit_buf_unavail;
            public ushort max_dgram_size;
            public ushort pending_sess;
            public ushort max_cfg_sess;
            public ushort max_sess;
            public ushort max_sess_pkt_size;
            public ushort name_count;
        }
        /// <summary>
        /// One name-table entry of the status reply. It is used only for its size when the NCBASTAT
        /// buffer is sized.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct NAME_BUFFER
        {
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = (int) NCBCONST.NCBNAMSZ)]
            public byte[] name;

            public byte name_num;
            public byte name_flags;
        }
        /// <summary>
        /// Pairs the adapter status with its name table. It is never marshaled as a whole here;
        /// GetMacAddress only uses its adapt field as a holder.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        public struct ASTAT
        {
            public ADAPTER_STATUS adapt;

            [MarshalAs (UnmanagedType.ByValArray, SizeConst = (int) NCBCONST.NUM_NAMEBUF)]
            public NAME_BUFFER[] NameBuff;
        }
        /// <summary>
        /// Mixes NetBIOS command codes, the success return code and array sizes. The values are
        /// cast to byte, char or int wherever they are used.
        /// </summary>
        public enum NCBCONST
        {
            /// <summary>
            /// Fixes the length of every NetBIOS name array in these structs.
            /// </summary>
            NCBNAMSZ      = 16,
            MAX_LANA      = 254,
            /// <summary>
            /// NCBENUM lists the LANA numbers, NCBRESET resets a LANA, and NCBASTAT requests
            /// adapter status. Netbios return codes are compared against NRC_GOODRET.
            /// </summary>
            NCBENUM       = 0x37,
            NRC_GOODRET   = 0x00,
            NCBRESET      = 0x32,
            NCBASTAT      = 0x33,
            /// <summary>
            /// Number of name entries the status buffer leaves room for.
            /// </summary>
            NUM_NAMEBUF   = 30,
        };
        /// <summary>
        /// Control block passed by reference to Netbios. ncb_command selects the operation, and
        /// ncb_buffer with ncb_length describes the unmanaged memory that the call fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct NCB
        {
            public byte ncb_command;
            public byte ncb_retcode;
            public byte ncb_lsn;
            public byte ncb_num;
            /// <summary>
            /// Must point to unmanaged memory of at least ncb_length bytes. GetMacAddress allocates
            /// it with AllocHGlobal before each call that needs it and frees it afterwards.
            /// </summary>
            public IntPtr ncb_buffer;
            public ushort ncb_length;
            /// <summary>
            /// A ByValArray field has to be allocated at exactly 16 bytes before marshaling, which
            /// GetMacAddress does for ncb_callname.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (short)NCBCONST.NCBNAMSZ)]
            public byte[] ncb_callname; //16 
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (short)NCBCONST.NCBNAMSZ)]
            public byte[] ncb_name;     //16 
            public byte ncb_rto;
            public byte ncb_sto;
            public IntPtr ncb_post;
            public byte ncb_lana_num;
            public byte ncb_cmd_cplt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] ncb_reserve;
            public IntPtr ncb_event;
        }
        /// <summary>
        /// Result of NCBENUM: length gives how many entries at the start of lana are valid LANA
        /// numbers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct LANA_ENUM
        {
            public byte length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (short)NCBCONST.MAX_LANA)]
            public byte[] lana;
        }
        //<description>此结构用来存储硬盘信息</description>
        [StructLayout(LayoutKind.Sequential)]
        public struct DiskInfo
        {
            //<field name="SerialNumber">硬盘序列号</field>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string SerialNumber;
            //<field name="ModelNumber">硬盘模式号</field>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string ModelNumber;
            //<field name="FirmwareRev">硬盘固件修订版本</field>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string FirmwareRev;
            //<field name="InterfaceType">硬盘接口类型,ATA1~ATA6,IDE,EIDE,Serial ATA</field>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string InterfaceType;
            //<field name="MediaType">介质类型描述</field>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string MediaType;
            //<field name="BufferSize">缓冲区大小,单位(Mbyte)</field>
            public int BufferSize;
            //<field name="Cylinders">柱面数</field>
            public int Cylinders;
            //<field name="Heads">磁头数</field>
            public int Heads;
            //<field name="Sectors">总扇区数</field>
            public int Sectors;
            //<field name="SectorsPerTrack">每磁道扇区数</field>
            public int SectorsPerTrack;
            //<field name="BytesPerSector">每扇区字节数</field>
            public int BytesPerSector;
            /// <summary>
            /// 用给定的硬盘信息初始化结构
            /// </summary>
            /// <param name="SerialNumber">硬盘序列号</param>
            /// <param name="ModelNumber">硬盘模式号</param>
            /// <param name="InterfaceType">硬盘接口类型,ATA1~ATA6,IDE,EIDE,Serial ATA</param>
            /// <param name="MediaType">介质类型描述</param>
            /// <param name="BufferSize">缓冲区大小,单位(Mbyte)</param>
            /// <param name="Cylinders">柱面数</param>
            /// <param name="Heads">磁头数</param>
            /// <param name="Sectors">总扇区数</param>
            /// <param name="BytesPerSector">每扇区字节数</param>
            public DiskInfo(string SerialNumber,string ModelNumber,string FirmwareRev,string InterfaceType,string MediaType,int BufferSize,int Cylinders,int Heads,int Sectors,int SectorsPerTrack,int BytesPerSector)
            {
                this.SerialNumber=SerialNumber;
                this.ModelNumber=ModelNumber;
                this.FirmwareRev=FirmwareRev;
                this.InterfaceType=InterfaceType;
                this.MediaType=MediaType;
                this.BufferSize=BufferSize;
                this.Cylinders=Cylinders;
                this.Heads=Heads;
                this.Sectors=Sectors;
                this.SectorsPerTrack=SectorsPerTrack;
                this.BytesPerSector=BytesPerSector;
            }
        }
        //<description>获取硬盘信息类</description>
        public class HDiskInfo
        {
            //<description>设置授权码</description>
            //<arg name="RegCode">授权码 </arg>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="SetLicenseKey")]
            public static extern void SetLicenseKey(string RegCode);


            //<description>取动态库版本</description>
            //<returns>返回动态库版本号</returns>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetDllVer")]
            public static extern String GetDllVer();


            //<description>取硬盘数量</description>
            //<returns>返回硬盘数量</returns>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetDriveCount")]
            public static extern int GetDriveCount();
            
            //<description>取硬盘盘符</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetDriveLetter")]
            public static extern string GetDriveLetter(int DriveIndex);
            
            //<description>取硬盘总容量</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetDriveSize")]
            public static extern string GetDriveSize(int DriveIndex);


            //<description>获得硬盘所有信息</description>
            //<returns>成功listbox.items.count的信息有几条</returns>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetDriveInfo")]
            public static extern int GetDriveInfo(int DriveIndex,ref SystemInfo.DiskInfo DiskInfo);


            //<description>取硬盘序列号</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetSerialNumber")]
            public static extern  string GetSerialNumber(int DriveIndex);
            
            //<description>取硬盘模式号</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetModelNumber")]
            public static extern String GetModelNumber(int DriveIndex);

            //<description>取硬盘固件版本</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetFirmwareRev")]
            public static extern String GetFirmwareRev(int DriveIndex);

            //<description>取硬盘接口类型</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetInterfaceType")]
            public static extern String GetInterfaceType(int DriveIndex);

            //<description>取硬盘介质描述,固定硬盘或可移动硬盘</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetMediaType")]
            public static extern String GetMediaType(int DriveIndex);


            //<description>取缓冲区大小</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetBufferSize")]
            public static extern int GetBufferSize(int DriveIndex);


            //<description>取硬盘参数</description>
            //<description>取硬盘柱面数</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetCylinders")]
            public static extern int GetCylinders(int DriveIndex);
            //<description>取硬盘磁盘数</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetHeads")]
            public static extern int GetHeads(int DriveIndex);
            //<description>取硬盘总扇区数</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetSectors")]
            public static extern int GetSectors(int DriveIndex);
            //<description>取硬盘每磁道扇区数</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetSectorsPerTrack")]
            public static extern int GetSectorsPerTrack(int DriveIndex);
            //<description>取硬盘扇区字节数</description>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetBytesPerSector")]
            public static extern int GetBytesPerSector(int DriveIndex);

            /// <summary>
            /// 获取磁盘卷标序列号
            /// </summary>
            /// <param name="DriveLetter">盘符</param>
            /// <returns></returns>
            [DllImport("TaldeLix.DiskSerial.dll",EntryPoint="GetDiskVolumeNumber")]
            public static extern string GetDiskVolumeNumber(string DriveLetter);
        }
        /// <summary>
        /// Holds the raw NetBIOS entry point used by GetMacAddress.
        /// </summary>
        public class Win32API
        {
            /// <summary>
            /// Returns the command's return code. It is declared as char, so callers compare it
            /// with NRC_GOODRET cast to char.
            /// </summary>
            [DllImport("NETAPI32.DLL")]
            public static extern char Netbios(ref NCB ncb);
        }
        #endregion

        #region 获取机器码
        /// <summary>
        /// Field order matches the Win32 SYSTEMTIME structure expected by SetLocalTime, which
        /// receives it by reference.
        /// </summary>
        public struct SystemTime
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMiliseconds;
        }
        /// <summary>  
        /// 设置系统时间类  
        /// </summary>  
        public static class SetLocalDateTime
        {
            /// <summary>
            /// Returns false when the system refuses the change.
            /// </summary>
            [DllImport("Kernel32.dll")]
            public static extern bool SetLocalTime(ref SystemTime sysTime);  //调用系统命名空间，设置时间  
            /// <summary>  
            /// 设置系统时间  
            /// </summary>  
            /// <param name="timestr">时间格式"1990-09-07 15:00:00"</param>  
            /// <returns></returns>  
            public static bool SetLocalTimeByStr(string timestr)  //设置时间  
            {
                // Stays false unless SetLocalTime reports success.
                bool flag = false;
                SystemTime sysTime =new SystemTime();
                // Parses with the current culture. Because this line sits outside the try,
                // malformed text throws FormatException to the caller instead of returning false.
                DateTime dt = Convert.ToDateTime(timestr);     //给时间变量赋值  
                // wDayOfWeek and wMiliseconds are never set, so they stay 0.
                sysTime.wYear = Convert.ToUInt16(dt.Year);
                sysTime.wMonth = Convert.ToUInt16(dt.Month);
                sysTime.wDay = Convert.ToUInt16(dt.Day);
                sysTime.wHour = Convert.ToUInt16(dt.Hour);
                sysTime.wMinute = Convert.ToUInt16(dt.Minute);
                sysTime.wSecond = Convert.ToUInt16(dt.Second);
                try
                {
                    flag = SetLocalTime(ref sysTime);
                    if (flag)
                    {
                        //成功，可做后续操作（如写入）  

                    }
                }
                catch (Exception ex)
                {
                }
                // Exceptions from the native call are swallowed and leave the result false.
                return flag;
            }
        }

        /// <summary>
        /// Cache shared by every GetMachineCode call in the process. It stays empty until the first
        /// call computes a code.
        /// </summary>
        private static string MACHINE_CODE;
        /// <summary>
        /// 获取存储文件类型值
        /// </summary>
        /// <returns></returns>
        public static int ExistsCloudFile()
        {
            // Outcomes: -1 when no file exists or reading fails; 0 when the file is read but its
            // text is empty or not a number; otherwise the parsed integer.
            int result = -1;
            string sFileContent = string.Empty;   //文件内容
            //上级目录
            var parentPath = Application.StartupPath.Substring(0, Application.StartupPath.LastIndexOf(Path.DirectorySeparatorChar)) + "\\cloud.kb";
            var path = parentPath;
            if (!File.Exists(parentPath))
            {
                path = Application.StartupPath + "\\cloud.kb";
            }

            if (File.Exists(path))
            {
                
                try
                {
                    using (FileStream fsSource = File.OpenRead(path))      //打开文件流
                    {
                        byte[] bytes = new byte[1024];    //创建缓冲区
                        UTF8Encoding tUTF8 = new UTF8Encoding(true);   //使用UTF8编码,e.g: xml头文件
                        while (fsSource.Read(bytes, 0, bytes.Length) > 0) //遍历循环读取文件
                        {
                            // Each 1024-byte block read is decoded as UTF-8 and appended to the
                            // text.
                            sFileContent += tUTF8.GetString(bytes);       //转化文件内容为字符串
                        }
                    }
                    result = 0;
                }
                catch
                {
                    result=-1;
                }
            }

            if (!string.IsNullOrEmpty(sFileContent))
            {
                try
                {
                    // For example, file text "5" gives 5, which selects source 5 in
                    // GetMachineCode.
                    result = Convert.ToInt32(sFileContent);
                }
                catch
                {
                    // Text that is not a number becomes 0, which sends GetMachineCode down its
                    // fixed fallback order.
                    result = 0;
                }
            }
            return result;
        }
        /// <summary>
        /// 获取机器码
        /// </summary>
        /// <returns></returns>
        public static string GetMachineCode()
        { 
            // Returns the cached code, so the hardware is queried and the result logged only on
            // the first successful call.
            if(!string.IsNullOrWhiteSpace (MACHINE_CODE))
            {
                return MACHINE_CODE;
            }
            //程序目录
            string path = Application.StartupPath + "\\TaldeLix.DiskSerial.dll";
            //判断文件是否存在
            bool isExists = File.Exists(path);

            string sLog = "";
            string sCode = string.Empty;
            // The value from ExistsCloudFile selects the identifier source: values above 0 pick
            // one source, while 0 or -1 lead to the fallback chain.
            int sFileContent = ExistsCloudFile();       //文件内容
            if (sFileContent > 0)
            {
                // Only the first digit counts: 52 becomes "52" and then 5. Single digits are kept
                // as they are.
                if (sFileContent.ToString().Length >= 2)
                {
                    sFileContent = Convert.ToInt16(sFileContent.ToString().Substring(0, 1));
                }
                // Source 5 is replaced by source 6 when the DLL file is absent or the process is
                // 64-bit.
                if (sFileContent == 5 && (!isExists || Environment.Is64BitProcess))
                {
                    sFileContent = 6;
                }
                sCode = string.Empty;
                // Sources are 1 for the first WMI disk serial, 2 for the first IP-enabled adapter
                // MAC, 3 for the CPU id, 4 for the NetBIOS MAC, 5 for the native DLL serial of
                // drive 0, and 6 for the serial of the lowest-numbered physical drive.
                if (sFileContent == 1)
                {
                    sCode = GetDiskIndex(false);
                    sLog = "1:" + sCode;
                }
                if (sFileContent == 2)
                {
                    sCode = GetFirstNetMac();
                    sLog = "2:" + sCode;
                }
                if (sFileContent == 3)
                {
                    sCode = GetCpuID();
                    sLog = "3:" + sCode;
                }
                if (sFileContent == 4)
                {
                    sCode = GetMacAddress();
                    sLog = "4:" + sCode;
                }
                if (sFileContent == 5)
                {
                    sCode = HDiskInfo.GetSerialNumber(0);
                    sLog = "5:" + sCode;
                }
                if (sFileContent == 6)
                {
                    sCode = sCode = GetDiskIndex(true);
                    sLog = "6:" + sCode;
                }
                // Only the hash is cached and returned. Changing the source or its raw formatting
                // therefore changes the machine code.
                sCode = FileHelper.GetStringMD5(sCode);
                MACHINE_CODE = sCode;
                if (!string.IsNullOrEmpty(sLog))
                {
                    // The log keeps the source number and the raw value before hashing.
                    SysLog.WriteLocalLog (string.Format("取系统机器码：{0}", sLog));
                }
                return sCode;
            }
            else
            {
                // Each later source is tried only when everything before it returned an empty
                // string. The log string gathers every source that was attempted.
                string sDiskNO = GetDiskIndex(false);
                if (!string.IsNullOrEmpty(sDiskNO))
                {
                    sLog = sLog + "1:" + sDiskNO;
                }
                //未发现硬盘信息
                if (string.IsNullOrEmpty(sDiskNO))
                {
                    sDiskNO = GetFirstNetMac();
                    sLog = sLog + "2:" + sDiskNO;
                }
                if (string.IsNullOrEmpty(sDiskNO))
                {
                    sDiskNO = GetCpuID();
                    sLog = sLog + "3:" + sDiskNO;
                }
                if (string.IsNullOrEmpty(sDiskNO))
                {
                    sDiskNO = GetMacAddress();
                    sLog = sLog + "4:" + sDiskNO;
                }
                // The hash is taken even when every source came back empty.
                sDiskNO = FileHelper.GetStringMD5(sDiskNO);
                if (!string.IsNullOrEmpty(sLog))
                {
                    SysLog.WriteLocalLog(string.Format("取系统机器码：{0}", sLog));
                }
                MACHINE_CODE = sDiskNO;
                return sDiskNO;
            }
        }

        /// <summary>
        /// 获取物理硬盘编号
        /// </summary>
        /// <returns></returns>
        public static string GetDiskIndex(bool tryGetFirst)
        {
            // Holds the last serial read. It is also what the method returns when no
            // drive-numbered entries were collected.
            string devDesc = "";    // 设备序列号
            int devLabel = 0;
            // Maps the drive number taken from each Tag to that drive's serial.
            Dictionary<int, string> dkv = new Dictionary<int, string>();
            try
            {
                ManagementObjectSearcher cmdText = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

                if (cmdText != null)
                {
                    // Runs at most two passes: the numbered pass when tryGetFirst is true, and
                    // then, if that pass collected nothing, a plain pass that takes the first
                    // serial.
                    while (true)
                    {
                        foreach (ManagementObject mo in cmdText.Get())
                        {
                            if (mo != null)
                            {
                                if (tryGetFirst)
                                {
                                    try
                                    {
                                        // Touching the properties inside a try lets objects that
                                        // lack them be skipped instead of aborting the query.
                                        var o = mo["SerialNumber"];
                                        var o1 = mo["Tag"];
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                    if (mo["SerialNumber"] != DBNull.Value)
                                    {
                                        devDesc = mo["SerialNumber"].ToString().Trim();
                                        if (mo["Tag"] != DBNull.Value)
                                        {
                                            try
                                            {
                                                // Uses the last character of Tag as the drive
                                                // number: a Tag ending in PHYSICALDRIVE1 gives 1. A
                                                // non-digit character, or a duplicate number
                                                // rejected by Add, skips that drive.
                                                devLabel = Convert.ToInt32 (mo["Tag"].ToString().Trim().Substring(mo["Tag"].ToString().Trim().Length - 1, 1));
                                                dkv.Add(devLabel, devDesc);
                                            }
                                            catch 
                                            {

                                            }
                                        }
                                        
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        var o = mo["SerialNumber"];
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                    if (mo["SerialNumber"] != DBNull.Value)
                                    {
                                        devDesc = mo["SerialNumber"].ToString().Trim();
                                        // Stops at the first usable serial. This break leaves only
                                        // the foreach; the check below ends the while.
                                        break;
                                    }
                                }
                            }
                        }
                        if (!tryGetFirst)
                        {
                            break;
                        }
                        if (dkv.Count > 0)
                        {
                            break;
                        }
                        // Second pass: fall back to taking the first serial found.
                        tryGetFirst = false;
                    }

                    if (dkv.Count > 0)
                    {
                        // The lowest drive number wins: with entries 1 to B and 0 to A, the result
                        // is A.
                        devDesc = dkv[dkv.Min(m => m.Key)];
                    }
                }
            }
            catch
            {
            }
            // Empty when no serial was found. Any exception is swallowed and leaves whatever value
            // was set before it.
            return devDesc;
        }
        /// <summary>
        /// 获取第一张网卡的MAC地址
        /// </summary>
        /// <returns></returns>
        public static string GetFirstNetMac()
        {
            //获取第一张网卡的MAC地址
            string MacString = "";
            try
            {
                ManagementClass cimobject2 = new ManagementClass("Win32_NetworkAdapterConfiguration");
                System.Management.ManagementObjectCollection moc2 = cimobject2.GetInstances();
                foreach (ManagementObject mo in moc2)
                {
                    try
                    {
                        var o = mo["IPEnabled"];
                        var o1 = mo["MacAddress"];
                    }
                    catch
                    {
                        continue;
                    }
                    // Takes the first adapter configuration with IP enabled. The cast requires
                    // IPEnabled to be a boolean.
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        // The returned value starts with a space, and that space becomes part of
                        // the hashed machine code for source 2.
                        MacString = " " + mo["MacAddress"].ToString();
                        break;
                    }
                }
            }
            catch
            { }
            return MacString;
        }
        public static string GetCpuID()
        {
            try
            {
                //GetCpuID
                ManagementClass mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc1 = mc.GetInstances();
                string strCpuID = null;
                foreach (ManagementObject mo in moc1)
                {
                    // Uses only the first processor instance. The result is null when there are
                    // none and empty when the query throws.
                    strCpuID = mo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
                return strCpuID;
            }
            catch
            {
                return "";
            }
        }
        public static string GetMacAddress()
        {
            //获取网卡硬件地址        
            string mac = "";
            
            try
            {
                NCB Ncb = new NCB();
                Ncb.ncb_callname = new byte[(int)NCBCONST.NCBNAMSZ];
                // First call, NCBENUM, fills a LANA_ENUM with the adapter numbers.
                Ncb.ncb_command = (byte)NCBCONST.NCBENUM;
                
                int cb = Marshal.SizeOf(typeof(LANA_ENUM));
                Ncb.ncb_buffer = Marshal.AllocHGlobal(cb);
                Ncb.ncb_length = (ushort)cb;
                char retcode = Win32API.Netbios(ref Ncb);
                // The structure is copied out before the buffer is freed. It is discarded if the
                // call did not return success.
                LANA_ENUM lenum = (LANA_ENUM)Marshal.PtrToStructure(Ncb.ncb_buffer, typeof(LANA_ENUM));
                Marshal.FreeHGlobal(Ncb.ncb_buffer);
                if (retcode != (char)NCBCONST.NRC_GOODRET)
                    return "";
                ASTAT adapter = new ASTAT();
                // For each listed LANA, a reset comes first and then an adapter status request. A
                // failed reset ends the method with an empty string.
                for (int count = 0; count < lenum.length; count++)
                {

                    Ncb.ncb_command = (byte)NCBCONST.NCBRESET;
                    Ncb.ncb_lana_num = lenum.lana[count];
                    retcode = Win32API.Netbios(ref Ncb);
                    if (retcode != (char)NCBCONST.NRC_GOODRET)
                        return "";
                    Ncb.ncb_command = (byte)NCBCONST.NCBASTAT;
                    Ncb.ncb_lana_num = lenum.lana[count];
                    Ncb.ncb_callname[0] = 0x2A;
                    // Room for the status block plus the 30 name entries that NCBASTAT can return.
                    cb = Marshal.SizeOf(typeof(ADAPTER_STATUS)) + Marshal.SizeOf(typeof(NAME_BUFFER)) * (int)NCBCONST.NUM_NAMEBUF;
                    Ncb.ncb_buffer = Marshal.AllocHGlobal(cb);
                    Ncb.ncb_length = (ushort)cb;
                    retcode = Win32API.Netbios(ref Ncb);
                    adapter.adapt = (ADAPTER_STATUS)Marshal.PtrToStructure(Ncb.ncb_buffer, typeof(ADAPTER_STATUS));
                    Marshal.FreeHGlobal(Ncb.ncb_buffer);
                    if (retcode == (char)NCBCONST.NRC_GOODRET)
                    {
                        if (count > 0)
                            mac += ":";
                        // Each byte is formatted in hex with width 2, so 0x0A gives " A". The
                        // final Replace turns that into "0A".
                        mac = String.Format("{0,2:X}{1,2:X}{2,2:X}{3,2:X}{4,2:X}{5,2:X}",
                            adapter.adapt.adapter_address[0],
                            adapter.adapt.adapter_address[1],
                            adapter.adapt.adapter_address[2],
                            adapter.adapt.adapter_address[3],
                            adapter.adapt.adapter_address[4],
                            adapter.adapt.adapter_address[5]
                            );
                    }
                }
            }
            catch
            { }
            // Replaces the padding spaces with zeros, so every byte shows two hex digits.
            return mac.Replace(' ', '0');
        }
        #endregion

        #region 进程操作
        /// <summary>
        /// Exact, case-sensitive match against ProcessName, which has no .exe extension, for
        /// example notepad.
        /// </summary>
        public static bool FindProcess(string processname)
        {
            var processes = Process.GetProcesses();
            foreach (var process in processes)
            {
                if (process.ProcessName == processname)
                {
                    return true;
                }
            }
            return false;
        }
        public static int GetProcessId()
        {
            return Process.GetCurrentProcess().Id;
        }
        #endregion

        /// <summary>
        /// 第一个局域网IP
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIP()
        {
            string ip = "";
            var Addr = Dns.GetHostAddresses(Dns.GetHostName()).Where(ip1 =>ip1.AddressFamily ==System.Net.Sockets.AddressFamily.InterNetwork&&ip1.ToString ()!="127.0.0.1").ToArray();
            if(Addr.Length>0)
            {
                ip = Addr[0].ToString();
            }
            return ip;
        }

        #region 注册表操作
        /// <summary>
        /// Writes sValue under sSubKey inside key path sKey and returns an empty string, or reads
        /// that value and returns it as a string. On a read, sValue is the default when the key or
        /// value is absent.
        /// </summary>
        public static string RegReadWrite(bool isWrite, RegistryKey reg, string sKey, string sSubKey, string sValue, RegistryValueKind regKind = RegistryValueKind.ExpandString)
        {
            RegistryKey AutoRunKey;
            if (isWrite)
            {
                AutoRunKey = reg.OpenSubKey(sKey, true);
                if (AutoRunKey == null)
                {
                    // A missing path is built one level at a time. For Software\A\B it opens or
                    // creates Software, then Software\A, then Software\A\B.
                    string[] keylist = sKey.Split('\\');
                    string tKey = string.Empty;
                    RegistryKey AutoRunSubKey = null;
                    foreach (string keyItem in keylist)
                    {
                        tKey += keyItem;
                        AutoRunKey = reg.OpenSubKey(tKey, true);
                        if (AutoRunKey == null)
                        {
                            //创建键（从根键起，第一级也能创建）
                            reg.CreateSubKey(tKey, RegistryKeyPermissionCheck.ReadWriteSubTree).Close();
                            AutoRunKey = reg.OpenSubKey(tKey, true);
                        }
                        // Closes the previous level once the next one is open, so only the deepest
                        // key stays open afterwards.
                        if (AutoRunSubKey != null)
                        {
                            AutoRunSubKey.Close();
                        }
                        AutoRunSubKey = AutoRunKey;

                        tKey = tKey + "\\";
                    }
                }
                // Written either to the key opened directly at the start or to the deepest level
                // created above.
                AutoRunKey.SetValue(sSubKey, sValue, regKind);
                AutoRunKey.Close();
                return "";
            }
            AutoRunKey = reg.OpenSubKey(sKey, false);
            if (AutoRunKey == null)
            {
                // A missing key yields the default, converted to a string.
                return Nullstr(sValue);
            }
            using (AutoRunKey)
            {
                // GetValue returns sValue when the value name does not exist, and Nullstr turns a
                // null result into an empty string.
                return Nullstr(AutoRunKey.GetValue(sSubKey, sValue, RegistryValueOptions.None));
            }
        }

        /// <summary>
        /// Returns null when the key does not exist, and otherwise the value names of that key.
        /// </summary>
        public static string[] GetRegValueNames(RegistryKey reg, string sKey)
        {
            RegistryKey AutoRunKey = reg.OpenSubKey(sKey, false);
            if (AutoRunKey == null)
            {
                return null;
            }
            using (AutoRunKey)
            {
                return AutoRunKey.GetValueNames();
            }
        }
        #endregion


        /// <summary>
        /// Gives an empty string for null and ToString for anything else.
        /// </summary>
        public static string Nullstr(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return obj.ToString();
        }
    }
}
