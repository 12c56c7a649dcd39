/*
 * Small helpers: a colour copy with a new alpha, a rect's size, array membership through
 * Array.IndexOf, and a component's root transform.
 */
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Color is a struct, so the caller's colour stays unchanged.
    /// </summary>
    public static Color ReplaceA(this Color color, float a)
    {
        color.a = a;
        return color;
    }

    public static Vector2 GetSize(this Rect rect)
    {
        return new Vector2(rect.width, rect.height);
    }

    public static bool Contains<T>(this T[] array, T value)
    {
        return System.Array.IndexOf(array, value) >= 0;
    }

    public static Transform GetTopLevelTransform(this Component component)
    {
        return component.transform.root;
    }
}
