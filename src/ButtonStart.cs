/*
 * Drives a start button's Spine animation. The button loops "RozbivTras" from Start. BreackButton
 * plays a break sound at the origin and runs "Rozlet" once. When the animation raises its "Go"
 * event, the real collider is enabled and the animation collider is disabled.
 */
using UnityEngine;
using Spine;

public class ButtonStart : MonoBehaviour {
	private SkeletonAnimation BtnAnimator;
	public BoxCollider2D ButtonColider;
	public BoxCollider2D ButtonAnimColider;
	public bool enable = true;
	public AudioClip BreakSound;

	// Use this for initialization
	void Start () {
		BtnAnimator = this.gameObject.GetComponent<SkeletonAnimation>();
		BtnAnimator.state.Event += HandleEvent;
		ShakeIt();
	}

	public void ShakeIt(){    
		BtnAnimator.state.SetAnimation (0, "RozbivTras", true);
	}

	public void BreackButton(){
		if(enable){
			// Clearing the flag first makes later calls do nothing, so the sound and the animation
			// start only once.
			enable = false;
			AudioController.PlaySound(BreakSound, new Vector3());
			BtnAnimator.state.SetAnimation ( 0, "Rozlet", false);
		}
	}

	void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event evnt){
		switch (evnt.Data.Name) {
		case "Go":
			ButtonColider.enabled = true;
			ButtonAnimColider.enabled = false;
			break;
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
