using System;
using System.Collections.Generic;
using System.Linq;

namespace Ex {
 /// <summary>
 /// Class that encapsulates the process of generating pseudorandom numbers.
 /// </summary>
    public static class RandomTools {

        // random member
        private static Random Rand = new Random();

        /// <summary>
        /// Pick a number of elements from a list.
        /// </summary>
        public static List<T> Pick<T>(this List<T> values, int num_values) {
            // Asking for at least all elements returns the whole list shuffled, not num_values
            // items.
            if (num_values >= values.Count)
                return values.Shuffle();
            int[] pts = Enumerable.Range(0, values.Count).ToArray();
            List<T> result = new List<T>();
            for (int i = 0; i < num_values; i++) {
                // Partial Fisher-Yates over indices: each pick comes from the not-yet-chosen tail,
                // so no element repeats.
                int j = Rand.Next(i, values.Count);
                int swap = pts[i]; pts[i] = pts[j]; pts[j] = swap;
                result.Add(values[pts[i]]);
            }
            return result;
        }

        /// <summary>
        /// Shuffle a List<T>
        /// </summary>
        public static List<T> Shuffle<T>(this List<T> sequence) {
            // Works on a copy, so the source list keeps its order.
            T[] array = sequence.ToArray();
            // The last element has no later position to swap with, so the loop stops one short.
            for (int i = 0; i < array.Length - 1; ++i) {
                int j = Rand.Next(i, array.Length);

                if (i != j) {
                    // swap
                    T tmp = array[i];
                    array[i] = array[j];
                    array[j] = tmp;
                }
            }
            return array.ToList<T>();
        }

        // 알파벳 난수 리턴
        public static char AtoZ() {
            string s = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            return s[Rand.Next(0, s.Length)];
        }
    }
}
