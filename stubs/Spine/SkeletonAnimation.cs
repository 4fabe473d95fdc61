// Stand-in for the Spine skeletal animation runtime (SkeletonAnimation, Spine.AnimationState): keeps the animation names only, the art is missing.
using System.Collections.Generic;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	public Spine.AnimationState state = new Spine.AnimationState();
	public float timeScale = 1f;

	public string AnimationName { get { return state.Current(0); } }
}

namespace Spine
{
	public class AnimationState
	{
		public delegate void EventHandler(AnimationState state, int trackIndex, Event evnt);

		// Nothing raises it: the animation art that defines the events is missing.
		public event EventHandler Event { add { } remove { } }

		Dictionary<int, string> tracks = new Dictionary<int, string>();

		public void SetAnimation(int trackIndex, string animationName, bool loop) { tracks[trackIndex] = animationName; }
		public void AddAnimation(int trackIndex, string animationName, bool loop, float delay) { tracks[trackIndex] = animationName; }

		internal string Current(int trackIndex)
		{
			string name;
			return tracks.TryGetValue(trackIndex, out name) ? name : null;
		}
	}

	public class Event
	{
		public EventData Data;
	}

	public class EventData
	{
		public string Name;
	}
}

// Holds a type so that the namespace exists outside this assembly and `using Spine.Unity;` compiles.
namespace Spine.Unity { static class Placeholder { } }
