/*
 * Install tools find this installer through RunInstaller(true) and register the service named in
 * the designer part.
 */
using Microsoft.Win32;
using System.Configuration.Install;

namespace CanyonAutoStart
{
    [System.ComponentModel.RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
