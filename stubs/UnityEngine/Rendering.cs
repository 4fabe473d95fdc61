// Stand-in for the Unity engine (UnityEngine): renderers, sprites, particles, animators, cameras, screen
// and audio. Nothing is drawn or heard: audio prints [music] / [sound] lines.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		// The art is missing: a unit box scaled by the object.
		public Bounds bounds { get { return new Bounds { size = transform.lossyScale }; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Sprite : Object
	{
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1;
		public float playbackSpeed { get; set; } = 1;

		public void Play() { }
		public void Stop() { }
		public void Pause() { }
	}

	// Keeps the parameters set on it; a trigger is kept as a true bool.
	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetTrigger(string name) { bools[name] = true; }

		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	// Orthographic, looking along +z (its rotation is left out).
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; }

		// The first enabled camera on an active object tagged or named MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.cameras)
					if (c.enabled && c.gameObject.activeInHierarchy && (c.gameObject.tag == "MainCamera" || c.name == "MainCamera"))
						return c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3(((p.x - c.x) / w + 1) / 2 * Screen.width, ((p.y - c.y) / h + 1) / 2 * Screen.height, p.z - c.z);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null)
				return;
			isPlaying = true;
			Console.WriteLine("[music] " + clip.name);
		}

		public void Stop()
		{
			isPlaying = false;
			Console.WriteLine("[music] stop");
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("[sound] " + clip.name);
	}
}
