/*
 * Keeps a 9x9 grid of SudokuCell objects and both solves and generates puzzles on it. SolvePuzzle
 * repeatedly applies logical techniques (values forced by row, column and box, then hidden
 * singles, naked pairs and naked triplets over boxes, rows and columns) until the board is full or
 * no technique makes progress. GeneratePuzzle first builds a full solution by placing random valid
 * values and propagating each with SolvePuzzle, then blanks mirrored cells and, for lower levels,
 * retries until SolvePuzzle can refill them. Pair and triplet elimination throw
 * InvalidOperationException on a contradiction, which generation catches to start over.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SLSudoku
{
    class SudokuSolver
    {
        /// <summary>
        /// Indexed [row][column]; created once and afterwards reset in place, so SudokuCell
        /// references returned by GetCell stay the same objects across puzzles.
        /// </summary>
        private SudokuCell[][] _cells;

        /// <summary>
        /// Reset to zero at the start of each SolvePuzzle and raised by 1, 2, 3 or 4 points per
        /// value placed, depending on which technique placed it.
        /// </summary>
        private int _score;
        public int Score
        {
            get { return _score; }
        }

        /// <summary>
        /// Starting candidate set for a cell that has none yet; GetCandidateValues copies it into a
        /// new list, so the array itself is not modified.
        /// </summary>
        private int[] _allValues = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        public SudokuSolver()
        {
            InitializeCells();
        }

        /// <summary>
        /// The first call builds the 81 cells and stamps their Row and Column; later calls Reset
        /// each existing cell, clearing value, recommended value, candidates and the user flag.
        /// </summary>
        private void InitializeCells()
        {
            if (_cells == null)
            {
                _cells = new SudokuCell[9][];
                for (int row = 0; row < 9; row++)
                {
                    _cells[row] = new SudokuCell[9];
                    for (int column = 0; column < 9; column++)
                    {
                        _cells[row][column] = new SudokuCell();
                        _cells[row][column].Row = row;
                        _cells[row][column].Column = column;
                    }
                }
            }
            else
            {
                for (int row = 0; row < 9; row++)
                {
                    for (int column = 0; column < 9; column++)
                    {
                        _cells[row][column].Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Shuffles every cell's candidate list so that GeneratePuzzle tries values in a random
        /// order.
        /// </summary>
        private void RandomizeCandidates()
        {
            for(int row = 0; row < 9; row++)
            {
                for (int column = 0; column < 9; column++)
                {
                    SudokuCell cell = _cells[row][column];
                    cell.RandomizeCandidates();
                }
            }
        }

        /// <summary>
        /// Puts back the first nonzero value each cell received, which after generation is the full
        /// solution, and clears every IsUserCell mark left by an earlier ClearRandomCells attempt.
        /// </summary>
        private void RestoreRecommendedValues()
        {
            for (int row = 0; row < 9; row++)
            {
                for (int column = 0; column < 9; column++)
                {
                    SudokuCell cell = GetCell(row, column);
                    cell.Value = cell.RecommendedValue;
                    cell.IsUserCell = false;
                }
            }
        }

        /// <summary>
        /// Blanks cells in point-symmetric pairs, (row, column) with (8 - row, 8 - column). Each
        /// successful pick lowers count by 2, so an odd count such as 41 clears 42 cells; if the
        /// pick is the centre (4, 4), its mirror is itself and that step clears only one cell.
        /// </summary>
        private void ClearRandomCells(int count)
        {
            while (count > 0)
            {
                int row = Helper.GetRandomNumber(0, 6);
                int column = Helper.GetRandomNumber(0, 9);

                SudokuCell cell = GetCell(row, column);
                SudokuCell mirrorCell = GetCell(8 - row, 8 - column);

                // A pick that lands on an already blank cell does not count and is simply redrawn.
                if (cell.Value != 0)
                {
                    cell.Value = 0;
                    cell.ClearCandidates();
                    // IsUserCell marks the blanks so that the final pass in GeneratePuzzle can
                    // empty them again after SolvePuzzle has refilled them.
                    cell.IsUserCell = true;

                    mirrorCell.Value = 0;
                    mirrorCell.ClearCandidates();
                    mirrorCell.IsUserCell = true;

                    count -= 2;
                }
            }

        }

        /// <summary>
        /// Level sets the range of cells to blank: 1 gives 40-46, 2 gives 46-50, 3 gives 50-56, 4
        /// gives 56-59, 5 gives exactly 2, and any other value 40-45; both bounds are passed to
        /// Helper.GetRandomNumber.
        /// </summary>
        public void GeneratePuzzle(int level)
        {
            int minCountEmpty = 40;
            int maxCountEmpty = 45;

            // Starts from an empty board, reusing the same cell objects on repeat calls.
            InitializeCells();

            switch (level)
            {
                case 5:
                    minCountEmpty = 2;
                    maxCountEmpty = 2;
                    break;

                case 1:
                    minCountEmpty = 40;
                    maxCountEmpty = 46;
                    break;

                case 2:
                    minCountEmpty = 46;
                    maxCountEmpty = 50;
                    break;

                case 3:
                    minCountEmpty = 50;
                    maxCountEmpty = 56;
                    break;

                case 4:
                    minCountEmpty = 56;
                    maxCountEmpty = 59;
                    break;

                default:
                    minCountEmpty = 40;
                    maxCountEmpty = 45;
                    break;
            }

            // Counts passes of the solution-building loop; after more than 100 passes without a
            // full board the grid is wiped and the count starts again.
            int loopCount = 0;
            do
            {
                try
                {
                    // On a freshly initialised board this places nothing and only gives each cell
                    // the candidates 1-9; on later passes it continues from the values already
                    // placed.
                    SolvePuzzle();

                    RandomizeCandidates();
                    for (int row = 0; row < 9; row++)
                    {
                        for (int column = 0; column < 9; column++)
                        {
                            SudokuCell cell = _cells[row][column];
                            // Each blank cell takes the first of its shuffled candidates that
                            // IsMoveValid accepts; SolvePuzzle then fills whatever that choice
                            // forces, and candidates are reshuffled before the scan moves on. A
                            // cell with no accepted candidate stays blank, which keeps the
                            // do-while loop running.
                            if (cell.Value == 0)
                            {
                                for (int candidate = 0; candidate < cell.Candidates.Count; candidate++)
                                {
                                    if (IsMoveValid(cell.Row, cell.Column, cell.Candidates[candidate]))
                                    {
                                        cell.Value = cell.Candidates[candidate];
                                        SolvePuzzle();
                                        RandomizeCandidates();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (InvalidOperationException) // restart board if puzzle can not be solved
                {
                    // A contradiction from pair or triplet elimination leaves the board unusable,
                    // so it is wiped and building starts over.
                    InitializeCells();
                }
            	
                loopCount++;
            	if(loopCount > 100) // reset board if we've been creating puzzles for too long
            	{
            		loopCount = 0;
                    InitializeCells();
                }
            } while (!IsPuzzleSolved());
            
            // Levels below 4 (including 0 and negative values, which use the default range) repeat
            // the blanking until the logical solver can refill the board from the remaining clues;
            // levels 4 and 5 blank once without that check.
            if (level < 4)
            {
                bool isValid;
                do
                {
                    // Each attempt starts again from the full solution with all user marks
                    // cleared, since the previous attempt left its blanks partly or fully
                    // refilled.
                    RestoreRecommendedValues();
                    int cellCountToClear = Helper.GetRandomNumber(minCountEmpty, maxCountEmpty);
                    ClearRandomCells(cellCountToClear);
                    try
                    {
                        // True only when the techniques in SolvePuzzle fill every blank; Score is
                        // left as computed by this final attempt.
                        isValid = SolvePuzzle();
                    }
                    catch (InvalidOperationException)
                    {
                        isValid = false;
                    }
                } while (!isValid);
            }
            else
            {
                int cellCountToClear = Helper.GetRandomNumber(minCountEmpty, maxCountEmpty);
                ClearRandomCells(cellCountToClear);
            }

            // Checking refilled the blanks, so every cell marked as a user cell is emptied and its
            // candidates dropped, leaving the puzzle to be played.
            for (int row = 0; row < 9; row++)
            {
                for (int column = 0; column < 9; column++)
                {
                    SudokuCell cell = _cells[row][column];

                    if (cell.IsUserCell)
                    {
                        cell.Value = 0;
                        cell.ClearCandidates();
                    }
                }
            }

        }

        /// <summary>
        /// Cycles through the techniques from cheapest to most involved: each pass first tries
        /// forced values, and only if that placed nothing moves on to hidden singles, then pairs,
        /// then triplets, each over boxes, rows and columns in that order. Any step that places a
        /// value sends control back to the top of the cycle; a full cycle that places nothing ends
        /// the loop. The board is checked after every step, so a full board returns true at once.
        /// </summary>
        public bool SolvePuzzle()
        {
            _score = 0;
            // Candidates from an earlier solve are dropped so that CheckRowsAndColumns rebuilds
            // them from the current values instead of narrowing stale lists.
            ClearCandidates();  

            bool finished = false;

            while (true)
            {
                finished = CheckRowsAndColumns();

                if (IsPuzzleSolved())
                    return true;

                if (!finished)
                {
                    finished = LookForSinglesInGroups(MiniGrids());

                    if (IsPuzzleSolved())
                        return true;

                    if (!finished)
                    {
                        finished = LookForSinglesInGroups(Rows());

                        if (IsPuzzleSolved())
                            return true;

                        if (!finished)
                        {
                            finished = LookForSinglesInGroups(Columns());

                            if (IsPuzzleSolved())
                                return true;
                            
                            if (!finished)
                            {
                                finished = LookForPairsInGroups(MiniGrids());

                                if (IsPuzzleSolved())
                                    return true;

                                if (!finished)
                                {
                                    finished = LookForPairsInGroups(Rows());

                                    if (IsPuzzleSolved())
                                        return true;

                                    if (!finished)
                                    {
                                        finished = LookForPairsInGroups(Columns());

                                        if (IsPuzzleSolved())
                                            return true;

                                        if (!finished)
                                        {
                                            finished = LookForTripletsInGroups(MiniGrids());
                                            if (IsPuzzleSolved())
                                                return true;

                                            if (!finished)
                                            {
                                                finished = LookForTripletsInGroups(Rows());
                                                if (IsPuzzleSolved())
                                                    return true;

                                                if (!finished)
                                                {
                                                    finished = LookForTripletsInGroups(Columns());
                                                    if (IsPuzzleSolved())
                                                        return true;

                                                    if (!finished)
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached only after a cycle that placed nothing and whose last check found the board
            // unsolved, so this returns false.
            return IsPuzzleSolved();
        }

        public void ClearCandidates()
        {
            for (int row = 0; row < 9; row++)
            {
                for (int column = 0; column < 9; column++)
                {
                    SudokuCell cell = GetCell(row, column);
                    cell.ClearCandidates();
                }
            }
        }

        /// <summary>
        /// Starts from the cell's current candidates, or 1-9 when it has none, so eliminations made
        /// by pair or triplet steps carry over, then removes every value already placed in the same
        /// column, row and 3x3 box. For example, if the row holds 1-5, the column 6 and 7, and the
        /// box 8, only 9 remains.
        /// </summary>
        public List<int> GetCandidateValues(int row, int column)
        {
            List<int> candidateValuesList;

            SudokuCell cell = GetCell(row, column);
            if (cell.Candidates.Count > 0)
                candidateValuesList = new List<int>(cell.Candidates);
            else
                candidateValuesList = new List<int>(_allValues);

            for (int r = 0; r < 9; r++)
            {
                // look down the column for values to remove
                SudokuCell columnCell = GetCell(r, column);
                if (columnCell.Value != 0)
                    candidateValuesList.Remove(columnCell.Value);
            }

            for (int c = 0; c < 9; c++)
            {
                // look across the row for values to remove
                SudokuCell rowCell = GetCell(row, c);
                if (rowCell.Value != 0)
                    candidateValuesList.Remove(rowCell.Value);
            }

            // look accross the 3 X 3 grid for values to exclude
            int rowStart = row - (row % 3);
            // Both starts round down to a multiple of 3, the box's top-left corner: row 7 gives 6
            // and column 4 gives 3.
            int colStart = column - (column % 3);
            for (int r = rowStart; r < rowStart + 3; r++)
            {
                for (int c = colStart; c < colStart + 3; c++)
                {
                    SudokuCell boxCell = GetCell(r, c);
                    if (boxCell.Value != 0)
                        candidateValuesList.Remove(boxCell.Value);
                }
            }

            return candidateValuesList;
        }

        /// <summary>
        /// Makes one scan of the board, placing every blank cell that is left with exactly one
        /// candidate (1 point each) and storing the candidates on the other blank cells. Values
        /// placed early in the scan already constrain cells read later in the same scan. Returns
        /// true when at least one value was placed.
        /// </summary>
        public bool CheckRowsAndColumns()
        {
            bool isSolved = false;

            for (int row = 0; row < 9; row++)
            {
                for (int column = 0; column < 9; column++)
                {
                    SudokuCell cell = GetCell(row, column);

                    if (cell.Value == 0)
                    {
                        List<int> candidateValues = GetCandidateValues(row, column);
                        // A blank cell with no possible value is neither placed nor updated here
                        // and keeps its current candidate list.
                        if (candidateValues.Count == 1)
                        {
                            cell.Value = candidateValues[0];
                            _score++;
                            isSolved = true;
                        }
                        else if (candidateValues.Count > 0)
                        {
                            // Clearing first is required because AddCandidate toggles: re-adding a
                            // value already in the list would remove it.
                            cell.ClearCandidates();
                            foreach (int v in candidateValues)
                                cell.AddCandidate(v);
                        }
                    }
                }
            }

            return isSolved;
        }

        /// <summary>
        /// Yields the nine 3x3 boxes, left to right and then top to bottom, each listed row by row.
        /// The same array is refilled for every box, so a caller must finish with one group before
        /// taking the next and must copy it to keep it.
        /// </summary>
        private IEnumerable<SudokuCell[]> MiniGrids()
        {
            SudokuCell[] miniGrid = new SudokuCell[9];
            for (int row = 0; row < 9; row+=3)
            {
                for (int column = 0; column < 9; column+=3)
                {
                    int index = 0;
                    for (int r = row; r < row + 3; r++)
                    {
                        for (int c = column; c < column + 3; c++)
                        {
                            miniGrid[index++] = GetCell(r,c);
                        }
                    }

                    yield return miniGrid;
                }
            }
        }

        /// <summary>
        /// Yields each row in turn, reusing one array in the same way as MiniGrids.
        /// </summary>
        private IEnumerable<SudokuCell[]> Rows()
        {
            SudokuCell[] gridRow = new SudokuCell[9];
            for (int row = 0; row < 9; row++)
            {
                for (int column = 0; column < 9; column++)
                {
                    gridRow[column] = GetCell(row, column);
                }

                yield return gridRow;
            }
        }

        /// <summary>
        /// Yields each column, top to bottom, reusing one array in the same way as MiniGrids.
        /// </summary>
        private IEnumerable<SudokuCell[]> Columns()
        {
            SudokuCell[] gridColumn = new SudokuCell[9];
            for (int column = 0; column < 9; column++)
            {
                for (int row = 0; row < 9; row++)
                {
                    gridColumn[row] = GetCell(row, column);
                }
 
                yield return gridColumn;
            }
        }


        /// <summary>
        /// Hidden singles: for each group and each value 1-9, if exactly one blank cell in the
        /// group lists that value as a candidate, that cell must take it (2 points). Other cells'
        /// candidate lists are not trimmed when a value is placed here; the next
        /// CheckRowsAndColumns pass recomputes them.
        /// </summary>
        private bool LookForSinglesInGroups(IEnumerable<SudokuCell[]> groups) 
        {
            bool isSolved = false;

            foreach (SudokuCell[] group in groups)
            {
                for (int value = 1; value <= 9; value++)
                {
                    // count the number of cells that can contain the value
                    int foundCount = 0;
                    int foundValue = 0;
                    SudokuCell foundCell = null;
                    foreach (SudokuCell cell in group)
                    {
                        if (cell.Value == 0 && cell.Candidates.Contains(value))
                        {
                            foundCount++;
                            // A second match already rules the value out for this group, so the
                            // scan stops early.
                            if (foundCount > 1)
                                break;

                            foundCell = cell;
                            foundValue = value;
                        }
                    }
                    if (foundCount == 1 && foundCell != null)
                    {
                        foundCell.Value = foundValue;
                        _score += 2;
                        isSolved = true;
                    }
                }
            }

            return isSolved;
        }

        /// <summary>
        /// True when both cells hold the same set of candidates; lists never contain duplicates, so
        /// equal counts plus containment suffice, e.g. {2,7} against {7,2}.
        /// </summary>
        private bool CompareCandidates(SudokuCell cell1, SudokuCell cell2)
        {
            if (cell1.Candidates.Count != cell2.Candidates.Count)
                return false;

            foreach (int value in cell1.Candidates)
            {
                if (!cell2.Candidates.Contains(value))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// For example {3,8} passes against {3,5,8}; a cell2 with no candidates always passes.
        /// </summary>
        private bool CompareCandidatesPartial(SudokuCell cell1, SudokuCell cell2) // is cell2 a subset of cell1
        {
            foreach (int value in cell2.Candidates)
            {
                if (!cell1.Candidates.Contains(value))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Naked pairs: two blank cells in a group with identical two-value lists must hold those
        /// two values, so the values are removed from every other blank cell there (3 points per
        /// value this places). Only the first blank cell with two candidates is tried as the
        /// anchor, and only later cells are compared with it.
        /// </summary>
        private bool LookForPairsInGroups(IEnumerable<SudokuCell[]> groups)
        {
            bool isSolved = false;
            foreach (SudokuCell[] group in groups)
            {
                SudokuCell duplicate1 = null;
                SudokuCell duplicate2 = null;

                for (int c1 = 0; c1 < group.Length; c1++)
                {
                    SudokuCell cell1 = group[c1];
                    if (cell1.Value != 0)
                        continue;

                    if (duplicate1 == null)
                    {
                        if (cell1.Candidates.Count == 2)
                            duplicate1 = cell1;
                    }
                    else if (CompareCandidates(duplicate1, cell1))
                    {
                        duplicate2 = cell1;
                        break; // found a duplicate;
                    }
                }

                if (duplicate1 != null && duplicate2 != null)
                {
                    foreach (SudokuCell cell in group)
                    {
                        if (cell.Value == 0 && cell != duplicate1 && cell != duplicate2)
                        {
                            // remove candidates that the two pair have in their list
                            foreach (int value in duplicate1.Candidates)
                                cell.Candidates.Remove(value);

                            // A blank cell left with one candidate is placed at once; one left
                            // with none, including a blank cell whose list was already empty,
                            // throws.
                            if (cell.Candidates.Count == 1)
                            {
                                // only 1 candidate left, save this one
                                cell.Value = cell.Candidates[0];
                                _score += 3;
                                isSolved = true;
                            }
                            else if (cell.Candidates.Count == 0)
                            {
                                // wrecked the board by finding a wrong answer to fill the last empty cell, try another one
                                throw new InvalidOperationException();
                            }
                        }
                    }
                }
            }
            
            return isSolved;
        }

        /// <summary>
        /// Naked triplets: a blank cell with three candidates plus two other blank cells whose
        /// lists are the same three values or a two-value subset of them claim those three values,
        /// which are then removed from the other blank cells of the group (4 points per value
        /// placed). For example {1,4,6}, {1,6} and {4,6} clear 1, 4 and 6 from the rest.
        /// </summary>
        private bool LookForTripletsInGroups(IEnumerable<SudokuCell[]> groups) 
        {
            bool isSolved = false;
            foreach (SudokuCell[] group in groups)
            {
                // look for a cell that has 3 candidates
                foreach (SudokuCell cell in group)
                {
                    if (cell.Value == 0 && cell.Candidates.Count == 3)
                    {
                        // find 2 other cells
                        int cellCount = 0;
                        SudokuCell[] otherCells = new SudokuCell[2];
                        
                        // The search stops at the first two matches, so only one triplet is tried
                        // for each anchor cell.
                        for (int r = 0; r < 9; r++)
                        {
                            SudokuCell otherCell = group[r];
                            if (otherCell.Value == 0 && otherCell != cell)
                            {
                                if (CompareCandidates(cell, otherCell) ||
                                    (otherCell.Candidates.Count == 2 && CompareCandidatesPartial(cell, otherCell)))
                                {
                                    otherCells[cellCount++] = otherCell;
                                    if (cellCount == 2)
                                        break;
                                }
                            }
                        }

                        if (cellCount == 2)
                        {
                            // found a triplet, remove candidates from non triplets
                            for (int r = 0; r < 9; r++)
                            {
                                SudokuCell cellToFix = group[r];
                                if (cellToFix.Value == 0 && cellToFix != cell && 
                                    cellToFix != otherCells[0] && cellToFix != otherCells[1])
                                {
                                    // remove candidates that the triplet cells have in their list
                                    foreach (int value in cell.Candidates)
                                        cellToFix.Candidates.Remove(value);

                                    if (cellToFix.Candidates.Count == 1)
                                    {
                                        // only 1 candidate left, save this one
                                        cellToFix.Value = cellToFix.Candidates[0];
                                        _score += 4;
                                        isSolved = true;
                                    }
                                    else if (cellToFix.Candidates.Count == 0)
                                    {
                                        // wrecked the board by finding a wrong answer to fill the last empty cell, try another one
                                        throw new InvalidOperationException();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return isSolved;
        }

        /// <summary>
        /// Stops at the first group whose values do not add up to 45.
        /// </summary>
        private bool AreGroupsSolved(IEnumerable<SudokuCell[]> groups)
        {
            foreach (SudokuCell[] group in groups )
            {
                if (!IsGroupSolved(group))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the group's values, with blank cells counting as 0, and compares the total with 45,
        /// the sum of 1 through 9.
        /// </summary>
        private bool IsGroupSolved(SudokuCell[] group)
        {
            int sum = 0;
            foreach (SudokuCell cell in group)
            {
                sum += cell.Value;
            }
            return (sum == 45);
        }

        /// <summary>
        /// Serves as the loop test throughout solving and generation; a board that passes means all
        /// 27 groups were walked.
        /// </summary>
        public bool IsPuzzleSolved()
        {
            if (!AreGroupsSolved(Rows()))
                return false;

            if (!AreGroupsSolved(Columns()))
                return false;

            if (!AreGroupsSolved(MiniGrids()))
                return false;

            return true;
        }

        /// <summary>
        /// Returns false when value already appears in the row, column or 3x3 box of (row, column);
        /// the cell itself is included, so a cell already holding value reports false.
        /// </summary>
        public bool IsMoveValid(int row, int column, int value)
        {
            for (int c = 0; c < 9; c++)
            {
                SudokuCell cell = GetCell(row, c);
                if (cell.Value == value)
                    return false;
            }

            for (int r = 0; r < 9; r++)
            {
                SudokuCell cell = GetCell(r, column);
                if (cell.Value == value)
                    return false;
            }

            int rowStart = row - (row % 3);
            int colStart = column - (column % 3);
            for (int r = rowStart; r < rowStart + 3; r++)
            {
                for (int c = colStart; c < colStart + 3; c++)
                {
                    SudokuCell cell = GetCell(r, c);
                    if (cell.Value == value)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// No range check is made; indices outside 0-8 make the array access throw
        /// IndexOutOfRangeException.
        /// </summary>
        public SudokuCell GetCell(int row, int column)
        {
            return _cells[row][column];
        }
    }

}
