using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace CanyonAutoStart.Tests
{
    public class CanyonAutoStartTests : IDisposable
    {
        private class TestService : CanyonAutoStart
        {
            public void Begin() { OnStart(null); }
            public void End() { OnStop(); }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random folder.
        /// </summary>
        private string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public CanyonAutoStartTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("SCM_DIR", dir);
        }

        public void Dispose()
        {
            int pid = RunningPid();
            if (pid != 0)
            {
                Process.GetProcessById(pid).Kill();
            }
            Directory.Delete(dir, true);
        }

        //正在运行的 MouseService 进程号，没有则为 0
        private int RunningPid()
        {
            try
            {
                // A missing or unreadable pid file, an unknown pid and an exited process all yield
                // 0.
                int pid = int.Parse(File.ReadAllText(Path.Combine(dir, "Mouse.pid")));
                return Process.GetProcessById(pid).HasExited ? 0 : pid;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Polls every 100 ms until the pid is neither 0 nor old; on timeout it returns the last
        /// value read, which is 0 or old.
        /// </summary>
        private int WaitForNewPid(int old, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            int pid = RunningPid();
            while (DateTime.Now < end && (pid == 0 || pid == old))
            {
                Thread.Sleep(100);
                pid = RunningPid();
            }
            return pid;
        }

        [Fact]
        public void RestartsStoppedMouseServiceUntilStopped()
        {
            // Runs sleep 600 under the display name MouseService, so the process lives long enough
            // to be killed by hand.
            File.WriteAllText(Path.Combine(dir, "Mouse.service"), "MouseService\nsleep\n600\n");
            TestService service = new TestService();
            int pid;
            service.Begin();
            try
            {
                pid = WaitForNewPid(0, 5);
                Assert.NotEqual(0, pid);
                // Killing the process simulates a stop, and a new pid within 5 s shows a restart.
                Process.GetProcessById(pid).Kill();
                pid = WaitForNewPid(pid, 5);
                Assert.NotEqual(0, pid);
            }
            finally
            {
                service.End();
            }
            Process.GetProcessById(pid).Kill();
            Assert.Equal(0, WaitForNewPid(pid, 3));
        }

        [Fact]
        public void RetriesMouseServiceThatNeverRuns()
        {
            //第一次启动的进程号写入 /dev/null，服务不会进入运行状态
            string serviceFile = Path.Combine(dir, "Mouse.service");
            string pidFile = Path.Combine(dir, "Mouse.pid");
            File.WriteAllText(serviceFile, "MouseService\ntrue\n");
            // With the pid file linked to /dev/null, the started pid is discarded and Status reads
            // the service as Stopped.
            Process.Start("ln", "-s /dev/null " + pidFile).WaitForExit();
            TestService service = new TestService();
            service.Begin();
            try
            {
                Thread.Sleep(3000);
                // Swaps in a long-running program and drops the link so that a later retry records
                // a real pid.
                File.WriteAllText(serviceFile, "MouseService\nsleep\n600\n");
                File.Delete(pidFile);
                Assert.NotEqual(0, WaitForNewPid(0, 45));
            }
            finally
            {
                service.End();
            }
        }

        [Fact]
        public void GetStatusMatchesDisplayName()
        {
            // getStatus matches on display name, so a file named MouseService whose first line is
            // Keyboard is not found.
            File.WriteAllText(Path.Combine(dir, "MouseService.service"), "Keyboard\nsleep\n");
            Assert.Equal("未找到该服务", Assert.Throws<Exception>(() => CanyonAutoStart.getStatus()).Message);
            File.WriteAllText(Path.Combine(dir, "Pointer.service"), "MouseService\nsleep\n");
            Assert.Equal("MouseService", CanyonAutoStart.getStatus().DisplayName);
        }
    }
}
