using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static runtime: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game server stand-in, started once on a free loopback port for the tests that need it.</summary>
public sealed class Server : IDisposable
{
	static Process process;
	public static string Url { get; private set; }

	public static string Start()
	{
		if (process != null) return Url;
		int port = FreePort();
		// The server's build output, beside the tests' in the default layout or under --artifacts-path.
		string dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/GameServer/bin",
			new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0/GameServer.dll"));
		if (!File.Exists(dll)) dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../GameServer/debug/GameServer.dll"));
		process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --port " + port)
		{
			RedirectStandardOutput = true, UseShellExecute = false
		});
		process.OutputDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { process.Kill(); } catch { } };
		Url = "http://127.0.0.1:" + port + "/api/";
		for (int i = 0; i < 100; i++)
		{
			try { using (var c = new TcpClient("127.0.0.1", port)) return Url; }
			catch (SocketException) { System.Threading.Thread.Sleep(100); }
		}
		throw new Exception("the server stand-in did not start");
	}

	/// <summary>A loopback port nothing listens on.</summary>
	public static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>A loopback HTTP server on the port that answers each call with reply(path), until it is closed.</summary>
	public static HttpListener Answering(int port, Func<string, string> reply)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		System.Threading.Tasks.Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext call;
				try { call = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				call.Response.Close(System.Text.Encoding.UTF8.GetBytes(reply(call.Request.Url.AbsolutePath)), false);
			}
		});
		return listener;
	}

	public void Dispose() { }
}

/// <summary>
/// The game as a player runs it: started once per test run from the first scene against the server
/// stand-in, with a fresh prefs folder; tests then move between scenes as the game does. (The game
/// keeps its state in statics that a second start-up would not clear, so it starts only once.)
/// </summary>
public static class Session
{
	public static readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	public static bool ReachedMain { get; private set; }

	public static void Boot()
	{
		if (ReachedMain) return;
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", PrefsDir);
		EngineLoop.Reset();
		Game.Start(Server.Start());
		ReachedMain = RunUntil(() => SceneManager.GetActiveScene().name == "main", 60);
		Assert.True(ReachedMain, "start-up did not reach the main scene");
		Run(0.2f);
	}

	/// <summary>Loads a scene as the game's SceneLoader does and runs until its objects have started.</summary>
	public static void Load(string scene)
	{
		Boot();
		SceneLoader.Instance.LoadScene(scene);
		Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == scene, 10), "did not load " + scene);
		Run(0.2f);
	}

	/// <summary>
	/// Runs frames of the given step until the condition holds or the seconds of game time pass;
	/// server replies arrive in real time, so it goes on for up to 10 s of real time besides.
	/// </summary>
	public static bool RunUntil(Func<bool> condition, float seconds, float step = 0.05f)
	{
		var clock = Stopwatch.StartNew();
		for (float t = 0; t < seconds || clock.ElapsedMilliseconds < 10000; t += step)
		{
			if (condition()) return true;
			EngineLoop.Step(step);
			System.Threading.Thread.Sleep(t < seconds ? 2 : 20);
		}
		return condition();
	}

	/// <summary>Whether a static event still holds a handler of a destroyed object.</summary>
	public static bool HoldsDestroyed(Delegate handlers) =>
		handlers != null && Array.Exists(handlers.GetInvocationList(), h => h.Target is UnityEngine.Object o && o == null);

	/// <summary>Runs the action while no rewarded ad is ready.</summary>
	public static void WithNoAdReady(Action action)
	{
		UnityEngine.Advertisements.Advertisement.Ready = false;
		try { action(); }
		finally { UnityEngine.Advertisements.Advertisement.Ready = true; }
	}

	public static void Run(float seconds, float step = 0.05f)
	{
		for (float t = 0; t < seconds; t += step)
		{
			EngineLoop.Step(step);
			System.Threading.Thread.Sleep(2);
		}
	}
}
