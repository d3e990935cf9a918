/*
 * Hosts an interactive 9x9 sudoku board: when its root grid loads it adds nine rows and nine
 * columns and places one BoardCell per square, each bound to the matching cell taken from
 * App.Sudoku. Clicks and double-clicks on any cell are funnelled into the board's own Click and
 * DoubleClick events, whose arguments carry the BoardCell that was hit. UpdateBoard makes every
 * BoardCell refresh itself through UpdateCell.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SLSudoku {
    public partial class SudokuBoard : UserControl {
        /// <summary>
        /// Filled column by column, so the cell at (row, column) sits at index column * 9 + row;
        /// UpdateBoard walks this list in that order.
        /// </summary>
        private List<BoardCell> _cells = new List<BoardCell>();
        private EventHandler<SudokuClickEventArgs> _clickEvent;
        private EventHandler<SudokuClickEventArgs> _doubleClickEvent;

        public SudokuBoard() {
            InitializeComponent();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e) {
            for (int index = 0; index < 9; index++) {
                LayoutRoot.ColumnDefinitions.Add(new ColumnDefinition());
                LayoutRoot.RowDefinitions.Add(new RowDefinition());
            }

            // instantiate the BoardCells
            for (int column = 0; column < 9; column++) {
                for (int row = 0; row < 9; row++) {
                    BoardCell boardCell = new BoardCell();
                    boardCell.SetValue(Grid.RowProperty, row);
                    boardCell.SetValue(Grid.ColumnProperty, column);
                    // Shades whole 3x3 boxes in a checkerboard: for the top-left box (0 + 0) % 2
                    // == 0, so it is Odd; for the box at rows 0-2, columns 3-5, the sum is 1, so
                    // it is not.
                    boardCell.Odd = ((column / 3 + row / 3) % 2 == 0);
                    boardCell.SudokuCell = App.Sudoku.GetCell(row, column);
                    // Every cell shares the same two handlers; the sender tells them which cell
                    // was hit.
                    boardCell.Click += new EventHandler(cell_Click);
                    boardCell.DoubleClick += new EventHandler(cell_DoubleClick);
                    boardCell.UpdateCell();
                    _cells.Add(boardCell);
                    LayoutRoot.Children.Add(boardCell);
                }
            }
        }

        public void UpdateBoard() {
            foreach (BoardCell cell in _cells) {
                cell.UpdateCell();
            }
        }
        private void cell_Click(object sender, EventArgs e) {
            // If the sender is not a BoardCell the as cast gives null, so the BoardCell in the
            // event arguments is null.
            OnClick(new SudokuClickEventArgs(sender as BoardCell));
        }
        private void cell_DoubleClick(object sender, EventArgs e) {
            OnDoubleClick(new SudokuClickEventArgs(sender as BoardCell));
        }


        /// <summary>
        /// Explicit accessors keep subscribers in _clickEvent, which OnClick invokes with the
        /// board, not the cell, as sender.
        /// </summary>
        public event EventHandler<SudokuClickEventArgs> Click {
            add {
                _clickEvent += value;
            }
            remove {
                _clickEvent -= value;
            }
        }
        public event EventHandler<SudokuClickEventArgs> DoubleClick {
            add {
                _doubleClickEvent += value;
            }

            remove {
                _doubleClickEvent -= value;
            }
        }
        /// <summary>
        /// Does nothing when no handler is subscribed; a derived class can override it to intercept
        /// clicks before they are raised.
        /// </summary>
        protected virtual void OnClick(SudokuClickEventArgs e) {
            if (_clickEvent != null) {
                _clickEvent(this, e);
            }
        }
        protected virtual void OnDoubleClick(SudokuClickEventArgs e) {
            if (_doubleClickEvent != null) {
                _doubleClickEvent(this, e);
            }
        }
    }

    public class SudokuClickEventArgs : EventArgs {
        public SudokuClickEventArgs(BoardCell boardCell) {
            this.BoardCell = boardCell;
        }
        public BoardCell BoardCell {
            get;
            private set;
        }
    }


}
