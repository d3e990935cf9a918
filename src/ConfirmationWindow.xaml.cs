using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SLSudoku
{
    /// <summary>
    /// Creates a new confirmation child window
    /// </summary>
    public partial class ConfirmationWindow : ChildWindow
    {
        /// <summary>
        /// Creates a new ConfirmationWindow and displays it to the screen
        /// </summary>
        public ConfirmationWindow()
        {
            // Builds the controls declared in the XAML, so the OK and Cancel handlers below are
            // wired to buttons only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// When the OK button is clicked, the DialogResult is set to true
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">The click event</param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the child window and raises Closed; the caller reads
            // true as confirmation to start a new game.
            this.DialogResult = true;
        }

        /// <summary>
        /// When the cancel button is clicked, the DialogResult is set to false
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">The click event</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Any result other than true, including false here, is read by the caller as a request
            // to keep playing the current puzzle.
            this.DialogResult = false;
        }
    }
}
