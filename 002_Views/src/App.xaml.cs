/*
 * Makes a ProductList the root visual when the application starts. Unhandled exceptions are marked
 * handled and shown in an ErrorWindow, unless a debugger is attached.
 */
using System.Windows;
using System.Windows.Controls;
using ProductApp.Views;

namespace ProductApp
{
    public partial class App : Application
    {

        public App()
        {

            this.Startup += this.Application_Startup;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new ProductList();
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {      
            // With a debugger attached the exception is left unhandled, so the debugger can break
            // on it.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                e.Handled = true;
                ChildWindow errorWin = new ErrorWindow(e.ExceptionObject);
                errorWin.Show();
            }
        }

    }
}
