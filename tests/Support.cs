using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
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
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		string dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/GameServer/bin",
			new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0/GameServer.dll"));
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

	public void Dispose() { }
}

/// <summary>A fresh engine, prefs folder and game statics for each test.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", PrefsDir);
		EngineLoop.Reset();
	}

	/// <summary>Runs frames of the given step until the condition holds or the seconds pass.</summary>
	protected static bool RunUntil(Func<bool> condition, float seconds, float step = 0.05f)
	{
		for (float t = 0; t < seconds; t += step)
		{
			if (condition()) return true;
			EngineLoop.Step(step);
			System.Threading.Thread.Sleep(5);
		}
		return condition();
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		try { Directory.Delete(PrefsDir, true); } catch { }
	}
}
