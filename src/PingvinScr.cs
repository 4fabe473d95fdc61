/*
 * Starts a looping Spine animation chosen by OnJumPad: "animation2" on a pad, otherwise
 * "animation". Wave, only once because of Waved, queues "animation2" and then the looping
 * "animation".
 */
using UnityEngine;

public class PingvinScr : MonoBehaviour {
	
	private SkeletonAnimation PingvinAnimator;
	
	private bool Waved=false;

	public bool OnJumPad=false;
	// Use this for initialization
	void Start () {
		PingvinAnimator=gameObject.GetComponent<SkeletonAnimation>();
		if(!OnJumPad)
		{

		PingvinAnimator.state.SetAnimation(0,"animation",true);

		}
		else

		{
			PingvinAnimator.state.SetAnimation(0,"animation2",true);
		}

	
	}
	
	void Wave()
	{
		if(!Waved)
		{
		print(gameObject.name+" wave "+Waved);
		Waved=true;
		PingvinAnimator.state.AddAnimation(0,"animation2",false,0f);
		PingvinAnimator.state.AddAnimation(0,"animation",true,0f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
