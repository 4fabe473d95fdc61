using UnityEngine;

/// <summary>
/// Base of everything MultitouchInput delivers touches to; the handlers return true when they use
/// the touch.
/// </summary>
public class InputBase : MonoBehaviour
{
	private int TouchId;

	public virtual bool OnTouchDown(Vector2 point)
	{
		return false;
	}

	public virtual bool OnTouchUp(Vector2 point)
	{
		return false;
	}

	public virtual bool OnTouchMove(Vector2 point)
	{
		return false;
	}

	public virtual bool OnTouchExit(Vector2 point)
	{
		return false;
	}

	public void SetTouchId(int id)
	{
		TouchId = id;
	}

	public int GetTouchId()
	{
		return TouchId;
	}

	public bool IsFocused()
	{
		// Nothing in the game focuses an input, so touches always come by the raycast.
		return false;
	}
}
