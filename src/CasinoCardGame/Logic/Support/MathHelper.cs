/*
 * Runs the same partition search as the list-based version, but wraps each partition in an
 * AddendumLine added to a fresh AddendumMatrix per call, so results from earlier calls stay
 * untouched.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CasinoCardGame.Logic.Support {

    public static class MathHelper {
        const int MAX = 14;
        static AddendumMatrix matrix = new AddendumMatrix();
        static int[] array = new int[MAX];

        public static AddendumMatrix FindAddendums(int number) {
            matrix = new AddendumMatrix();
            array = new int[MAX + 1];
            if (number > MAX) {
                Debug.LogError("MathHelper.FindAddendums: not a valid number!");
                return matrix;
            }
            Find(0, number, number);
            return matrix;
        }

        /// <summary>
        /// l counts the parts held in array[1..l], n is the sum still to reach and m caps the next
        /// part. When n reaches 0 the parts are emitted, so number 0 yields one empty line and a
        /// negative number yields none.
        /// </summary>
        static void Find(int l, int n, int m) {
            if (n == 0) {
                List<int> lst = new List<int>();
                for (int i = 1; i <= l; i++) {
                    lst.Add(array[i]);
                }
                matrix.AddLine(new AddendumLine(lst));
            } else {
                if (m > n)
                    m = n;
                for (int i = m; i > 0; i--) {
                    array[l + 1] = i;
                    Find(l + 1, n - i, i);
                }
            }
        }
    }
}
