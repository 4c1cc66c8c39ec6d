/*
 * Increments an int and restarts at a wrap value, 1 by default, once it passes max; e.g.
 * 5.WrapAdd(5) returns 1.
 */
using UnityEngine;

public static class IntegerExtensions
{
    public static int WrapAdd(this int i, int max)
    {
        return i.WrapAdd(max, 1);
    }

    public static int WrapAdd(this int i, int max, int wrap)
    {
        i++;

        if (i > max)
        {
            i = wrap;
        }

        return i;
    }
}
