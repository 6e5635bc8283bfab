// The start: plays the engine's part. It registers the levels, loads the title and runs one frame a
// line of standard input (`wait N` runs N frames with no input), printing what the GUI shows when it
// changes and every new log line.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Levels.Register();
		Application.LoadLevel(0);
		Console.WriteLine("[0] level " + Levels.All[0].name);
		string shown = null;
		int level = 0;
		int logged = 0;
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			bool wait = line.StartsWith("wait ");
			int frames = wait ? int.Parse(line.Substring(5)) : 1;
			for (int i = 0; i < frames && !Host.Quit; i++)
			{
				Host.Frame(wait ? "" : line);
				if (Application.loadedLevel != level) Console.WriteLine("[" + Time.frameCount + "] level " + Levels.All[level = Application.loadedLevel].name);
				string now = string.Join(" | ", Host.Shown);
				if (now != shown) Console.WriteLine("[" + Time.frameCount + "] " + (now == "" ? "(no GUI)" : now));
				shown = now;
				for (; logged < Host.Log.Count; logged++) Console.WriteLine("[" + Time.frameCount + "] " + Host.Log[logged]);
			}
		}
	}
}
