// Stand-in for the Windows Service Control Manager, compiled only where the project is built off
// Windows: each service is a file <service name>.service in the folder named by SCM_DIR, whose
// line 1 is the display name, line 2 the program and line 3 its arguments.
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;

namespace CanyonAutoStart
{
    public class ServiceController
    {
        private string file;

        private ServiceController(string file)
        {
            this.file = file;
        }

        public static ServiceController[] GetServices()
        {
            return Array.ConvertAll(Directory.GetFiles(Environment.GetEnvironmentVariable("SCM_DIR"), "*.service"), f => new ServiceController(f));
        }

        public string DisplayName
        {
            get { return File.ReadAllLines(file)[0]; }
        }

        //进程存在即为运行
        public ServiceControllerStatus Status
        {
            get
            {
                try
                {
                    Process process = Process.GetProcessById(int.Parse(File.ReadAllText(Path.ChangeExtension(file, ".pid"))));
                    return process.HasExited ? ServiceControllerStatus.Stopped : ServiceControllerStatus.Running;
                }
                catch (Exception)
                {
                    return ServiceControllerStatus.Stopped;
                }
            }
        }

        public void Start()
        {
            string[] lines = File.ReadAllLines(file);
            ProcessStartInfo info = new ProcessStartInfo(lines[1], lines.Length > 2 ? lines[2] : "");
            info.UseShellExecute = false;
            File.WriteAllText(Path.ChangeExtension(file, ".pid"), Process.Start(info).Id.ToString());
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow > end)
                {
                    throw new System.ServiceProcess.TimeoutException("等待服务状态超时");
                }
                Thread.Sleep(250);
            }
        }
    }
}
