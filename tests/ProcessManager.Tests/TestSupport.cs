/*
 * Helpers for tests that need real processes, a pumped message loop, and a MainForm whose controls
 * are reached without showing it. Start and StartCopyOfSleep launch processes and block until
 * Linux /proc shows their arguments, and Stop kills and disposes them. PumpUntil drives
 * Application.DoEvents so timers and queued UI work can run while polling a condition. Views
 * builds a MainForm, creates the process list handle, and exposes its private GetInfo and
 * MainModule fields and named controls through reflection and Controls.Find.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ProcessManager.Tests
{
    /// <summary>
    /// 测试自己启动的进程与界面消息循环
    /// </summary>
    internal static class TestSupport
    {
        /// <summary>
        /// 启动程序，等到它的命令行已换成所给参数（exec 完成）
        /// </summary>
        public static Process Start(string fileName, string arguments)
        {
            Process process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
            // /proc cmdline separates arguments with NUL bytes and ends with one, so they become
            // spaces and are trimmed before matching; after 15 seconds without a match an
            // Exception is thrown.
            Assert(PumpUntil(() => File.ReadAllText("/proc/" + process.Id + "/cmdline").Replace('\0', ' ').Trim().EndsWith(arguments)), "进程未启动: " + fileName);
            return process;
        }

        /// <summary>
        /// 把 /bin/sleep 复制为指定名称的程序并启动，进程名即为该名称
        /// </summary>
        public static Process StartCopyOfSleep(string name, out string path)
        {
            // A fresh GUID folder per call lets several copies share the same file name without
            // colliding.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            path = Path.Combine(folder, name);
            File.Copy("/bin/sleep", path);
            return Start(path, "600");
        }

        public static void Stop(Process process)
        {
            try
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
            }
            catch (InvalidOperationException) { }
            process.Dispose();
        }

        /// <summary>
        /// 处理窗口消息（计时器也由此触发），直到条件成立或超时
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int milliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                if (condition()) return true;
                Thread.Sleep(50);
            }
            // One last check after the deadline, so a condition that became true during the final
            // sleep still counts.
            return condition();
        }

        /// <summary>
        /// 进程列表中 PID（第 1 列）为 pid 的行
        /// </summary>
        public static ListViewItem Row(ListView processes, int pid)
        {
            // Returns null when no row matches, in which case Select fails with a
            // NullReferenceException.
            return processes.Items.Cast<ListViewItem>().FirstOrDefault(item => item.SubItems[1].Text == pid.ToString());
        }

        /// <summary>
        /// 导出报告中某个进程的一段（从其映像名称到下一个进程之前）
        /// </summary>
        public static string ReportBlock(string report, int pid)
        {
            // Matching "PID:" plus the id plus a newline keeps pid 12 from matching the line for
            // 123; the block then starts at the nearest image-name label before that line.
            int start = report.LastIndexOf("映像名称:", report.IndexOf("PID:" + pid + Environment.NewLine));
            // Searching from start + 1 skips this block's own label; with no later label the block
            // runs to the end of the report.
            int end = report.IndexOf("映像名称:", start + 1);
            return end < 0 ? report.Substring(start) : report.Substring(start, end - start);
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition) throw new Exception(message);
        }
    }

    /// <summary>
    /// 主窗口（不显示，不启动计时器）中已连接好控件的 GetInfo 与 MainModule，由测试直接调用
    /// </summary>
    internal sealed class Views : IDisposable
    {
        /// <summary>
        /// The form is never shown, so its timers are not started and tests call the workers
        /// directly.
        /// </summary>
        private readonly MainForm form = new MainForm();

        public Views()
        {
            // Mono 的 ListView 只有在窗口句柄创建后才记录选中项
            IntPtr handle = Processes.Handle;
        }

        /// <summary>
        /// The fields are read by their private names, so renaming them in MainForm breaks these
        /// properties at run time.
        /// </summary>
        public GetInfo Info { get { return (GetInfo)Field("hGetInfo"); } }
        public MainModule Module { get { return (MainModule)Field("hMainModule"); } }
        public ListView Processes { get { return Find<ListView>("lvProcesses"); } }
        public ListBox File { get { return Find<ListBox>("lbpFile"); } }
        public ListView Details { get { return Find<ListView>("lvpInfo"); } }
        public ListView Modules { get { return Find<ListView>("lvpModulesInfo"); } }
        public ListView Services { get { return Find<ListView>("lvpService"); } }

        /// <summary>
        /// 填充进程列表并选中 pid 所在行，如同用户在主窗口中点选
        /// </summary>
        public void Select(int pid)
        {
            // The list is refreshed first so a process started by the test already has a row.
            Info.GetProcessesInfo();
            TestSupport.Row(Processes, pid).Selected = true;
        }

        private object Field(string name)
        {
            return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches all nested controls; Single throws if the name is missing or appears more
            // than once.
            return (T)form.Controls.Find(name, true).Single();
        }

        public void Dispose()
        {
            // Disposing the form also disposes its child controls.
            form.Dispose();
        }
    }
}
