#region Namespace

using System.Windows;

#endregion

namespace VisualImageFinder
{
    /// <summary>
    /// Interaction logic for App.xaml: the start of the program.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Opens the main window; a folder passed on the command line is added to the scan list.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            MainWindow window;
            if (e.Args.Length > 0)
            {
                window = new MainWindow(e.Args[0]);
            }
            else
            {
                window = new MainWindow();
            }

            window.Show();
        }
    }
}
