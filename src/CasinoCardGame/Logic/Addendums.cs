/*
 * Enumerates all partitions of a number up to 14 into positive parts, each in non-increasing
 * order. Recursion writes parts into a static buffer and copies them out when the remainder hits
 * zero. The returned list is one static object, cleared by the next call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CasinoCardGame.Logic {

    public static class Addendums {
        const int MAX = 14;
        static int[] array = new int[MAX];

        static List<List<int>> arrays = new List<List<int>>();

        public static IEnumerable<List<int>> Find(int n) {
            arrays.Clear();
            array = new int[MAX + 1];
            if (n > MAX) {
                Debug.LogError("Addendums: not a valid number!");
                return arrays;
            }
            Find(0, n, n);
            return arrays;
        }

        static void Find(int l, int n, int m) {
            if (n == 0) {
                List<int> lst = new List<int>();
                for (int i = 1; i <= l; i++) {
                    lst.Add(array[i]);
                }
                arrays.Add(lst);
            } else {
                if (m > n)
                    m = n;
                // Parts never exceed the previous one, so n=3 yields [3], [2,1], [1,1,1] in that
                // order.
                for (int i = m; i > 0; i--) {
                    array[l + 1] = i;
                    Find(l + 1, n - i, i);
                }
            }
        }
    }
}
