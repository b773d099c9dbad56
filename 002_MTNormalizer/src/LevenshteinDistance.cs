using System;
using System.Collections.Generic;

namespace MT_Normalizer
{
    /// <summary>
    /// Edit distance: the fewest insertions, deletions and substitutions that turn one text into
    /// the other, counted in characters or in words.
    /// </summary>
    public static class LevenshteinDistance
    {
        public static int ComputeCharacter(string s, string t) => Compute(s.ToCharArray(), t.ToCharArray());

        public static int ComputeWord(string[] s, string[] t) => Compute(s, t);

        private static int Compute<T>(T[] s, T[] t)
        {
            // row[j] is the distance between the first i items of s and the first j items of t.
            int[] row = new int[t.Length + 1];
            for (int j = 0; j <= t.Length; j++)
                row[j] = j;
            for (int i = 1; i <= s.Length; i++)
            {
                int diagonal = row[0];
                row[0] = i;
                for (int j = 1; j <= t.Length; j++)
                {
                    int above = row[j];
                    int cost = EqualityComparer<T>.Default.Equals(s[i - 1], t[j - 1]) ? 0 : 1;
                    row[j] = Math.Min(Math.Min(above + 1, row[j - 1] + 1), diagonal + cost);
                    diagonal = above;
                }
            }
            return row[t.Length];
        }
    }
}
