using UnityEngine;

/// <summary>
/// Screen edges in world units, seen through the main (orthographic) camera.
/// </summary>
public static class GetScreen
{
	public static float left
	{
		get { return Camera.main.transform.position.x - Camera.main.orthographicSize * Screen.width / Screen.height; }
	}

	public static float top
	{
		get { return Camera.main.transform.position.y + Camera.main.orthographicSize; }
	}

	public static float bottom
	{
		get { return Camera.main.transform.position.y - Camera.main.orthographicSize; }
	}
}
