/*
 * Gives Vector2 a component-wise absolute value.
 */
using UnityEngine;

public static class Extensions
{
    public static Vector2 Abs(this Vector2 a)
    {
        return new Vector2(Mathf.Abs(a.x), Mathf.Abs(a.y));
    }
}
