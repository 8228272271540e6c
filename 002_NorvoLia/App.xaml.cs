/*
 * Starts the application by handing the command-line arguments to a new MainWindow and then
 * showing it.
 */
using System.Windows;
using NorvoLia.Data.UI;

namespace NorvoLia
{
    /// <summary>
    /// Logica di interazione per App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow win = new MainWindow();
            win.SetArgs(e.Args);
            win.Show();
        }
    }
}
