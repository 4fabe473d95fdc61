using UnityEngine;

public class PingvinScr : MonoBehaviour {
	
	private SkeletonAnimation HippoAnimator;
	
	private bool Waved=false;

	public bool OnJumPad=false;
	// Use this for initialization
	void Start () {
		// Jump pad penguins loop "animation2", all others loop "animation".
		HippoAnimator=gameObject.GetComponent<SkeletonAnimation>();
		if(!OnJumPad)
		{

		HippoAnimator.state.SetAnimation(0,"animation",true);

		}
		else

		{
			HippoAnimator.state.SetAnimation(0,"animation2",true);
		}

	
	}
	
	void Wave()
	{
		// Waved is never reset, so each penguin waves only once. It plays "animation2" once, then
		// loops "animation".
		if(!Waved)
		{
		print(gameObject.name+" wave "+Waved);
		Waved=true;
		HippoAnimator.state.AddAnimation(0,"animation2",false,0f);
		HippoAnimator.state.AddAnimation(0,"animation",true,0f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
