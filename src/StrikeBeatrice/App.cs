/*
 * Starts the application. The constructor hooks the lifetime events, loads the stored high score,
 * caps rendering at 60 frames per second and builds the XAML; startup then shows a PageSwitcher as
 * the root. Unhandled exceptions outside a debugger are marked handled and reported to the hosting
 * page as a script error.
 */
using System;
using System.Windows;
using System.Windows.Browser;

namespace StrikeBeatrice
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;
            // Loaded here, before any screen exists, because GameScreen parses
            // HighScore._highestScore when a game ends.
            HighScore.ReadHighScore();
            Host.Settings.MaxFrameRate = 60;
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new PageSwitcher();
        }
        private void Application_Exit(object sender, EventArgs e)
        {
        }
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (!System.Diagnostics.Debugger.IsAttached)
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
                // Double quotes become single quotes and CRLF becomes a literal \n, so the message
                // fits inside the double-quoted script string built below.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", "\\n");

                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
