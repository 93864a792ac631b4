/*
 * Entry point that hands one CanyonAutoStart instance to the service control manager through
 * ServiceBase.Run.
 */
using System.ServiceProcess;

namespace CanyonAutoStart
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new CanyonAutoStart() 
			};
			ServiceBase.Run(ServicesToRun);
        }
    }
}
