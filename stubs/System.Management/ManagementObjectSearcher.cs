// 替代实现（stand-in）：Linux 上没有 WMI。此文件代替框架 System.Management 中程序用到的
// ManagementObjectSearcher，只回答程序发出的两种查询
// “SELECT * FROM Win32_Process WHERE ProcessId=n” 与 “SELECT * FROM Win32_Service WHERE ProcessId=n”，
// 数据取自本机的 /proc、/etc/init.d、/run、/etc/rc2.d 与 /etc/passwd。
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// 执行 WQL 查询
    /// </summary>
    public class ManagementObjectSearcher
    {
        #region 私有变量声明
        private SelectQuery hQuery = null;
        private static readonly Regex QueryPattern = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s+WHERE\s+ProcessId\s*=\s*(\d+)\s*$", RegexOptions.IgnoreCase);
        #endregion

        public ManagementObjectSearcher(SelectQuery query)
        {
            hQuery = query;
        }

        #region 方法
        /// <summary>
        /// 执行查询，返回符合条件的对象
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match match = QueryPattern.Match(hQuery.QueryString);
            if (!match.Success)
            {
                // Only the two query forms matched above are answered here, and any other query
                // string throws NotSupportedException, whereas System.Management hands any WQL
                // query on to WMI.
                throw new NotSupportedException("不支持的查询: " + hQuery.QueryString);
            }
            int processId = Int32.Parse(match.Groups[2].Value);
            List<ManagementObject> objects = new List<ManagementObject>();
            // 进程在读取途中退出时，/proc 下的文件随之消失，此时视为没有对象
            try
            {
                if (Directory.Exists("/proc/" + processId))
                {
                    switch (match.Groups[1].Value.ToLowerInvariant())
                    {
                        case "win32_process": objects.Add(GetWin32Process(processId)); break;
                        case "win32_service": objects.AddRange(GetWin32Services(processId)); break;
                        // A class other than Win32_Process or Win32_Service also throws
                        // NotSupportedException here, where WMI would look up the named class.
                        default: throw new NotSupportedException("不支持的类: " + match.Groups[1].Value);
                    }
                }
            }
            catch (IOException)
            {
                objects.Clear();
            }
            return new ManagementObjectCollection(objects);
        }

        /// <summary>
        /// Win32_Process：命令行、页面错误与 I/O 计数
        /// </summary>
        private static ManagementObject GetWin32Process(int processId)
        {
            ManagementObject process = new ManagementObject();
            process["CommandLine"] = ReadCommandLine(processId);
            // /proc/n/stat 中进程名（括号内）之后的第 8 与第 10 个字段为 minflt 与 majflt
            string stat = File.ReadAllText("/proc/" + processId + "/stat");
            string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
            process["PageFaults"] = unchecked((uint)(UInt64.Parse(fields[7]) + UInt64.Parse(fields[9])));
            Dictionary<string, ulong> io = new Dictionary<string, ulong>();
            try
            {
                foreach (string line in File.ReadAllLines("/proc/" + processId + "/io"))
                {
                    string[] pair = line.Split(':');
                    io[pair[0].Trim()] = UInt64.Parse(pair[1].Trim());
                }
            }
            catch (UnauthorizedAccessException) { }//无权读取其他用户进程的 I/O 计数
            process["ReadOperationCount"] = CounterOrNull(io, "syscr");
            process["ReadTransferCount"] = CounterOrNull(io, "rchar");
            process["WriteOperationCount"] = CounterOrNull(io, "syscw");
            process["WriteTransferCount"] = CounterOrNull(io, "wchar");
            // Linux 不统计读写以外的 I/O
            process["OtherOperationCount"] = 0UL;
            process["OtherTransferCount"] = 0UL;
            return process;
        }

        /// <summary>
        /// Win32_Service：由该进程运行的 SysV 服务（/etc/init.d/name 且 /run/name.pid 记录该进程）
        /// </summary>
        private static List<ManagementObject> GetWin32Services(int processId)
        {
            List<ManagementObject> services = new List<ManagementObject>();
            if (!Directory.Exists("/etc/init.d")) return services;
            foreach (string script in Directory.GetFiles("/etc/init.d"))
            {
                string name = Path.GetFileName(script);
                string pidFile = "/run/" + name + ".pid";
                int pid;
                if (!File.Exists(pidFile) || !Int32.TryParse(File.ReadAllText(pidFile).Trim(), out pid) || pid != processId) continue;
                Dictionary<string, string> header = ReadLsbHeader(script);
                ManagementObject service = new ManagementObject();
                service["DisplayName"] = header.ContainsKey("Short-Description") ? header["Short-Description"] : name;
                service["Description"] = header.ContainsKey("Description") ? header["Description"] : null;
                // ServiceType and State are fixed strings here, while WMI reports each service's
                // own type and current state.
                service["ServiceType"] = "Own Process";
                service["State"] = "Running";
                service["StartMode"] = HasStartLink(name) ? "Auto" : "Manual";
                service["StartName"] = ReadUserName(processId);
                service["PathName"] = ReadCommandLine(processId);
                services.Add(service);
            }
            return services;
        }

        /// <summary>
        /// 以空格连接的参数；内核线程等没有命令行的进程为 null
        /// </summary>
        private static string ReadCommandLine(int processId)
        {
            string cmdline = File.ReadAllText("/proc/" + processId + "/cmdline").TrimEnd('\0');
            return cmdline.Length == 0 ? null : cmdline.Replace('\0', ' ');
        }

        private static object CounterOrNull(Dictionary<string, ulong> io, string key)
        {
            return io.ContainsKey(key) ? (object)io[key] : null;
        }

        /// <summary>
        /// 读取 LSB 头（### BEGIN INIT INFO 至 ### END INIT INFO）中的字段；
        /// 以“#”加制表符或两个以上空格开头的行续接上一字段
        /// </summary>
        private static Dictionary<string, string> ReadLsbHeader(string script)
        {
            Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            bool inHeader = false;
            string lastKey = null;
            foreach (string line in File.ReadAllLines(script))
            {
                if (line.StartsWith("### BEGIN INIT INFO")) { inHeader = true; continue; }
                if (line.StartsWith("### END INIT INFO")) break;
                if (!inHeader || !line.StartsWith("#")) continue;
                if ((line.StartsWith("#\t") || line.StartsWith("#  ")) && lastKey != null)
                {
                    header[lastKey] += " " + line.Substring(1).Trim();
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon < 0) continue;
                lastKey = line.Substring(1, colon - 1).Trim();
                header[lastKey] = line.Substring(colon + 1).Trim();
            }
            return header;
        }

        /// <summary>
        /// 运行级别 2 有 S??name 链接即为自动启动
        /// </summary>
        private static bool HasStartLink(string name)
        {
            if (!Directory.Exists("/etc/rc2.d")) return false;
            foreach (string entry in Directory.GetFileSystemEntries("/etc/rc2.d"))
            {
                string link = Path.GetFileName(entry);
                if (link.Length == name.Length + 3 && link[0] == 'S' && link.EndsWith(name, StringComparison.Ordinal)) return true;
            }
            return false;
        }

        /// <summary>
        /// 进程的实际用户（/proc/n/status 的 Uid），经 /etc/passwd 换成用户名
        /// </summary>
        private static string ReadUserName(int processId)
        {
            string uid = null;
            foreach (string line in File.ReadAllLines("/proc/" + processId + "/status"))
            {
                if (line.StartsWith("Uid:"))
                {
                    uid = line.Substring(4).Trim().Split('\t')[0];
                    break;
                }
            }
            if (File.Exists("/etc/passwd"))
            {
                foreach (string line in File.ReadAllLines("/etc/passwd"))
                {
                    string[] fields = line.Split(':');
                    if (fields.Length > 2 && fields[2] == uid) return fields[0];
                }
            }
            return uid;
        }
        #endregion
    }
}
