/*
 * Sets up the Silverlight application: the constructor subscribes the startup, exit and
 * unhandled-exception handlers and then loads App.xaml. On startup, optional Culture and UICulture
 * init parameters set the current thread's cultures before MainPage becomes the root visual. When
 * no debugger is attached, an unhandled exception is marked handled and its message and stack
 * trace are passed to the host page as a JavaScript error.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace RangeValidatorDemo
{
	public class App : Application
	{
		private bool _contentLoaded;
		public App()
		{
			Startup += this.Application_Startup;
			Exit += this.Application_Exit;
			UnhandledException += this.Application_UnhandledException;

			InitializeComponent();
		}

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			// Both keys are optional and are checked separately; a culture name the CultureInfo
			// constructor rejects throws here, before RootVisual is set.
			if (e.InitParams != null)
			{
				if (e.InitParams.ContainsKey("Culture"))
				{
					string Culture = e.InitParams["Culture"];

					System.Threading.Thread.CurrentThread.CurrentCulture =
						new System.Globalization.CultureInfo(Culture);
				}

				if (e.InitParams.ContainsKey("UICulture"))
				{
					string UICulture = e.InitParams["UICulture"];

					System.Threading.Thread.CurrentThread.CurrentUICulture =
						new System.Globalization.CultureInfo(UICulture);
				}
			}

			this.RootVisual = new MainPage();
		}
		private void Application_Exit(object sender, EventArgs e)
		{
		}
		private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
		{
			// With a debugger attached the exception stays unhandled, so the debugger sees it.
			if (!Debugger.IsAttached)
			{
				e.Handled = true;

				Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
			}
		}
		private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
		{
			try
			{
				string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
				// Backslashes are doubled first so the later replacements are not escaped again;
				// for example a\b"c becomes a\\b'c, which can sit inside the double-quoted
				// JavaScript string below.
				errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", @"\n");

				// Any failure while building or evaluating the script is swallowed.
				HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// The _contentLoaded flag makes repeat calls do nothing, so App.xaml loads once.
		/// </summary>
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
			}
			else
			{
				_contentLoaded = true;
				Application.LoadComponent(this, new Uri("/RangeValidatorDemo;component/App.xaml", UriKind.Relative));
			}
		}
	}
}
