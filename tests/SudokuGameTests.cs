using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace SLSudoku.Tests
{
    /// <summary>
    /// Drives SudokuSolver and SudokuCell the way App, MainPage and BoardCell call them.
    /// </summary>
    public class SudokuGameTests
    {
        /// <summary>
        /// Start, New Game and the level choice: MainPage passes SelectedIndex + 1 to GeneratePuzzle.
        /// </summary>
        [Theory]
        [InlineData(1, 39, 46)]
        [InlineData(2, 45, 50)]
        [InlineData(3, 49, 56)]
        [InlineData(4, 55, 58)]
        public void GeneratePuzzle_GivesSymmetricBlanksOverAValidSolution(int level, int minBlanks, int maxBlanks)
        {
            SudokuSolver sudoku = new SudokuSolver();
            sudoku.GeneratePuzzle(level);

            foreach (SudokuCell cell in AllCells(sudoku))
            {
                Assert.Equal(cell.Value == 0, cell.IsUserCell);
                Assert.Equal(cell.Value == 0, sudoku.GetCell(8 - cell.Row, 8 - cell.Column).Value == 0);
            }
            Assert.InRange(AllCells(sudoku).Count(cell => cell.Value == 0), minBlanks, maxBlanks);

            if (level < 4)
            {
                Assert.True(sudoku.SolvePuzzle());
                Assert.All(AllCells(sudoku), cell => Assert.Equal(cell.RecommendedValue, cell.Value));
            }
            else
            {
                FillBlanksWithRecommendedValues(sudoku);
            }
            Assert.True(sudoku.IsPuzzleSolved());
            AssertNoValueRepeats(sudoku);
        }

        /// <summary>
        /// Double-click: a number is placed only where its row, column and box lack it.
        /// </summary>
        [Fact]
        public void IsMoveValid_RefusesAValueInTheRowColumnOrBox()
        {
            SudokuSolver sudoku = new SudokuSolver();
            sudoku.GetCell(4, 0).Value = 1;
            sudoku.GetCell(8, 5).Value = 2;
            sudoku.GetCell(3, 3).Value = 3;
            sudoku.GetCell(0, 0).Value = 4;
            SudokuCell cell = sudoku.GetCell(4, 5);

            Assert.False(sudoku.IsMoveValid(cell.Row, cell.Column, 1));
            Assert.False(sudoku.IsMoveValid(cell.Row, cell.Column, 2));
            Assert.False(sudoku.IsMoveValid(cell.Row, cell.Column, 3));
            Assert.True(sudoku.IsMoveValid(cell.Row, cell.Column, 4));
        }

        /// <summary>
        /// Click: pencil marks are kept sorted, and the same number again takes its mark away.
        /// </summary>
        [Fact]
        public void AddCandidate_KeepsMarksSortedAndTogglesThem()
        {
            SudokuCell cell = new SudokuCell();
            cell.AddCandidate(5);
            cell.AddCandidate(2);
            cell.AddCandidate(8);
            Assert.Equal(new List<int> { 2, 5, 8 }, cell.Candidates);

            cell.AddCandidate(5);
            Assert.Equal(new List<int> { 2, 8 }, cell.Candidates);
        }

        /// <summary>
        /// Solved window: MainPage opens it once IsPuzzleSolved holds after a placement.
        /// </summary>
        [Fact]
        public void IsPuzzleSolved_HoldsOnlyOnceEveryBlankIsFilled()
        {
            SudokuSolver sudoku = new SudokuSolver();
            sudoku.GeneratePuzzle(1);
            SudokuCell last = AllCells(sudoku).Last(cell => cell.IsUserCell);

            FillBlanksWithRecommendedValues(sudoku);
            last.Value = 0;
            Assert.False(sudoku.IsPuzzleSolved());

            last.Value = last.RecommendedValue;
            Assert.True(sudoku.IsPuzzleSolved());
        }

        /// <summary>
        /// The solution kept in each cell: the first non-zero value stays until Reset.
        /// </summary>
        [Fact]
        public void RecommendedValue_KeepsTheFirstValueUntilReset()
        {
            SudokuCell cell = new SudokuCell();
            cell.Value = 4;
            cell.Value = 7;
            cell.Value = 0;
            Assert.Equal(4, cell.RecommendedValue);

            cell.Reset();
            Assert.Equal(0, cell.RecommendedValue);
            cell.Value = 7;
            Assert.Equal(7, cell.RecommendedValue);
        }

        /// <summary>
        /// GeneratePuzzle clears cells again until SolvePuzzle can finish; a stuck board must say so.
        /// </summary>
        [Fact]
        public void SolvePuzzle_ReturnsFalseWhenItsStepsAreStuck()
        {
            SudokuSolver sudoku = new SudokuSolver();
            Assert.False(sudoku.SolvePuzzle());
            Assert.False(sudoku.IsPuzzleSolved());
        }

        private static IEnumerable<SudokuCell> AllCells(SudokuSolver sudoku)
        {
            for (int row = 0; row < 9; row++)
            {
                for (int column = 0; column < 9; column++)
                {
                    yield return sudoku.GetCell(row, column);
                }
            }
        }

        private static void FillBlanksWithRecommendedValues(SudokuSolver sudoku)
        {
            foreach (SudokuCell cell in AllCells(sudoku).Where(cell => cell.IsUserCell))
            {
                cell.Value = cell.RecommendedValue;
            }
        }

        private static void AssertNoValueRepeats(SudokuSolver sudoku)
        {
            List<SudokuCell> cells = AllCells(sudoku).ToList();
            for (int index = 0; index < 9; index++)
            {
                Assert.Equal(9, cells.Where(cell => cell.Row == index).Select(cell => cell.Value).Distinct().Count());
                Assert.Equal(9, cells.Where(cell => cell.Column == index).Select(cell => cell.Value).Distinct().Count());
                Assert.Equal(9, cells.Where(cell => cell.Row / 3 * 3 + cell.Column / 3 == index).Select(cell => cell.Value).Distinct().Count());
            }
        }
    }
}
