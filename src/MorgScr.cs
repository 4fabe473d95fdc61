/*
 * Loops the Spine animation "animation" on track 0 of this object's SkeletonAnimation, starting in
 * Start.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class MorgScr : MonoBehaviour {
     SkeletonAnimation MorgAnimator;
     bool Waved;

     private void Start() {
          MorgAnimator = gameObject.GetComponent<SkeletonAnimation>();
          MorgAnimator.state.SetAnimation(0, "animation", true);
     }
     private void Update() {
     }
}
