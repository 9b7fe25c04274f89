/*
 * Fills and refreshes the WinForms views of a process manager: a process table, and, for the
 * process selected in that table, its file details, counters, modules, threads, services and main
 * window. Every view except the file list and the services has a first-fill method that appends
 * rows and an update method that edits cells in place, adds rows for new items and, for processes,
 * modules and threads, drops rows for gone ones. Each method that works on one process finds it
 * again by parsing the PID text in column 1 of the table's first selected row. All methods share
 * one set of scratch fields, plus the controls and NotifyIcon handed in through the properties,
 * which must be set before a method that uses them runs. Process data comes from
 * System.Diagnostics, file data from FileVersionInfo and FileInfo, and the I/O counters, command
 * line and service list from WMI queries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.IO;
using ProcessManager.Properties;

namespace ProcessManager
{
    /// <summary>
    /// Keeps no result of its own: each method reads live process, file or WMI data and writes it
    /// straight into the controls it was given. Because the scratch fields below are shared, a call
    /// overwrites whatever the previous call left in them, so no method can rely on a field value
    /// set elsewhere.
    /// </summary>
    class GetInfo
    {
        #region 公开变量
        /// <summary>
        /// Process table. Column 0 is the name, 1 the PID, 2 the CPU time, 3 to 7 the memory
        /// figures in K, 8 the start time and 9 the star rating. The PID text in column 1 is the
        /// key that every other method uses to look the process up again.
        /// </summary>
        private ListView hlvProcesses = null;
        /// <summary>
        /// Only GetProcessFile writes here, and it only appends, so the nine lines it adds sit at
        /// the end of whatever the list already holds.
        /// </summary>
        private ListBox hlbpFile = null;
        /// <summary>
        /// Rows by position as GetProcessInfo adds them: 0 handle, 1 handle count, 2 module count,
        /// 3 thread count, 4 base priority, 5 session ID, 6 user time, 7 kernel time, 8 to 10 peak
        /// memory, 11 and 12 max and min working set, 13 to 19 the WMI counters.
        /// GetProcessInfoUpdate indexes these same positions.
        /// </summary>
        private ListView hlvpInfo = null;
        /// <summary>
        /// Module rows: 0 name, 1 base address, 2 entry point, 3 size in memory, 4 to 6
        /// description, company and version, 7 file size, 8 and 9 creation and write times, 10
        /// rating, and 11 the module path exactly as the process reports it, which the update uses
        /// as the key.
        /// </summary>
        private ListView hlvpModulesInfo = null;
        /// <summary>
        /// Thread rows: 0 thread ID (the key), 1 start address, 2 base and 3 current priority, 4 to
        /// 6 total, user and kernel time, 7 state text, 8 start time.
        /// </summary>
        private ListView hlvpThreadsInfo = null;
        /// <summary>
        /// Filled only by GetProcessService, one row per service whose WMI ProcessId matches the
        /// selected PID.
        /// </summary>
        private ListView hlvpService = null;
        /// <summary>
        /// Holds at most one row per call, describing the process's main window; the update clears
        /// it when the process has no main window.
        /// </summary>
        private ListView hlvpWindowInfo = null;
        /// <summary>
        /// Keys are PID strings, the same strings passed as ImageKey when a process row is built,
        /// which is how a row finds its icon.
        /// </summary>
        private ImageList hpImageList = new ImageList();//用于记录进程图标的ImageList
        /// <summary>
        /// Keys are module paths with any leading "\??\" removed, so modules sharing a file share
        /// one entry.
        /// </summary>
        private ImageList hpmImageList = new ImageList();//用于记录模块图标的ImageList
        /// <summary>
        /// Each key is a PID, and that PID's entry is the one service icon shown on all of the
        /// process's service rows.
        /// </summary>
        private ImageList hpsImageList = new ImageList();//用于记录服务图标的ImageList
        /// <summary>
        /// Keyed by PID like the process list; the single window row uses the key of its own
        /// process.
        /// </summary>
        private ImageList hpwImageList = new ImageList();//用于记录窗口图标的ImageList
        /// <summary>
        /// Used only by GetProcessesInfoUpdate to announce processes that appeared or ended since
        /// the last refresh.
        /// </summary>
        private NotifyIcon hMainNotifyIcon = null;//用于显示任务提示的NotifyIcon
        #region 公开属性
        /// <summary>
        /// 存储主窗口lvProcesses的ListView变量
        /// </summary>
        public ListView MainlvProcesses
        {
            // Starts null and every method reads it, so it has to be assigned before any call.
            get { return hlvProcesses; }
            set { hlvProcesses = value; }
        }
        /// <summary>
        /// 存储主窗口lbpFile的ListBox变量
        /// </summary>
        public ListBox MainlbpFile
        {
            // Needed only by GetProcessFile.
            get { return hlbpFile; }
            set { hlbpFile = value; }
        }
        /// <summary>
        /// 存储主窗口lvpInfo的ListView变量
        /// </summary>
        public ListView MainlvpInfo
        {
            // GetProcessInfo fills it and GetProcessInfoUpdate rewrites its rows by index.
            get { return hlvpInfo; }
            set { hlvpInfo = value; }
        }
        /// <summary>
        /// 存储主窗口lvpModulesInfo的ListView变量
        /// </summary>
        public ListView MainlvpModulesInfo
        {
            // Read by both module methods.
            get { return hlvpModulesInfo; }
            set { hlvpModulesInfo = value; }
        }
        /// <summary>
        /// 存储主窗口lvpThreadsInfo的ListView变量
        /// </summary>
        public ListView MainlvpThreadsInfo
        {
            // Read by both thread methods.
            get { return hlvpThreadsInfo; }
            set { hlvpThreadsInfo = value; }
        }
        /// <summary>
        /// 存储主窗口lvpService的ListView变量
        /// </summary>
        public ListView MainlvpService
        {
            // Read only by GetProcessService.
            get { return hlvpService; }
            set { hlvpService = value; }
        }
        /// <summary>
        /// 存储主窗口lvpWindowInfo的ListView变量
        /// </summary>
        public ListView MainlvpWindowInfo
        {
            // Read by both window methods.
            get { return hlvpWindowInfo; }
            set { hlvpWindowInfo = value; }
        }
        /// <summary>
        /// 存储主窗口lvProcesses图标信息的ImageList变量
        /// </summary>
        public ImageList pImageList
        {
            // Getter only: the list is created with the instance and cannot be swapped, so icons
            // added by the methods always land in this same object.
            get { return hpImageList; }
        }
        /// <summary>
        /// 存储主窗口lvpModulesInfo图标信息的ImageList变量
        /// </summary>
        public ImageList pmImageList
        {
            get { return hpmImageList; }
        }
        /// <summary>
        /// 存储主窗口lvpService图标信息的ImageList变量
        /// </summary>
        public ImageList psImageList
        {
            get { return hpsImageList; }
        }
        /// <summary>
        /// 存储主窗口lvpWindowInfo图标信息的ImageList变量
        /// </summary>
        public ImageList pwImageList
        {
            get { return hpwImageList; }
        }
        /// <summary>
        /// 存储主窗口MainNotifyIcon的NotifyIcon变量
        /// </summary>
        public NotifyIcon MainNotifyIcon
        {
            // Setter must run before GetProcessesInfoUpdate detects a start or exit, since that is
            // where ShowBalloonTip is called on it.
            get { return hMainNotifyIcon; }
            set { hMainNotifyIcon = value; }
        }
        #endregion
        #region 非首次更新
        /// <summary>
        /// 获取进程性能列表信息非首次更新
        /// </summary>
        public void GetProcessesInfoUpdate()
        {
            // First pass: refresh each existing row through its PID. A PID that no longer names a
            // running process makes GetProcessById throw ArgumentException, which lands in the
            // catch that announces the exit and drops the row.
            if (hlvProcesses.Items.Count != 0)
            {
                foreach (ListViewItem foundListViewItem in hlvProcesses.Items)
                {
                    try//获取指定进程
                    {
                        // The PID text was written by whichever method built the row, so it always
                        // parses unless a cell was edited elsewhere.
                        MainProcess = Process.GetProcessById(Int32.Parse(foundListViewItem.SubItems[1].Text));
                        try
                        {
                            try
                            {
                                // TimeSpan parts are padded and joined as
                                // days.hours:minutes:seconds.milliseconds; 1 h 2 min 3.045 s of
                                // CPU time becomes "00.01:02:03.045".
                                hTotalTime = MainProcess.TotalProcessorTime.Days.ToString("00") + "." + MainProcess.TotalProcessorTime.Hours.ToString("00") + ":" + MainProcess.TotalProcessorTime.Minutes.ToString("00") + ":" + MainProcess.TotalProcessorTime.Seconds.ToString("00") + "." + MainProcess.TotalProcessorTime.Milliseconds.ToString("000");//进程占用CPU时间
                                // The cell is written only when its text differs, so an unchanged
                                // value is not reassigned on every refresh; the memory columns
                                // below follow the same pattern.
                                if (foundListViewItem.SubItems[2].Text != hTotalTime)
                                {
                                    foundListViewItem.SubItems[2].Text = hTotalTime;
                                }
                            }
                            catch (System.ComponentModel.Win32Exception)
                            {
                                // When CPU time cannot be read, the cell shows N/A and the memory
                                // columns are still refreshed because they sit outside this inner
                                // try.
                                foundListViewItem.SubItems[2].Text = "N/A";
                            }
                            // Bytes are divided by 1024 with integer truncation and shown with
                            // thousands separators: 5,000,000 bytes gives 4882, written as "4,882
                            // K"; a zero value prints as "0 K".
                            hWorkingSet = MainProcess.WorkingSet64 / 1024;//内存使用字节
                            if (foundListViewItem.SubItems[3].Text != hWorkingSet.ToString("###,##0") + " K")
                            {
                                foundListViewItem.SubItems[3].Text = hWorkingSet.ToString("###,##0") + " K";
                            }
                            hVirtualMemorySize = MainProcess.VirtualMemorySize64 / 1024;//虚拟内存大小
                            if (foundListViewItem.SubItems[4].Text != hVirtualMemorySize.ToString("###,##0") + " K")
                            {
                                foundListViewItem.SubItems[4].Text = hVirtualMemorySize.ToString("###,##0") + " K";
                            }
                            hPrivateMemorySize = MainProcess.PrivateMemorySize64 / 1024;//内存专用字节
                            if (foundListViewItem.SubItems[5].Text != hPrivateMemorySize.ToString("###,##0") + " K")
                            {
                                foundListViewItem.SubItems[5].Text = hPrivateMemorySize.ToString("###,##0") + " K";
                            }
                            hPagedSystemMemorySize = MainProcess.PagedSystemMemorySize64 / 1024;//分页池内存
                            if (foundListViewItem.SubItems[6].Text != hPagedSystemMemorySize.ToString("###,##0") + " K")
                            {
                                foundListViewItem.SubItems[6].Text = hPagedSystemMemorySize.ToString("###,##0") + " K";
                            }
                            hNonpagedSystemMemorySize = MainProcess.NonpagedSystemMemorySize64 / 1024;//非分页池内存
                            if (foundListViewItem.SubItems[7].Text != hNonpagedSystemMemorySize.ToString("###,##0") + " K")
                            {
                                foundListViewItem.SubItems[7].Text = hNonpagedSystemMemorySize.ToString("###,##0") + " K";
                            }
                        }
                        catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
                    }
                    catch (ArgumentException)//任务退出
                    {
                        // The tip text comes from the row's own cells because the process can no
                        // longer be queried; it shows for 3000 ms.
                        this.hMainNotifyIcon.ShowBalloonTip(3000, "退出任务", "映像名称: " + foundListViewItem.SubItems[0].Text + "；\nPID: " + foundListViewItem.SubItems[1].Text + "。", ToolTipIcon.Info);
                        // The icon goes too, so a new process that reuses the PID gets its own.
                        hpImageList.Images.RemoveByKey(foundListViewItem.SubItems[1].Text);
                        foundListViewItem.Remove();
                    }
                }
            }
            // Second pass runs only when there are fewer rows than live processes. Exits have
            // already been removed, so with 50 rows, one exit and one new start, the table drops
            // to 49 rows against 50 processes and the new one gets added.
            if(hlvProcesses.Items.Count < Process.GetProcesses().Length)//任务添加
            {
                // PIDs of the rows left after the first pass; any live process not in this list is
                // new.
                lvList = new List<string>();
                foreach (ListViewItem foundListViewItem in hlvProcesses.Items)
                {
                    lvList.Add(foundListViewItem.SubItems[1].Text);
                }
                // A fresh snapshot, so a process that started between the count check and this
                // loop is still picked up.
                foreach (Process process in Process.GetProcesses())
                {
                    try
                    {
                        // Contains is a linear scan of the PID strings, done once per live
                        // process.
                        if (lvList.Contains(process.Id.ToString()) == false)//原lvProcesses中无该进程
                        {
                            // Reset for each new process before the three version checks below are
                            // counted.
                            VLevel = 0;//默认可信级别
                            try
                            {
                                hPath = process.MainModule.FileName;
                                // Strips the native "\??\" prefix so the path can be opened as a
                                // normal file path: "\??\C:\Tools\app.exe" becomes
                                // "C:\Tools\app.exe"; other paths are used as they are.
                                if (hPath.Substring(0, 4) == @"\??\")
                                {
                                    hFileName = hPath.Substring(4, hPath.Length - 4);
                                }
                                else
                                {
                                    hFileName = hPath;
                                }
                                hIcon = System.Drawing.Icon.ExtractAssociatedIcon(hFileName);
                                MainFileVersionInfo = FileVersionInfo.GetVersionInfo(hFileName);//进程可执行文件的版本信息
                                // Each of description, company and version adds one to VLevel when
                                // it is null (the NullReferenceException from Trim) or blank.
                                // Description present, company null and version "" give 2, an
                                // orange row with two stars.
                                try { if (MainFileVersionInfo.FileDescription.Trim() == string.Empty) { VLevel++; } }//进程定义信息
                                catch (NullReferenceException) { VLevel++; }
                                try { if (MainFileVersionInfo.CompanyName.Trim() == string.Empty) { VLevel++; } }//进程开发商
                                catch (NullReferenceException) { VLevel++; }
                                try { if (MainFileVersionInfo.FileVersion.Trim() == string.Empty) { VLevel++; } }//进程版本信息
                                catch (NullReferenceException) { VLevel++; }
                            }
                            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException) { hIcon = SystemIcons.Application; }//32位任务没有权限读取64位进程
                            // When MainModule, the icon or the version read throws, hIcon is the
                            // generic application icon and VLevel is still 0, since all of those
                            // calls come before the three checks; such a process gets the lowest
                            // rating.
                            hpImageList.Images.Add(process.Id.ToString(), hIcon);
                            // The second argument is the image key, the PID string just added to
                            // hpImageList.
                            NewlvItem = new ListViewItem(process.ProcessName, process.Id.ToString());//进程名称，进程PID
                            NewlvItem.SubItems.Add(process.Id.ToString());//进程PID
                            try
                            {
                                // Same days.hours:minutes:seconds.milliseconds layout as in the
                                // first pass, so new rows and refreshed rows compare equal when
                                // unchanged.
                                hTotalTime = process.TotalProcessorTime.Days.ToString("00") + "." + process.TotalProcessorTime.Hours.ToString("00") + ":" + process.TotalProcessorTime.Minutes.ToString("00") + ":" + process.TotalProcessorTime.Seconds.ToString("00") + "." + process.TotalProcessorTime.Milliseconds.ToString("000");//进程占用CPU时间
                                NewlvItem.SubItems.Add(hTotalTime);
                            }
                            catch(System.ComponentModel.Win32Exception) { NewlvItem.SubItems.Add("N/A"); }
                            hWorkingSet = process.WorkingSet64 / 1024;//内存使用字节
                            NewlvItem.SubItems.Add(hWorkingSet.ToString("###,##0") + " K");
                            hVirtualMemorySize = process.VirtualMemorySize64 / 1024;//虚拟内存大小
                            NewlvItem.SubItems.Add(hVirtualMemorySize.ToString("###,##0") + " K");
                            hPrivateMemorySize = process.PrivateMemorySize64 / 1024;//内存专用字节
                            NewlvItem.SubItems.Add(hPrivateMemorySize.ToString("###,##0") + " K");
                            hPagedSystemMemorySize = process.PagedSystemMemorySize64 / 1024;//分页池内存
                            NewlvItem.SubItems.Add(hPagedSystemMemorySize.ToString("###,##0") + " K");
                            hNonpagedSystemMemorySize = process.NonpagedSystemMemorySize64 / 1024;//非分页池内存
                            NewlvItem.SubItems.Add(hNonpagedSystemMemorySize.ToString("###,##0") + " K");
                            try
                            {
                                // Start time is written as 24-hour hh:mm:ss followed by
                                // yyyy/MM/dd; a process whose start time cannot be read gets N/A.
                                hStartTime = process.StartTime.Hour.ToString("00") + ":" + process.StartTime.Minute.ToString("00") + ":" + process.StartTime.Second.ToString("00") + " " + process.StartTime.Year.ToString("0000") + "/" + process.StartTime.Month.ToString("00") + "/" + process.StartTime.Day.ToString("00");//进程启动时间
                                NewlvItem.SubItems.Add(hStartTime);
                            }
                            catch (System.ComponentModel.Win32Exception) { NewlvItem.SubItems.Add("N/A"); }
                            // Maps the missing-field count to a color and a star string; zero goes
                            // to the default case, a lime row with five empty stars. Red and
                            // dark-red rows also switch the text to white.
                            switch (VLevel)//显示安全级别
                            {
                                case 1: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Yellow); NewlvItem.SubItems.Add("★☆☆☆☆"); break;
                                case 2: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Orange); NewlvItem.SubItems.Add("★★☆☆☆"); break;
                                case 3: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.OrangeRed); NewlvItem.SubItems.Add("★★★☆☆"); break;
                                case 4: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red); NewlvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White); NewlvItem.SubItems.Add("★★★★☆"); break;
                                case 5: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.DarkRed); NewlvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White); NewlvItem.SubItems.Add("★★★★★"); break;
                                default: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Lime); NewlvItem.SubItems.Add("☆☆☆☆☆"); break;
                            }
                            // BeginUpdate/EndUpdate enclose one item only, so the list repaints
                            // once for each new process. Nothing between them can throw.
                            hlvProcesses.BeginUpdate();
                            hlvProcesses.Items.Add(NewlvItem);//创建新进程项
                            hlvProcesses.EndUpdate();
                            // Announced after the row is added, so the tip and the new row appear
                            // together.
                            this.hMainNotifyIcon.ShowBalloonTip(3000, "新建任务", "映像名称: " + process.ProcessName + "；\nPID: " + process.Id.ToString() + "。", ToolTipIcon.Info);
                        }
                    }
                    catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
                }
            }
        }
        /// <summary>
        /// 获取指定进程相关细节信息非首次更新
        /// </summary>
        public void GetProcessInfoUpdate()
        {
            // Rows are rewritten by index, so nothing happens until GetProcessInfo has filled the
            // view.
            if (hlvpInfo.Items.Count != 0)
            {
                try//获取指定进程
                {
                    // With nothing selected, SelectedItems[0] throws ArgumentOutOfRangeException,
                    // a subclass of ArgumentException, so it ends in the same silent outer catch
                    // as an exited process.
                    MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                    try
                    {
                        try
                        {
                            // Row indices here match the order in which GetProcessInfo adds rows;
                            // reordering those additions means changing every index in this
                            // method.
                            if (hlvpInfo.Items[0].Text != ("句柄:" + MainProcess.Handle.ToString()))
                            {
                                hlvpInfo.Items[0].Text = "句柄:" + MainProcess.Handle.ToString();
                            }
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                            hlvpInfo.Items[0].Text = "句柄:N/A";
                        }
                        // HandleCount sits outside any Win32Exception catch; a failure here falls
                        // through to the InvalidOperationException catch or escapes the method.
                        if (hlvpInfo.Items[1].Text != ("句柄数:" + MainProcess.HandleCount.ToString()))
                        {
                            hlvpInfo.Items[1].Text = "句柄数:" + MainProcess.HandleCount.ToString();
                        }
                        try
                        {
                            // Reading Modules can raise Win32Exception when the module list cannot
                            // be read; the row then shows N/A.
                            if (hlvpInfo.Items[2].Text != ("模块数:" + MainProcess.Modules.Count.ToString()))
                            {
                                hlvpInfo.Items[2].Text = "模块数:" + MainProcess.Modules.Count.ToString();
                            }
                        } 
                        catch (System.ComponentModel.Win32Exception)
                        {
                            hlvpInfo.Items[2].Text = "模块数:N/A";
                        }
                        if (hlvpInfo.Items[3].Text != ("线程数:" + MainProcess.Threads.Count.ToString()))
                        {
                            hlvpInfo.Items[3].Text = "线程数:" + MainProcess.Threads.Count.ToString();
                        }
                        // Row 5, the session ID, is not rewritten by this method.
                        if (hlvpInfo.Items[4].Text != ("基本优先级:" + MainProcess.BasePriority.ToString()))
                        {
                            hlvpInfo.Items[4].Text = "基本优先级:" + MainProcess.BasePriority.ToString();
                        }
                        try
                        {
                            // User and kernel times use the same padded layout as CPU time, each
                            // prefixed with its label so the comparison matches the stored row
                            // text.
                            hUserTime = MainProcess.UserProcessorTime.Days.ToString("00") + "." + MainProcess.UserProcessorTime.Hours.ToString("00") + ":" + MainProcess.UserProcessorTime.Minutes.ToString("00") + ":" + MainProcess.UserProcessorTime.Seconds.ToString("00") + "." + MainProcess.UserProcessorTime.Milliseconds.ToString("000");//进程在用户模式运行时间
                            if (hlvpInfo.Items[6].Text != ("用户时间:" + hUserTime))
                            {
                                hlvpInfo.Items[6].Text = "用户时间:" + hUserTime;
                            }
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                            hlvpInfo.Items[6].Text = "用户时间:N/A";
                        }
                        try
                        {
                            hPrivilegedTime = MainProcess.PrivilegedProcessorTime.Days.ToString("00") + "." + MainProcess.PrivilegedProcessorTime.Hours.ToString("00") + ":" + MainProcess.PrivilegedProcessorTime.Minutes.ToString("00") + ":" + MainProcess.PrivilegedProcessorTime.Seconds.ToString("00") + "." + MainProcess.PrivilegedProcessorTime.Milliseconds.ToString("000");//进程在特权模式下的运行时间
                            if (hlvpInfo.Items[7].Text != ("核心时间:" + hPrivilegedTime))
                            {
                                hlvpInfo.Items[7].Text = "核心时间:" + hPrivilegedTime;
                            }
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                            hlvpInfo.Items[7].Text = "核心时间:N/A";
                        }
                        // Peak values after integer division by 1024; rows 11 and 12, the working
                        // set limits, are not rewritten here.
                        hPeakWorkingSet = MainProcess.PeakWorkingSet64 / 1024;//高峰内存使用
                        if(hlvpInfo.Items[8].Text != ("高峰内存使用:" + hPeakWorkingSet.ToString("###,##0") + " K"))
                        {
                            hlvpInfo.Items[8].Text = "高峰内存使用:" + hPeakWorkingSet.ToString("###,##0") + " K";
                        }
                        hPeakVirtualMemorySize = MainProcess.PeakVirtualMemorySize64 / 1024;//高峰虚拟内存大小
                        if (hlvpInfo.Items[9].Text != ("高峰虚拟内存大小:" + hPeakVirtualMemorySize.ToString("###,##0") + " K"))
                        {
                            hlvpInfo.Items[9].Text = "高峰虚拟内存大小:" + hPeakVirtualMemorySize.ToString("###,##0") + " K";
                        }
                        hPeakPagedMemorySize = MainProcess.PeakPagedMemorySize64 / 1024;//高峰内存专用字节
                        if (hlvpInfo.Items[10].Text != ("高峰专用字节:" + hPeakPagedMemorySize.ToString("###,##0") + " K"))
                        {
                            hlvpInfo.Items[10].Text = "高峰专用字节:" + hPeakPagedMemorySize.ToString("###,##0") + " K";
                        }
                        try
                        {
                            // WQL query filtered on this PID, so the loop normally sees one object
                            // whose properties fill rows 13 to 19.
                            MainManagementObjectSearcher = new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_Process WHERE ProcessId=" + MainProcess.Id.ToString()));
                            foreach (ManagementObject targetProcess in MainManagementObjectSearcher.Get())
                            {
                                try
                                {
                                    // A null WMI property makes ToString throw
                                    // NullReferenceException, and the catch below then sets all
                                    // seven counter rows to N/A, including those already updated.
                                    if (hlvpInfo.Items[13].Text != ("页面错误:" + targetProcess["PageFaults"].ToString()))
                                    {
                                        hlvpInfo.Items[13].Text = "页面错误:" + targetProcess["PageFaults"].ToString();
                                    }
                                    if (hlvpInfo.Items[14].Text != ("I/O 读取:" + targetProcess["ReadOperationCount"].ToString()))
                                    {
                                        hlvpInfo.Items[14].Text = "I/O 读取:" + targetProcess["ReadOperationCount"].ToString();
                                    }
                                    if (hlvpInfo.Items[15].Text != ("I/O 读取字节:" + targetProcess["ReadTransferCount"].ToString()))
                                    {
                                        hlvpInfo.Items[15].Text = "I/O 读取字节:" + targetProcess["ReadTransferCount"].ToString();
                                    }
                                    if (hlvpInfo.Items[16].Text != ("I/O 写入:" + targetProcess["WriteOperationCount"].ToString()))
                                    {
                                        hlvpInfo.Items[16].Text = "I/O 写入:" + targetProcess["WriteOperationCount"].ToString();
                                    }
                                    if (hlvpInfo.Items[17].Text != ("I/O 写入字节:" + targetProcess["WriteTransferCount"].ToString()))
                                    {
                                        hlvpInfo.Items[17].Text = "I/O 写入字节:" + targetProcess["WriteTransferCount"].ToString();
                                    }
                                    if (hlvpInfo.Items[18].Text != ("I/O 其他:" + targetProcess["OtherOperationCount"].ToString()))
                                    {
                                        hlvpInfo.Items[18].Text = "I/O 其他:" + targetProcess["OtherOperationCount"].ToString();
                                    }
                                    if (hlvpInfo.Items[19].Text != ("I/O 其他字节:" + targetProcess["OtherTransferCount"].ToString()))
                                    {
                                        hlvpInfo.Items[19].Text = "I/O 其他字节:" + targetProcess["OtherTransferCount"].ToString();
                                    }
                                }
                                catch (System.NullReferenceException)
                                {
                                    hlvpInfo.Items[13].Text = "页面错误:N/A";
                                    hlvpInfo.Items[14].Text = "I/O 读取:N/A";
                                    hlvpInfo.Items[15].Text = "I/O 读取字节:N/A";
                                    hlvpInfo.Items[16].Text = "I/O 写入:N/A";
                                    hlvpInfo.Items[17].Text = "I/O 写入字节:N/A";
                                    hlvpInfo.Items[18].Text = "I/O 其他:N/A";
                                    hlvpInfo.Items[19].Text = "I/O 其他字节:N/A";
                                }
                            }
                        }
                        catch (System.InvalidOperationException)//进程已终止，运行程序出错
                        {
                            // An InvalidOperationException anywhere in the WMI block leaves the
                            // seven counter rows showing N/A rather than their last values.
                            hlvpInfo.Items[13].Text = "页面错误:N/A";
                            hlvpInfo.Items[14].Text = "I/O 读取:N/A";
                            hlvpInfo.Items[15].Text = "I/O 读取字节:N/A";
                            hlvpInfo.Items[16].Text = "I/O 写入:N/A";
                            hlvpInfo.Items[17].Text = "I/O 写入字节:N/A";
                            hlvpInfo.Items[18].Text = "I/O 其他:N/A";
                            hlvpInfo.Items[19].Text = "I/O 其他字节:N/A";
                        }
                    }
                    catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
                }
                catch (ArgumentException) { }//进程已终止，运行程序出错
            }
        }
        /// <summary>
        /// 获取进程模块列表信息非首次更新
        /// </summary>
        public void GetProcessModulesInfoUpdate()
        {
            try//获取指定进程
            {
                // Selection and exit both end in the outer ArgumentException catch, leaving the
                // module rows untouched.
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                try//获取进程模块列表
                {
                    // Removal runs only when rows outnumber modules. Rows are matched by column
                    // 11, the raw module path, against the live module paths; with 40 rows and 38
                    // modules, the rows whose paths are no longer loaded go.
                    if (hlvpModulesInfo.Items.Count > MainProcess.Modules.Count)
                    {
                        SourceList = new List<string>();
                        foreach (ProcessModule module in MainProcess.Modules)
                        {
                            SourceList.Add(module.FileName);
                        }
                        foreach (ListViewItem item in hlvpModulesInfo.Items)
                        {
                            if (SourceList.Contains(item.SubItems[11].Text) == false)
                            {
                                item.Remove();
                            }
                        }
                    }
                }
                catch (System.ComponentModel.Win32Exception) { }

                // Separate try, so the adding pass still runs after the removal pass ends in
                // Win32Exception.
                try//获取进程模块列表
                {
                    // Compared after removal, so a module unloaded and another loaded since the
                    // last call still leaves a shortfall that triggers adding.
                    if (hlvpModulesInfo.Items.Count < MainProcess.Modules.Count)
                    {
                        lvList = new List<string>();
                        foreach (ListViewItem item in hlvpModulesInfo.Items)
                        {
                            // Raw paths from column 11, the same form module.FileName returns, so
                            // the Contains test below compares like with like.
                            lvList.Add(item.SubItems[11].Text);
                        }
                        foreach (ProcessModule module in MainProcess.Modules)
                        {
                            if (lvList.Contains(module.FileName) == false)
                            {
                                hPath = module.FileName;
                                // Same "\??\" strip as for processes; the stripped form feeds the
                                // icon, version and file reads and the image key.
                                if (hPath.Substring(0, 4) == @"\??\")
                                {
                                    hFileName = hPath.Substring(4, hPath.Length - 4);
                                }
                                else
                                {
                                    hFileName = hPath;
                                }
                                hIcon = System.Drawing.Icon.ExtractAssociatedIcon(hFileName);//从进程可执行文件中提取图标
                                // A path already keyed is reused rather than added again.
                                if (!hpmImageList.Images.ContainsKey(hFileName))
                                {
                                    hpmImageList.Images.Add(hFileName, hIcon);//记录文件图标
                                }
                                hlvpModulesInfo.BeginUpdate();
                                NewlvItem = new ListViewItem(module.ModuleName, hFileName);//模块名称
                                NewlvItem.SubItems.Add("0x" + module.BaseAddress.ToString("X"));//模块基地址
                                NewlvItem.SubItems.Add("0x" + module.EntryPointAddress.ToString("X"));//模块入口点地址
                                // ModuleMemorySize is an int, so the division truncates: 70,000
                                // bytes gives 68, shown as "68 K".
                                int hModuleMemorySize = module.ModuleMemorySize / 1024;//模块文件大小
                                NewlvItem.SubItems.Add(hModuleMemorySize.ToString("###,##0") + " K");
                                VLevel = 0;//默认可信级别
                                // The raw version strings go into the row as they are, while the
                                // checks below count null or blank ones into VLevel just as for
                                // processes.
                                MainFileVersionInfo = FileVersionInfo.GetVersionInfo(hFileName);//模块可执行文件的版本信息
                                NewlvItem.SubItems.Add(MainFileVersionInfo.FileDescription);//添加模块定义信息
                                try
                                {
                                    if (MainFileVersionInfo.FileDescription.Trim() == string.Empty)
                                    {
                                        VLevel++;//如无进程定义信息，则可信级别+1
                                    }
                                }
                                catch (System.NullReferenceException)
                                {
                                    VLevel++;//如无进程定义信息，则可信级别+1
                                }
                                NewlvItem.SubItems.Add(MainFileVersionInfo.CompanyName);//添加模块开发商
                                try
                                {
                                    if (MainFileVersionInfo.CompanyName.Trim() == string.Empty)
                                    {
                                        VLevel++;//如无进程开发商，则可信级别+1
                                    }
                                }
                                catch (System.NullReferenceException)
                                {
                                    VLevel++;//如无进程开发商，则可信级别+1
                                }
                                NewlvItem.SubItems.Add(MainFileVersionInfo.FileVersion);//添加模块版本信息
                                try
                                {
                                    if (MainFileVersionInfo.FileVersion.Trim() == string.Empty)
                                    {
                                        VLevel++;//如无进程版本，则可信级别+1
                                    }
                                }
                                catch (System.NullReferenceException)
                                {
                                    VLevel++;//如无进程版本，则可信级别+1
                                }
                                // A file that cannot be found makes Length throw
                                // FileNotFoundException; the filter below catches it, ending this
                                // pass with that module and any after it not added.
                                MainFileInfo = new FileInfo(hFileName);
                                long hFileSize = MainFileInfo.Length / 1024;//文件大小
                                NewlvItem.SubItems.Add(hFileSize.ToString("###,##0") + " K");
                                // Creation and last-write times use the same hh:mm:ss yyyy/MM/dd
                                // layout as the process start time.
                                NewlvItem.SubItems.Add(MainFileInfo.CreationTime.Hour.ToString("00") + ":" + MainFileInfo.CreationTime.Minute.ToString("00") + ":" + MainFileInfo.CreationTime.Second.ToString("00") + " " + MainFileInfo.CreationTime.Year.ToString("0000") + "/" + MainFileInfo.CreationTime.Month.ToString("00") + "/" + MainFileInfo.CreationTime.Day.ToString("00"));//文件创建时间
                                NewlvItem.SubItems.Add(MainFileInfo.LastWriteTime.Hour.ToString("00") + ":" + MainFileInfo.LastWriteTime.Minute.ToString("00") + ":" + MainFileInfo.LastWriteTime.Second.ToString("00") + " " + MainFileInfo.LastWriteTime.Year.ToString("0000") + "/" + MainFileInfo.LastWriteTime.Month.ToString("00") + "/" + MainFileInfo.LastWriteTime.Day.ToString("00"));//文件修改时间
                                // Same rating mapping as the process table; zero missing fields
                                // gives a lime row with five empty stars.
                                switch (VLevel)//显示安全级别
                                {
                                    case 1: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Yellow); NewlvItem.SubItems.Add("★☆☆☆☆"); break;
                                    case 2: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Orange); NewlvItem.SubItems.Add("★★☆☆☆"); break;
                                    case 3: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.OrangeRed); NewlvItem.SubItems.Add("★★★☆☆"); break;
                                    case 4: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red); NewlvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White); NewlvItem.SubItems.Add("★★★★☆"); break;
                                    case 5: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.DarkRed); NewlvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White); NewlvItem.SubItems.Add("★★★★★"); break;
                                    default: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Lime); NewlvItem.SubItems.Add("☆☆☆☆☆"); break;
                                }
                                // The raw path, prefix included, is stored last so both removal
                                // and adding can match it against module.FileName.
                                NewlvItem.SubItems.Add(module.FileName);//添加模块文件名
                                hlvpModulesInfo.Items.Add(NewlvItem);//新建模块项
                                hlvpModulesInfo.EndUpdate();
                            }
                        }
                    }
                }
                catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException) { }//需要管理员权限才能查看
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
        }
        /// <summary>
        /// 获取进程线程信息非首次更新
        /// </summary>
        public void GetProcessThreadsInfoUpdate()
        {
            try//获取指定进程
            {
                // An exited process, or an empty selection, ends in the ArgumentException catch;
                // Threads on an exited process raises InvalidOperationException, caught by the
                // second catch.
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                // Rows whose thread ID is gone are removed on every refresh, so a thread that ends
                // while another starts does not keep its row.
                if (hlvpThreadsInfo.Items.Count != 0)
                {
                    SourceList = new List<string>();
                    // Live thread IDs as strings, in the same form the rows store in column 0.
                    foreach (ProcessThread thread in MainProcess.Threads)
                    {
                        SourceList.Add(thread.Id.ToString());
                    }
                    foreach (ListViewItem item in hlvpThreadsInfo.Items)
                    {
                        if (SourceList.Contains(item.SubItems[0].Text) == false)
                        {
                            item.Remove();
                        }
                    }
                }
                // Checked again after removal, since the removal pass may have emptied the view.
                if(hlvpThreadsInfo.Items.Count != 0)
                {
                    // Each row scans the live threads for its own ID, so the work grows with rows
                    // times threads; a row whose thread ended in between matches nothing and keeps
                    // its old values.
                    foreach (ListViewItem item in hlvpThreadsInfo.Items)
                    {
                        foreach (ProcessThread thread in MainProcess.Threads)
                        {
                            if (thread.Id.ToString() == item.SubItems[0].Text)
                            {
                                // Priorities are compared as text and written only when they
                                // change.
                                if (item.SubItems[2].Text != thread.BasePriority.ToString())
                                {
                                    item.SubItems[2].Text = thread.BasePriority.ToString();//基本优先级
                                }
                                if (item.SubItems[3].Text != thread.CurrentPriority.ToString())
                                {
                                    item.SubItems[3].Text = thread.CurrentPriority.ToString();//当前优先级
                                }
                                try
                                {
                                    // Thread times can throw InvalidOperationException, and the
                                    // cell then becomes N/A instead of ending the refresh.
                                    hTotalTime = thread.TotalProcessorTime.Days.ToString("00") + "." + thread.TotalProcessorTime.Hours.ToString("00") + ":" + thread.TotalProcessorTime.Minutes.ToString("00") + ":" + thread.TotalProcessorTime.Seconds.ToString("00") + "." + thread.TotalProcessorTime.Milliseconds.ToString("000");//线程已占用处理器的总时间
                                    if (item.SubItems[4].Text != hTotalTime)
                                    {
                                        item.SubItems[4].Text = hTotalTime;
                                    }
                                }
                                catch (System.InvalidOperationException) { item.SubItems[4].Text = "N/A"; }//当前线程不属于指定进程
                                try
                                {
                                    hUserTime = thread.UserProcessorTime.Days.ToString("00") + "." + thread.UserProcessorTime.Hours.ToString("00") + ":" + thread.UserProcessorTime.Minutes.ToString("00") + ":" + thread.UserProcessorTime.Seconds.ToString("00") + "." + thread.UserProcessorTime.Milliseconds.ToString("000");//线程已在用户模式下运行的总时间
                                    if (item.SubItems[5].Text != hUserTime)
                                    {
                                        item.SubItems[5].Text = hUserTime;
                                    }
                                }
                                catch (System.InvalidOperationException) { item.SubItems[5].Text = "N/A"; }//当前线程不属于指定进程
                                try
                                {
                                    hPrivilegedTime = thread.PrivilegedProcessorTime.Days.ToString("00") + "." + thread.PrivilegedProcessorTime.Hours.ToString("00") + ":" + thread.PrivilegedProcessorTime.Minutes.ToString("00") + ":" + thread.PrivilegedProcessorTime.Seconds.ToString("00") + "." + thread.PrivilegedProcessorTime.Milliseconds.ToString("000");//线程已在特权模式下运行的总时间
                                    if (item.SubItems[6].Text != hPrivilegedTime)
                                    {
                                        item.SubItems[6].Text = hPrivilegedTime;
                                    }
                                }
                                catch (System.InvalidOperationException) { item.SubItems[6].Text = "N/A"; }//当前线程不属于指定进程
                                // Translates the state into display text; only Wait is split
                                // further by WaitReason, and unlisted values fall to "未知" or
                                // "等待:未知".
                                switch (thread.ThreadState)
                                {
                                    case ThreadState.Initialized: hState = "初始化"; break;
                                    case ThreadState.Ready: hState = "就绪"; break;
                                    case ThreadState.Running: hState = "运行"; break;
                                    case ThreadState.Standby: hState = "备用"; break;
                                    case ThreadState.Terminated: hState = "终止"; break;
                                    case ThreadState.Transition: hState = "转换"; break;
                                    case ThreadState.Wait:
                                        switch (thread.WaitReason)
                                        {
                                            case ThreadWaitReason.EventPairHigh: hState = "等待:事件对高"; break;
                                            case ThreadWaitReason.EventPairLow: hState = "等待:事件对低"; break;
                                            case ThreadWaitReason.ExecutionDelay: hState = "等待:执行延迟"; break;
                                            case ThreadWaitReason.Executive: hState = "等待:计划程序"; break;
                                            case ThreadWaitReason.FreePage: hState = "等待:可用的虚拟内存页"; break;
                                            case ThreadWaitReason.LpcReceive: hState = "等待:本地过程调用到达"; break;
                                            case ThreadWaitReason.LpcReply: hState = "等待:对本地过程调用的回复到达"; break;
                                            case ThreadWaitReason.PageIn: hState = "等待:虚拟内存页到达内存"; break;
                                            case ThreadWaitReason.PageOut: hState = "等待:虚拟内存页写入磁盘"; break;
                                            case ThreadWaitReason.Suspended: hState = "等待:执行暂停"; break;
                                            case ThreadWaitReason.SystemAllocation: hState = "等待:系统分配"; break;
                                            case ThreadWaitReason.UserRequest: hState = "等待:用户请求"; break;
                                            case ThreadWaitReason.VirtualMemory: hState = "等待:系统分配虚拟内存"; break;
                                            default: hState = "等待:未知"; break;
                                        }
                                        break;
                                    default: hState = "未知"; break;
                                }
                                // State text is written only when it differs from the stored cell.
                                if(item.SubItems[7].Text != hState)
                                {
                                    item.SubItems[7].Text = hState;
                                }
                            }
                        }
                    }
                }
                // Adding runs only when rows are fewer than live threads, after both passes above.
                if (hlvpThreadsInfo.Items.Count < MainProcess.Threads.Count)
                {
                    lvList = new List<string>();
                    foreach (ListViewItem item in hlvpThreadsInfo.Items)
                    {
                        // Thread IDs already shown; threads missing from this list get a new row.
                        lvList.Add(item.SubItems[0].Text);
                    }
                    foreach (ProcessThread thread in MainProcess.Threads)
                    {
                        if (lvList.Contains(thread.Id.ToString()) == false)
                        {
                            // BeginUpdate and EndUpdate wrap one new row at a time.
                            hlvpThreadsInfo.BeginUpdate();
                            NewlvItem = new ListViewItem(thread.Id.ToString());//线程PID
                            // Start address as uppercase hex with a "0X" prefix: an address of
                            // 4096 gives "0X1000".
                            NewlvItem.SubItems.Add("0X" + thread.StartAddress.ToString("X"));//线程起始地址
                            NewlvItem.SubItems.Add(thread.BasePriority.ToString());//基本优先级
                            NewlvItem.SubItems.Add(thread.CurrentPriority.ToString());//当前优先级
                            try
                            {
                                hTotalTime = thread.TotalProcessorTime.Days.ToString("00") + "." + thread.TotalProcessorTime.Hours.ToString("00") + ":" + thread.TotalProcessorTime.Minutes.ToString("00") + ":" + thread.TotalProcessorTime.Seconds.ToString("00") + "." + thread.TotalProcessorTime.Milliseconds.ToString("000");//线程已占用处理器的总时间
                                NewlvItem.SubItems.Add(hTotalTime);
                            }
                            catch (System.InvalidOperationException) { NewlvItem.SubItems.Add("N/A"); }//当前线程不属于指定进程
                            try
                            {
                                hUserTime = thread.UserProcessorTime.Days.ToString("00") + "." + thread.UserProcessorTime.Hours.ToString("00") + ":" + thread.UserProcessorTime.Minutes.ToString("00") + ":" + thread.UserProcessorTime.Seconds.ToString("00") + "." + thread.UserProcessorTime.Milliseconds.ToString("000");//线程已在用户模式下运行的总时间
                                NewlvItem.SubItems.Add(hUserTime);
                            }
                            catch (System.InvalidOperationException) { NewlvItem.SubItems.Add("N/A"); }//当前线程不属于指定进程
                            try
                            {
                                hPrivilegedTime = thread.PrivilegedProcessorTime.Days.ToString("00") + "." + thread.PrivilegedProcessorTime.Hours.ToString("00") + ":" + thread.PrivilegedProcessorTime.Minutes.ToString("00") + ":" + thread.PrivilegedProcessorTime.Seconds.ToString("00") + "." + thread.PrivilegedProcessorTime.Milliseconds.ToString("000");//线程已在特权模式下运行的总时间
                                NewlvItem.SubItems.Add(hPrivilegedTime);
                            }
                            catch (System.InvalidOperationException) { NewlvItem.SubItems.Add("N/A"); }//当前线程不属于指定进程
                            switch (thread.ThreadState)
                            {
                                case ThreadState.Initialized: hState = "初始化"; break;
                                case ThreadState.Ready: hState = "就绪"; break;
                                case ThreadState.Running: hState = "运行"; break;
                                case ThreadState.Standby: hState = "备用"; break;
                                case ThreadState.Terminated: hState = "终止"; break;
                                case ThreadState.Transition: hState = "转换"; break;
                                case ThreadState.Wait:
                                    switch (thread.WaitReason)
                                    {
                                        case ThreadWaitReason.EventPairHigh: hState = "等待:事件对高"; break;
                                        case ThreadWaitReason.EventPairLow: hState = "等待:事件对低"; break;
                                        case ThreadWaitReason.ExecutionDelay: hState = "等待:执行延迟"; break;
                                        case ThreadWaitReason.Executive: hState = "等待:计划程序"; break;
                                        case ThreadWaitReason.FreePage: hState = "等待:可用的虚拟内存页"; break;
                                        case ThreadWaitReason.LpcReceive: hState = "等待:本地过程调用到达"; break;
                                        case ThreadWaitReason.LpcReply: hState = "等待:对本地过程调用的回复到达"; break;
                                        case ThreadWaitReason.PageIn: hState = "等待:虚拟内存页到达内存"; break;
                                        case ThreadWaitReason.PageOut: hState = "等待:虚拟内存页写入磁盘"; break;
                                        case ThreadWaitReason.Suspended: hState = "等待:执行暂停"; break;
                                        case ThreadWaitReason.SystemAllocation: hState = "等待:系统分配"; break;
                                        case ThreadWaitReason.UserRequest: hState = "等待:用户请求"; break;
                                        case ThreadWaitReason.VirtualMemory: hState = "等待:系统分配虚拟内存"; break;
                                        default: hState = "等待:未知"; break;
                                    }
                                    break;
                                default: hState = "未知"; break;
                            }
                            NewlvItem.SubItems.Add(hState);
                            try
                            {
                                hStartTime = thread.StartTime.Hour.ToString("00") + ":" + thread.StartTime.Minute.ToString("00") + ":" + thread.StartTime.Second.ToString("00") + " " + thread.StartTime.Year.ToString("0000") + "/" + thread.StartTime.Month.ToString("00") + "/" + thread.StartTime.Day.ToString("00");//线程启动时间
                                NewlvItem.SubItems.Add(hStartTime);
                            }
                            catch (System.InvalidOperationException) { NewlvItem.SubItems.Add("N/A"); }//当前线程不属于指定进程
                            // Threads added by a refresh get a lime background, while rows from
                            // GetProcessThreadsInfo keep the default, so rows for threads that
                            // appeared after the first fill stand out.
                            NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Lime);
                            hlvpThreadsInfo.Items.Add(NewlvItem);//新建线程项
                            hlvpThreadsInfo.EndUpdate();
                        }
                    }
                }
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
            catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
        }
        /// <summary>
        /// 获取进程窗口信息非首次更新
        /// </summary>
        public void GetProcessWindowInfoUpdate()
        {
            try//获取指定进程
            {
                // Exit or empty selection ends in the outer ArgumentException catch.
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                try
                {
                    // A zero handle means the process has no main window; ToInt32 turns the IntPtr
                    // into a number for the test.
                    if (MainProcess.MainWindowHandle.ToInt32() != 0)
                    {
                        // An empty view gets its single row built here, the same way
                        // GetProcessWindowInfo builds it.
                        if (hlvpWindowInfo.Items.Count == 0)
                        {
                            // MainModule throws Win32Exception when inaccessible. The window then
                            // gets the default application icon.
                            try { hIcon = System.Drawing.Icon.ExtractAssociatedIcon(MainProcess.MainModule.FileName); }//从进程可执行文件中提取图标
                            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException) { hIcon = SystemIcons.Application; }//需要管理员权限才能查看
                            // Keyed by PID, matching the image key of the row below.
                            hpwImageList.Images.Add(MainProcess.Id.ToString(), hIcon);//记录文件图标
                            hlvpWindowInfo.BeginUpdate();
                            NewlvItem = new ListViewItem(MainProcess.MainWindowTitle, MainProcess.Id.ToString());//窗口标题
                            NewlvItem.SubItems.Add(MainProcess.MainWindowHandle.ToString());//窗口句柄
                            // Responding chooses between the running and not-responding texts.
                            if (MainProcess.Responding)//窗口是否响应
                            {
                                hState = "正在运行";
                            }
                            else
                            {
                                hState = "未响应";
                            }
                            NewlvItem.SubItems.Add(hState);
                            hlvpWindowInfo.Items.Add(NewlvItem);
                            hlvpWindowInfo.EndUpdate();
                        }
                        else
                        {
                            // Only the title and the responding state are refreshed; the handle in
                            // column 1 keeps the value from when the row was built.
                            if (hlvpWindowInfo.Items[0].SubItems[0].Text != MainProcess.MainWindowTitle)
                            {
                                hlvpWindowInfo.Items[0].SubItems[0].Text = MainProcess.MainWindowTitle;
                            }
                            if (MainProcess.Responding)//窗口是否响应
                            {
                                hState = "正在运行";
                            }
                            else
                            {
                                hState = "未响应";
                            }
                            if (hlvpWindowInfo.Items[0].SubItems[2].Text != hState)
                            {
                                hlvpWindowInfo.Items[0].SubItems[2].Text = hState;
                            }
                        }
                    }
                    else
                    {
                        // The window went away, so the stale row is cleared.
                        if (hlvpWindowInfo.Items.Count != 0)
                        {
                            hlvpWindowInfo.Items.Clear();
                        }
                    }
                }
                catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
        }
        #endregion
        #region 首次更新
        /// <summary>
        /// 获取进程性能列表信息首次更新
        /// </summary>
        public void GetProcessesInfo()
        {
            // Appends one row for every process in the snapshot and never removes any, so it
            // expects an empty table; running it again on a filled table adds each process a
            // second time.
            foreach (Process process in Process.GetProcesses())//获取当前进程列表
            {
                try
                {
                    // Reset before each process so one process's missing fields never carry into
                    // the next rating.
                    VLevel = 0;//默认可信级别
                    try
                    {
                        // MainModule can throw Win32Exception, for example when a 32-bit process
                        // reads a 64-bit one, as the catch's own comment notes; the process still
                        // gets a row.
                        hPath = process.MainModule.FileName;
                        if(hPath.Substring(0, 4) == @"\??\")
                        {
                            hFileName = hPath.Substring(4, hPath.Length - 4);
                        }
                        else
                        {
                            hFileName = hPath;
                        }
                        hIcon = System.Drawing.Icon.ExtractAssociatedIcon(hFileName);//从进程可执行文件中提取图标
                        MainFileVersionInfo = FileVersionInfo.GetVersionInfo(hFileName);//进程可执行文件的版本信息
                        // Same three checks as in the update: each null or blank field adds one,
                        // so VLevel ends between 0 and 3.
                        try { if (MainFileVersionInfo.FileDescription.Trim() == string.Empty) { VLevel++; } }//进程定义信息
                        catch (NullReferenceException) { VLevel++; }
                        try { if (MainFileVersionInfo.CompanyName.Trim() == string.Empty) { VLevel++; } }//进程开发商
                        catch (NullReferenceException) { VLevel++; }
                        try { if (MainFileVersionInfo.FileVersion.Trim() == string.Empty) { VLevel++; } }//进程版本信息
                        catch (NullReferenceException) { VLevel++; }
                    }
                    catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException) { hIcon = System.Drawing.SystemIcons.Application; }//32位任务没有权限读取64位进程
                    // The icon is keyed by PID before the row is built, so the row's ImageKey
                    // resolves when the item is added.
                    hpImageList.Images.Add(process.Id.ToString(), hIcon);
                    NewlvItem = new ListViewItem(process.ProcessName, process.Id.ToString());//进程名称，进程PID
                    NewlvItem.SubItems.Add(process.Id.ToString());//进程PID
                    try
                    {
                        // CPU time is formatted exactly as GetProcessesInfoUpdate does, so the
                        // first refresh compares equal and leaves the cell alone.
                        hTotalTime = process.TotalProcessorTime.Days.ToString("00") + "." + process.TotalProcessorTime.Hours.ToString("00") + ":" + process.TotalProcessorTime.Minutes.ToString("00") + ":" + process.TotalProcessorTime.Seconds.ToString("00") + "." + process.TotalProcessorTime.Milliseconds.ToString("000");//进程占用CPU时间
                        NewlvItem.SubItems.Add(hTotalTime);
                    }
                    catch (System.ComponentModel.Win32Exception) { NewlvItem.SubItems.Add("N/A"); }
                    // Memory figures go through the same divide-by-1024 and "###,##0" format as in
                    // the update.
                    hWorkingSet = process.WorkingSet64 / 1024;//内存使用字节
                    NewlvItem.SubItems.Add(hWorkingSet.ToString("###,##0") + " K");
                    hVirtualMemorySize = process.VirtualMemorySize64 / 1024;//虚拟内存大小
                    NewlvItem.SubItems.Add(hVirtualMemorySize.ToString("###,##0") + " K");
                    hPrivateMemorySize = process.PrivateMemorySize64 / 1024;//内存专用字节
                    NewlvItem.SubItems.Add(hPrivateMemorySize.ToString("###,##0") + " K");
                    hPagedSystemMemorySize = process.PagedSystemMemorySize64 / 1024;//分页池内存
                    NewlvItem.SubItems.Add(hPagedSystemMemorySize.ToString("###,##0") + " K");
                    hNonpagedSystemMemorySize = process.NonpagedSystemMemorySize64 / 1024;//非分页池内存
                    NewlvItem.SubItems.Add(hNonpagedSystemMemorySize.ToString("###,##0") + " K");
                    try
                    {
                        hStartTime = process.StartTime.Hour.ToString("00") + ":" + process.StartTime.Minute.ToString("00") + ":" + process.StartTime.Second.ToString("00") + " " + process.StartTime.Year.ToString("0000") + "/" + process.StartTime.Month.ToString("00") + "/" + process.StartTime.Day.ToString("00");//进程启动时间
                        NewlvItem.SubItems.Add(hStartTime);
                    }
                    catch (System.ComponentModel.Win32Exception) { NewlvItem.SubItems.Add("N/A"); }
                    // Same color and star mapping as the update.
                    switch (VLevel)//显示安全级别
                    {
                        case 1: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Yellow); NewlvItem.SubItems.Add("★☆☆☆☆"); break;
                        case 2: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Orange); NewlvItem.SubItems.Add("★★☆☆☆"); break;
                        case 3: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.OrangeRed); NewlvItem.SubItems.Add("★★★☆☆"); break;
                        case 4: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red); NewlvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White); NewlvItem.SubItems.Add("★★★★☆"); break;
                        case 5: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.DarkRed); NewlvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White); NewlvItem.SubItems.Add("★★★★★"); break;
                        // Here the default case leaves the background unset, unlike the lime used
                        // for processes added by GetProcessesInfoUpdate, so first-fill rows with
                        // no missing fields keep the control's default color.
                        default: NewlvItem.SubItems.Add("☆☆☆☆☆"); break;
                    }
                    hlvProcesses.BeginUpdate();
                    hlvProcesses.Items.Add(NewlvItem);//新建进程项
                    hlvProcesses.EndUpdate();
                }
                catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
            }
        }
        /// <summary>
        /// 获取进程文件列表信息首次更新
        /// </summary>
        public void GetProcessFile()
        {
            try//获取指定进程
            {
                // Exit or empty selection ends in the outer ArgumentException catch and adds
                // nothing.
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                try
                {
                    // Lines go in fixed order: image name, description, company, version, size,
                    // created, modified, command line, target path.
                    hlbpFile.Items.Add("映像文件:" + MainProcess.MainModule.ModuleName);//进程可执行映像文件名
                    // Path prefix is stripped as elsewhere before the file and version reads.
                    hPath = MainProcess.MainModule.FileName;
                    if (hPath.Substring(0, 4) == @"\??\")
                    {
                        hFileName = hPath.Substring(4, hPath.Length - 4);
                    }
                    else
                    {
                        hFileName = hPath;
                    }
                    MainFileVersionInfo = FileVersionInfo.GetVersionInfo(hFileName);//进程可执行文件的版本信息
                    hlbpFile.Items.Add("描述:" + MainFileVersionInfo.FileDescription);//进程可执行文件描述
                    hlbpFile.Items.Add("开发商:" + MainFileVersionInfo.CompanyName);//进程开发商
                    hlbpFile.Items.Add("版本:" + MainFileVersionInfo.FileVersion);//进程版本
                    // Length throws FileNotFoundException for a missing file; lines already added
                    // stay and the catch appends its nine N/A lines after them.
                    MainFileInfo = new FileInfo(hFileName);
                    // File size in K, truncated: 10,500 bytes gives 10, shown as "10 K".
                    long hFileSize = MainFileInfo.Length / 1024;//文件大小
                    hlbpFile.Items.Add("大小:" + hFileSize.ToString("###,##0") + " K");
                    hlbpFile.Items.Add("创建时间:" + MainFileInfo.CreationTime.Hour.ToString("00") + ":" + MainFileInfo.CreationTime.Minute.ToString("00") + ":" + MainFileInfo.CreationTime.Second.ToString("00") + " " + MainFileInfo.CreationTime.Year.ToString("0000") + "/" + MainFileInfo.CreationTime.Month.ToString("00") + "/" + MainFileInfo.CreationTime.Day.ToString("00"));//进程可执行文件创建时间
                    hlbpFile.Items.Add("修改时间:" + MainFileInfo.LastWriteTime.Hour.ToString("00") + ":" + MainFileInfo.LastWriteTime.Minute.ToString("00") + ":" + MainFileInfo.LastWriteTime.Second.ToString("00") + " " + MainFileInfo.LastWriteTime.Year.ToString("0000") + "/" + MainFileInfo.LastWriteTime.Month.ToString("00") + "/" + MainFileInfo.LastWriteTime.Day.ToString("00"));//进程可执行文件修改时间
                    try
                    {
                        // The command line is taken from WMI; a null CommandLine makes ToString
                        // throw and the line reads N/A.
                        MainManagementObjectSearcher = new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_Process WHERE ProcessId=" + MainProcess.Id.ToString()));
                        foreach (ManagementObject targetProcess in MainManagementObjectSearcher.Get())
                        {
                            try
                            {
                                hlbpFile.Items.Add("命令行:" + targetProcess["CommandLine"].ToString());//执行进程的完整命令
                            }
                            catch (System.NullReferenceException) { hlbpFile.Items.Add("命令行:N/A"); }
                        }
                    }
                    catch (System.InvalidOperationException) { hlbpFile.Items.Add("命令行:N/A"); }//进程已终止，运行程序出错
                    // FullName of the stripped path, so a "\??\" prefix never appears here.
                    hlbpFile.Items.Add("目标路径:" + MainFileInfo.FullName);//进程可执行文件绝对路径
                }
                catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException)
                {
                    // When the main module or file cannot be read, all nine lines are added as
                    // N/A, wrapped in one BeginUpdate/EndUpdate pair.
                    hlbpFile.BeginUpdate();
                    hlbpFile.Items.Add("映像文件:N/A");//进程可执行映像文件名
                    hlbpFile.Items.Add("描述:N/A");//进程可执行文件描述
                    hlbpFile.Items.Add("开发商:N/A");//进程开发商
                    hlbpFile.Items.Add("版本:N/A");//进程版本
                    hlbpFile.Items.Add("大小:N/A");//文件大小
                    hlbpFile.Items.Add("创建时间:N/A");//进程可执行文件创建时间
                    hlbpFile.Items.Add("修改时间:N/A");//进程可执行文件修改时间
                    hlbpFile.Items.Add("命令行:N/A");//执行进程的完整命令
                    hlbpFile.Items.Add("目标路径:N/A");//进程可执行文件绝对路径
                    hlbpFile.EndUpdate();
                }
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
        }
        /// <summary>
        /// 获取指定进程相关细节信息首次更新
        /// </summary>
        public void GetProcessInfo()
        {
            try//获取指定进程
            {
                // The selection and exit cases end in the outer ArgumentException catch with
                // nothing added.
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                try
                {
                    // BeginUpdate is paired with EndUpdate at the end of this try and in its catch.
                    hlvpInfo.BeginUpdate();
                    try
                    {
                        // Handle can throw Win32Exception; the catch still adds a row, so row 0
                        // exists for the update in both cases.
                        hlvpInfo.Items.Add("句柄:" + MainProcess.Handle.ToString());//进程的Windows句柄
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        hlvpInfo.Items.Add("句柄:N/A");
                    }
                    // Row 1 is the handle count; rows 1 to 5 have no catch of their own.
                    hlvpInfo.Items.Add("句柄数:" + MainProcess.HandleCount.ToString());//进程打开的句柄数
                    try
                    {
                        // Row 2; a module list that cannot be read still gives an N/A row here.
                        hlvpInfo.Items.Add("模块数:" + MainProcess.Modules.Count.ToString());//与进程相关的模块数
                    }
                    catch (System.ComponentModel.Win32Exception) 
                    {
                        hlvpInfo.Items.Add("模块数:N/A");
                    }
                    hlvpInfo.Items.Add("线程数:" + MainProcess.Threads.Count.ToString());//与进程相关联的线程数
                    hlvpInfo.Items.Add("基本优先级:" + MainProcess.BasePriority.ToString());//进程的基础优先级
                    // Row 5 is written only here; the update never touches it.
                    hlvpInfo.Items.Add("会话 ID:" + MainProcess.SessionId.ToString());//与进程相关联的用户会话 ID
                    try
                    {
                        // Rows 6 and 7 use the padded time layout, or N/A when the time cannot be
                        // read.
                        hUserTime = MainProcess.UserProcessorTime.Days.ToString("00") + "." + MainProcess.UserProcessorTime.Hours.ToString("00") + ":" + MainProcess.UserProcessorTime.Minutes.ToString("00") + ":" + MainProcess.UserProcessorTime.Seconds.ToString("00") + "." + MainProcess.UserProcessorTime.Milliseconds.ToString("000");//进程在用户模式运行时间
                        hlvpInfo.Items.Add("用户时间:" + hUserTime);
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        hlvpInfo.Items.Add("用户时间:N/A");
                    }
                    try
                    {
                        hPrivilegedTime = MainProcess.PrivilegedProcessorTime.Days.ToString("00") + "." + MainProcess.PrivilegedProcessorTime.Hours.ToString("00") + ":" + MainProcess.PrivilegedProcessorTime.Minutes.ToString("00") + ":" + MainProcess.PrivilegedProcessorTime.Seconds.ToString("00") + "." + MainProcess.PrivilegedProcessorTime.Milliseconds.ToString("000");//进程在特权模式下的运行时间
                        hlvpInfo.Items.Add("核心时间:" + hPrivilegedTime);
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        hlvpInfo.Items.Add("核心时间:N/A");
                    }
                    // Rows 8 to 10 hold the peak figures in K after dividing by 1024.
                    hPeakWorkingSet = MainProcess.PeakWorkingSet64 / 1024;//高峰内存使用
                    hlvpInfo.Items.Add("高峰内存使用:" + hPeakWorkingSet.ToString("###,##0") + " K");
                    hPeakVirtualMemorySize = MainProcess.PeakVirtualMemorySize64 / 1024;//高峰虚拟内存大小
                    hlvpInfo.Items.Add("高峰虚拟内存大小:" + hPeakVirtualMemorySize.ToString("###,##0") + " K");
                    hPeakPagedMemorySize = MainProcess.PeakPagedMemorySize64 / 1024;//高峰内存专用字节
                    hlvpInfo.Items.Add("高峰专用字节:" + hPeakPagedMemorySize.ToString("###,##0") + " K");
                    try
                    {
                        // When MaxWorkingSet cannot be read, both working set rows become N/A.
                        long hMaxWorkingSet = MainProcess.MaxWorkingSet.ToInt64() / 1024;
                        hlvpInfo.Items.Add("最大工作集:" + hMaxWorkingSet.ToString("###,##0") + " K");//最大工作集大小
                        long hMinWorkingSet = MainProcess.MinWorkingSet.ToInt64() / 1024;
                        hlvpInfo.Items.Add("最小工作集:" + hMinWorkingSet.ToString("###,##0") + " K");//最小工作集大小
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        hlvpInfo.Items.Add("最大工作集:N/A");//最大工作集大小
                        hlvpInfo.Items.Add("最小工作集:N/A");//最小工作集大小
                    }
                    try
                    {
                        // The seven WMI counters become rows 13 to 19, in the same order the
                        // update indexes them.
                        MainManagementObjectSearcher = new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_Process WHERE ProcessId=" + MainProcess.Id.ToString()));
                        foreach (ManagementObject targetProcess in MainManagementObjectSearcher.Get())
                        {
                            try
                            {
                                // A null property throws on ToString and the catch adds seven N/A
                                // rows.
                                hlvpInfo.Items.Add("页面错误:" + targetProcess["PageFaults"].ToString());
                                hlvpInfo.Items.Add("I/O 读取:" + targetProcess["ReadOperationCount"].ToString());
                                hlvpInfo.Items.Add("I/O 读取字节:" + targetProcess["ReadTransferCount"].ToString());
                                hlvpInfo.Items.Add("I/O 写入:" + targetProcess["WriteOperationCount"].ToString());
                                hlvpInfo.Items.Add("I/O 写入字节:" + targetProcess["WriteTransferCount"].ToString());
                                hlvpInfo.Items.Add("I/O 其他:" + targetProcess["OtherOperationCount"].ToString());
                                hlvpInfo.Items.Add("I/O 其他字节:" + targetProcess["OtherTransferCount"].ToString());
                            }
                            catch (System.NullReferenceException)
                            {
                                hlvpInfo.Items.Add("页面错误:N/A");
                                hlvpInfo.Items.Add("I/O 读取:N/A");
                                hlvpInfo.Items.Add("I/O 读取字节:N/A");
                                hlvpInfo.Items.Add("I/O 写入:N/A");
                                hlvpInfo.Items.Add("I/O 写入字节:N/A");
                                hlvpInfo.Items.Add("I/O 其他:N/A");
                                hlvpInfo.Items.Add("I/O 其他字节:N/A");
                            }
                        }
                    }
                    catch (System.InvalidOperationException)//进程已终止，运行程序出错
                    {
                        // An InvalidOperationException in the WMI block also yields seven N/A
                        // rows.
                        hlvpInfo.Items.Add("页面错误:N/A");
                        hlvpInfo.Items.Add("I/O 读取:N/A");
                        hlvpInfo.Items.Add("I/O 读取字节:N/A");
                        hlvpInfo.Items.Add("I/O 写入:N/A");
                        hlvpInfo.Items.Add("I/O 写入字节:N/A");
                        hlvpInfo.Items.Add("I/O 其他:N/A");
                        hlvpInfo.Items.Add("I/O 其他字节:N/A");
                    }
                    // Closes the BeginUpdate opened above; the catch below closes it when the
                    // process ends mid-read.
                    hlvpInfo.EndUpdate();
                }
                catch (System.InvalidOperationException) { hlvpInfo.EndUpdate(); }//进程已终止，运行程序出错
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
        }
        /// <summary>
        /// 获取进程模块列表信息首次更新
        /// </summary>
        public void GetProcessModulesInfo()
        {
            try//获取指定进程
            {
                // Exit or empty selection ends in the outer catch and leaves the view empty.
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                try
                {
                    // Reading Modules can throw Win32Exception, and the filter below then ends the
                    // loop with the rows added so far.
                    foreach (ProcessModule module in MainProcess.Modules)
                    {
                        hPath = module.FileName;
                        // Same "\??\" strip, giving the path for icon, version, file info and
                        // image key.
                        if (hPath.Substring(0, 4) == @"\??\")
                        {
                            hFileName = hPath.Substring(4, hPath.Length - 4);
                        }
                        else
                        {
                            hFileName = hPath;
                        }
                        hIcon = System.Drawing.Icon.ExtractAssociatedIcon(hFileName);//从进程可执行文件中提取图标
                        // Added without the ContainsKey check that GetProcessModulesInfoUpdate
                        // makes.
                        hpmImageList.Images.Add(hFileName, hIcon);//记录文件图标
                        hlvpModulesInfo.BeginUpdate();
                        NewlvItem = new ListViewItem(module.ModuleName, hFileName);//模块名称
                        NewlvItem.SubItems.Add("0x" + module.BaseAddress.ToString("X"));//模块基地址
                        NewlvItem.SubItems.Add("0x" + module.EntryPointAddress.ToString("X"));//模块入口点地址
                        // Truncating integer division, as in the update: 70,000 bytes gives "68
                        // K".
                        int hModuleMemorySize = module.ModuleMemorySize / 1024;//模块文件大小
                        NewlvItem.SubItems.Add(hModuleMemorySize.ToString("###,##0") + " K");
                        VLevel = 0;//默认可信级别
                        // Version strings go into the row raw, and the checks below count null or
                        // blank ones into VLevel.
                        MainFileVersionInfo = FileVersionInfo.GetVersionInfo(hFileName);//模块可执行文件的版本信息
                        NewlvItem.SubItems.Add(MainFileVersionInfo.FileDescription);//添加模块定义信息
                        try
                        {
                            if (MainFileVersionInfo.FileDescription.Trim() == string.Empty)
                            {
                                VLevel++;//如无进程定义信息，则可信级别+1
                            }
                        }
                        catch (System.NullReferenceException)
                        {
                            VLevel++;//如无进程定义信息，则可信级别+1
                        }
                        NewlvItem.SubItems.Add(MainFileVersionInfo.CompanyName);//添加模块开发商
                        try
                        {
                            if (MainFileVersionInfo.CompanyName.Trim() == string.Empty)
                            {
                                VLevel++;//如无进程开发商，则可信级别+1
                            }
                        }
                        catch (System.NullReferenceException)
                        {
                            VLevel++;//如无进程开发商，则可信级别+1
                        }
                        NewlvItem.SubItems.Add(MainFileVersionInfo.FileVersion);//添加模块版本信息
                        try
                        {
                            if (MainFileVersionInfo.FileVersion.Trim() == string.Empty)
                            {
                                VLevel++;//如无进程版本，则可信级别+1
                            }
                        }
                        catch (System.NullReferenceException)
                        {
                            VLevel++;//如无进程版本，则可信级别+1
                        }
                        // A missing file makes Length throw FileNotFoundException, caught by the
                        // filter below, which stops adding further modules.
                        MainFileInfo = new FileInfo(hFileName);
                        long hFileSize = MainFileInfo.Length / 1024;//文件大小
                        NewlvItem.SubItems.Add(hFileSize.ToString("###,##0") + " K");
                        NewlvItem.SubItems.Add(MainFileInfo.CreationTime.Hour.ToString("00") + ":" + MainFileInfo.CreationTime.Minute.ToString("00") + ":" + MainFileInfo.CreationTime.Second.ToString("00") + " " + MainFileInfo.CreationTime.Year.ToString("0000") + "/" + MainFileInfo.CreationTime.Month.ToString("00") + "/" + MainFileInfo.CreationTime.Day.ToString("00"));//文件创建时间
                        NewlvItem.SubItems.Add(MainFileInfo.LastWriteTime.Hour.ToString("00") + ":" + MainFileInfo.LastWriteTime.Minute.ToString("00") + ":" + MainFileInfo.LastWriteTime.Second.ToString("00") + " " + MainFileInfo.LastWriteTime.Year.ToString("0000") + "/" + MainFileInfo.LastWriteTime.Month.ToString("00") + "/" + MainFileInfo.LastWriteTime.Day.ToString("00"));//文件修改时间
                        // Same rating mapping; as in GetProcessesInfo, the default case sets no
                        // background color.
                        switch (VLevel)//显示安全级别
                        {
                            case 1: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Yellow); NewlvItem.SubItems.Add("★☆☆☆☆"); break;
                            case 2: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Orange); NewlvItem.SubItems.Add("★★☆☆☆"); break;
                            case 3: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.OrangeRed); NewlvItem.SubItems.Add("★★★☆☆"); break;
                            case 4: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Red); NewlvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White); NewlvItem.SubItems.Add("★★★★☆"); break;
                            case 5: NewlvItem.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.DarkRed); NewlvItem.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White); NewlvItem.SubItems.Add("★★★★★"); break;
                            default: NewlvItem.SubItems.Add("☆☆☆☆☆"); break;
                        }
                        // The raw path in column 11 is the key GetProcessModulesInfoUpdate matches
                        // against module.FileName.
                        NewlvItem.SubItems.Add(module.FileName);//添加模块文件名
                        hlvpModulesInfo.Items.Add(NewlvItem);//新建模块项
                        hlvpModulesInfo.EndUpdate();
                    }
                }
                catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException) { }//需要管理员权限才能查看
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
        }
        /// <summary>
        /// 获取进程线程信息首次更新
        /// </summary>
        public void GetProcessThreadsInfo()
        {
            try//获取指定进程
            {
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                // Reading Threads on an exited process throws InvalidOperationException, which the
                // second catch takes.
                foreach (ProcessThread thread in MainProcess.Threads)
                {
                    // BeginUpdate and EndUpdate wrap each row individually.
                    hlvpThreadsInfo.BeginUpdate();
                    NewlvItem = new ListViewItem(thread.Id.ToString());//线程PID
                    // Lowercase "0x" prefix with uppercase hex digits: an address of 4096 gives
                    // "0x1000".
                    NewlvItem.SubItems.Add("0x" + thread.StartAddress.ToString("X"));//线程起始地址
                    NewlvItem.SubItems.Add(thread.BasePriority.ToString());//基本优先级
                    NewlvItem.SubItems.Add(thread.CurrentPriority.ToString());//当前优先级
                    try
                    {
                        // Thread times can throw InvalidOperationException; each failed cell is
                        // added as N/A so the row still has all nine columns.
                        hTotalTime = thread.TotalProcessorTime.Days.ToString("00") + "." + thread.TotalProcessorTime.Hours.ToString("00") + ":" + thread.TotalProcessorTime.Minutes.ToString("00") + ":" + thread.TotalProcessorTime.Seconds.ToString("00") + "." + thread.TotalProcessorTime.Milliseconds.ToString("000");//线程已占用处理器的总时间
                        NewlvItem.SubItems.Add(hTotalTime);
                    }
                    catch (System.InvalidOperationException) { NewlvItem.SubItems.Add("N/A"); }//当前线程不属于指定进程
                    try
                    {
                        hUserTime = thread.UserProcessorTime.Days.ToString("00") + "." + thread.UserProcessorTime.Hours.ToString("00") + ":" + thread.UserProcessorTime.Minutes.ToString("00") + ":" + thread.UserProcessorTime.Seconds.ToString("00") + "." + thread.UserProcessorTime.Milliseconds.ToString("000");//线程已在用户模式下运行的总时间
                        NewlvItem.SubItems.Add(hUserTime);
                    }
                    catch (System.InvalidOperationException) { NewlvItem.SubItems.Add("N/A"); }//当前线程不属于指定进程
                    try
                    {
                        hPrivilegedTime = thread.PrivilegedProcessorTime.Days.ToString("00") + "." + thread.PrivilegedProcessorTime.Hours.ToString("00") + ":" + thread.PrivilegedProcessorTime.Minutes.ToString("00") + ":" + thread.PrivilegedProcessorTime.Seconds.ToString("00") + "." + thread.PrivilegedProcessorTime.Milliseconds.ToString("000");//线程已在特权模式下运行的总时间
                        NewlvItem.SubItems.Add(hPrivilegedTime);
                    }
                    catch (System.InvalidOperationException) { NewlvItem.SubItems.Add("N/A"); }//当前线程不属于指定进程
                    // Same state and wait-reason translation as the update, so a first refresh
                    // finds the text unchanged.
                    switch (thread.ThreadState)
                    {
                        case ThreadState.Initialized: hState = "初始化"; break;
                        case ThreadState.Ready: hState = "就绪"; break;
                        case ThreadState.Running: hState = "运行"; break;
                        case ThreadState.Standby: hState = "备用"; break;
                        case ThreadState.Terminated: hState = "终止"; break;
                        case ThreadState.Transition: hState = "转换"; break;
                        case ThreadState.Wait:
                            switch (thread.WaitReason)
                            {
                                case ThreadWaitReason.EventPairHigh: hState = "等待:事件对高"; break;
                                case ThreadWaitReason.EventPairLow: hState = "等待:事件对低"; break;
                                case ThreadWaitReason.ExecutionDelay: hState = "等待:执行延迟"; break;
                                case ThreadWaitReason.Executive: hState = "等待:计划程序"; break;
                                case ThreadWaitReason.FreePage: hState = "等待:可用的虚拟内存页"; break;
                                case ThreadWaitReason.LpcReceive: hState = "等待:本地过程调用到达"; break;
                                case ThreadWaitReason.LpcReply: hState = "等待:对本地过程调用的回复到达"; break;
                                case ThreadWaitReason.PageIn: hState = "等待:虚拟内存页到达内存"; break;
                                case ThreadWaitReason.PageOut: hState = "等待:虚拟内存页写入磁盘"; break;
                                case ThreadWaitReason.Suspended: hState = "等待:执行暂停"; break;
                                case ThreadWaitReason.SystemAllocation: hState = "等待:系统分配"; break;
                                case ThreadWaitReason.UserRequest: hState = "等待:用户请求"; break;
                                case ThreadWaitReason.VirtualMemory: hState = "等待:系统分配虚拟内存"; break;
                                default: hState = "等待:未知"; break;
                            }
                            break;
                        default: hState = "未知"; break;
                    }
                    NewlvItem.SubItems.Add(hState);
                    try
                    {
                        // Start time is written once, as hh:mm:ss yyyy/MM/dd, and never refreshed.
                        hStartTime = thread.StartTime.Hour.ToString("00") + ":" + thread.StartTime.Minute.ToString("00") + ":" + thread.StartTime.Second.ToString("00") + " " + thread.StartTime.Year.ToString("0000") + "/" + thread.StartTime.Month.ToString("00") + "/" + thread.StartTime.Day.ToString("00");//线程启动时间
                        NewlvItem.SubItems.Add(hStartTime);
                    }
                    catch (System.InvalidOperationException) { NewlvItem.SubItems.Add("N/A"); }//当前线程不属于指定进程
                    // No background is set here, unlike the lime rows added by
                    // GetProcessThreadsInfoUpdate.
                    hlvpThreadsInfo.Items.Add(NewlvItem);//新建线程项
                    hlvpThreadsInfo.EndUpdate();
                }
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
            catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
        }
        /// <summary>
        /// 获取进程服务列表信息首次更新
        /// </summary>
        public void GetProcessService()
        {
            try//获取指定进程
            {
                // Exit or empty selection ends in the outer ArgumentException catch.
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                try
                {
                    // WQL query for services whose ProcessId is the selected PID; a process with
                    // no services yields an empty result and no rows.
                    MainManagementObjectSearcher = new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_Service WHERE ProcessId=" + MainProcess.Id));//查询该进程的WMI服务
                    // One resource icon is added under the PID before the loop, so all rows of
                    // this process share it, even when the query returns nothing.
                    hpsImageList.Images.Add(MainProcess.Id.ToString(), Resources.Services);//缓冲服务图标
                    foreach (ManagementObject service in MainManagementObjectSearcher.Get())
                    {
                        try
                        {
                            // A null DisplayName throws on ToString and the catch at the end of
                            // the loop body skips this service entirely.
                            NewlvItem = new ListViewItem(service["DisplayName"].ToString(), MainProcess.Id.ToString());//服务显示名称
                            try
                            {
                                // Only the description has its own catch, so a missing description
                                // gives N/A instead of dropping the row.
                                NewlvItem.SubItems.Add(service["Description"].ToString());//服务描述
                            }
                            catch (System.NullReferenceException)
                            {
                                NewlvItem.SubItems.Add("N/A");//服务描述
                            }
                            // ServiceType is shown as the raw WMI string.
                            NewlvItem.SubItems.Add(service["ServiceType"].ToString());//服务类型
                            // Pre-set to the raw WMI value, so any state the switch does not list
                            // is shown as it arrives.
                            hState = service["State"].ToString();
                            switch (service["State"].ToString())//服务状态
                            {
                                case "ContinuePending":
                                    hState = "即将继续";
                                    break;
                                case "Paused":
                                    hState = "已暂停";
                                    break;
                                case "PausePending":
                                    hState = "即将暂停";
                                    break;
                                case "Running":
                                    hState = "正在运行";
                                    break;
                                case "StartPending":
                                    hState = "正在启动";
                                    break;
                                case "Stopped":
                                    hState = "未运行";
                                    break;
                                case "StopPending":
                                    hState = "正在停止";
                                    break;
                            }
                            NewlvItem.SubItems.Add(hState);
                            // Same fallback as the state: a start mode the switch does not list,
                            // such as "Boot", keeps its raw text.
                            string StartMode = service["StartMode"].ToString();
                            switch (service["StartMode"].ToString())//启动类型
                            {
                                case "Auto":
                                    StartMode = "自动";
                                    break;
                                case "Disabled":
                                    StartMode = "已禁用";
                                    break;
                                case "Manual":
                                    StartMode = "手动";
                                    break;
                            }
                            NewlvItem.SubItems.Add(StartMode);
                            // A null StartName or PathName throws and drops the whole row through
                            // the catch below.
                            NewlvItem.SubItems.Add(service["StartName"].ToString());//服务登录的帐户名称
                            NewlvItem.SubItems.Add(service["PathName"].ToString());//服务可执行文件路径名
                            // Rows are added one by one with no BeginUpdate around them.
                            hlvpService.Items.Add(NewlvItem);//新建服务项
                        }
                        catch (System.NullReferenceException) { }//跳过服务的加载
                    }
                }
                catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
        }
        /// <summary>
        /// 获取进程窗口信息首次更新
        /// </summary>
        public void GetProcessWindowInfo()
        {
            try//获取指定进程
            {
                // Exit or empty selection ends in the outer ArgumentException catch.
                MainProcess = Process.GetProcessById(Int32.Parse(hlvProcesses.SelectedItems[0].SubItems[1].Text));
                try
                {
                    // Only a process with a nonzero main window handle gets a row; otherwise the
                    // view stays as it was.
                    if (MainProcess.MainWindowHandle.ToInt32() != 0)
                    {
                        // Falls back to the generic application icon when the main module path or
                        // its file cannot be read.
                        try { hIcon = System.Drawing.Icon.ExtractAssociatedIcon(MainProcess.MainModule.FileName); }//从进程可执行文件中提取图标
                        catch (Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException) { hIcon = SystemIcons.Application; }//需要管理员权限才能查看
                        // Keyed by PID, matching the row's image key.
                        hpwImageList.Images.Add(MainProcess.Id.ToString(), hIcon);//记录文件图标
                        hlvpWindowInfo.BeginUpdate();
                        NewlvItem = new ListViewItem(MainProcess.MainWindowTitle, MainProcess.Id.ToString());//窗口标题
                        NewlvItem.SubItems.Add(MainProcess.MainWindowHandle.ToString());//窗口句柄
                        // Responding picks between the running and not-responding texts shown in
                        // column 2.
                        if (MainProcess.Responding)//窗口是否响应
                        {
                            hState = "正在运行";
                        }
                        else
                        {
                            hState = "未响应";
                        }
                        NewlvItem.SubItems.Add(hState);
                        hlvpWindowInfo.Items.Add(NewlvItem);//新建窗口项
                        hlvpWindowInfo.EndUpdate();
                    }
                }
                catch (System.InvalidOperationException) { }//进程已终止，运行程序出错
            }
            catch (ArgumentException) { }//进程已终止，运行程序出错
        }
        #endregion
        #region 变量声明
        /// <summary>
        /// Process most recently looked up by whichever method ran last; each method fetches its
        /// own before use.
        /// </summary>
        private Process MainProcess = null;
        /// <summary>
        /// Scratch strings for formatted times and state text, rewritten before each use.
        /// </summary>
        private string hTotalTime = String.Empty;
        private string hUserTime = String.Empty;
        private string hPrivilegedTime = String.Empty;
        private string hStartTime = String.Empty;
        private string hState = String.Empty;
        /// <summary>
        /// PID, path or thread ID strings of rows already in a view, built before an adding pass.
        /// </summary>
        private List<string> lvList = null;
        /// <summary>
        /// Keys of the live modules or threads, built before a removal pass.
        /// </summary>
        private List<string> SourceList = null;
        private System.Drawing.Icon hIcon = null;
        /// <summary>
        /// hPath holds the path as reported; hFileName holds it with any "\??\" prefix removed.
        /// </summary>
        private string hPath = String.Empty;
        private string hFileName = String.Empty;
        private FileVersionInfo MainFileVersionInfo = null;
        private FileInfo MainFileInfo = null;
        /// <summary>
        /// Count of null or blank version fields for the item being built, reset to 0 before each
        /// count; it selects the row's color and stars.
        /// </summary>
        private int VLevel = 0;
        /// <summary>
        /// Memory scratch values, already divided by 1024 into kilobytes.
        /// </summary>
        private long hWorkingSet;
        private long hPeakWorkingSet;
        private long hVirtualMemorySize;
        private long hPeakVirtualMemorySize;
        private long hPrivateMemorySize;
        private long hPeakPagedMemorySize;
        private long hPagedSystemMemorySize;
        private long hNonpagedSystemMemorySize;
        /// <summary>
        /// Rebuilt for each WMI query, keyed on the PID in the query text.
        /// </summary>
        private ManagementObjectSearcher MainManagementObjectSearcher = null;
        /// <summary>
        /// The row being built; it is added to its view before the next one is created.
        /// </summary>
        private ListViewItem NewlvItem = null;
        #endregion
        #endregion
    }
}
