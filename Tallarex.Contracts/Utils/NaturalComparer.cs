/*
 * Orders items by a text key that the supplied function reads. Both keys are walked in step. Digit
 * runs are compared by numeric value, and every other character is compared one at a time,
 * ignoring case. The first difference decides the order.
 */
using System;
using System.Collections.Generic;

namespace Tallarex.Contracts.Utils
{
    /// <summary>
    /// Compares items by a text key, with runs of digits compared as numbers, so "pig2" comes
    /// before "pig10".
    /// </summary>
    public class NaturalComparer<T> : IComparer<T>
    {
        private readonly Func<T, string> key;

        public NaturalComparer(Func<T, string> key)
        {
            this.key = key;
        }

        public int Compare(T a, T b)
        {
            // A null key is compared as an empty string, so it sorts before any non-empty key.
            string x = key(a) ?? "";
            string y = key(b) ?? "";
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int endX = i, endY = j;
                    while (endX < x.Length && char.IsDigit(x[endX])) endX++;
                    while (endY < y.Length && char.IsDigit(y[endY])) endY++;
                    // Leading zeros are trimmed so that "02" and "2" compare equal. After that,
                    // the longer run is the larger number, and runs of equal length compare digit
                    // by digit. No parse is done, so long runs cannot overflow.
                    string numberX = x.Substring(i, endX - i).TrimStart('0');
                    string numberY = y.Substring(j, endY - j).TrimStart('0');
                    int result = numberX.Length != numberY.Length
                        ? numberX.Length.CompareTo(numberY.Length)
                        : string.CompareOrdinal(numberX, numberY);
                    if (result != 0)
                        return result;
                    i = endX;
                    j = endY;
                }
                else
                {
                    int result = string.Compare(x, i, y, j, 1, StringComparison.CurrentCultureIgnoreCase);
                    if (result != 0)
                        return result;
                    i++;
                    j++;
                }
            }
            // One key has run out. The key with fewer characters left comes first. For example,
            // "pig2" ends while "pig02x" still has "x" left, so "pig2" sorts first.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
