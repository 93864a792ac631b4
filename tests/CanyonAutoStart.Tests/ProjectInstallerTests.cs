/*
 * Checks that ProjectInstaller registers the service as CanyonAutoStart, started automatically,
 * under the LocalSystem account.
 */
using System.Linq;
using System.ServiceProcess;
using Xunit;

namespace CanyonAutoStart.Tests
{
    public class ProjectInstallerTests
    {
        [Fact]
        public void RegistersAutomaticServiceUnderLocalSystem()
        {
            var installer = new ProjectInstaller();
            // Single throws unless there is exactly one installer of the type, which fails the
            // test.
            var process = installer.Installers.OfType<ServiceProcessInstaller>().Single();
            var service = installer.Installers.OfType<ServiceInstaller>().Single();
            Assert.Equal(ServiceAccount.LocalSystem, process.Account);
            Assert.Equal("CanyonAutoStart", service.ServiceName);
            Assert.Equal(ServiceStartMode.Automatic, service.StartType);
        }
    }
}
