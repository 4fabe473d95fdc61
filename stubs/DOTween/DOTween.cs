// Stand-in for the DOTween tween library (DG.Tweening): tweens, eases, loops and callbacks, run on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// DOTween has more eases than these, among them Linear and InOutQuad; only the ones listed
	/// here can be chosen.
	/// </summary>
	public enum Ease { InQuad, OutQuad, InCubic, OutCubic, InOutCubic, InCirc, OutCirc, InBack, OutBack }

	public enum LoopType { Yoyo }

	public enum RotateMode { Fast, FastBeyond360 }

	public class Tween
	{
		internal object target;
		internal float duration, delay;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal bool yoyo;
		internal TweenCallback onStart, onComplete, onKill;
		internal Action begin;
		internal Action<float> apply;
		internal bool paused, killed, started;
		internal int bornFrame;
		internal double elapsed;

		// Advances by dt; returns true when the tween has finished.
		internal bool Advance(float dt)
		{
			elapsed += dt;
			double pos = elapsed - delay;
			if (!started) {
				if (pos < -DOTween.Epsilon)
					return false;
				started = true;
				if (begin != null) begin();
				if (onStart != null) onStart();
				if (killed) return false;
			}
			if (pos < 0) pos = 0;
			if (loops > 0 && pos >= duration * loops - DOTween.Epsilon) {
				if (apply != null) apply(yoyo && loops % 2 == 0 ? 0f : 1f);
				return true;
			}
			int loop = duration > 0 ? (int)(pos / duration) : 0;
			float t = duration > 0 ? Math.Min(1f, (float)((pos - loop * duration) / duration)) : 1f;
			if (yoyo && loop % 2 == 1) t = 1f - t;
			if (apply != null) apply(Evaluate(ease, t));
			return false;
		}

		internal static float Evaluate(Ease ease, float t)
		{
			const float s = 1.70158f;
			switch (ease) {
			case Ease.InQuad: return t * t;
			case Ease.OutQuad: return -t * (t - 2);
			case Ease.InCubic: return t * t * t;
			case Ease.OutCubic: t -= 1; return t * t * t + 1;
			case Ease.InOutCubic: t *= 2; if (t < 1) return 0.5f * t * t * t; t -= 2; return 0.5f * (t * t * t + 2);
			case Ease.InCirc: return -(MathF.Sqrt(1 - t * t) - 1);
			case Ease.OutCirc: t -= 1; return MathF.Sqrt(1 - t * t);
			case Ease.InBack: return t * t * ((s + 1) * t - s);
			case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
			}
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Tween OnStart(this Tween t, TweenCallback action) { t.onStart = action; return t; }
		public static Tween OnComplete(this Tween t, TweenCallback action) { t.onComplete = action; return t; }
		// Called when the tween ends, completed or killed.
		public static Tween OnKill(this Tween t, TweenCallback action) { t.onKill = action; return t; }
		public static Tween SetEase(this Tween t, Ease ease) { t.ease = ease; return t; }
		public static Tween SetDelay(this Tween t, float delay) { t.delay = delay; return t; }
		public static Tween SetLoops(this Tween t, int loops, LoopType loopType) { t.loops = loops; t.yoyo = loopType == LoopType.Yoyo; return t; }
	}

	public static class DOTween
	{
		internal const double Epsilon = 1e-5;
		static DOTweenComponent runner;
		static List<Tween> tweens = new List<Tween>();

		internal static Tween Add(object target, float duration, Action begin, Action<float> apply)
		{
			var t = new Tween();
			if (runner == null) {
				tweens.Clear();
				runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
			}
			t.target = target;
			t.duration = duration;
			t.begin = begin;
			t.apply = apply;
			t.bornFrame = Time.frameCount;
			tweens.Add(t);
			return t;
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in tweens.ToArray()) {
				if (t.killed) continue;
				if (t.target is UnityEngine.Object o && o == null) { Kill(t); continue; }
				if (t.paused || t.bornFrame >= Time.frameCount) continue;
				bool done = t.Advance(dt);
				if (done && !t.killed) {
					// Here OnKill runs before OnComplete, because Kill calls it first. DOTween
					// fires OnComplete first and then kills the tween, so its OnKill comes last.
					Kill(t);
					if (t.onComplete != null) t.onComplete();
				}
			}
		}

		static void Kill(Tween t) { t.killed = true; tweens.Remove(t); if (t.onKill != null) t.onKill(); }

		internal static void Kill(object target)
		{
			foreach (Tween t in tweens.ToArray())
				if (t.target == target) Kill(t);
		}

		public static void PauseAll() { foreach (Tween t in tweens) t.paused = true; }
		public static void PlayAll() { foreach (Tween t in tweens) t.paused = false; }

		public static void Play(object target)
		{
			foreach (Tween t in tweens)
				if (t.target == target) t.paused = false;
		}
	}

	// The hidden object's behaviour that steps every tween once a frame.
	class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}

	public static class DOVirtual
	{
		// Nothing scales time here: ignoreTimeScale (two callers pass true) changes nothing.
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Add(null, delay, null, null).OnComplete(callback);
		}
	}
}
