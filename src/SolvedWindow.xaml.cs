using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SLSudoku
{
    /// <summary>
    /// Creates a new SolvedWindow
    /// </summary>
    public partial class SolvedWindow : ChildWindow
    {
        /// <summary>
        /// Creates a new SolvedWindow and sets the Title
        /// </summary>
        public SolvedWindow()
        {
            // Builds the XAML layout before the title is set, so this title replaces any title set
            // in the markup.
            InitializeComponent();
            this.Title = "Solved";
        }

        /// <summary>
        /// Sets the DialogResult to true, closing the window, when the OK button is clicked
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">The click event</param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window; MainPage starts a new game on Closed
            // whatever the result is.
            this.DialogResult = true;
        }

        /// <summary>
        /// Sets the DialogResult to false, closing the window, when the Cancel button is clicked
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">The click event</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Still closes the window, and MainPage starts a new game on Closed regardless of this
            // false result.
            this.DialogResult = false;
        }
    }
}
