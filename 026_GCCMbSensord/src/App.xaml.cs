/*
 * Calls WorkingDirectory's Change2ExeDirectory when the application starts, before the base
 * OnStartup call, so it runs ahead of the remaining WPF startup.
 */
using Norrano.SystemManagement;
using System.Windows;

namespace GCCMbSensord
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            var workingDirectory = new WorkingDirectory();
            workingDirectory.Change2ExeDirectory();
            base.OnStartup(e);
        }
    }
}
