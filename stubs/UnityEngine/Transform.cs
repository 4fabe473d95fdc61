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
		public Quaternion localRotation { get; set; } = new Quaternion(0, 0, 0, 1);
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get { return parentTr == null ? localPosition : parentTr.position + localPosition; }
			set { localPosition = parentTr == null ? value : value - parentTr.position; }
		}

		public Quaternion rotation
		{
			get { return parentTr == null ? localRotation : Quaternion.Multiply(parentTr.rotation, localRotation); }
			set { localRotation = parentTr == null ? value : Quaternion.Multiply(Quaternion.Inverse(parentTr.rotation), value); }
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

		public Vector3 forward { get { return rotation.forward; } }

		// A new parent keeps the world position.
		public Transform parent
		{
			get { return parentTr; }
			set
			{
				Vector3 pos = position;
				if (parentTr != null)
					parentTr.children.Remove(this);
				parentTr = value;
				if (value != null)
					value.children.Add(this);
				position = pos;
				Engine.Refresh(gameObject);
			}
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
	}
}
