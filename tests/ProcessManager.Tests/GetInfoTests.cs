/*
 * Starts real processes, mostly /bin/sleep 600, and checks the rows that the Info object of a
 * Views instance writes into the process, detail, module, service and file lists. Tests that read
 * per-process views first pick the process with Views.Select. They then call a fill method and
 * often its Update counterpart, to check that a refresh rewrites rows rather than adding them.
 * Most started processes are stopped in finally blocks, so a failed assertion does not leave them
 * running.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace ProcessManager.Tests
{
    public class GetInfoTests
    {
        [Fact]
        public void ProcessList_GivesStartedNativeProcessARowWithThreeStars()
        {
            Process sleep = TestSupport.Start("/bin/sleep", "600");
            try
            {
                using (Views views = new Views())
                {
                    views.Info.GetProcessesInfo();
                    ListViewItem row = TestSupport.Row(views.Processes, sleep.Id);
                    Assert.NotNull(row);
                    Assert.Equal("sleep", row.Text);
                    // A process row has ten cells: index 3 holds a memory figure ending in K, and
                    // index 9 holds the five-star rating.
                    Assert.Equal(10, row.SubItems.Count);
                    Assert.EndsWith(" K", row.SubItems[3].Text);
                    // 本机程序没有描述、开发商与版本
                    Assert.Equal("★★★☆☆", row.SubItems[9].Text);
                    // Three stars go with an OrangeRed background, the same pairing that the
                    // module test checks for libc.
                    Assert.Equal(Color.OrangeRed, row.BackColor);
                    // Icons are keyed by the pid as a string, so each process row finds its own
                    // image in the shared list.
                    Assert.True(views.Info.pImageList.Images.ContainsKey(sleep.Id.ToString()));
                }
            }
            finally
            {
                TestSupport.Stop(sleep);
            }
        }

        [Fact]
        public void Details_GivesTwentyRowsInOrderAndRefreshKeepsThem()
        {
            Process sleep = TestSupport.Start("/bin/sleep", "600");
            try
            {
                using (Views views = new Views())
                {
                    views.Select(sleep.Id);
                    views.Info.GetProcessInfo();
                    string[] labels = { "句柄:", "句柄数:", "模块数:", "线程数:", "基本优先级:", "会话 ID:", "用户时间:", "核心时间:", "高峰内存使用:", "高峰虚拟内存大小:", "高峰专用字节:", "最大工作集:", "最小工作集:", "页面错误:", "I/O 读取:", "I/O 读取字节:", "I/O 写入:", "I/O 写入字节:", "I/O 其他:", "I/O 其他字节:" };
                    // Only the text up to and including the first colon is compared, so changing
                    // values do not matter, but all twenty labels must appear in exactly this
                    // order.
                    Assert.Equal(labels, views.Details.Items.Cast<ListViewItem>().Select(item => item.Text.Substring(0, item.Text.IndexOf(':') + 1)).ToArray());
                    // Rows 13 to 19 are page faults and the six I/O counters, and each must end in
                    // a whole number after its colon.
                    for (int i = 13; i < 20; i++)
                    {
                        Assert.Matches(@":\d+$", views.Details.Items[i].Text);
                    }
                    views.Info.GetProcessInfoUpdate();
                    // After the refresh the count is still twenty, and the page-fault row still
                    // holds its label and a number, so Update rewrites the rows in place.
                    Assert.Equal(20, views.Details.Items.Count);
                    Assert.Matches(@"^页面错误:\d+$", views.Details.Items[13].Text);
                }
            }
            finally
            {
                TestSupport.Stop(sleep);
            }
        }

        [Fact]
        public void Modules_ListsExecutableAndLibcAndRefreshAddsNoRowTwice()
        {
            Process sleep = TestSupport.Start("/bin/sleep", "600");
            try
            {
                using (Views views = new Views())
                {
                    views.Select(sleep.Id);
                    views.Info.GetProcessModulesInfo();
                    ListViewItem[] rows = views.Modules.Items.Cast<ListViewItem>().ToArray();
                    Assert.Equal("sleep", rows[0].Text);
                    // A module row has twelve cells, and the last one holds the full file path,
                    // which must equal the path that Process reports for the main module.
                    Assert.Equal(12, rows[0].SubItems.Count);
                    Assert.Equal(sleep.MainModule.FileName, rows[0].SubItems[11].Text);
                    // Single fails if libc appears twice, as well as if it is missing.
                    ListViewItem libc = rows.Single(row => row.Text.StartsWith("libc.so"));
                    Assert.StartsWith("0x", libc.SubItems[1].Text);
                    // 本机库没有版本信息
                    Assert.Equal("★★★☆☆", libc.SubItems[10].Text);
                    Assert.Equal(Color.OrangeRed, libc.BackColor);
                    views.Info.GetProcessModulesInfoUpdate();
                    // With sleep's loaded modules unchanged, the refresh must leave the count
                    // exactly as the first fill left it.
                    Assert.Equal(rows.Length, views.Modules.Items.Count);
                }
            }
            finally
            {
                TestSupport.Stop(sleep);
            }
        }

        [Fact]
        public void Services_ListsInitScriptServiceThatTheProcessRuns()
        {
            Process sleep = TestSupport.Start("/bin/sleep", "600");
            // Building the service name from the pid keeps the init script and pid file unique to
            // this process; writing them needs write access to /etc/init.d and /run.
            string name = "pmtest" + sleep.Id;
            string script = "/etc/init.d/" + name, pidFile = "/run/" + name + ".pid";
            try
            {
                // The LSB header supplies Short-Description and Description, which become the
                // first two cells; the header ends before any shell code is run.
                File.WriteAllText(script, "#!/bin/sh\n### BEGIN INIT INFO\n# Provides: " + name + "\n# Short-Description: 测试服务\n# Description: 只运行 sleep 的服务\n### END INIT INFO\n");
                File.WriteAllText(pidFile, sleep.Id + "\n");
                using (Views views = new Views())
                {
                    views.Select(sleep.Id);
                    views.Info.GetProcessService();
                    ListViewItem row = Assert.Single(views.Services.Items.Cast<ListViewItem>());
                    // Start mode comes out as manual because no S??name link for this new script
                    // exists in /etc/rc2.d.
                    Assert.Equal(new[] { "测试服务", "只运行 sleep 的服务", "Own Process", "正在运行", "手动" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(5).Select(cell => cell.Text).ToArray());
                    // Cell 6 holds the command line; EndsWith leaves room for whatever path
                    // precedes the sleep arguments.
                    Assert.EndsWith("sleep 600", row.SubItems[6].Text);
                }
            }
            finally
            {
                File.Delete(script);
                File.Delete(pidFile);
                TestSupport.Stop(sleep);
            }
        }

        [Fact]
        public void UnreadableExecutable_StillGetsRowWithDefaultIconAndFileTabAndReportReadNA()
        {
            string path;
            Process orphan = TestSupport.StartCopyOfSleep("pmdeleted", out path);
            string report = Path.GetTempFileName();
            try
            {
                // Deleting the copy while it runs leaves a live process whose executable can no
                // longer be read from its path.
                File.Delete(path);
                using (Views views = new Views())
                {
                    views.Info.GetProcessesInfo();
                    ListViewItem row = TestSupport.Row(views.Processes, orphan.Id);
                    Assert.NotNull(row);
                    // With nothing readable from the file, the rating drops to zero stars, yet the
                    // row and its icon are still created.
                    Assert.Equal("☆☆☆☆☆", row.SubItems[9].Text);
                    Assert.True(views.Info.pImageList.Images.ContainsKey(orphan.Id.ToString()));
                    // 主窗口在选中行时填充显示的文件选项卡
                    row.Selected = true;
                    Assert.Equal("目标路径:N/A", views.File.Items[views.File.Items.Count - 1]);
                    views.Info.GetProcessModulesInfo();
                    views.Info.GetProcessModulesInfoUpdate();
                    // The modules are filled and refreshed before saving, so the report is written
                    // from views that already hit the missing file.
                    views.Module.SaveProcessesInfo(report);
                }
                // Only this process's section of the report is checked, so other processes'
                // entries cannot satisfy the assertions.
                string block = TestSupport.ReportBlock(File.ReadAllText(report), orphan.Id);
                Assert.Contains("描述:N/A", block);
                Assert.Contains("可疑程度:☆☆☆☆☆", block);
                Assert.Contains("目标路径:N/A", block);
            }
            finally
            {
                File.Delete(report);
                TestSupport.Stop(orphan);
            }
        }

        [Fact]
        public void ProcessExitingBetweenFillAndRefresh_LeavesDetailViewsWithoutThrow()
        {
            Process sleep = TestSupport.Start("/bin/sleep", "600");
            using (Views views = new Views())
            {
                views.Select(sleep.Id);
                views.Info.GetProcessInfo();
                views.Info.GetProcessModulesInfo();
                int modules = views.Modules.Items.Count;
                // The process is stopped after the views are filled, so every refresh below runs
                // against a pid that is gone and must neither throw nor drop rows.
                TestSupport.Stop(sleep);
                views.Info.GetProcessInfoUpdate();
                views.Info.GetProcessModulesInfoUpdate();
                views.Info.GetProcessThreadsInfoUpdate();
                views.Info.GetProcessWindowInfoUpdate();
                Assert.Equal(20, views.Details.Items.Count);
                Assert.Equal(modules, views.Modules.Items.Count);
            }
        }
    }
}
