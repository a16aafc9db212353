/*
 * List helpers: an in-place shuffle, and stack-style access (Push/Peek/Pop) for lists whose last
 * element is the top, as MenuManager uses for its open menus and history while still indexing them.
 */
using System;
using System.Collections.Generic;

namespace DorneBex.Utils
{
    public static class ListExtensions
    {
        /// <summary>
        /// Shuffles in_List in place (Fisher-Yates) with UnityEngine.Random.
        /// </summary>
        public static void Shuffle<T>(this IList<T> in_List)
        {
            for (int iIndex = in_List.Count - 1; iIndex > 0; --iIndex)
            {
                int swapIndex = UnityEngine.Random.Range(0, iIndex + 1);
                T temp = in_List[iIndex];
                in_List[iIndex] = in_List[swapIndex];
                in_List[swapIndex] = temp;
            }
        }

        /// <summary>
        /// Adds in_Item on top, i.e. at the end.
        /// </summary>
        public static void Push<T>(this List<T> in_List, T in_Item)
        {
            in_List.Add(in_Item);
        }

        /// <summary>
        /// Returns the top (last) element; throws InvalidOperationException if empty, like Stack.
        /// </summary>
        public static T Peek<T>(this List<T> in_List)
        {
            if (in_List.Count == 0)
                throw new InvalidOperationException("List is empty.");

            return in_List[in_List.Count - 1];
        }

        /// <summary>
        /// Removes and returns the top (last) element; throws InvalidOperationException if empty.
        /// </summary>
        public static T Pop<T>(this List<T> in_List)
        {
            T item = in_List.Peek();
            in_List.RemoveAt(in_List.Count - 1);
            return item;
        }
    }
}
