using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace SLSudoku
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Static and shared, so every selected number button points at the same brush instance.
        /// </summary>
        private static readonly Brush NumberSelectionBrush = new SolidColorBrush(Colors.Red);

        private Button _lastSelection;
        private bool _paused;
        /// <summary>
        /// The moment play last resumed; the clock is measured from here and added to the time
        /// banked in _elapsedTime.
        /// </summary>
        private DateTime _referenceTime;
        /// <summary>
        /// Play time banked before the latest pause; reset to zero by NewGame.
        /// </summary>
        private TimeSpan _elapsedTime = TimeSpan.Zero;
        private TimeSpan _gameTime = TimeSpan.Zero;
        private DispatcherTimer _gameTimer = new DispatcherTimer();

        /// <summary>
        /// Creates a new MainPage and initializes the game timer
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
            
            _gameTimer.Tick += new EventHandler(GameTimer_Tick);
            _gameTimer.Interval = TimeSpan.FromSeconds(1);
            // The timer ticks every second, even while paused; GameTimer_Tick skips the update
            // when _paused is set.
            _gameTimer.Start();
        }

        /// <summary>
        /// When the game time is ticked, checks if the game is paused and updates the game clock based on elapsed game time
        /// </summary>
        /// <param name="sender">The instance that triggered the tick</param>
        /// <param name="e">The tick event</param>
        private void GameTimer_Tick(object sender, EventArgs e)
        {
            if (!_paused)
            {
                // For example, 90 seconds banked before a pause plus 30 seconds since resuming
                // gives 00:02:00.
                TimeSpan elapsed = DateTime.Now - _referenceTime;
                _gameTime = _elapsedTime + elapsed;
                // Only the Hours component is shown, so the clock wraps back to 00 after 24 hours
                // of play.
                txtGameTime.Text = string.Format("{0:00}:{1:00}:{2:00}",_gameTime.Hours,_gameTime.Minutes,_gameTime.Seconds);
            }
        }

        /// <summary>
        /// Adds game difficulties to the LevelSelector, sets the selected index to the first entry, hides the PauseGame button, and pauses the game
        /// </summary>
        /// <param name="sender">The instance that triggered the event</param>
        /// <param name="e">The routed event</param>
        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            LevelSelector.Items.Add("Easy");
            LevelSelector.Items.Add("Medium");
            LevelSelector.Items.Add("Difficult");
            LevelSelector.Items.Add("Very Difficult");
            // Index 0 is Easy; NewGame adds one to the index, so this list order sets the
            // difficulty passed to GeneratePuzzle.
            LevelSelector.SelectedIndex = 0;

            // Kept hidden until a game is started; btnNewGame_Click uses this visibility to decide
            // whether a game is in progress.
            btnPauseGame.Visibility = System.Windows.Visibility.Collapsed;

            // Begins paused and blurred, so the board stays disabled until New Game is pressed.
            PauseGame(true);
        }

        /// <summary>
        /// On clicking a number selector button, sets the selected cell indication, sets FontWeight, sets DropShadow, and sets Background
        /// </summary>
        /// <param name="sender">The Button that was clicked</param>
        /// <param name="e">The click event</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (_lastSelection != null)
            {
                _lastSelection.FontWeight = FontWeights.Normal;
                _lastSelection.Effect = null;
                // ClearValue restores the style's background rather than fixing a new colour.
                _lastSelection.ClearValue(Control.BackgroundProperty);
            }
            // Set after the previous button is reset, so clicking the same button twice keeps it
            // bold.
            button.FontWeight = FontWeights.Bold;
            _lastSelection = button;
            _lastSelection.Effect = new DropShadowEffect()
            {
                ShadowDepth = 0,
                Color = Colors.Red,
                BlurRadius = 10
            };
            _lastSelection.Background = NumberSelectionBrush;
        }

        /// <summary>
        /// Gets the value of the Number selection as an integer
        /// </summary>
        /// <returns>Selected number as an integer</returns>
        private int GetCurrentSelection()
        {
            // With no number chosen, -1 makes both click handlers ignore the cell except where its
            // value already equals -1.
            if (_lastSelection == null)
                return -1;

            // The button Tag must hold an integer string; 0 acts as the erase selection.
            return int.Parse(_lastSelection.Tag as string);
        }

        /// <summary>
        /// Sets the value of the selected cell, affecting candidate list if number is 0
        /// </summary>
        /// <param name="sender">The BoardCell that was Clicked</param>
        /// <param name="e">The click event args</param>
        private void SudokuBoard_Click(object sender, SudokuClickEventArgs e)
        {
            if (e.BoardCell.SudokuCell.IsUserCell)
            {
                int value = this.GetCurrentSelection();
                // A selection of 0 erases the cell, removing both the placed value and every
                // candidate.
                if (value == 0)
                {
                    e.BoardCell.SudokuCell.Value = 0;
                    e.BoardCell.SudokuCell.Candidates.Clear();
                }
                else if (value > 0)
                {
                    // Candidates are only added to empty cells; clicking a filled cell with its
                    // own number clears it instead.
                    if (e.BoardCell.SudokuCell.Value == 0)
                    {
                        e.BoardCell.SudokuCell.AddCandidate(value);
                    }
                    else if(e.BoardCell.SudokuCell.Value == value)
                    {
                        e.BoardCell.SudokuCell.Value = 0;
                    }
                }
                // Redraws the cell because the model changes above are not shown on screen
                // automatically.
                e.BoardCell.UpdateCell();
            }
        }

        /// <summary>
        /// Sets the value for the selected cell if the move is valid and updates the display to represent the new value
        /// </summary>
        /// <param name="sender">The BoardCell that was double-clicked</param>
        /// <param name="e">The double-click event args</param>
        private void SudokuBoard_DoubleClick(object sender, SudokuClickEventArgs e)
        {
            if (e.BoardCell.SudokuCell.IsUserCell)
            {
                int value = this.GetCurrentSelection();

                // Double-clicking a cell with the number it already holds clears it, so the move
                // acts as a toggle.
                if (e.BoardCell.SudokuCell.Value == value)
                {
                    e.BoardCell.SudokuCell.Value = 0;
                }
                else if (value > 0 && App.Sudoku.IsMoveValid(e.BoardCell.SudokuCell.Row, e.BoardCell.SudokuCell.Column, value))
                {
                    e.BoardCell.SudokuCell.Value = value;
                    if (App.Sudoku.IsPuzzleSolved())
                    {
                        // Deferred through the dispatcher so the cell finishes redrawing before
                        // the solved dialog opens.
                        this.Dispatcher.BeginInvoke(new Action(PuzzleSolved));
                    }
                }
                e.BoardCell.UpdateCell();
            }
        }

        /// <summary>
        /// Creates a new SolvedWindow and attaches the Closed event
        /// </summary>
        private void PuzzleSolved()
        {
            // Passing false pauses the clock without blurring the finished board behind the
            // dialog.
            PauseGame(false);
            SolvedWindow solved = new SolvedWindow();
            solved.Closed += new EventHandler(SolvedMessage_Closed);
            solved.Show();
        }

        /// <summary>
        /// Starts a new game using a new puzzle based on the selected number in the level selector and continues game play
        /// </summary>
        /// <param name="sender">The window that was closed</param>
        /// <param name="e">The closed event</param>
        private void SolvedMessage_Closed(object sender, EventArgs e)
        {
            NewGame();
        }

        /// <summary>
        /// Starts a new game using a new puzzle based on the selected number in the level selector and continues game play
        /// </summary>
        private void NewGame()
        {
            _elapsedTime = TimeSpan.Zero;
            // SelectedIndex 0 to 3 maps to levels 1 to 4.
            App.Sudoku.GeneratePuzzle(LevelSelector.SelectedIndex + 1);
            gameBoard.UpdateBoard();
            // ContinueGame resets _referenceTime, so the clock starts again from zero.
            ContinueGame();
            btnPauseGame.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Pauses the game by disabling gameboard an updating the pause storyboard
        /// </summary>
        private void PauseGame(bool blur)
        {
            // Returns early when already paused, so _elapsedTime is not overwritten again and the
            // blur does not restart.
            if (_paused)
                return;

            gameBoard.IsEnabled = false;
            // Banks the play since the last resume as of now, not as of the last tick, whose time
            // may still be the previous game's.
            _elapsedTime += DateTime.Now - _referenceTime;
            _paused = true;

            if (blur)
                ((Storyboard)gameBoard.Resources["BlurGameBoard"]).Begin();

            txtPauseButton.Text = "Play On";
        }

        /// <summary>
        /// Restarts game play by enabling the gameboard and updating pause storyboard
        /// </summary>
        private void ContinueGame()
        {
            // The reference point must be reset on every resume, or the time spent paused would be
            // added to the clock.
            _referenceTime = DateTime.Now;
            _paused = false;
            gameBoard.IsEnabled = true;
            ((Storyboard)gameBoard.Resources["UnblurGameBoard"]).Begin();
            txtPauseButton.Text = "Pause";
        }

        /// <summary>
        /// Starts a new game if the current puzzle has not been started, otherwise asks for confirmation to start a new game
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">The click event</param>
        private void btnNewGame_Click(object sender, RoutedEventArgs e)
        {
            // Pauses first so the clock stops while the confirmation is open; a cancel then
            // resumes through ContinueGame.
            this.PauseGame(true);
            // The pause button is visible only after a game has started, so a confirmation is
            // asked for only when there is progress to lose.
            if (btnPauseGame.Visibility == System.Windows.Visibility.Visible)
            {
                ConfirmationWindow confirm = new ConfirmationWindow();
                confirm.Closed += new EventHandler(ConfirmNewGame_Closed);
                confirm.Show();
            }
            else
            {
                this.NewGame();
            }
        }

        /// <summary>
        /// Requests and acts on confirmation to start a new game
        /// </summary>
        /// <param name="sender">The confirmation window that was closed</param>
        /// <param name="e">The close event</param>
        private void ConfirmNewGame_Closed(object sender, EventArgs e)
        {
            ConfirmationWindow confirm = sender as ConfirmationWindow;

            // DialogResult is nullable, so a window closed without a result counts as cancelled.
            if(confirm.DialogResult??false)
            {
                this.NewGame();
            }
            else
            {
                this.ContinueGame();
            }
        }

        /// <summary>
        /// Pauses or continues the game
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">The click event</param>
        private void btnPauseGame_Click(object sender, RoutedEventArgs e)
        {
            if (_paused)
            {
                this.ContinueGame();
            }
            else
            {
                this.PauseGame(true);
            }
        }
    }
}
