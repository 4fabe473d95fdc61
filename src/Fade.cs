/*
 * Overrides OnTouchDown so that it returns true for every touch point.
 */
using UnityEngine;

public class Fade : InputBase
{
    public override bool OnTouchDown(Vector2 point)
    {
        return true;
    }
}
