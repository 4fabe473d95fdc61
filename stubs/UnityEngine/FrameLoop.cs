// Stand-in for the Unity engine (UnityEngine): the frame loop and the life cycle calls
// (Awake, OnEnable, OnDisable, Start, Update, coroutines, end-of-frame destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class FrameLoop
	{
		public static bool QuitRequested { get; internal set; }

		// One frame: time and touches, Start of the scripts not yet started, Update of every enabled script
		// on an active object (creation order; scripts made during the frame wait for the next one), then
		// coroutines, then the destroys asked for.
		public static void Step(float dt, params Touch[] touches)
		{
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.now += dt;
			Input.current = touches ?? new Touch[0];
			MonoBehaviour[] scripts = Engine.behaviours.ToArray();
			foreach (MonoBehaviour b in scripts)
			{
				if (b.onEnabled && !b.started && !b.destroyed)
				{
					b.started = true;
					Engine.Call(b, Engine.Start);
				}
			}
			foreach (MonoBehaviour b in scripts)
				if (b.onEnabled && b.started && !b.destroyed)
					Engine.Call(b, Engine.Update);
			foreach (Coroutine co in Engine.coroutines.ToArray())
				if (Engine.coroutines.Contains(co) && co.frame < Time.frameCount && Time.now >= co.resumeAt - 1e-6)
					Engine.Advance(co);
			Engine.DestroyPending();
		}

		// Destroys every object at once (their scripts get OnDisable first), Time.time = 0, no touches,
		// PlayerPrefs forgotten in memory.
		public static void Reset()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.transform.parent == null)
					go.dying = true;
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.transform.parent == null)
					Engine.Refresh(go);
			foreach (GameObject go in Engine.objects)
			{
				go.destroyed = true;
				foreach (Component c in go.comps)
					c.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.colliders.Clear();
			Engine.colliders2D.Clear();
			Engine.cameras.Clear();
			Engine.toDestroy.Clear();
			Engine.coroutines.Clear();
			Time.now = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.current = new Touch[0];
			PlayerPrefs.Forget();
			QuitRequested = false;
		}
	}

	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();       // live, in creation order
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<BoxCollider2D> colliders2D = new List<BoxCollider2D>();
		internal static List<Camera> cameras = new List<Camera>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		internal const int Awake = 0, OnEnable = 1, OnDisable = 2, Start = 3, Update = 4;
		static readonly string[] names = { "Awake", "OnEnable", "OnDisable", "Start", "Update" };
		static readonly Dictionary<Type, MethodInfo[]> methods = new Dictionary<Type, MethodInfo[]>();

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour b)
				behaviours.Add(b);
			else if (c is Collider col)
				colliders.Add(col);
			else if (c is BoxCollider2D col2)
				colliders2D.Add(col2);
			else if (c is Camera cam)
				cameras.Add(cam);
		}

		static void Unregister(Component c)
		{
			if (c is MonoBehaviour b)
				behaviours.Remove(b);
			else if (c is Collider col)
				colliders.Remove(col);
			else if (c is BoxCollider2D col2)
				colliders2D.Remove(col2);
			else if (c is Camera cam)
				cameras.Remove(cam);
		}

		// Life cycle calls for the object and everything under it, parents first, components in order.
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.comps.ToArray())
				c.Refresh();
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		// Awake, OnEnable, ... found by name (private too), looked up once per type.
		internal static void Call(MonoBehaviour b, int which)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue(type, out MethodInfo[] found))
			{
				found = new MethodInfo[names.Length];
				for (int i = 0; i < names.Length; i++)
					for (Type t = type; t != typeof(MonoBehaviour) && found[i] == null; t = t.BaseType)
						found[i] = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[type] = found;
			}
			if (found[which] == null)
				return;
			try
			{
				if (found[which].Invoke(b, null) is IEnumerator routine)
					b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		// As in the engine, an exception in a script is logged (standard error) and the frame goes on.
		static void LogException(Exception e) => Console.Error.WriteLine(e);

		// Runs the coroutine to its next yield.
		internal static void Advance(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more)
			{
				coroutines.Remove(co);
				return;
			}
			co.frame = Time.frameCount;
			co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
		}

		internal static void DestroyPending()
		{
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (o.destroyed)
					continue;
				if (o is GameObject go)
				{
					go.dying = true;
					Refresh(go);
					go.transform.parent = null;
					Kill(go);
				}
				else if (o is Component c && !(c is Transform))
				{
					c.dying = true;
					c.Refresh();
					c.destroyed = true;
					c.gameObject.comps.Remove(c);
					Unregister(c);
				}
				else
					o.destroyed = true;
			}
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.comps)
			{
				c.destroyed = true;
				Unregister(c);
			}
			foreach (Transform child in go.transform.children)
				Kill(child.gameObject);
		}
	}
}
