/*
 * Runs as a Windows service that checks once per second for a local service whose display name is
 * MouseService, and starts it when it is found stopped. OnStart creates the timer and hooks
 * checkTimer_Elapsed to it. Each tick calls getStatus to look the service up. If that service is
 * stopped, the timer is paused while Start and a wait of up to 30 seconds run, then resumed.
 * OnStop disables and disposes the timer.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;
using System.Timers;

namespace CanyonAutoStart
{
    public partial class CanyonAutoStart : ServiceBase
    {
        //计时器
        private System.Timers.Timer checkTimer;

        /// <summary>
        /// Holds the controller from the latest tick and is replaced on every tick.
        /// </summary>
        private ServiceController sc;

        public CanyonAutoStart()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            //开始工作时，设置计时器工作参数
            checkTimer = new System.Timers.Timer(1000);//间隔时间1秒，时间单位：毫秒ms
            checkTimer.Enabled = true;
            checkTimer.Start();
            checkTimer.Elapsed +=new ElapsedEventHandler(checkTimer_Elapsed);
        }

        /// <summary>
        /// 用来得到要操作的服务
        /// </summary>
        /// <returns></returns>
        public static ServiceController getStatus()
        {
            //循环遍历所有的本地服务
            foreach (ServiceController sc in ServiceController.GetServices())
            {
                //如果得到要控制的服务
                if (sc.DisplayName == "MouseService")
                {
                    return sc;
                }
            }
            //如果没有得到任何服务就抛出异常
            throw new Exception("未找到该服务");
        }

        private void checkTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // getStatus throws when no service has that display name, so the status check below
            // does not run on that tick.
            sc = getStatus();
            if (sc.Status == ServiceControllerStatus.Stopped)
            {
                // Pausing here stops further ticks from firing while this one may block for up to
                // 30 seconds.
                checkTimer.Stop();//暂停计时器
                try
                {
                    //启动服务
                    sc.Start();
                    //等待服务启动，最多30秒
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
                catch (Exception)
                {
                    //抛出异常，让系统处理
                    throw;
                }
                finally
                {
                    // Runs whether the start succeeded, failed or timed out, so polling resumes
                    // and a still-stopped service is tried again one second later.
                    checkTimer.Start();//开启计数器
                }
            }
        }

        protected override void OnStop()
        {
            //停止服务时关闭计时器
            checkTimer.Enabled = false;
            checkTimer.Dispose();
            checkTimer.Stop();
        }
    }
}
