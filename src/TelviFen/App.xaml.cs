/*
 * Shows the player page at startup and reports unhandled exceptions to the hosting browser page by
 * throwing a JavaScript error there, built from the exception's message and stack trace.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Browser;

namespace TelviFen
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
            // The startup arguments are passed on so the player built inside the page can read the
            // host's init params.
            this.RootVisual = new MainPage(sender, e);
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                // Marking the exception handled keeps the plugin running instead of letting it be
                // torn down.
                e.Handled = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }

            //Send off failure report
            e.Handled = true;
            try
            {
                ReportErrorToDOM(e);
            }
            catch (Exception)
            {
                // If sending the report fails swallow the exception.
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Backslashes are doubled first so the later "\n" escapes are not doubled again,
                // and double quotes become single quotes so the text cannot close the script's
                // string literal; for example, Bad "x" followed by CR LF becomes Bad 'x' followed
                // by a literal backslash-n.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");

                // The script runs in the host page, and any failure to run it is ignored by the
                // empty catch.
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
