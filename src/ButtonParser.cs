/*
 * Turns four button flags into named trick combinations and mirrors the flags onto debug toggles
 * and text. Process is meant to run each frame: it decays the Counter flag, refreshes the UI, then
 * reads the current combination. Init must run before this to give CombiList an empty list. A
 * combination is appended only when it differs from the previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ButtonParser : MonoBehaviour {
	public enum Combination
	{
		SideGrabLeft,
		SideGrabRight,
		SideJumpLeft,
		SideJumpRight,
		IndiGrabLeft,
		IndiGrabRight,
		FrontFlip,
		BackFlip,
		none
	}
	public static ButtonParser Instance;
	public bool LeftBtn;
	public bool RightBtn;
	public bool JmpLeftBtn;
	public bool JmpRightBtn;
	private float delay = 0.15f;
	public bool Counter = false;
	public Combination LastCombination;
	public List<Combination> CombiList;
	public float counter = 0;
	public Text Rez;
	public Text Cnt;
	public Toggle LB;
	public Toggle RB;
	public Toggle JLB;
	public Toggle JRB;

	void Awake () {
		Instance = this;
	}

	public void Init()
	{
		CombiList = new List<Combination> ();
	}

	private void ReadCombinations()
	{
		// Later checks overwrite earlier ones. For example, with LeftBtn, JmpLeftBtn and
		// JmpRightBtn all set, the result goes IndiGrabLeft, then SideJumpLeft, then FrontFlip.
		Combination last = LastCombination;
		//Indi left right
		if (LeftBtn)
		{
			if (JmpRightBtn)
			{
				LastCombination = Combination.IndiGrabLeft;
			}
		}

		//Side left left
		if (LeftBtn)
		{
			if (JmpLeftBtn)
			{
				LastCombination = Combination.SideJumpLeft;
			}
		}

		//Indi right left
		if (RightBtn)
		{
			if (JmpLeftBtn)
			{
				LastCombination = Combination.IndiGrabRight;
			}
		}

		//Side right right
		if (RightBtn)
		{
			if (JmpRightBtn)
			{
				LastCombination = Combination.SideJumpRight;
			}
		}

		//front flip
		if (JmpLeftBtn && JmpRightBtn)
		{
			LastCombination = Combination.FrontFlip;
		}

		//mono press left
		if (LeftBtn && !Counter && !RightBtn && !JmpLeftBtn && !JmpRightBtn)
		{
			// Single-button grabs register only while Counter is false and no other button is
			// held.
			LastCombination = Combination.SideGrabLeft;
		}

		//mono press right
		if (RightBtn && !Counter && !LeftBtn && !JmpLeftBtn && !JmpRightBtn)
		{
			LastCombination = Combination.SideGrabRight;
		}

		// Holding the same buttons across frames records the combination once, not every frame.
		if (LastCombination != last) {
			CombiList.Add (LastCombination);
			Rez.text = LastCombination.ToString ();
		}
	}

	public void Release()
	{

	}

	public void Process()
	{
		// Counter stays true for just over 0.15 s of accumulated frame time, then clears itself.
		if (Counter)
		{
			counter += Time.deltaTime;
			if (counter > delay)
			{
				counter = 0;
				Counter = false;
			}
		}

		LB.isOn = LeftBtn;
		RB.isOn = RightBtn;
		JLB.isOn = JmpLeftBtn;
		JRB.isOn = JmpRightBtn;
		// The count and the name are joined with no separator, for example "3FrontFlip".
		Cnt.text = CombiList.Count.ToString () + LastCombination.ToString ();
		ReadCombinations();
	}
}
