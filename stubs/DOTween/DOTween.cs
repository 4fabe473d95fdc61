// Stand-in for the DOTween tween library (DG.Tweening): tweens, eases, loops and callbacks, run on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InQuad, OutQuad, InCubic, OutCubic, InOutCubic, InCirc, OutCirc, InBack, OutBack }

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast, FastBeyond360 }

	public class Tween
	{
		internal object target;
		internal float duration, delay;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenCallback onStart, onComplete;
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
				if (apply != null) apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
				return true;
			}
			int loop = duration > 0 ? (int)(pos / duration) : 0;
			float t = duration > 0 ? Math.Min(1f, (float)((pos - loop * duration) / duration)) : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
			if (apply != null) apply(Evaluate(ease, t));
			return false;
		}

		internal static float Evaluate(Ease ease, float t)
		{
			const float s = 1.70158f;
			switch (ease) {
			case Ease.Linear: return t;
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

	public class Tweener : Tween { }

	public static class TweenSettingsExtensions
	{
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
	}

	public static class DOTween
	{
		internal const double Epsilon = 1e-5;
		static DOTweenComponent runner;
		static List<Tween> tweens = new List<Tween>();

		internal static T Add<T>(T t, object target, float duration, Action begin, Action<float> apply) where T : Tween
		{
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
					Kill(t);
					if (t.onComplete != null) t.onComplete();
				}
			}
		}

		static void Kill(Tween t) { t.killed = true; tweens.Remove(t); }

		internal static int Kill(object target)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
				if (t.target == target) { Kill(t); n++; }
			return n;
		}

		public static int PauseAll() { foreach (Tween t in tweens) t.paused = true; return tweens.Count; }
		public static int PlayAll() { foreach (Tween t in tweens) t.paused = false; return tweens.Count; }

		public static int Play(object target)
		{
			int n = 0;
			foreach (Tween t in tweens)
				if (t.target == target && t.paused) { t.paused = false; n++; }
			return n;
		}
	}

	// The hidden object's behaviour that steps every tween once a frame.
	class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Add(new Tween(), null, delay, null, null).OnComplete(callback);
		}
	}
}
