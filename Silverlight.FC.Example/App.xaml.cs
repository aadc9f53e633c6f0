/*
 * Starts the example: Startup is hooked, App.xaml is loaded directly with LoadComponent, and the
 * startup handler makes MainPage the root visual.
 */
using System;
using System.Windows;

namespace Silverlight.FC.Example
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;

            Application.LoadComponent(this, new Uri("/Silverlight.FC.Example;component/App.xaml", UriKind.Relative));
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }
    }
}
