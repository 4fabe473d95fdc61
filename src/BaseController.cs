using UnityEngine;

/// <summary>
/// Base of the layout controllers: GameManager calls Init when a layout opens, Process every frame
/// while it is current and Release when it closes.
/// </summary>
public class BaseController : MonoBehaviour
{
	public virtual void Init()
	{
	}

	public virtual void Release()
	{
	}

	public virtual void Process()
	{
	}
}
