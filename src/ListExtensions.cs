/*
 * Shuffles a list in place, and appends repeated copies of one value.
 */
using UnityEngine;
using System.Collections.Generic;

// Fisher-Yates shuffle algorithm
public static class ListExtensions
{
    private static System.Random random = new System.Random();

    public static void Shuffle<T>(this List<T> list)
    {
        int card;
        int amount = list.Count;

        while (amount > 1)
        {
            // Each pass swaps the last unshuffled slot with a random index from 0 to amount
            // inclusive, so an element may stay where it is.
            amount--;
            card = random.Next(amount + 1);
            T value = list[card];

            list[card] = list[amount];
            list[amount] = value;
        }
    }

    public static void Fill<T>(this List<T> aList, object anObject, int anAmount)
    {
        for (int i = 0; i < anAmount; i++)
        {
            // The cast throws if anObject is not a T.
            aList.Add((T) anObject);
        }
    }
}
