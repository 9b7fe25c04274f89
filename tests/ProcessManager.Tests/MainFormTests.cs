/*
 * Drives a shown MainForm the way a user would and waits on its timer through
 * TestSupport.PumpUntil. Controls are found by name anywhere in the form's tree. The tests cover
 * the process list picking up and dropping an outside process, the file tab for a selected row,
 * and the filter list ending a matching process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ProcessManager.Tests
{
    /// <summary>
    /// 通过主窗口本身：按名称找到控件，点选、切换选项卡，由计时器刷新
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Searches all nested controls, and Single throws unless exactly one control under the
        /// form has that name.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void Refresh_AddsLaterProcessAndDropsItOnceExited()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                ListView processes = Find<ListView>(form, "lvProcesses");
                // 不是本进程的子进程：Mono 只在回收了引用它的 Process 对象后才找不到已退出的这类进程
                Process shell = Process.Start(new ProcessStartInfo("/bin/sh", "-c 'sleep 600 > /dev/null & echo $!'") { UseShellExecute = false, RedirectStandardOutput = true });
                // The shell prints the pid of the backgrounded sleep and exits, so sleep is no
                // longer a child of the test process.
                int pid = Int32.Parse(shell.StandardOutput.ReadLine());
                shell.WaitForExit();
                try
                {
                    Assert.True(TestSupport.PumpUntil(() => TestSupport.Row(processes, pid) != null));
                    Assert.Equal("sleep", TestSupport.Row(processes, pid).Text);
                }
                finally
                {
                    // No Process object refers to sleep, so it is ended through /bin/kill, and the
                    // row must then vanish on a later timer refresh.
                    Process.Start("/bin/kill", pid.ToString()).WaitForExit();
                }
                Assert.True(TestSupport.PumpUntil(() => TestSupport.Row(processes, pid) == null));
            }
        }

        [Fact]
        public void FileTab_ShowsImageCommandLineAndPathOfSelectedProcess()
        {
            Process sleep = TestSupport.Start("/bin/sleep", "600");
            try
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    TestSupport.Row(Find<ListView>(form, "lvProcesses"), sleep.Id).Selected = true;
                    Find<TabControl>(form, "tcProcess").SelectedTab = Find<TabPage>(form, "tpFile");
                    // DoEvents lets the form handle the selection and tab change and fill the list
                    // before it is read.
                    Application.DoEvents();
                    string[] lines = Find<ListBox>(form, "lbpFile").Items.Cast<string>().ToArray();
                    Assert.Equal("映像文件:sleep", lines[0]);
                    Assert.EndsWith("sleep 600", lines.Single(line => line.StartsWith("命令行:")));
                    Assert.Equal("目标路径:" + sleep.MainModule.FileName, lines.Last());
                }
            }
            finally
            {
                TestSupport.Stop(sleep);
            }
        }

        [Fact]
        public void Timer_EndsRunningProcessNamedInFilter()
        {
            string path;
            Process listed = TestSupport.StartCopyOfSleep("pmfiltered", out path);
            try
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    // The filter row holds the process name and the copy's path; the timer alone
                    // must end the process, which is seen through HasExited.
                    Find<ListView>(form, "lvFilter").Items.Add(new ListViewItem(new[] { "pmfiltered", path }));
                    Assert.True(TestSupport.PumpUntil(() => listed.HasExited));
                }
            }
            finally
            {
                // This also stops the copy if the timer never ended it before the wait gave up.
                TestSupport.Stop(listed);
            }
        }
    }
}
