/*
 * Tests for MainModule: a filter list saved to FilterLog.dat and read back, how the loader parses
 * that file, the process report written by SaveProcessesInfo for a started sleep process, and
 * ShutdownManager calls for three flags. The filter tests go through WithFilterLog, which keeps
 * whatever FilterLog.dat held before and puts it back afterwards. The export test starts its own
 * process through TestSupport and always stops it and deletes the report.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ProcessManager.Tests
{
    public class MainModuleTests
    {
        /// <summary>
        /// MainModule 把过滤器写在程序目录（测试时为测试宿主的目录），测试结束后恢复原状
        /// </summary>
        private static void WithFilterLog(Action test)
        {
            // The same path is written directly by the parsing test, so both tests share one file.
            string fileName = Path.Combine(Application.StartupPath, "FilterLog.dat");
            byte[] saved = File.Exists(fileName) ? File.ReadAllBytes(fileName) : null;
            try
            {
                test();
            }
            finally
            {
                // If no file existed before the test, the one the test created is removed;
                // otherwise the original bytes are written back even when the test throws.
                if (saved == null) File.Delete(fileName); else File.WriteAllBytes(fileName, saved);
            }
        }

        private static string[][] Rows(ListView list)
        {
            // Each row becomes the text of every subitem in order, so the comparison covers all
            // columns and not only the first.
            return list.Items.Cast<ListViewItem>().Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text).ToArray()).ToArray();
        }

        [Fact]
        public void FilterLog_SavedRowsLoadIntoNewList()
        {
            WithFilterLog(() =>
            {
                MainModule saving = new MainModule { MainlvFilter = new ListView() };
                saving.MainlvFilter.Items.Add(new ListViewItem(new[] { "sleep", "/usr/bin/sleep" }));
                // A non-ASCII name checks that saving and loading keep the text unchanged.
                saving.MainlvFilter.Items.Add(new ListViewItem(new[] { "病毒", "N/A" }));
                saving.SaveFilterLog();
                // A second module with an empty list proves the rows come from the file, not from
                // shared state.
                MainModule loading = new MainModule { MainlvFilter = new ListView() };
                loading.LoadFilterLog();
                Assert.Equal(Rows(saving.MainlvFilter), Rows(loading.MainlvFilter));
            });
        }

        [Fact]
        public void FilterLog_SkipsLinesWithoutSemicolonAndKeepsFirstTwoFields()
        {
            WithFilterLog(() =>
            {
                // The first line has no ';' and must be ignored, while "a;b;c" yields a single row
                // with only "a" and "b".
                File.WriteAllLines(Path.Combine(Application.StartupPath, "FilterLog.dat"), new[] { "no separator", "a;b;c" });
                MainModule module = new MainModule { MainlvFilter = new ListView() };
                module.LoadFilterLog();
                Assert.Equal(new[] { new[] { "a", "b" } }, Rows(module.MainlvFilter));
            });
        }

        [Fact]
        public void Export_WritesProcessCountAndStartedProcessBlockWithCommandLine()
        {
            // Start returns only after the process command line already ends with "600", so the
            // report sees the final command line.
            Process sleep = TestSupport.Start("/bin/sleep", "600");
            string report = Path.GetTempFileName();
            try
            {
                new MainModule().SaveProcessesInfo(report);
                string text = File.ReadAllText(report);
                Assert.StartsWith("进程数:", text);
                // Cuts the report to the part for this PID, so the assertions cannot match another
                // process.
                string block = TestSupport.ReportBlock(text, sleep.Id);
                Assert.StartsWith("映像名称:sleep", block);
                Assert.Contains("可疑程度:★★★☆☆", block);
                // A regex is used because the command line may begin with a full path before
                // "sleep 600".
                Assert.Matches("命令行:.*sleep 600", block);
                Assert.Contains("目标路径:" + sleep.MainModule.FileName, block);
            }
            finally
            {
                File.Delete(report);
                TestSupport.Stop(sleep);
            }
        }

        [Fact]
        public void ShutdownManager_ReturnsForEachFlag()
        {
            // 替代库只打印请求；DllImport 找不到它时会抛出 EntryPointNotFoundException 或 DllNotFoundException
            MainModule module = new MainModule();
            // The test passes as long as none of the three calls throws.
            module.ShutdownManager(MainModule.EWXFlags.EWX_LOGOFF);
            module.ShutdownManager(MainModule.EWXFlags.EWX_SHUTDOWN);
            module.ShutdownManager(MainModule.EWXFlags.EWX_REBOOT);
        }
    }
}
