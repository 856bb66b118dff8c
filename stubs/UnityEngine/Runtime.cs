// Stand-in for the game engine (not the engine itself): clock, input, screen, application and
// device values that the scripts read. The host's driver (Host.cs) fills and advances them.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Scaled seconds since the host started.</summary>
		public static float time { get; internal set; }
		/// <summary>Scaled seconds of this frame, or of this fixed step inside FixedUpdate.</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		/// <summary>Pixels from the bottom-left corner of the screen.</summary>
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static Vector3 mousePosition { get; internal set; }
		internal static KeyCode keyDown;
		internal static bool mouseDown;
		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && keyDown == key;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath { get; set; } = ".";

		/// <summary>Ends this scene at the end of the frame and builds the named one.</summary>
		public static void LoadLevel(string name)
		{
			Host.Record("load: " + name);
			Host.pendingLevel = name;
		}

		public static void Quit() => Host.Quit();
		public static void OpenURL(string url) => Host.Record("url: " + url);
	}

	public static class SystemInfo
	{
		/// <summary>A stable id of this machine, taken from its name.</summary>
		public static string deviceUniqueIdentifier =>
			Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public static class iPhoneSettings
	{
		public static bool screenCanDarken = true;
	}

	/// <summary>A coroutine yielding this waits that many seconds of scaled time.</summary>
	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum Space { World, Self }
	public enum ForceMode { Force, Impulse }
	public enum WrapMode { Default, Once, Loop }
	public enum PlayMode { StopSameLayer, StopAll }
	public enum QueueMode { CompleteOthers, PlayNow }
	public enum ScaleMode { StretchToFill }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
