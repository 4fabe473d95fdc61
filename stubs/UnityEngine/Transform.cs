// Stand-in for the Unity engine (UnityEngine): transforms. World position = parent's world position + local
// position (parent rotation and scale are left out of positions); rotations and scales do compose.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTr;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get { return parentTr == null ? localPosition : parentTr.position + localPosition; }
			set { localPosition = parentTr == null ? value : value - parentTr.position; }
		}

		public Quaternion rotation
		{
			get { return parentTr == null ? localRotation : parentTr.rotation * localRotation; }
			set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent
		{
			get { return parentTr; }
			set { SetParent(value); }
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			if (parentTr != null)
				parentTr.children.Remove(this);
			parentTr = p;
			if (p != null)
				p.children.Add(this);
			if (worldPositionStays)
				position = pos;
			Engine.Refresh(gameObject);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) => children[index];

		// A direct child by name, or null.
		public Transform FindChild(string n)
		{
			foreach (Transform child in children)
				if (child.name == n)
					return child;
			return null;
		}
	}

	public sealed class RectTransform : Transform
	{
		// Anchors and pivot at the centre: the anchored position is the local x and y.
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
