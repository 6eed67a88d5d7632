/*
 * Orders two strings in natural order, so digit runs compare by numeric value and "file9" sorts
 * before "file10". Compare walks both strings in step, character by character; when both sit on a
 * digit it hands off to CompareNum, which uses ScanNumEnd to measure each digit run. CompareNum
 * then moves both indexes to the last digit of their runs, so Compare's increment resumes just
 * after the numbers. Letters compare case-insensitively, and other characters compare by char
 * code.
 */
using System;

namespace FileSupport.Excel
{
    /// <summary> The string logical comparer. </summary>
    public static class StringLogicalComparer
    {
        /// <summary>
        /// Compare two strings numerically.
        /// </summary>
        /// <param name="s1">
        /// The first string.
        /// </param>
        /// <param name="s2">
        /// The second string.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public static int Compare(string s1, string s2)
        {
            // A null string sorts before any other string, and an empty one sorts before any
            // non-empty one.
            if (s1 == null && s2 == null)
            {
                return 0;
            }

            if (s1 == null)
            {
                return -1;
            }

            if (s2 == null)
            {
                return 1;
            }

            if (s1.Equals(string.Empty) && s2.Equals(string.Empty))
            {
                return 0;
            }

            if (s1.Equals(string.Empty))
            {
                return -1; // "" < "ab"
            }

            if (s2.Equals(string.Empty))
            {
                return 1; // "ab" > ""
            }

            // Despite the names, these flags are true for letters as well as digits, so a string
            // starting with a symbol sorts before one starting with a letter or digit.
            bool s1Digit = char.IsLetterOrDigit(s1, 0);
            bool s2Digit = char.IsLetterOrDigit(s2, 0);

            // Special for first char being a number
            if (s1Digit && !s2Digit)
            {
                return 1;
            }

            if (!s1Digit & s2Digit)
            {
                return -1;
            }

            int i1 = 0, i2 = 0;
            // Both strings have at least one character here, so the first reads are in range.
            do
            {
                bool c1 = char.IsDigit(s1, i1);
                bool c2 = char.IsDigit(s2, i2);
                int result;
                if (!c1 && !c2)
                {
                    bool letter1 = char.IsLetter(s1, i1);
                    bool letter2 = char.IsLetter(s2, i2);
                    if ((letter1 && letter2) || (!letter1 && !letter2))
                    {
                        // Two letters compare case-insensitively, so "a" and "A" tie here; two
                        // non-letters compare by raw char code.
                        result = letter1 ? char.ToLower(s1[i1]).CompareTo(char.ToLower(s2[i2])) : s1[i1].CompareTo(s2[i2]);
                        if (result != 0)
                        {
                            return result;
                        }
                    }
                    else if (letter1)
                    {
                        // A letter facing a symbol at the same position sorts after it.
                        return 1; // one symbol other is no
                    }
                    else
                    {
                        return -1;
                    }
                }
                else if (c1 && c2)
                {
                    result = CompareNum(s1, ref i1, s2, ref i2);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else if (c1)
                {
                    // A digit facing a non-digit sorts first, so "1a" comes before "a".
                    return -1;
                }
                else
                {
                    return 1;
                }

                // After a number, i1 and i2 point at the last digit of each run, so this step
                // moves them past it.
                i1++;
                i2++;
                if ((i1 >= s1.Length) && (i2 >= s2.Length))
                {
                    return 0;
                }

                // When s1 runs out first it is the shorter prefix and sorts lower; when s2 runs
                // out first, the loop ends and the method returns 1.
                if (i1 >= s1.Length)
                {
                    return -1;
                }
            } while (i2 < s2.Length);

            return 1;
        }

        /// <summary>
        /// Compare numerically.
        /// </summary>
        /// <param name="s1">
        /// The string 1.
        /// </param>
        /// <param name="i1">
        /// The int 1.
        /// </param>
        /// <param name="s2">
        /// The string 2.
        /// </param>
        /// <param name="i2">
        /// The int 2.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        internal static int CompareNum(string s1, ref int i1, string s2, ref int i2)
        {
            // nzStart marks the first significant digit, which lets leading zeros be ignored when
            // comparing values.
            int nzStart1 = i1, nzStart2 = i2; // nz = non zero
            int end1 = i1, end2 = i2;

            ScanNumEnd(s1, i1, ref end1, ref nzStart1);
            ScanNumEnd(s2, i2, ref end2, ref nzStart2);
            // The indexes are left on the last digit rather than after it, because the caller's
            // loop adds one.
            int start1 = i1; i1 = end1 - 1;
            int start2 = i2; i2 = end2 - 1;

            int nzLength1 = end1 - nzStart1;
            int nzLength2 = end2 - nzStart2;

            // With leading zeros removed, a longer run is the larger number: for "9" against "10"
            // the lengths are 1 and 2, giving -1.
            if (nzLength1 < nzLength2)
            {
                return -1;
            }

            if (nzLength1 > nzLength2)
            {
                return 1;
            }

            // When both runs have the same length, digits compare left to right. For two all-zero
            // runs the length is 0, so this loop does not run.
            for (int j1 = nzStart1, j2 = nzStart2; j1 <= i1; j1++, j2++)
            {
                int result = s1[j1].CompareTo(s2[j2]);
                if (result != 0)
                {
                    return result;
                }
            }

            // If the values are equal, the run with more leading zeros sorts first: "007" against
            // "7" gives lengths 3 and 1, returning -1.
            int length1 = end1 - start1;
            int length2 = end2 - start2;
            if (length1 == length2)
            {
                return 0;
            }

            if (length1 > length2)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// For example, "0042x" scanned from 0 sets nzStart to 2 and end to 4.
        /// </summary>
        internal static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
        {
            nzStart = start;
            end = start;
            bool countZeros = true;
            while (char.IsDigit(s, end))
            {
                if (countZeros && s[end].Equals('0'))
                {
                    nzStart++;
                }
                else
                {
                    countZeros = false;
                }

                end++;
                // The break stops the loop before char.IsDigit is called at index s.Length, which
                // would throw.
                if (end >= s.Length)
                {
                    break;
                }
            }
        }
    }
}
