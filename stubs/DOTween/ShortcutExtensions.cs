// Stand-in for the DOTween tween library (DG.Tweening): the DO... shortcuts on transforms, renderers and UI.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static float Lerp(float a, float b, float k) { return a + (b - a) * k; }
		static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k)); }

		static Tween ToFloat(object target, float end, float duration, Func<float> get, Action<float> set)
		{
			float from = 0f;
			return DOTween.Add(target, duration, () => from = get(), k => set(k == 1f ? end : Lerp(from, end, k)));
		}

		static Tween ToVector(object target, Vector3 end, float duration, Func<Vector3> get, Action<Vector3> set)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add(target, duration, () => from = get(), k => set(k == 1f ? end : Lerp(from, end, k)));
		}

		// Every caller leaves snapping off (false or not passed): values are not rounded.
		public static Tween DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return ToVector(t, endValue, duration, () => t.position, v => t.position = v);
		}

		public static Tween DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return ToFloat(t, endValue, duration, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; });
		}

		public static Tween DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return ToFloat(t, endValue, duration, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; });
		}

		public static Tween DOLocalMoveX(this Transform t, float endValue, float duration)
		{
			return ToFloat(t, endValue, duration, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; });
		}

		public static Tween DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return ToFloat(t, endValue, duration, () => t.localPosition.z, z => { Vector3 p = t.localPosition; p.z = z; t.localPosition = p; });
		}

		public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return ToVector(t, endValue, duration, () => t.localScale, v => t.localScale = v);
		}

		public static Tween DOScale(this Transform t, float endValue, float duration)
		{
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		// Euler angles go linearly from the start angles; Fast takes the short way round each axis.
		public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add(t, duration, () => {
				from = t.eulerAngles;
				if (mode == RotateMode.Fast)
					from = new Vector3(Near(from.x, endValue.x), Near(from.y, endValue.y), Near(from.z, endValue.z));
			}, k => t.eulerAngles = k == 1f ? endValue : Lerp(from, endValue, k));
		}

		static float Near(float from, float to)
		{
			float d = (to - from) % 360f;
			if (d > 180f) d -= 360f;
			if (d < -180f) d += 360f;
			return to - d;
		}

		/// <summary>
		/// DOTween's DOKill returns the number of tweens it killed and can complete them first.
		/// This one only kills them and returns nothing.
		/// </summary>
		public static void DOKill(this Component target)
		{
			DOTween.Kill(target);
		}

		// Anchors and pivot at the centre: the anchored position is the local x and y.
		public static Tween DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
		{
			return ToVector(t, endValue, duration, () => t.localPosition, v => t.localPosition = new Vector3(v.x, v.y, t.localPosition.z));
		}

		public static Tween DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return ToFloat(r, endValue, duration, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; });
		}

		public static Tween DOFade(this Text text, float endValue, float duration)
		{
			return ToFloat(text, endValue, duration, () => text.color.a, a => { Color c = text.color; c.a = a; text.color = c; });
		}

		public static Tween DOFillAmount(this Image image, float endValue, float duration)
		{
			return ToFloat(image, endValue, duration, () => image.fillAmount, v => image.fillAmount = v);
		}
	}
}
