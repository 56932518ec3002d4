// The start: plays the engine's part (as Unity's player would) and no more. It registers the
// project's settings, scenes and prefabs (Game.cs), loads the first scene and runs frames in real
// time; typed lines stand in for the touch screen.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
	const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		string api = Environment.GetEnvironmentVariable("GAME_API_URL");
		for (int i = 0; i < args.Length - 1; i++)
		{
			if (args[i] == "--api") api = args[i + 1];
		}
		Game.Start(api);

		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		var clock = Stopwatch.StartNew();
		double last = 0;
		while (!Application.isQuitting)
		{
			string line;
			if (lines.TryTake(out line, (int)(FrameTime * 1000)))
			{
				if (!Run(line.Trim(), ref last, clock)) break;
			}
			else if (lines.IsCompleted)
			{
				break;
			}
			last = Frames(clock.Elapsed.TotalSeconds - last, last, clock);
		}
		return 0;
	}

	// Runs frames for the real time that has passed, one frame at most FrameTime long.
	static double Frames(double seconds, double last, Stopwatch clock)
	{
		while (seconds > 0)
		{
			float dt = (float)Math.Min(seconds, FrameTime);
			EngineLoop.Step(dt);
			seconds -= dt;
		}
		return clock.Elapsed.TotalSeconds;
	}

	static bool Run(string line, ref double last, Stopwatch clock)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		try
		{
			switch (words[0])
			{
				case "quit":
					return false;
				case "send":
					Console.WriteLine(Game.Send(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null));
					break;
				case "key":
					Input.PressKey(words[1]);
					break;
				case "mouse":
					Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
					break;
				case "wait":
					double until = clock.Elapsed.TotalSeconds + double.Parse(words[1]);
					while (clock.Elapsed.TotalSeconds < until)
					{
						Thread.Sleep((int)(FrameTime * 1000));
						last = Frames(clock.Elapsed.TotalSeconds - last, last, clock);
					}
					break;
				case "look":
					Console.WriteLine(Game.Look());
					break;
				default:
					Console.WriteLine("commands: send OBJECT METHOD [ARG], key NAME, mouse X Y, wait SECONDS, look, quit");
					break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(line + ": " + (e.InnerException ?? e).Message);
		}
		return true;
	}
}
