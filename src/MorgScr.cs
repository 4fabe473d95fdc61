using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// Loops the Spine animation named "animation" on track 0 from Start.
/// </summary>
public class MorgScr : MonoBehaviour {
     SkeletonAnimation HippoAnimator;
     bool Waved;

     private void Start() {
          HippoAnimator = gameObject.GetComponent<SkeletonAnimation>();
          HippoAnimator.state.SetAnimation(0, "animation", true);
     }
     private void Update() {
     }
}
