/*
 * Starts the app by hosting a MainWindow in an MdiContainer, shown as the content of a new window.
 */
using System.Windows;
using WPF.MDI;

namespace Beldevo.Year_2021_Rep.FtpService
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MdiContainer container = new MdiContainer();
            container.Children.Add(new MainWindow());
            new Window { Content = container }.Show();
        }
    }
}
