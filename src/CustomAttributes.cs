/*
 * Declares two empty PropertyAttribute markers that carry no data of their own.
 */
using UnityEngine;

public class ReadOnly : PropertyAttribute
{
}

public class ShowOnly : PropertyAttribute
{
}
