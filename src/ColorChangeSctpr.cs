/*
 * Cycles a sprite's green channel at a rate tied to track speed and fades its alpha back in after
 * each wrap. Nothing changes while paused.
 */
using UnityEngine;

public class ColorChangeSctpr : MonoBehaviour {
	private SpriteRenderer Render;
	private Color NewColor;
	private float newr = 0.1f;
	private float newg;
	private float newb;
	private float newa;
	private float delta = 1f;

	// Use this for initialization
	void Awake () {
		Render = this.gameObject.GetComponent<SpriteRenderer> ();
		NewColor = Color.green;
	}
	
	// Update is called once per frame
	void Update () {
		if (!PlaygroundController.Instance.PausePressed) {
			// At Speed 15 and delta 1, sp equals Time.deltaTime, so green rises by 1 per second.
			float sp = Time.deltaTime * TrackCntr.Instance.Speed * delta / 15f;
            if (delta < 1f)
            {
                delta += Time.deltaTime / 2f;
            }
            else
            {
                delta = 1f;
            }
			newg += sp;
			// When green passes 1, it restarts at 0.2 and alpha drops to 0.25. At 0.5 per second,
			// alpha takes 1.5 s to return to 1.
			if (newg > 1f) {
				newg = 0.2f;
				newa = 0.25f;
                delta = 1f;
			}

            if (newg > 0.7f & delta < 0.8f)
            {
                delta = 0.1f;
            }

            if (newa < 1f) {
				newa += Time.deltaTime /2f;
			}else{
				newa = 1f;
			}


			NewColor = new Color (newr, newg, newb, newa);
			Render.color = NewColor;
		}
	}
}
