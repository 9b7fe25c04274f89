/*
 * Helpers for the main window. It saves and restores a two-column filter list in FilterLog.dat
 * beside the executable, writes a plain-text report on every running process, and logs off or
 * shuts down Windows through Win32 calls. The filter methods read and fill the ListView given
 * through MainlvFilter, which must be set before either is called. The report walks
 * Process.GetProcesses and writes, for each process, its times, memory counters, main-module file
 * details and a suspicion rating that counts blank version fields. ShutdownManager enables the
 * shutdown privilege on the current process token before asking Windows to exit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;

namespace ProcessManager
{
    class MainModule {
        #region 私有变量声明
        private ListView hlvFilter = null;
        #endregion
        #region 公共属性设置
        /// <summary>
        /// ListView of filter rows shared with the caller. LoadFilterLog appends rows to it and
        /// SaveFilterLog writes its first two columns.
        /// </summary>
        public ListView MainlvFilter {
            get { return hlvFilter; }
            set { hlvFilter = value; }
        }
        #endregion
        #region 方法
        /// <summary>
        /// 从文件加载过滤器
        /// </summary>
        public void LoadFilterLog() {
            // The file sits beside the executable. If it is missing, nothing happens and the list
            // keeps its current rows; rows read from the file are appended, not swapped in.
            string fileName = Application.StartupPath + @"\FilterLog.dat";
            if (File.Exists(fileName)) {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs, Encoding.UTF8);
                List<string> lFilter = new List<string>();
                // An IOException while reading is swallowed, so rows already added stay. The
                // finally block closes the reader, which also closes the underlying FileStream.
                try {
                    string line;
                    while ((line = sr.ReadLine()) != null) {
                        lFilter.Add(line);
                    }
                    foreach (string item in lFilter) {
                        // Lines without a ';' are skipped. For "a;b;c", Split gives "a", "b" and
                        // "c", so the row gets "a" and "b" and the rest is dropped.
                        if (item.IndexOf(';') < 0) continue;
                        hlvFilter.BeginUpdate();
                        ListViewItem lvi = new ListViewItem(item.Split(';')[0]);
                        lvi.SubItems.Add(item.Split(';')[1]);
                        hlvFilter.Items.Add(lvi);
                        hlvFilter.EndUpdate();
                    }
                } catch (IOException) {
                } finally {
                    sr.Close();
                }
            }
        }
        /// <summary>
        /// 保存过滤器
        /// </summary>
        public void SaveFilterLog() {
            // FileMode.Create truncates any existing file, so the file holds exactly the current
            // rows. An empty list leaves an empty file.
            FileStream fs = new FileStream(Application.StartupPath + @"\FilterLog.dat", FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
            List<string> lFilter = new List<string>();
            foreach (ListViewItem lvi in hlvFilter.Items) {
                // Each row becomes "col0;col1", the form LoadFilterLog splits. Every row needs a
                // second column, since SubItems[1] is read unconditionally.
                lFilter.Add(lvi.SubItems[0].Text + ";" + lvi.SubItems[1].Text);
            }
            foreach (string item in lFilter) {
                sw.WriteLine(item);
            }
            sw.Flush();
            sw.Close();
        }
        /// <summary>
        /// 导出进程信息
        /// </summary>
        /// <param name="strFileName"></param>
        public void SaveProcessesInfo(string strFileName) {
            // Creates or overwrites the report. StreamWriter without an encoding argument writes
            // UTF-8.
            FileStream fs = new FileStream(strFileName, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            // The count in the header comes from this snapshot, so it includes processes whose
            // entries are later cut short.
            Process[] pProcesses = Process.GetProcesses();
            sw.WriteLine("进程数:" + pProcesses.Length.ToString());
            sw.WriteLine();
            sw.WriteLine();
            foreach (Process pProcess in pProcesses) {
                // An InvalidOperationException, such as from a process that exits during the
                // report, abandons the rest of that process's entry. Lines already written for it
                // stay in the file.
                try {
                    sw.WriteLine("映像名称:" + pProcess.ProcessName);
                    sw.WriteLine();
                    sw.WriteLine("PID:" + pProcess.Id.ToString());
                    sw.WriteLine();
                    try {
                        // Formatted as days.hh:mm:ss.fff, so 1 hour 2 minutes 3.004 seconds gives
                        // 00.01:02:03.004. A Win32Exception, for example when access to another
                        // process is denied, is written as N/A.
                        string strTotalProcessorTime = pProcess.TotalProcessorTime.Days.ToString("00") + "." +
                                            pProcess.TotalProcessorTime.Hours.ToString("00") + ":" +
                                            pProcess.TotalProcessorTime.Minutes.ToString("00") + ":" +
                                            pProcess.TotalProcessorTime.Seconds.ToString("00") + "." +
                                            pProcess.TotalProcessorTime.Milliseconds.ToString("000");
                        sw.WriteLine("CPU 时间:" + strTotalProcessorTime);
                    } catch (System.ComponentModel.Win32Exception) {
                        sw.WriteLine("CPU 时间:N/A");
                    }
                    sw.WriteLine();
                    // Counters are bytes divided by 1024 with integer division, then grouped with
                    // thousands separators. For example, 5,242,880 bytes becomes 5120 and prints
                    // "5,120 K".
                    long dWorkingSet64 = pProcess.WorkingSet64 / 1024;
                    sw.WriteLine("内存使用:" + dWorkingSet64.ToString("###,##0") + " K");
                    sw.WriteLine();
                    long dVirtualMemorySize64 = pProcess.VirtualMemorySize64 / 1024;
                    sw.WriteLine("虚拟内存大小:" + dVirtualMemorySize64.ToString("###,##0") + " K");
                    sw.WriteLine();
                    long dPrivateMemorySize64 = pProcess.PrivateMemorySize64 / 1024;
                    sw.WriteLine("专用字节:" + dPrivateMemorySize64.ToString("###,##0") + " K");
                    sw.WriteLine();
                    long dPagedSystemMemorySize64 = pProcess.PagedSystemMemorySize64 / 1024;
                    sw.WriteLine("页面缓冲池:" + dPagedSystemMemorySize64.ToString("###,##0") + " K");
                    sw.WriteLine();
                    long dNonpagedSystemMemorySize64 = pProcess.NonpagedSystemMemorySize64 / 1024;
                    sw.WriteLine("非页面缓冲池:" + dNonpagedSystemMemorySize64.ToString("###,##0") + " K");
                    sw.WriteLine();
                    try {
                        // Start time is written as HH:mm:ss yyyy/MM/dd using the local time that
                        // StartTime returns.
                        string strStartTime = pProcess.StartTime.Hour.ToString("00") + ":" +
                                                pProcess.StartTime.Minute.ToString("00") + ":" +
                                                pProcess.StartTime.Second.ToString("00") + " " +
                                                pProcess.StartTime.Year.ToString("0000") + "/" +
                                                pProcess.StartTime.Month.ToString("00") + "/" +
                                                pProcess.StartTime.Day.ToString("00");
                        sw.WriteLine("启动时间:" + strStartTime);
                    } catch (System.ComponentModel.Win32Exception) {
                        sw.WriteLine("启动时间:N/A");
                    }
                    sw.WriteLine();
                    try {
                        // A Win32Exception from reading MainModule, or a FileNotFoundException
                        // from the file lookups, jumps to the block that writes N/A for every file
                        // field.
                        string strPath = pProcess.MainModule.FileName;
                        string strMainModuleFileName = null;
                        // A leading \??\ prefix is stripped so the file APIs get an ordinary path:
                        // \??\C:\x.exe becomes C:\x.exe.
                        if (strPath.Substring(0, 4) == @"\??\") {
                            strMainModuleFileName = strPath.Substring(4, strPath.Length - 4);
                        } else {
                            strMainModuleFileName = strPath;
                        }
                        // Counts how many of description, company and version are null or blank,
                        // from 0 to 3. A null value is counted through the NullReferenceException
                        // that Trim throws on it.
                        int nSuspicious = 0;
                        FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(strMainModuleFileName);
                        sw.WriteLine("描述:" + myFileVersionInfo.FileDescription);
                        try {
                            if (myFileVersionInfo.FileDescription.Trim() == string.Empty) nSuspicious++;
                        } catch (System.NullReferenceException) {
                            nSuspicious++;
                        }
                        sw.WriteLine();
                        sw.WriteLine("开发商:" + myFileVersionInfo.CompanyName);
                        try {
                            if (myFileVersionInfo.CompanyName.Trim() == string.Empty) nSuspicious++;
                        } catch (System.NullReferenceException) {
                            nSuspicious++;
                        }
                        sw.WriteLine();
                        sw.WriteLine("版本:" + myFileVersionInfo.FileVersion);
                        try {
                            if (myFileVersionInfo.FileVersion.Trim() == string.Empty) nSuspicious++;
                        } catch (System.NullReferenceException) {
                            nSuspicious++;
                        }
                        sw.WriteLine();
                        // Size is rounded down to whole kilobytes, so a 1,500 byte file shows as 1
                        // K.
                        FileInfo fsTemp = new FileInfo(strMainModuleFileName);
                        long dFileSize = fsTemp.Length / 1024;
                        sw.WriteLine("大小:" + dFileSize.ToString("###,##0") + " K");
                        sw.WriteLine();
                        sw.WriteLine("创建时间:" + fsTemp.CreationTime.Hour.ToString("00") + ":" +
                            fsTemp.CreationTime.Minute.ToString("00") + ":" +
                            fsTemp.CreationTime.Second.ToString("00") + " " +
                            fsTemp.CreationTime.Year.ToString("0000") + "/" +
                            fsTemp.CreationTime.Month.ToString("00") + "/" +
                            fsTemp.CreationTime.Day.ToString("00"));
                        sw.WriteLine();
                        sw.WriteLine("修改时间:" + fsTemp.LastWriteTime.Hour.ToString("00") + ":" +
                            fsTemp.LastWriteTime.Minute.ToString("00") + ":" +
                            fsTemp.LastWriteTime.Second.ToString("00") + " " +
                            fsTemp.LastWriteTime.Year.ToString("0000") + "/" +
                            fsTemp.LastWriteTime.Month.ToString("00") + "/" +
                            fsTemp.LastWriteTime.Day.ToString("00"));
                        sw.WriteLine();
                        // The count maps to filled stars: one, two or three blank fields give that
                        // many. A count of 0 falls to the default, which has no filled stars.
                        switch (nSuspicious) {
                            case 1:
                                sw.WriteLine("可疑程度:★☆☆☆☆");
                                break;
                            case 2:
                                sw.WriteLine("可疑程度:★★☆☆☆");
                                break;
                            case 3:
                                sw.WriteLine("可疑程度:★★★☆☆");
                                break;
                            default:
                                sw.WriteLine("可疑程度:☆☆☆☆☆");
                                break;
                        }
                        sw.WriteLine();
                        try {
                            // The command line is read from WMI's Win32_Process, matched on
                            // ProcessId. A null CommandLine makes ToString throw and is written as
                            // N/A. A query that finds no object writes no command-line line at
                            // all.
                            ManagementObjectSearcher mos = new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_Process WHERE ProcessId=" + pProcess.Id.ToString()));
                            foreach (ManagementObject mo in mos.Get()) {
                                try {
                                    sw.WriteLine("命令行:" + mo["CommandLine"].ToString());
                                } catch (System.NullReferenceException) {
                                    sw.WriteLine("命令行:N/A");
                                }
                            }
                        } catch (System.InvalidOperationException) {
                            sw.WriteLine("命令行:N/A");
                        }
                        sw.WriteLine();
                        // The target path is the file name recorded in the version info, which is
                        // the path after the \??\ prefix was stripped.
                        sw.WriteLine("目标路径:" + myFileVersionInfo.FileName);
                        sw.WriteLine();
                        sw.WriteLine();
                    } catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException) {
                        // The fallback writes every remaining file field as N/A and an empty
                        // suspicion rating.
                        sw.WriteLine("描述:N/A");
                        sw.WriteLine();
                        sw.WriteLine("开发商:N/A");
                        sw.WriteLine();
                        sw.WriteLine("版本:N/A");
                        sw.WriteLine();
                        sw.WriteLine("大小:N/A");
                        sw.WriteLine();
                        sw.WriteLine("创建时间:N/A");
                        sw.WriteLine();
                        sw.WriteLine("修改时间:N/A");
                        sw.WriteLine();
                        sw.WriteLine("可疑程度:☆☆☆☆☆");
                        sw.WriteLine();
                        sw.WriteLine("命令行:N/A");
                        sw.WriteLine();
                        sw.WriteLine("目标路径:N/A");
                        sw.WriteLine();
                        sw.WriteLine();
                    }
                } catch (System.InvalidOperationException) {
                    continue;
                }
            }
            // The footer follows all entries. Flush and Close then write out and release the file.
            sw.WriteLine();
            sw.WriteLine("版权所有 (C) 2007 示例软件。保留所有权力。");
            sw.WriteLine("Copyright (C) 2007 SAMPLE SOFT.All Rights Reserved.");
            sw.Flush();
            sw.Close();
        }
        /// <summary>
        /// 注销或关机
        /// </summary>
        /// <param name="Flags"></param>
        public void ShutdownManager(EWXFlags Flags) {
            // The steps run in order: open the current process token with adjust and query rights,
            // look up the shutdown privilege's LUID, enable it on the token, then call
            // ExitWindowsEx with the given flags.
            TokPrivLuid tp;
            IntPtr hproc = GetCurrentProcess();
            IntPtr htok = IntPtr.Zero;
            OpenProcessToken(hproc, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok);
            // One LUID-and-attribute pair with Count = 1 describes a single privilege. Luid starts
            // at 0 and is filled in by LookupPrivilegeValue.
            tp.Count = 1;
            tp.Luid = 0;
            tp.Attr = SE_PRIVILEGE_ENABLED;
            LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tp.Luid);
            AdjustTokenPrivileges(htok, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);
            // Flags may be combined; EWX_SHUTDOWN | EWX_FORCE passes 0x5.
            ExitWindowsEx(Flags, 0);
        }
    #endregion
        #region 导入Win32 API
        /// <summary>
        /// Passed straight to ExitWindowsEx as its flags argument. EWX_FORCE is a bit to OR with
        /// one of the other values.
        /// </summary>
        public enum EWXFlags : int {
            EWX_LOGOFF = 0x00000000,
            EWX_SHUTDOWN = 0x00000001,
            EWX_REBOOT = 0x00000002,
            EWX_FORCE = 0x00000004
        }
        /// <summary>
        /// Pack = 1 lays Count, Luid and Attr back to back in 16 bytes (4 + 8 + 4). Default packing
        /// would move Luid to offset 8 and make the struct 24 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TokPrivLuid {
            public int Count;
            public long Luid;
            public int Attr;
        }
        private const int SE_PRIVILEGE_ENABLED = 0x00000002;
        /// <summary>
        /// OR'd with TOKEN_ADJUST_PRIVILEGES, these give an access mask of 0x28 for
        /// OpenProcessToken.
        /// </summary>
        private const int TOKEN_QUERY = 0x00000008;
        private const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern IntPtr GetCurrentProcess();
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern long OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern long LookupPrivilegeValue(string host, string name, ref long pluid);
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern long AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPrivLuid newst, int len, IntPtr prev, IntPtr relen);
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern long ExitWindowsEx(EWXFlags Flags, int rea);
        #endregion
    }
}
