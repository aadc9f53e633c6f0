/*
 * Starts the Silverlight application. The constructor hooks the startup, exit and
 * unhandled-exception events. Startup applies optional culture settings from the host's init
 * parameters and then shows MainPage. Errors that escape while no debugger is attached are
 * rethrown as JavaScript errors in the hosting page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Threading;
using System.Globalization;

namespace WorkingGroupDemo
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {

            // Culture and UICulture are each optional, and a missing key leaves that thread
            // setting unchanged.
            if (e.InitParams != null)
            {
                if (e.InitParams.ContainsKey("Culture"))
                {
                    string Culture = e.InitParams["Culture"];
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(Culture);
                }
                if (e.InitParams.ContainsKey("UICulture"))
                {
                    string UICulture = e.InitParams["UICulture"] ;
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(UICulture);
                }
            }

            // The root visual is created after the cultures are set, so the page is built under
            // them.
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached, the exception stays unhandled so the debugger can break on
            // it.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                e.Handled = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate() { ReportErrorToDOM(e); });
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Backslashes are doubled first so that the backslashes added for line breaks are
                // not doubled again. Double quotes become apostrophes and every line break becomes
                // a literal \n, which keeps the text valid inside the double-quoted script string;
                // for example, C:\a becomes C:\\a.
                errorMsg = errorMsg.Replace(@"\", @"\\").Replace('"', '\'').Replace("\r\n", @"\n").Replace("\r", @"\n").Replace("\n", @"\n");
                // Any failure while reporting is swallowed, so reporting never raises a second
                // error.
                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
