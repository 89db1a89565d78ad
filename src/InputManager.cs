/*
 * Maps each action to one or more keys and reports whether any of them was pressed, released or
 * held this frame. When canUse is false, which the pause menu sets, all three queries return
 * false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class InputManager
{
    public static bool canUse = true;
    /// <summary>
    /// Every InputType passed to a query needs an entry here, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<InputType, KeyCode[]> inputs = new Dictionary<InputType, KeyCode[]>()
    {
        { InputType.Up, new KeyCode[] { KeyCode.UpArrow, KeyCode.W} },
        { InputType.Left, new KeyCode[] { KeyCode.LeftArrow, KeyCode.A} },
        { InputType.Right, new KeyCode[] { KeyCode.RightArrow, KeyCode.D} },
        { InputType.Down, new KeyCode[] { KeyCode.DownArrow, KeyCode.S} },
        { InputType.Clap, new KeyCode[] { KeyCode.Space} },
        { InputType.Grab, new KeyCode[] { KeyCode.E} },
    };

    public static bool KeyDown(InputType key)
    {
        if (!canUse) return false;
        return inputs[key].Any(k => Input.GetKeyDown(k));
    }
    public static bool KeyUp(InputType key)
    {
        if (!canUse) return false;
        return inputs[key].Any(k => Input.GetKeyUp(k));
    }
    public static bool Key(InputType key)
    {
        if (!canUse) return false;
        return inputs[key].Any(k => Input.GetKey(k));
    }
}
