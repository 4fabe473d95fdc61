/*
 * Makes an object drift in a small loop by adding a sine-based offset to x and a cosine-based
 * offset to y every frame.
 */
using UnityEngine;

public class CloudLevitateScr : MonoBehaviour {

	public float time;
	public Vector2 factor1;
	public Vector2 factor2;
	public int divForse;
	// Use this for initialization
	void Start () {
		factor1 = new Vector2 (Random.Range (0f, 0.8f), Random.Range (0.1f, 0.5f));
		factor2 = new Vector2 (Random.Range (0.1f, 0.5f), Random.Range (0f, 0.9f));
		// Start replaces any values set in the Inspector with random factors and a divisor of 500.
		divForse = 500;
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		float sh1x = Mathf.Sin (time) * factor1.x;
		float sh1y = Mathf.Sin (time) * factor1.y;
		float sh2x = Mathf.Cos (time) * factor2.x;
		float sh2y = Mathf.Cos (time) * factor2.y;
		float shX = sh1x + sh1y;
		float shY = sh2x + sh2y;
		// With factor1 summing to 0.6, the peak x step is 0.6/500 = 0.0012 per frame. Because the
		// step is added per frame, the drift grows faster at higher frame rates.
		gameObject.transform.localPosition = new Vector3 ( gameObject.transform.localPosition.x + shX / divForse, gameObject.transform.localPosition.y + shY / divForse, gameObject.transform.localPosition.z );
	}
}
