using System;
using System.Collections.Generic;

namespace MT_Normalizer
{
    /// <summary>
    /// The differences between two sequences of numbers (Common.encapsulateNewString passes the
    /// character codes of two texts), found through their longest common subsequence.
    /// </summary>
    public class Diff
    {
        /// <summary>
        /// One changed run, in order: deletedA items of A from StartA are replaced by insertedB
        /// items of B from StartB.
        /// </summary>
        public struct Item
        {
            public int StartA;
            public int StartB;
            public int deletedA;
            public int insertedB;
        }

        public static Item[] DiffInt(int[] arrayA, int[] arrayB)
        {
            int n = arrayA.Length, m = arrayB.Length;
            // common[i, j] is the length of the longest common subsequence of A from i and B from j.
            int[,] common = new int[n + 1, m + 1];
            for (int i = n - 1; i >= 0; i--)
                for (int j = m - 1; j >= 0; j--)
                    common[i, j] = arrayA[i] == arrayB[j] ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);

            List<Item> items = new List<Item>();
            int a = 0, b = 0;
            while (a < n || b < m)
            {
                if (a < n && b < m && arrayA[a] == arrayB[b])
                {
                    a++;
                    b++;
                    continue;
                }
                Item item = new Item { StartA = a, StartB = b };
                while ((a < n || b < m) && !(a < n && b < m && arrayA[a] == arrayB[b]))
                {
                    if (b == m || (a < n && common[a + 1, b] >= common[a, b + 1]))
                    {
                        a++;
                        item.deletedA++;
                    }
                    else
                    {
                        b++;
                        item.insertedB++;
                    }
                }
                items.Add(item);
            }
            return items.ToArray();
        }
    }
}
