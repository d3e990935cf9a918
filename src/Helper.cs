/*
 * Supplies random integers for the game from one shared generator.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SLSudoku
{
    internal static class Helper
    {
        private static Random _rnd = new Random();
        /// <summary>
        /// Returns from min up to max minus one, so (1, 10) gives 1 to 9; equal bounds return min,
        /// and min above max throws.
        /// </summary>
        public static int GetRandomNumber(int min, int max)
        {
            return _rnd.Next(min, max);
        }
    }
}
