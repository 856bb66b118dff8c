using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine host's part. Loads "MenuMain" and reads commands from standard
/// input, one a line, printing events as they happen. PlayerPrefs live in the current folder.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Application.persistentDataPath = Directory.GetCurrentDirectory();
		Host.RegisterSceneBuilder(Scenes.Build);
		Host.onEvent += Console.WriteLine;
		Host.LoadScene("MenuMain");
		string line;
		while (!Host.hasQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			try { Run(words); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("? " + line + " (" + e.Message + ")");
			}
		}
	}

	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	public static void Run(string[] words)
	{
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0])
		{
			case "wait": Host.Run(Number(words[1])); break;
			case "tap": Tap(rest); break;
			case "touch": Hold(Number(words[1]), Number(words[2]), Number(words[3])); break;
			case "swipe": Swipe(words[1] == "left" ? -1 : 1); break;
			case "key": Host.PressKey(KeyCode.Escape); Host.Step(); break;
			case "pause": Host.Pause(true); Host.Pause(false); Host.Step(); break;
			case "quit": Host.Quit(); break;
			case "hit": Hit(rest); break;
			case "show": Show(); break;
			case "prefs": Prefs(); break;
			default: throw new ArgumentException("unknown command");
		}
	}

	/// <summary>A finger at x, y (pixels from the top-left) for this frame.</summary>
	static Touch Finger(float x, float y, TouchPhase phase) =>
		new Touch { fingerId = 1, position = new Vector2(x, Screen.height - y), phase = phase };

	/// <summary>A touch down and up on the middle of the front-most visible element showing NAME.</summary>
	public static void Tap(string name)
	{
		var found = UI.visibleElements().Where(e => e.shown == name).ToList();
		if (found.Count == 0) throw new ArgumentException("nothing shows " + name);
		Rect f = found.Last().frame;
		Hold(f.x + f.width / 2, f.y + f.height / 2, 0);
	}

	public static void Hold(float x, float y, float seconds)
	{
		int frames = Math.Max(2, (int)Math.Round(seconds * 60));
		for (int i = 0; i < frames; i++)
		{
			Host.SetTouches(Finger(x, y, i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Stationary));
			Host.Step();
		}
	}

	/// <summary>A finger from the middle of the screen 200 px to that side over ten frames.</summary>
	public static void Swipe(int direction)
	{
		for (int i = 0; i <= 10; i++)
		{
			Host.SetTouches(Finger(Screen.width / 2 + direction * 20 * i, Screen.height / 2,
				i == 0 ? TouchPhase.Began : i == 10 ? TouchPhase.Ended : TouchPhase.Moved));
			Host.Step();
		}
	}

	/// <summary>The player touches the object: enter, and the exit a frame later.</summary>
	public static void Hit(string path)
	{
		GameObject player = GameObject.Find(Scenes.PlayerPath), other = GameObject.Find(path);
		if (!player || !other) throw new ArgumentException("no player or no " + path);
		Host.Contact(player, other, "Enter");
		Host.Step();
		Host.Contact(player, other, "Exit");
		Host.Step();
	}

	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (var e in UI.visibleElements())
			Console.WriteLine("  ui " + e.shown + " " + e.frame + (e.alpha < 1 ? " alpha " + e.alpha.ToString("0.00", CultureInfo.InvariantCulture) : ""));
		foreach (var d in GUI.drawn)
			Console.WriteLine("  drawn " + d.texture.name + " " + d.rect + (d.color.a < 1 ? " alpha " + d.color.a.ToString("0.00", CultureInfo.InvariantCulture) : ""));
		GameObject player = GameObject.Find(Scenes.PlayerPath);
		if (player)
			Console.WriteLine("  player at " + player.transform.position + " moving " + player.rigidbody.velocity);
	}

	static void Prefs()
	{
		string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.prefs");
		if (File.Exists(file))
			foreach (string[] f in File.ReadAllLines(file).Select(l => l.Split('\t')))
				Console.WriteLine("  " + f[1] + " = " + f[2]);
	}
}
