using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes as the start does: each test begins with a fresh save folder and
/// no listeners left on the billing service, then loads a scene and runs the start's commands.
/// </summary>
public static class Play
{
	/// <summary>A new, empty save folder and a clean host; saved values may be set before Load.</summary>
	public static void Fresh()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString("N"));
		Host.RegisterSceneBuilder(Scenes.Build);
		Host.events.Clear();
		Host.errors.Clear();
		Time.timeScale = 1;
		AudioListener.pause = false;
		foreach (FieldInfo f in typeof(IABAndroidManager).GetFields()) f.SetValue(null, null);
		PlayerMouseScript.wallJumpAvailable = false;
	}

	public static void Load(string scene)
	{
		Host.LoadScene(scene);
		Host.Step();
	}

	/// <summary>Fresh, then the scene.</summary>
	public static void Start(string scene)
	{
		Fresh();
		Load(scene);
	}

	/// <summary>One of the start's commands, such as "tap btn_play_up.png" or "wait 1".</summary>
	public static void Do(string command) => Program.Run(command.Split(' '));

	public static bool Shown(string name) => UI.visibleElements().Any(e => e.shown == name);
	public static int Count(string name) => UI.visibleElements().Count(e => e.shown == name);
	public static Rect Frame(string name) => UI.visibleElements().Last(e => e.shown == name).frame;

	public static GameObject Find(string path) => GameObject.Find(path);
	public static PlayerMouseScript Player => GameObject.Find(Scenes.PlayerPath).GetComponent<PlayerMouseScript>();
	public static GameMainScript Main => GameObject.Find("Main Camera").GetComponent<GameMainScript>();

	public static bool Logged(string eventLine) => Host.events.Contains(eventLine);
	/// <summary>The level's score, which GameMainScript keeps in a static field.</summary>
	public static int Score => Get<int>(Main, "score");

	/// <summary>A private field of a script, for what the screen does not show.</summary>
	public static T Get<T>(object target, string field) =>
		(T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
