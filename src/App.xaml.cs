using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Windows.Browser;

namespace SLSudoku
{
    /// <summary>
    /// Creates a new Application for handiling startup events and global variables
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Global reference to the SudokuSolver  used to generate puzzle games
        /// </summary>
        internal static SudokuSolver Sudoku = new SudokuSolver();

        /// <summary>
        /// Constructor to application.  Attaches startup and error handling events, initializes the UI and Initializes the Sudoku puzzle with an easy puzzle
        /// </summary>
        public App()
        {
            //Attach events
            this.Startup += this.Application_Startup;
            // Exit handler is attached but currently does nothing on shutdown.
            this.Exit += this.Application_Exit;
            // Catches exceptions not handled elsewhere, so they can be reported to the browser
            // rather than ending the app.
            this.UnhandledException += this.Application_UnhandledException;

            //Build UI
            this.InitializeComponent();

            //Generate default puzzle
            Sudoku.GeneratePuzzle(1);
        }

        /// <summary>
        /// Main method for intializing and setting up main page for application interface
        /// </summary>
        /// <param name="sender">The process that triggered the event</param>
        /// <param name="e">Event arguments</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // MainPage becomes the root visual; it reads App.Sudoku, which the constructor has
            // already filled with a puzzle.
            this.RootVisual = new MainPage();
        }

        /// <summary>
        /// Handles the Exit event when closing the application
        /// </summary>
        /// <param name="sender">The process that triggered the event</param>
        /// <param name="e">Event arguments</param>
        private void Application_Exit(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Generic error handling for errors trapped when running the application.  Redirects to ReportErrorToDOM
        /// </summary>
        /// <param name="sender">The process that triggered the event</param>
        /// <param name="e">Event arguments</param>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the app is running outside of the debugger then report the exception using
            // the browser's exception mechanism. On IE this will display it a yellow alert 
            // icon in the status bar and Firefox will display a script error.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                // For production applications this error handling should be replaced with something that will 
                // report the error to the website and stop the application.
                e.Handled = true;
                // Deferred through the dispatcher so the browser call runs after the exception
                // handler has returned.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }

        /// <summary>
        /// Handles untrapped exceptions and redirects them to output for debugging without halting application execution
        /// </summary>
        /// <param name="e">Event arguments</param>
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                // Message and stack trace are joined with no separator between them.
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become single quotes and CRLF becomes a literal \n so the text
                // fits inside the quoted JavaScript string below.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");

                // Throws in page script so the error appears in the browser's script error
                // reporting.
                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
   }
}
