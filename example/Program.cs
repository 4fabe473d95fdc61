using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads commands, one a line, and plays them on the scene (see README).
/// </summary>
public static class Program
{
	public static int Main()
	{
		GameScene scene = GameScene.Build();
		string line;
		while (!FrameLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			if (cmd == "quit")
				break;
			if (!Run(scene, cmd, rest))
				Console.WriteLine("unknown command: " + line);
		}
		PlayerPrefs.Save();
		return 0;
	}

	static bool Run(GameScene scene, string cmd, string rest)
	{
		float number;
		bool isNumber = float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		switch (cmd)
		{
		case "wait":
			if (isNumber) scene.Wait(number);
			return isNumber;
		case "seed":
			if (isNumber) UnityEngine.Random.InitState((int)number);
			return isNumber;
		case "tap": scene.Tap(rest); return rest != "";
		case "hold": scene.Hold(rest); return rest != "";
		case "release": scene.Release(rest); return rest != "";
		case "slide":
			// OTHER may hold spaces: NAME, a touched button's name, is the first word.
			int at = rest.IndexOf(' ');
			if (at > 0) scene.Slide(rest.Substring(0, at), rest.Substring(at + 1).Trim());
			return at > 0;
		case "click": scene.Click(rest); return rest != "";
		case "where": Console.WriteLine(scene.Where(rest)); return rest != "";
		case "show": Console.WriteLine(scene.Show()); return true;
		case "call":
			// NAME may hold spaces: the Component.Method word is the last or the one before the value.
			string[] w = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int m = w.Length >= 2 && IsMethod(w[w.Length - 1]) ? w.Length - 1 : w.Length - 2;
			if (m < 1 || !IsMethod(w[m]))
				return false;
			scene.Call(string.Join(" ", w, 0, m), w[m], m == w.Length - 1 ? null : w[m + 1]);
			return true;
		}
		return false;
	}

	static bool IsMethod(string word)
	{
		int dot = word.IndexOf('.');
		return dot > 0 && dot < word.Length - 1 && char.IsLetter(word[0]) && char.IsLetter(word[dot + 1]);
	}
}
