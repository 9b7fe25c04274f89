/*
 * Runs the main window of a process manager: a list of running processes on top and, below it,
 * detail tabs for the selected process. The constructor hands this form's list views and tray icon
 * to a GetInfo instance, which fills them, and hands the filter list to a MainModule instance.
 * Load restores the filter, fills the process list once and starts a one-second timer. Each tick
 * refreshes the list and the visible tab, then kills every running process whose name matches a
 * filter row. Menu items pass export, filter saving and logoff, power-off or reboot to MainModule.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ProcessManager
{
    /// <summary>
    /// 主窗口：进程列表与所选进程的各选项卡，由 GetInfo 填充；过滤器、导出与关机交给 MainModule。
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        #region 设计器变量声明
        private System.Windows.Forms.MenuStrip msMain;
        private System.Windows.Forms.ToolStripMenuItem miFile;
        private System.Windows.Forms.ToolStripMenuItem miExport;
        private System.Windows.Forms.ToolStripSeparator msFileSeparator;
        private System.Windows.Forms.ToolStripMenuItem miExit;
        private System.Windows.Forms.ToolStripMenuItem miFilter;
        private System.Windows.Forms.ToolStripMenuItem miAddFilter;
        private System.Windows.Forms.ToolStripMenuItem miRemoveFilter;
        private System.Windows.Forms.ToolStripMenuItem miShutdown;
        private System.Windows.Forms.ToolStripMenuItem miLogoff;
        private System.Windows.Forms.ToolStripMenuItem miPowerOff;
        private System.Windows.Forms.ToolStripMenuItem miReboot;
        private System.Windows.Forms.ToolStripMenuItem miHelp;
        private System.Windows.Forms.ToolStripMenuItem miAbout;
        private System.Windows.Forms.SplitContainer scMain;
        private System.Windows.Forms.ListView lvProcesses;
        private System.Windows.Forms.TabControl tcProcess;
        private System.Windows.Forms.TabPage tpFile;
        private System.Windows.Forms.TabPage tpInfo;
        private System.Windows.Forms.TabPage tpModules;
        private System.Windows.Forms.TabPage tpThreads;
        private System.Windows.Forms.TabPage tpService;
        private System.Windows.Forms.TabPage tpWindow;
        private System.Windows.Forms.TabPage tpFilter;
        private System.Windows.Forms.ListBox lbpFile;
        private System.Windows.Forms.ListView lvpInfo;
        private System.Windows.Forms.ListView lvpModulesInfo;
        private System.Windows.Forms.ListView lvpThreadsInfo;
        private System.Windows.Forms.ListView lvpService;
        private System.Windows.Forms.ListView lvpWindowInfo;
        private System.Windows.Forms.ListView lvFilter;
        private System.Windows.Forms.ColumnHeader chpName;
        private System.Windows.Forms.ColumnHeader chpPID;
        private System.Windows.Forms.ColumnHeader chpCPUTime;
        private System.Windows.Forms.ColumnHeader chpWorkingSet;
        private System.Windows.Forms.ColumnHeader chpVirtualMemorySize;
        private System.Windows.Forms.ColumnHeader chpPrivateMemorySize;
        private System.Windows.Forms.ColumnHeader chpPagedSystemMemorySize;
        private System.Windows.Forms.ColumnHeader chpNonpagedSystemMemorySize;
        private System.Windows.Forms.ColumnHeader chpStartTime;
        private System.Windows.Forms.ColumnHeader chpLevel;
        private System.Windows.Forms.ColumnHeader chiInfo;
        private System.Windows.Forms.ColumnHeader chmName;
        private System.Windows.Forms.ColumnHeader chmBaseAddress;
        private System.Windows.Forms.ColumnHeader chmEntryPoint;
        private System.Windows.Forms.ColumnHeader chmModuleMemorySize;
        private System.Windows.Forms.ColumnHeader chmDescription;
        private System.Windows.Forms.ColumnHeader chmCompany;
        private System.Windows.Forms.ColumnHeader chmVersion;
        private System.Windows.Forms.ColumnHeader chmFileSize;
        private System.Windows.Forms.ColumnHeader chmCreationTime;
        private System.Windows.Forms.ColumnHeader chmLastWriteTime;
        private System.Windows.Forms.ColumnHeader chmLevel;
        private System.Windows.Forms.ColumnHeader chmPath;
        private System.Windows.Forms.ColumnHeader chtID;
        private System.Windows.Forms.ColumnHeader chtStartAddress;
        private System.Windows.Forms.ColumnHeader chtBasePriority;
        private System.Windows.Forms.ColumnHeader chtCurrentPriority;
        private System.Windows.Forms.ColumnHeader chtTotalTime;
        private System.Windows.Forms.ColumnHeader chtUserTime;
        private System.Windows.Forms.ColumnHeader chtPrivilegedTime;
        private System.Windows.Forms.ColumnHeader chtState;
        private System.Windows.Forms.ColumnHeader chtStartTime;
        private System.Windows.Forms.ColumnHeader chsDisplayName;
        private System.Windows.Forms.ColumnHeader chsDescription;
        private System.Windows.Forms.ColumnHeader chsServiceType;
        private System.Windows.Forms.ColumnHeader chsState;
        private System.Windows.Forms.ColumnHeader chsStartMode;
        private System.Windows.Forms.ColumnHeader chsStartName;
        private System.Windows.Forms.ColumnHeader chsPathName;
        private System.Windows.Forms.ColumnHeader chwTitle;
        private System.Windows.Forms.ColumnHeader chwHandle;
        private System.Windows.Forms.ColumnHeader chwState;
        private System.Windows.Forms.ColumnHeader chfName;
        private System.Windows.Forms.ColumnHeader chfPath;
        private System.Windows.Forms.NotifyIcon MainNotifyIcon;
        private System.Windows.Forms.Timer tmRefresh;
        private System.Windows.Forms.SaveFileDialog sfdExport;
        #endregion

        #region 私有变量声明
        /// <summary>
        /// Every tab is filled through this object, using the controls assigned to it in the
        /// constructor.
        /// </summary>
        private GetInfo hGetInfo = new GetInfo();
        /// <summary>
        /// Reads and writes the filter through lvFilter, which the constructor assigns to it.
        /// </summary>
        private MainModule hMainModule = new MainModule();
        #endregion

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The hand-over below must follow InitializeComponent, because the controls are only
        /// created inside it.
        /// </summary>
        public MainForm()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
            // 把窗口的控件与图标列表交给 GetInfo 与 MainModule
            hGetInfo.MainlvProcesses = lvProcesses;
            hGetInfo.MainlbpFile = lbpFile;
            hGetInfo.MainlvpInfo = lvpInfo;
            hGetInfo.MainlvpModulesInfo = lvpModulesInfo;
            hGetInfo.MainlvpThreadsInfo = lvpThreadsInfo;
            hGetInfo.MainlvpService = lvpService;
            hGetInfo.MainlvpWindowInfo = lvpWindowInfo;
            hGetInfo.MainNotifyIcon = MainNotifyIcon;
            hMainModule.MainlvFilter = lvFilter;
            // The list views show the image lists held by GetInfo, so row icons come from
            // GetInfo's lists rather than from the designer.
            lvProcesses.SmallImageList = hGetInfo.pImageList;
            lvpModulesInfo.SmallImageList = hGetInfo.pmImageList;
            lvpService.SmallImageList = hGetInfo.psImageList;
            lvpWindowInfo.SmallImageList = hGetInfo.pwImageList;
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            #region 释放设计器变量
            // Only managed components created in InitializeComponent (tray icon, timer) are
            // released here; the base call disposes the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            #endregion
            base.Dispose(disposing);
        }

        #region 设计器生成代码
        /// <summary>
        /// 设计器支持所必需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.msMain = new System.Windows.Forms.MenuStrip();
            this.miFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miExport = new System.Windows.Forms.ToolStripMenuItem();
            this.msFileSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.miFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.miAddFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.miRemoveFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.miShutdown = new System.Windows.Forms.ToolStripMenuItem();
            this.miLogoff = new System.Windows.Forms.ToolStripMenuItem();
            this.miPowerOff = new System.Windows.Forms.ToolStripMenuItem();
            this.miReboot = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.lvProcesses = new System.Windows.Forms.ListView();
            this.tcProcess = new System.Windows.Forms.TabControl();
            this.tpFile = new System.Windows.Forms.TabPage();
            this.tpInfo = new System.Windows.Forms.TabPage();
            this.tpModules = new System.Windows.Forms.TabPage();
            this.tpThreads = new System.Windows.Forms.TabPage();
            this.tpService = new System.Windows.Forms.TabPage();
            this.tpWindow = new System.Windows.Forms.TabPage();
            this.tpFilter = new System.Windows.Forms.TabPage();
            this.lbpFile = new System.Windows.Forms.ListBox();
            this.lvpInfo = new System.Windows.Forms.ListView();
            this.lvpModulesInfo = new System.Windows.Forms.ListView();
            this.lvpThreadsInfo = new System.Windows.Forms.ListView();
            this.lvpService = new System.Windows.Forms.ListView();
            this.lvpWindowInfo = new System.Windows.Forms.ListView();
            this.lvFilter = new System.Windows.Forms.ListView();
            this.chpName = new System.Windows.Forms.ColumnHeader();
            this.chpPID = new System.Windows.Forms.ColumnHeader();
            this.chpCPUTime = new System.Windows.Forms.ColumnHeader();
            this.chpWorkingSet = new System.Windows.Forms.ColumnHeader();
            this.chpVirtualMemorySize = new System.Windows.Forms.ColumnHeader();
            this.chpPrivateMemorySize = new System.Windows.Forms.ColumnHeader();
            this.chpPagedSystemMemorySize = new System.Windows.Forms.ColumnHeader();
            this.chpNonpagedSystemMemorySize = new System.Windows.Forms.ColumnHeader();
            this.chpStartTime = new System.Windows.Forms.ColumnHeader();
            this.chpLevel = new System.Windows.Forms.ColumnHeader();
            this.chiInfo = new System.Windows.Forms.ColumnHeader();
            this.chmName = new System.Windows.Forms.ColumnHeader();
            this.chmBaseAddress = new System.Windows.Forms.ColumnHeader();
            this.chmEntryPoint = new System.Windows.Forms.ColumnHeader();
            this.chmModuleMemorySize = new System.Windows.Forms.ColumnHeader();
            this.chmDescription = new System.Windows.Forms.ColumnHeader();
            this.chmCompany = new System.Windows.Forms.ColumnHeader();
            this.chmVersion = new System.Windows.Forms.ColumnHeader();
            this.chmFileSize = new System.Windows.Forms.ColumnHeader();
            this.chmCreationTime = new System.Windows.Forms.ColumnHeader();
            this.chmLastWriteTime = new System.Windows.Forms.ColumnHeader();
            this.chmLevel = new System.Windows.Forms.ColumnHeader();
            this.chmPath = new System.Windows.Forms.ColumnHeader();
            this.chtID = new System.Windows.Forms.ColumnHeader();
            this.chtStartAddress = new System.Windows.Forms.ColumnHeader();
            this.chtBasePriority = new System.Windows.Forms.ColumnHeader();
            this.chtCurrentPriority = new System.Windows.Forms.ColumnHeader();
            this.chtTotalTime = new System.Windows.Forms.ColumnHeader();
            this.chtUserTime = new System.Windows.Forms.ColumnHeader();
            this.chtPrivilegedTime = new System.Windows.Forms.ColumnHeader();
            this.chtState = new System.Windows.Forms.ColumnHeader();
            this.chtStartTime = new System.Windows.Forms.ColumnHeader();
            this.chsDisplayName = new System.Windows.Forms.ColumnHeader();
            this.chsDescription = new System.Windows.Forms.ColumnHeader();
            this.chsServiceType = new System.Windows.Forms.ColumnHeader();
            this.chsState = new System.Windows.Forms.ColumnHeader();
            this.chsStartMode = new System.Windows.Forms.ColumnHeader();
            this.chsStartName = new System.Windows.Forms.ColumnHeader();
            this.chsPathName = new System.Windows.Forms.ColumnHeader();
            this.chwTitle = new System.Windows.Forms.ColumnHeader();
            this.chwHandle = new System.Windows.Forms.ColumnHeader();
            this.chwState = new System.Windows.Forms.ColumnHeader();
            this.chfName = new System.Windows.Forms.ColumnHeader();
            this.chfPath = new System.Windows.Forms.ColumnHeader();
            this.MainNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.sfdExport = new System.Windows.Forms.SaveFileDialog();
            this.msMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scMain)).BeginInit();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.tcProcess.SuspendLayout();
            this.tpFile.SuspendLayout();
            this.tpInfo.SuspendLayout();
            this.tpModules.SuspendLayout();
            this.tpThreads.SuspendLayout();
            this.tpService.SuspendLayout();
            this.tpWindow.SuspendLayout();
            this.tpFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFile,
            this.miFilter,
            this.miShutdown,
            this.miHelp});
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.Size = new System.Drawing.Size(800, 25);
            this.msMain.TabIndex = 0;
            // 
            // miFile
            // 
            this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExport,
            this.msFileSeparator,
            this.miExit});
            this.miFile.Name = "miFile";
            this.miFile.Text = "文件(&F)";
            // 
            // miExport
            // 
            this.miExport.Name = "miExport";
            this.miExport.Text = "导出进程信息(&E)...";
            this.miExport.Click += new System.EventHandler(this.miExport_Click);
            // 
            // msFileSeparator
            // 
            this.msFileSeparator.Name = "msFileSeparator";
            // 
            // miExit
            // 
            this.miExit.Name = "miExit";
            this.miExit.Text = "退出(&X)";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // miFilter
            // 
            this.miFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAddFilter,
            this.miRemoveFilter});
            this.miFilter.Name = "miFilter";
            this.miFilter.Text = "过滤器(&L)";
            // 
            // miAddFilter
            // 
            this.miAddFilter.Name = "miAddFilter";
            this.miAddFilter.Text = "添加到过滤器(&A)";
            this.miAddFilter.Click += new System.EventHandler(this.miAddFilter_Click);
            // 
            // miRemoveFilter
            // 
            this.miRemoveFilter.Name = "miRemoveFilter";
            this.miRemoveFilter.Text = "从过滤器删除(&D)";
            this.miRemoveFilter.Click += new System.EventHandler(this.miRemoveFilter_Click);
            // 
            // miShutdown
            // 
            this.miShutdown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miLogoff,
            this.miPowerOff,
            this.miReboot});
            this.miShutdown.Name = "miShutdown";
            this.miShutdown.Text = "关机(&S)";
            // 
            // miLogoff
            // 
            this.miLogoff.Name = "miLogoff";
            this.miLogoff.Text = "注销(&L)";
            this.miLogoff.Click += new System.EventHandler(this.miLogoff_Click);
            // 
            // miPowerOff
            // 
            this.miPowerOff.Name = "miPowerOff";
            this.miPowerOff.Text = "关机(&S)";
            this.miPowerOff.Click += new System.EventHandler(this.miPowerOff_Click);
            // 
            // miReboot
            // 
            this.miReboot.Name = "miReboot";
            this.miReboot.Text = "重启(&R)";
            this.miReboot.Click += new System.EventHandler(this.miReboot_Click);
            // 
            // miHelp
            // 
            this.miHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAbout});
            this.miHelp.Name = "miHelp";
            this.miHelp.Text = "帮助(&H)";
            // 
            // miAbout
            // 
            this.miAbout.Name = "miAbout";
            this.miAbout.Text = "关于(&A)";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // scMain
            // 
            this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMain.Location = new System.Drawing.Point(0, 25);
            this.scMain.Name = "scMain";
            this.scMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.scMain.Panel1.Controls.Add(this.lvProcesses);
            this.scMain.Panel2.Controls.Add(this.tcProcess);
            this.scMain.Size = new System.Drawing.Size(800, 575);
            this.scMain.SplitterDistance = 300;
            this.scMain.TabIndex = 1;
            // 
            // lvProcesses
            // 
            this.lvProcesses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chpName,
            this.chpPID,
            this.chpCPUTime,
            this.chpWorkingSet,
            this.chpVirtualMemorySize,
            this.chpPrivateMemorySize,
            this.chpPagedSystemMemorySize,
            this.chpNonpagedSystemMemorySize,
            this.chpStartTime,
            this.chpLevel});
            this.lvProcesses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvProcesses.FullRowSelect = true;
            this.lvProcesses.HideSelection = false;
            this.lvProcesses.MultiSelect = false;
            this.lvProcesses.Size = new System.Drawing.Size(800, 300);
            this.lvProcesses.TabIndex = 0;
            this.lvProcesses.SelectedIndexChanged += new System.EventHandler(this.lvProcesses_SelectedIndexChanged);
            this.lvProcesses.Location = new System.Drawing.Point(0, 0);
            this.lvProcesses.Name = "lvProcesses";
            this.lvProcesses.View = System.Windows.Forms.View.Details;
            // 
            // chpName
            // 
            this.chpName.Text = "映像名称";
            this.chpName.Width = 120;
            // 
            // chpPID
            // 
            this.chpPID.Text = "PID";
            this.chpPID.Width = 60;
            // 
            // chpCPUTime
            // 
            this.chpCPUTime.Text = "CPU 时间";
            this.chpCPUTime.Width = 100;
            // 
            // chpWorkingSet
            // 
            this.chpWorkingSet.Text = "内存使用";
            this.chpWorkingSet.Width = 90;
            // 
            // chpVirtualMemorySize
            // 
            this.chpVirtualMemorySize.Text = "虚拟内存大小";
            this.chpVirtualMemorySize.Width = 100;
            // 
            // chpPrivateMemorySize
            // 
            this.chpPrivateMemorySize.Text = "专用字节";
            this.chpPrivateMemorySize.Width = 90;
            // 
            // chpPagedSystemMemorySize
            // 
            this.chpPagedSystemMemorySize.Text = "页面缓冲池";
            this.chpPagedSystemMemorySize.Width = 90;
            // 
            // chpNonpagedSystemMemorySize
            // 
            this.chpNonpagedSystemMemorySize.Text = "非页面缓冲池";
            this.chpNonpagedSystemMemorySize.Width = 90;
            // 
            // chpStartTime
            // 
            this.chpStartTime.Text = "启动时间";
            this.chpStartTime.Width = 130;
            // 
            // chpLevel
            // 
            this.chpLevel.Text = "可疑程度";
            this.chpLevel.Width = 80;
            // 
            // tcProcess
            // 
            this.tcProcess.Controls.Add(this.tpFile);
            this.tcProcess.Controls.Add(this.tpInfo);
            this.tcProcess.Controls.Add(this.tpModules);
            this.tcProcess.Controls.Add(this.tpThreads);
            this.tcProcess.Controls.Add(this.tpService);
            this.tcProcess.Controls.Add(this.tpWindow);
            this.tcProcess.Controls.Add(this.tpFilter);
            this.tcProcess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcProcess.Location = new System.Drawing.Point(0, 0);
            this.tcProcess.Name = "tcProcess";
            this.tcProcess.SelectedIndex = 0;
            this.tcProcess.Size = new System.Drawing.Size(800, 271);
            this.tcProcess.TabIndex = 0;
            this.tcProcess.SelectedIndexChanged += new System.EventHandler(this.tcProcess_SelectedIndexChanged);
            // 
            // tpFile
            // 
            this.tpFile.Controls.Add(this.lbpFile);
            this.tpFile.Location = new System.Drawing.Point(4, 22);
            this.tpFile.Name = "tpFile";
            this.tpFile.Size = new System.Drawing.Size(792, 245);
            this.tpFile.TabIndex = 0;
            this.tpFile.Text = "文件";
            this.tpFile.UseVisualStyleBackColor = true;
            // 
            // tpInfo
            // 
            this.tpInfo.Controls.Add(this.lvpInfo);
            this.tpInfo.Location = new System.Drawing.Point(4, 22);
            this.tpInfo.Name = "tpInfo";
            this.tpInfo.Size = new System.Drawing.Size(792, 245);
            this.tpInfo.TabIndex = 1;
            this.tpInfo.Text = "详细信息";
            this.tpInfo.UseVisualStyleBackColor = true;
            // 
            // tpModules
            // 
            this.tpModules.Controls.Add(this.lvpModulesInfo);
            this.tpModules.Location = new System.Drawing.Point(4, 22);
            this.tpModules.Name = "tpModules";
            this.tpModules.Size = new System.Drawing.Size(792, 245);
            this.tpModules.TabIndex = 2;
            this.tpModules.Text = "模块";
            this.tpModules.UseVisualStyleBackColor = true;
            // 
            // tpThreads
            // 
            this.tpThreads.Controls.Add(this.lvpThreadsInfo);
            this.tpThreads.Location = new System.Drawing.Point(4, 22);
            this.tpThreads.Name = "tpThreads";
            this.tpThreads.Size = new System.Drawing.Size(792, 245);
            this.tpThreads.TabIndex = 3;
            this.tpThreads.Text = "线程";
            this.tpThreads.UseVisualStyleBackColor = true;
            // 
            // tpService
            // 
            this.tpService.Controls.Add(this.lvpService);
            this.tpService.Location = new System.Drawing.Point(4, 22);
            this.tpService.Name = "tpService";
            this.tpService.Size = new System.Drawing.Size(792, 245);
            this.tpService.TabIndex = 4;
            this.tpService.Text = "服务";
            this.tpService.UseVisualStyleBackColor = true;
            // 
            // tpWindow
            // 
            this.tpWindow.Controls.Add(this.lvpWindowInfo);
            this.tpWindow.Location = new System.Drawing.Point(4, 22);
            this.tpWindow.Name = "tpWindow";
            this.tpWindow.Size = new System.Drawing.Size(792, 245);
            this.tpWindow.TabIndex = 5;
            this.tpWindow.Text = "窗口";
            this.tpWindow.UseVisualStyleBackColor = true;
            // 
            // tpFilter
            // 
            this.tpFilter.Controls.Add(this.lvFilter);
            this.tpFilter.Location = new System.Drawing.Point(4, 22);
            this.tpFilter.Name = "tpFilter";
            this.tpFilter.Size = new System.Drawing.Size(792, 245);
            this.tpFilter.TabIndex = 6;
            this.tpFilter.Text = "过滤器";
            this.tpFilter.UseVisualStyleBackColor = true;
            // 
            // lbpFile
            // 
            this.lbpFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbpFile.Location = new System.Drawing.Point(0, 0);
            this.lbpFile.Name = "lbpFile";
            this.lbpFile.Size = new System.Drawing.Size(792, 245);
            this.lbpFile.TabIndex = 0;
            // 
            // lvpInfo
            // 
            this.lvpInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chiInfo});
            this.lvpInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvpInfo.FullRowSelect = true;
            this.lvpInfo.Size = new System.Drawing.Size(792, 245);
            this.lvpInfo.TabIndex = 0;
            this.lvpInfo.Location = new System.Drawing.Point(0, 0);
            this.lvpInfo.Name = "lvpInfo";
            this.lvpInfo.View = System.Windows.Forms.View.Details;
            // 
            // chiInfo
            // 
            this.chiInfo.Text = "信息";
            this.chiInfo.Width = 300;
            // 
            // lvpModulesInfo
            // 
            this.lvpModulesInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chmName,
            this.chmBaseAddress,
            this.chmEntryPoint,
            this.chmModuleMemorySize,
            this.chmDescription,
            this.chmCompany,
            this.chmVersion,
            this.chmFileSize,
            this.chmCreationTime,
            this.chmLastWriteTime,
            this.chmLevel,
            this.chmPath});
            this.lvpModulesInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvpModulesInfo.FullRowSelect = true;
            this.lvpModulesInfo.Size = new System.Drawing.Size(792, 245);
            this.lvpModulesInfo.TabIndex = 0;
            this.lvpModulesInfo.DoubleClick += new System.EventHandler(this.lvpModulesInfo_DoubleClick);
            this.lvpModulesInfo.Location = new System.Drawing.Point(0, 0);
            this.lvpModulesInfo.Name = "lvpModulesInfo";
            this.lvpModulesInfo.View = System.Windows.Forms.View.Details;
            // 
            // chmName
            // 
            this.chmName.Text = "模块名称";
            this.chmName.Width = 120;
            // 
            // chmBaseAddress
            // 
            this.chmBaseAddress.Text = "基地址";
            this.chmBaseAddress.Width = 110;
            // 
            // chmEntryPoint
            // 
            this.chmEntryPoint.Text = "入口点";
            this.chmEntryPoint.Width = 110;
            // 
            // chmModuleMemorySize
            // 
            this.chmModuleMemorySize.Text = "内存大小";
            this.chmModuleMemorySize.Width = 80;
            // 
            // chmDescription
            // 
            this.chmDescription.Text = "描述";
            this.chmDescription.Width = 120;
            // 
            // chmCompany
            // 
            this.chmCompany.Text = "开发商";
            this.chmCompany.Width = 100;
            // 
            // chmVersion
            // 
            this.chmVersion.Text = "版本";
            this.chmVersion.Width = 80;
            // 
            // chmFileSize
            // 
            this.chmFileSize.Text = "大小";
            this.chmFileSize.Width = 70;
            // 
            // chmCreationTime
            // 
            this.chmCreationTime.Text = "创建时间";
            this.chmCreationTime.Width = 130;
            // 
            // chmLastWriteTime
            // 
            this.chmLastWriteTime.Text = "修改时间";
            this.chmLastWriteTime.Width = 130;
            // 
            // chmLevel
            // 
            this.chmLevel.Text = "可疑程度";
            this.chmLevel.Width = 80;
            // 
            // chmPath
            // 
            this.chmPath.Text = "路径";
            this.chmPath.Width = 250;
            // 
            // lvpThreadsInfo
            // 
            this.lvpThreadsInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chtID,
            this.chtStartAddress,
            this.chtBasePriority,
            this.chtCurrentPriority,
            this.chtTotalTime,
            this.chtUserTime,
            this.chtPrivilegedTime,
            this.chtState,
            this.chtStartTime});
            this.lvpThreadsInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvpThreadsInfo.FullRowSelect = true;
            this.lvpThreadsInfo.Size = new System.Drawing.Size(792, 245);
            this.lvpThreadsInfo.TabIndex = 0;
            this.lvpThreadsInfo.Location = new System.Drawing.Point(0, 0);
            this.lvpThreadsInfo.Name = "lvpThreadsInfo";
            this.lvpThreadsInfo.View = System.Windows.Forms.View.Details;
            // 
            // chtID
            // 
            this.chtID.Text = "线程 ID";
            this.chtID.Width = 70;
            // 
            // chtStartAddress
            // 
            this.chtStartAddress.Text = "起始地址";
            this.chtStartAddress.Width = 110;
            // 
            // chtBasePriority
            // 
            this.chtBasePriority.Text = "基本优先级";
            this.chtBasePriority.Width = 80;
            // 
            // chtCurrentPriority
            // 
            this.chtCurrentPriority.Text = "当前优先级";
            this.chtCurrentPriority.Width = 80;
            // 
            // chtTotalTime
            // 
            this.chtTotalTime.Text = "总时间";
            this.chtTotalTime.Width = 100;
            // 
            // chtUserTime
            // 
            this.chtUserTime.Text = "用户时间";
            this.chtUserTime.Width = 100;
            // 
            // chtPrivilegedTime
            // 
            this.chtPrivilegedTime.Text = "核心时间";
            this.chtPrivilegedTime.Width = 100;
            // 
            // chtState
            // 
            this.chtState.Text = "状态";
            this.chtState.Width = 120;
            // 
            // chtStartTime
            // 
            this.chtStartTime.Text = "启动时间";
            this.chtStartTime.Width = 130;
            // 
            // lvpService
            // 
            this.lvpService.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chsDisplayName,
            this.chsDescription,
            this.chsServiceType,
            this.chsState,
            this.chsStartMode,
            this.chsStartName,
            this.chsPathName});
            this.lvpService.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvpService.FullRowSelect = true;
            this.lvpService.Size = new System.Drawing.Size(792, 245);
            this.lvpService.TabIndex = 0;
            this.lvpService.Location = new System.Drawing.Point(0, 0);
            this.lvpService.Name = "lvpService";
            this.lvpService.View = System.Windows.Forms.View.Details;
            // 
            // chsDisplayName
            // 
            this.chsDisplayName.Text = "显示名称";
            this.chsDisplayName.Width = 150;
            // 
            // chsDescription
            // 
            this.chsDescription.Text = "描述";
            this.chsDescription.Width = 200;
            // 
            // chsServiceType
            // 
            this.chsServiceType.Text = "类型";
            this.chsServiceType.Width = 90;
            // 
            // chsState
            // 
            this.chsState.Text = "状态";
            this.chsState.Width = 70;
            // 
            // chsStartMode
            // 
            this.chsStartMode.Text = "启动类型";
            this.chsStartMode.Width = 70;
            // 
            // chsStartName
            // 
            this.chsStartName.Text = "登录身份";
            this.chsStartName.Width = 90;
            // 
            // chsPathName
            // 
            this.chsPathName.Text = "路径";
            this.chsPathName.Width = 250;
            // 
            // lvpWindowInfo
            // 
            this.lvpWindowInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chwTitle,
            this.chwHandle,
            this.chwState});
            this.lvpWindowInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvpWindowInfo.FullRowSelect = true;
            this.lvpWindowInfo.Size = new System.Drawing.Size(792, 245);
            this.lvpWindowInfo.TabIndex = 0;
            this.lvpWindowInfo.Location = new System.Drawing.Point(0, 0);
            this.lvpWindowInfo.Name = "lvpWindowInfo";
            this.lvpWindowInfo.View = System.Windows.Forms.View.Details;
            // 
            // chwTitle
            // 
            this.chwTitle.Text = "窗口标题";
            this.chwTitle.Width = 250;
            // 
            // chwHandle
            // 
            this.chwHandle.Text = "句柄";
            this.chwHandle.Width = 100;
            // 
            // chwState
            // 
            this.chwState.Text = "状态";
            this.chwState.Width = 80;
            // 
            // lvFilter
            // 
            this.lvFilter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chfName,
            this.chfPath});
            this.lvFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvFilter.FullRowSelect = true;
            this.lvFilter.HideSelection = false;
            this.lvFilter.Size = new System.Drawing.Size(792, 245);
            this.lvFilter.TabIndex = 0;
            this.lvFilter.Location = new System.Drawing.Point(0, 0);
            this.lvFilter.Name = "lvFilter";
            this.lvFilter.View = System.Windows.Forms.View.Details;
            // 
            // chfName
            // 
            this.chfName.Text = "映像名称";
            this.chfName.Width = 150;
            // 
            // chfPath
            // 
            this.chfPath.Text = "目标路径";
            this.chfPath.Width = 400;
            // 
            // MainNotifyIcon
            // 
            this.MainNotifyIcon.Text = "超级进程管家";
            this.MainNotifyIcon.Visible = true;
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 1000;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // sfdExport
            // 
            this.sfdExport.DefaultExt = "txt";
            this.sfdExport.Filter = "文本文件 (*.txt)|*.txt";
            this.sfdExport.Title = "导出进程信息";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.scMain);
            this.Controls.Add(this.msMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msMain;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "超级进程管家";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scMain)).EndInit();
            this.scMain.ResumeLayout(false);
            this.tcProcess.ResumeLayout(false);
            this.tpFile.ResumeLayout(false);
            this.tpInfo.ResumeLayout(false);
            this.tpModules.ResumeLayout(false);
            this.tpThreads.ResumeLayout(false);
            this.tpService.ResumeLayout(false);
            this.tpWindow.ResumeLayout(false);
            this.tpFilter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 方法
        /// <summary>
        /// The order matters: the filter is restored and the list filled before the timer starts,
        /// so the first tick already has both.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // 托盘图标用于显示新建与退出任务的气球提示
            MainNotifyIcon.Icon = this.Icon;
            hMainModule.LoadFilterLog();
            // Full fill of the process list; after this the timer only calls the Update variant.
            hGetInfo.GetProcessesInfo();
            tmRefresh.Start();
        }

        /// <summary>
        /// 清空当前显示的选项卡并重新填充；只填充显示的选项卡
        /// </summary>
        private void ShowProcessTab()
        {
            // Each branch clears its control before calling GetInfo, so the Get method fills an
            // empty list. When the filter tab is shown, no branch matches and nothing is cleared,
            // so the filter rows stay.
            if (tcProcess.SelectedTab == tpFile)
            {
                lbpFile.Items.Clear();
                hGetInfo.GetProcessFile();
            }
            else if (tcProcess.SelectedTab == tpInfo)
            {
                lvpInfo.Items.Clear();
                hGetInfo.GetProcessInfo();
            }
            else if (tcProcess.SelectedTab == tpModules)
            {
                lvpModulesInfo.Items.Clear();
                hGetInfo.GetProcessModulesInfo();
            }
            else if (tcProcess.SelectedTab == tpThreads)
            {
                lvpThreadsInfo.Items.Clear();
                hGetInfo.GetProcessThreadsInfo();
            }
            else if (tcProcess.SelectedTab == tpService)
            {
                lvpService.Items.Clear();
                hGetInfo.GetProcessService();
            }
            else if (tcProcess.SelectedTab == tpWindow)
            {
                lvpWindowInfo.Items.Clear();
                hGetInfo.GetProcessWindowInfo();
            }
        }

        /// <summary>
        /// Changing the selected row can raise this event more than once, for the old row and then
        /// the new one. Each time, the visible tab is rebuilt.
        /// </summary>
        private void lvProcesses_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowProcessTab();
        }

        /// <summary>
        /// Switching tabs fills the newly shown tab from scratch. Hidden tabs are not kept up to
        /// date.
        /// </summary>
        private void tcProcess_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowProcessTab();
        }

        /// <summary>
        /// 每秒刷新进程列表与显示的选项卡，并结束过滤器中列出的程序
        /// </summary>
        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            // Mono 不会察觉非子进程的退出，GetProcessById 仍能找到已退出的进程；对已不在系统进程列表中的行
            // 等待 0 毫秒，Mono 才把它记为已退出，GetProcessesInfoUpdate 才会删除该行
            List<string> running = new List<string>();
            // PIDs are stored as strings so they can be compared directly with the PID column text
            // of each row.
            foreach (Process pProcess in Process.GetProcesses())
            {
                running.Add(pProcess.Id.ToString());
            }
            foreach (ListViewItem lvi in lvProcesses.Items)
            {
                // SubItems[1] is the PID column, the second column of lvProcesses after the image
                // name.
                if (running.Contains(lvi.SubItems[1].Text)) continue;
                try
                {
                    // Example: a row shows PID 1234, but 1234 is no longer returned by
                    // GetProcesses. If GetProcessById still finds it, the zero wait marks it as
                    // exited. If the lookup fails, an ArgumentException is thrown and ignored. In
                    // both cases the row is then handled by GetProcessesInfoUpdate.
                    Process.GetProcessById(Int32.Parse(lvi.SubItems[1].Text)).WaitForExit(0);
                }
                catch (ArgumentException) { }//进程已退出
            }
            // Runs only after stale rows have been marked as exited, so those rows can be removed
            // on this same tick.
            hGetInfo.GetProcessesInfoUpdate();
            // Only the info, modules, threads and window tabs are refreshed each tick. The file
            // and service tabs change only when the selection or the tab changes.
            if (tcProcess.SelectedTab == tpInfo)
            {
                hGetInfo.GetProcessInfoUpdate();
            }
            else if (tcProcess.SelectedTab == tpModules)
            {
                hGetInfo.GetProcessModulesInfoUpdate();
            }
            else if (tcProcess.SelectedTab == tpThreads)
            {
                hGetInfo.GetProcessThreadsInfoUpdate();
            }
            else if (tcProcess.SelectedTab == tpWindow)
            {
                hGetInfo.GetProcessWindowInfoUpdate();
            }
            // On every tick, each filter row kills all processes with that name, so a filtered
            // program that is started again is killed within about a second. Both exceptions are
            // swallowed so that one process that cannot be killed does not stop the rest of the
            // loop. A name listed twice is simply tried twice.
            foreach (ListViewItem lvi in lvFilter.Items)
            {
                foreach (Process pProcess in Process.GetProcessesByName(lvi.Text))
                {
                    try
                    {
                        pProcess.Kill();
                    }
                    catch (System.ComponentModel.Win32Exception) { }//没有权限结束该进程
                    catch (InvalidOperationException) { }//进程已退出
                }
            }
        }

        private void miExport_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog writes nothing.
            if (sfdExport.ShowDialog() == DialogResult.OK)
            {
                hMainModule.SaveProcessesInfo(sfdExport.FileName);
            }
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 把所选进程的映像名称与目标路径加入过滤器
        /// </summary>
        private void miAddFilter_Click(object sender, EventArgs e)
        {
            // With no process selected, nothing is added and the filter is not saved.
            if (lvProcesses.SelectedItems.Count == 0) return;
            ListViewItem lvi = new ListViewItem(lvProcesses.SelectedItems[0].Text);
            try
            {
                // The target path comes from the process's main module. If reading it throws
                // Win32Exception, the row gets "N/A" as its path, but the name is still added and
                // will still be killed.
                lvi.SubItems.Add(Process.GetProcessById(Int32.Parse(lvProcesses.SelectedItems[0].SubItems[1].Text)).MainModule.FileName);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                lvi.SubItems.Add("N/A");
            }
            // No duplicate check is made, so adding the same process twice creates two identical
            // rows.
            lvFilter.Items.Add(lvi);
            hMainModule.SaveFilterLog();
        }

        private void miRemoveFilter_Click(object sender, EventArgs e)
        {
            // Removes the first selected item until none are left. Removing items inside a foreach
            // over SelectedItems would change the collection during the loop.
            while (lvFilter.SelectedItems.Count != 0)
            {
                lvFilter.SelectedItems[0].Remove();
            }
            // The filter is saved even when no rows were selected.
            hMainModule.SaveFilterLog();
        }

        private void miLogoff_Click(object sender, EventArgs e)
        {
            // Logoff, power-off and reboot all go through ShutdownManager and differ only in the
            // EWXFlags value they pass.
            hMainModule.ShutdownManager(MainModule.EWXFlags.EWX_LOGOFF);
        }

        private void miPowerOff_Click(object sender, EventArgs e)
        {
            hMainModule.ShutdownManager(MainModule.EWXFlags.EWX_SHUTDOWN);
        }

        private void miReboot_Click(object sender, EventArgs e)
        {
            hMainModule.ShutdownManager(MainModule.EWXFlags.EWX_REBOOT);
        }

        private void miAbout_Click(object sender, EventArgs e)
        {
            // Opened modally, so the main window waits until the About box is closed.
            new FrmAbout().ShowDialog();
        }

        /// <summary>
        /// 双击模块：以只读方式查看模块文件的字符串
        /// </summary>
        private void lvpModulesInfo_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on empty space leaves no item selected, so the handler returns
            // without opening anything.
            if (lvpModulesInfo.SelectedItems.Count == 0) return;
            FrmProperty frmProperty = new FrmProperty();
            // Index 11 is the twelfth column, chmPath, in the column order set in
            // InitializeComponent. Inserting or reordering columns there would make this read a
            // different field.
            frmProperty.pmFileName = lvpModulesInfo.SelectedItems[0].SubItems[11].Text;
            // The icon is taken from the module file at that path and passed to the property
            // window together with the path.
            frmProperty.pmIcon = System.Drawing.Icon.ExtractAssociatedIcon(frmProperty.pmFileName);
            frmProperty.ShowDialog();
        }
        #endregion
    }
}
