// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;   // creation order
		internal bool destroyed;               // == null from now on
		internal bool dying;                   // being destroyed at the end of this frame
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject src = original is Component c ? c.gameObject : original as GameObject;
			var map = new Dictionary<Object, Object>();
			var made = new List<Component>();
			GameObject copy = CloneTree(src, null, map, made);
			copy.name = src.name + "(Clone)";
			foreach (Component m in made)
			{
				var mc = (Component)map[m];
				if (!(m is Transform))
					CopyFields(m, mc, map);
				Engine.Register(mc);
			}
			Engine.Refresh(copy);
			return (T)map[original];
		}

		// Clones the tree with blank components; map gets original -> clone, made the originals in order.
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			Transform tr = src.transform is RectTransform ? new RectTransform() : new Transform();
			tr.localPosition = src.transform.localPosition;
			tr.localRotation = src.transform.localRotation;
			tr.localScale = src.transform.localScale;
			var go = new GameObject(src.name, tr);
			go.layer = src.layer;
			go.tag = src.tag;
			go.activeSelf = src.activeSelf;
			if (parent != null)
			{
				tr.parentTr = parent;
				parent.children.Add(tr);
			}
			map[src] = go;
			map[src.transform] = tr;
			made.Add(src.transform);
			foreach (Component c in src.comps)
			{
				if (c is Transform)
					continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.comps.Add(copy);
				map[c] = copy;
				made.Add(c);
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, tr, map, made);
			return go;
		}

		// Copies the fields of the original into the clone: values and strings as they are, engine objects,
		// lists and arrays with every reference into the original tree turned into the clone's; other
		// objects (events, delegates, helpers) keep what the clone's own initializers made.
		static void CopyFields(Component from, Component copy, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b)
				((Behaviour)copy).isEnabled = b.isEnabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					object v = f.GetValue(from);
					if (ft.IsValueType || ft == typeof(string))
						f.SetValue(copy, v);
					else if (typeof(Object).IsAssignableFrom(ft))
						f.SetValue(copy, Remap(v, map));
					else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
						f.SetValue(copy, CopyList((IList)v, map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out Object m) ? m : v;

		static IList CopyList(IList list, Dictionary<Object, Object> map)
		{
			if (list == null)
				return null;
			if (list is Array a)
			{
				Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					arr.SetValue(Remap(a.GetValue(i), map), i);
				return arr;
			}
			var copy = (IList)Activator.CreateInstance(list.GetType());
			foreach (object e in list)
				copy.Add(Remap(e, map));
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || Engine.toDestroy.Contains(obj))
				return;
			Engine.toDestroy.Add(obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		Transform tr;

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform())
		{
			foreach (Type t in components)
				if (t != typeof(Transform) && t != typeof(RectTransform))
					AddComponent(t);
		}

		internal GameObject(string name, Transform transform)
		{
			this.name = name;
			tr = transform;
			tr.go = this;
			comps.Add(tr);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public int layer { get; set; }
		public string tag { get; set; }
		internal bool activeSelf = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && !dying && (tr.parentTr == null || tr.parentTr.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value || destroyed)
				return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return tr;   // made with the object (typeof(RectTransform) in the constructor for a RectTransform)
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!comps.Exists(c => r.type.IsInstanceOfType(c)))
					AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Engine.Register(c);
			c.Refresh();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps)
				if (c is T t)
					return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in comps)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		// The components of the active objects of this tree.
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> list)
		{
			if (g.activeInHierarchy)
				foreach (Component c in g.comps)
					if (c is T t)
						list.Add(t);
			foreach (Transform child in g.tr.children)
				Collect(child.gameObject, list);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() => go.GetComponent<T>();

		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

		// Runs the life cycle calls that the object's state now asks for (scripts only).
		internal virtual void Refresh()
		{
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				Refresh();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		internal override void Refresh()
		{
			if (destroyed || go == null)
				return;
			bool active = go.activeInHierarchy && !dying;
			if (active && !awoken)
			{
				awoken = true;
				Engine.Call(this, Engine.Awake);
				active = go.activeInHierarchy && !dying;
			}
			bool want = active && awoken && isEnabled;
			if (want && !onEnabled)
			{
				onEnabled = true;
				Engine.Call(this, Engine.OnEnable);
			}
			else if (!want && onEnabled)
			{
				onEnabled = false;
				Engine.Call(this, Engine.OnDisable);
			}
			if (!go.activeInHierarchy || dying)
				Engine.coroutines.RemoveAll(co => co.owner == this);
		}

		public static void print(object message) => Debug.Log(message);

		public void StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
				return;
			var co = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(co);
			Engine.Advance(co);
		}
	}

	sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;   // Time.time to go on at (WaitForSeconds)
		internal int frame;         // the frame it last yielded in
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
