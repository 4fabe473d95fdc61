/*
 * Accepts every touch down and up, returning true without further action.
 */
using UnityEngine;

public class TouchController : InputBase 
{
		
	
	public override bool OnTouchDown(Vector2 point)
    {
		return true;
    }

    public override bool OnTouchUp(Vector2 point)
    {
		return true;
    }
}
