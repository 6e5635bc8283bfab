// Stand-in for the engine's time, input, application, screen, quality and log (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Time
	{
		internal static double exactTime;
		static float scale = 1;
		public static int frameCount { get; private set; }
		public static float time => (float)exactTime;
		/// <summary>
		/// deltaTime here is a fixed 0.02 s a frame scaled by timeScale, unlike Unity, where it is
		/// the measured frame time.
		/// </summary>
		public static float deltaTime => 0.02f * scale;
		public static float smoothDeltaTime => deltaTime;
		public static float timeScale { get => scale; set => scale = value; }

		internal static void Advance()
		{
			frameCount++;
			exactTime += deltaTime;
		}

		internal static void Reset()
		{
			exactTime = 0;
			frameCount = 0;
			scale = 1;
		}
	}

	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> clicks = new HashSet<string>();
		internal static string hover;

		// One line of input a frame: see the host side in README.md.
		internal static void Set(string line)
		{
			before = held;
			held = new HashSet<string>();
			axes = new Dictionary<string, float>();
			clicks = new HashSet<string>();
			hover = null;
			foreach (var raw in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				string token = raw.Replace('_', ' ');
				int eq = token.IndexOf('=');
				if (token.StartsWith("click:")) clicks.Add(token.Substring(6));
				else if (token.StartsWith("hover:")) hover = token.Substring(6);
				else if (eq > 0) axes[token.Substring(0, eq)] = float.Parse(token.Substring(eq + 1), CultureInfo.InvariantCulture);
				else held.Add(token.ToLowerInvariant());
			}
		}

		static bool Held(string name) => held.Contains(name.ToLowerInvariant());
		static bool Down(string name) => Held(name) && !before.Contains(name.ToLowerInvariant());
		static bool Up(string name) => !Held(name) && before.Contains(name.ToLowerInvariant());

		/// <summary>
		/// An axis missing from the frame's line reads 0, and values come back unsmoothed. In
		/// Unity, GetAxis smooths its value and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
		public static bool GetButton(string buttonName) => Held(buttonName);
		public static bool GetButtonDown(string buttonName) => Down(buttonName);
		public static bool GetButtonUp(string buttonName) => Up(buttonName);
		public static bool GetKey(KeyCode key) => Held(key.ToString());
		public static bool GetKeyDown(KeyCode key) => Down(key.ToString());
		public static bool GetKeyDown(string name) => Down(name);
		public static bool GetMouseButtonDown(int button) => Down("mouse" + button);
		public static bool GetMouseButtonUp(int button) => Up("mouse" + button);
	}

	public enum KeyCode { None, Escape, Alpha1, Alpha2 }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int index) => Host.LoadLevel(index);
		public static void LoadLevel(string name)
		{
			int index = Host.LevelIndex(name);
			if (index < 0) Host.Error("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else Host.LoadLevel(index);
		}
		public static bool CanStreamedLevelBeLoaded(string levelName) => Host.LevelIndex(levelName) >= 0;
		public static float GetStreamProgressForLevel(string levelName) => CanStreamedLevelBeLoaded(levelName) ? 1 : 0;
		public static void Quit() => Host.Quit = true;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;
		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel { get; set; } = QualityLevel.Good;
		public static void IncreaseLevel() { if (currentLevel < QualityLevel.Fantastic) currentLevel++; }
		public static void DecreaseLevel() { if (currentLevel > QualityLevel.Fastest) currentLevel--; }
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Log.Add(message == null || message is Object o && o == null ? "Null" : message.ToString());
	}
}
