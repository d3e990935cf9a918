using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace SLSudoku
{
    public partial class BoardCell : UserControl
    {
        /// <summary>
        /// Grey marks numbers the player entered and all candidates; black marks the puzzle's given
        /// numbers.
        /// </summary>
        private static readonly Brush UserCellBrush = new SolidColorBrush(Colors.Gray);
        private static readonly Brush CellBrush = new SolidColorBrush(Colors.Black);

        /// <summary>
        /// Slot i holds candidate i+1, laid out in a 3x3 grid.
        /// </summary>
        private TextBlock[] _candidateTextBlocks = new TextBlock[9];
        private TextBlock _valueTextBlock = new TextBlock();

        /// <summary>
        /// Creates a new BoardCell object, creates a timer for detecting double-click, and builds the display cell layout
        /// </summary>
        public BoardCell()
        {
            InitializeComponent();

            _doubleClickTimer = new DispatcherTimer();
            // A second press within 250 ms counts as a double click.
            _doubleClickTimer.Interval = TimeSpan.FromMilliseconds(250);
            _doubleClickTimer.Tick += new EventHandler(DoubleClickTimer_Tick);

            for (int i = 0; i < 9; i++)
            {
                // For example, i = 5 (candidate 6) goes to row 1, column 2.
                int row = i/3;
                int col = i%3;
                TextBlock candidateTextBlock = new TextBlock();
                candidateTextBlock.SetValue(Grid.RowProperty, row);
                candidateTextBlock.SetValue(Grid.ColumnProperty, col);
                candidateTextBlock.FontSize = 9;
                candidateTextBlock.Foreground = UserCellBrush;
                candidateTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                candidateTextBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                LayoutRoot.Children.Add(candidateTextBlock);
                _candidateTextBlocks[i] = candidateTextBlock;
            }

            _valueTextBlock.SetValue(Grid.RowProperty, 0);
            _valueTextBlock.SetValue(Grid.ColumnProperty, 0);
            _valueTextBlock.SetValue(Grid.RowSpanProperty, 3);
            // Spans the whole 3x3 grid so a placed value covers the candidate area.
            _valueTextBlock.SetValue(Grid.ColumnSpanProperty, 3);
            _valueTextBlock.FontSize = 25;
            _valueTextBlock.FontWeight = FontWeights.Bold;
            _valueTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            _valueTextBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            // Added last so it sits above the candidate text blocks.
            LayoutRoot.Children.Add(_valueTextBlock);
        }

        /// <summary>
        /// Sets the cell's value to Odd to affect the visible appearance
        /// </summary>
        public bool Odd
        {
            set
            {
                if (value)
                {
                    CellColor.Color = Color.FromArgb(255, 220, 220, 220);
                }
                else
                {
                    CellColor.Color = Color.FromArgb(255, 128, 192, 255);
                }
            }
        }

        /// <summary>
        /// Makes the underlying cell visible by setting the visible text
        /// </summary>
        internal void UpdateCell()
        {
            // Clearing first keeps stale candidates or values from staying on screen.
            ClearCell();
            if (this.SudokuCell.Value == 0)
            {
                for (int i = 0; i < this.SudokuCell.Candidates.Count; i++)
                {
                    // Candidates must be 1 to 9; any other value falls outside the array and
                    // throws.
                    _candidateTextBlocks[this.SudokuCell.Candidates[i] - 1].Text = this.SudokuCell.Candidates[i].ToString();
                }
            }
            else
            {
                if (this.SudokuCell.IsUserCell)
                {
                    _valueTextBlock.Foreground = UserCellBrush;
                }
                else
                {
                    _valueTextBlock.Foreground = CellBrush;
                }
                _valueTextBlock.Text = this.SudokuCell.Value.ToString();
            }
        }

        /// <summary>
        /// Sets all the cell text to blank, effectively clearing the display
        /// </summary>
        private void ClearCell()
        {
            foreach (var candidateTextBlock in _candidateTextBlocks)
            {
                candidateTextBlock.Text = string.Empty;
            }

            _valueTextBlock.Text = string.Empty;
        }

        /// <summary>
        /// Gets or sets the underlying SudokuCell game information
        /// </summary>
        internal SudokuCell SudokuCell
        {
            get;
            set;
        }

        /// <summary>
        /// Traps the details for the single-click and double-click 
        /// </summary>
        /// <param name="sender">The item that was clicked</param>
        /// <param name="e">The mouse-click event</param>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press while the timer is still running is the second click, so it is raised as a
            // double click.
            if (_doubleClickTimer.IsEnabled)
            {
                _doubleClickTimer.Stop();
                // Flags the release that follows so it does not also raise a single Click.
                _doubleClick = true;
                this.OnDoubleClick(EventArgs.Empty);
            }
            else
            {
                _doubleClickTimer.Start();
            }
        }

        /// <summary>
        /// Determines whether the mouse-click was a single or double click
        /// </summary>
        private bool _doubleClick;

        /// <summary>
        /// Event processing for single-click
        /// </summary>
        /// <param name="sender">The item that was clicked</param>
        /// <param name="e">The mouse click event</param>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_doubleClick)
            {
                // The first press of a double click still raises Click on its release before
                // DoubleClick fires.
                this.OnClick(EventArgs.Empty);
            }
            else
            {
                _doubleClick = false;
            }
        }

        /// <summary>
        /// Timer counter to wait to differentiate between single and double click
        /// </summary>
        /// <param name="sender">The time that is invoking the event</param>
        /// <param name="e">Time event arguments</param>
        void DoubleClickTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer ends the double-click window, so the next press starts a new one.
            _doubleClickTimer.Stop();
        }

        /// <summary>
        /// A delegate to enable the SudokuCell click event
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// A delegate to enable SudokuCell double-click event
        /// </summary>
        public event EventHandler DoubleClick;

        /// <summary>
        /// The timer to detect double-clicks versus single clicks
        /// </summary>
        private DispatcherTimer _doubleClickTimer;

        /// <summary>
        /// Fires delegate if defined and passes the single-click on to other classess
        /// </summary>
        /// <param name="e">The event args from the Click event</param>
        protected virtual void OnClick(EventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// Fires delegate if defined and passes the double-click on to other classess
        /// </summary>
        /// <param name="e">The event args from the DoubleClick event</param>
        protected virtual void OnDoubleClick(EventArgs e)
        {
            if (DoubleClick != null)
            {
                DoubleClick(this, e);
            }
        }
    }
}
