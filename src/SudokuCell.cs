/*
 * Holds one square of the grid: its current value (0 for blank), the first nonzero value it was
 * ever given, a sorted list of possible values, its position, and a flag for cells that were
 * blanked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SLSudoku
{
    class SudokuCell
    {
        private int _value;

        private int _recommendedValue;
        private List<int> _candidates = new List<int>();
        public List<int> Candidates
        {
            get { return _candidates; }
        }
        public int Value
        {
            get { return _value; }
            // The first nonzero value assigned is kept as RecommendedValue until Reset; later
            // assignments, including 0, leave it unchanged.
            set {
                _value = value;

                if (_value != 0 && _recommendedValue == 0)
                    _recommendedValue = value;
            }
        }

        public int RecommendedValue 
        {
            get { return _recommendedValue; }
        }

        public bool IsUserCell { get; set; }

        public int Row { get; set; }
        public int Column { get; set; }

        public void Reset()
        {
            _value = 0;
            _recommendedValue = 0;
            _candidates.Clear();
            this.IsUserCell = false;
        }

        /// <summary>
        /// Toggles: a value already present is removed instead of added, so the list never holds
        /// duplicates and stays sorted.
        /// </summary>
        public void AddCandidate(int value)
        {
            if (!_candidates.Contains(value))
            {
                _candidates.Add(value);
                _candidates.Sort();
            }
            else
                _candidates.Remove(value);
         }

        public void ClearCandidates()
        {
            _candidates.Clear();
        }

        /// <summary>
        /// Swaps each position with a randomly chosen one, giving a shuffled order.
        /// </summary>
        public void RandomizeCandidates()
        {
            for (int index = 0; index < _candidates.Count; index++)
            {
                // pick a new index
                int newIndex = Helper.GetRandomNumber(0, _candidates.Count);

                // swap positions
                int value = _candidates[index];
                _candidates[index] = _candidates[newIndex];
                _candidates[newIndex] = value;

            }
        }
    }
}
